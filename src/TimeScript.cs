/*
 * Measures how many minutes have passed since the stored logoff time, capped at 24 hours (1440
 * minutes). Get_Minutes_Passed also overwrites the stored month, day, hour and minute with the
 * current time, so each call counts from the previous call.
 */
using System;
using UnityEngine;
[Serializable]
public class TimeScript : UnityEngine.MonoBehaviour
{
	private int MAX_HOUR_DIFF = 24;
	public virtual void Awake()
	{
		State.time_script = this;
	}
	public virtual void Start()
	{
	}
	public virtual int Get_Minutes_Passed()
	{
		DateTime time_now = DateTime.Now;
		int result = Determine_Minutes_Passed(time_now);
		UnityEngine.PlayerPrefs.SetInt("logoff_month", time_now.Month);
		UnityEngine.PlayerPrefs.SetInt("logoff_day", time_now.Day);
		UnityEngine.PlayerPrefs.SetInt("logoff_hour", time_now.Hour);
		UnityEngine.PlayerPrefs.SetInt("logoff_minute", time_now.Minute);
		return result;
	}
	public virtual int Determine_Minutes_Passed(DateTime time_now)
	{
		if (!UnityEngine.PlayerPrefs.HasKey("logoff_month"))
		{
			return 0;
		}
		int logoff_month = sTools.Get_Pref("logoff_month", 0);
		// The year is not stored, so January after December returns the full cap, and so does any
		// later month.
		if (time_now.Month == 1 && logoff_month == 12)
		{
			return MAX_HOUR_DIFF * 60;
		}
		int month_diff = time_now.Month - logoff_month;
		int day_diff = time_now.Day - sTools.Get_Pref("logoff_day", 0);
		if (month_diff >= 1)
		{
			return MAX_HOUR_DIFF * 60;
		}
		if (day_diff >= 2)
		{
			return MAX_HOUR_DIFF * 60;
		}
		int hour_diff = time_now.Hour - sTools.Get_Pref("logoff_hour", 0);
		if (day_diff == 1)
		{
			hour_diff += 24;
		}
		if (hour_diff > MAX_HOUR_DIFF)
		{
			return MAX_HOUR_DIFF * 60;
		}
		// For example, a stored time of day 10 22:50 and a current time of day 11 01:10 give 1 -
		// 22 + 24 = 3 hours, which is 180 minutes, plus -40 minutes, 140 in all. A negative minute
		// difference corrects the hour count.
		hour_diff *= 60;
		int minute_diff = time_now.Minute - sTools.Get_Pref("logoff_minute", 0);
		return Math.Min(minute_diff + hour_diff, MAX_HOUR_DIFF * 60);
	}
}
