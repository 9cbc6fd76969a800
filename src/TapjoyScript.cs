/*
 * Connects to Tapjoy on Android and turns newly earned Tapjoy points into in-game coins through
 * State.IAP_script.Apply_Purchase. Start and every resume from pause run Init_TapJoy, which reads
 * the running point total. Add_Free_Coins_To_Player credits only the part above the total saved by
 * the previous run.
 */
using System;
using UnityEngine;
using System.Collections;
[Serializable]
public class TapjoyScript : UnityEngine.MonoBehaviour
{
	private UnityEngine.GameObject OBJ_B_TAPJOY;
	private UnityEngine.GameObject OBJ_T_CONNECTION;
	private UnityEngine.TextMesh TEXT_CONNECTION;
	public virtual void Awake()
	{
		State.tapjoy_script = this;
	}
	public virtual System.Collections.IEnumerator Start()
	{
		yield return new UnityEngine.WaitForSeconds(0.1f);
		StartCoroutine_Auto(Init_TapJoy());
	}
	public virtual System.Collections.IEnumerator Init_TapJoy()
	{
		TapjoyAndroid.init("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY");
		// Waits one second after init before asking for the point total.
		yield return new UnityEngine.WaitForSeconds(1);
		Add_Free_Coins_To_Player(TapjoyAndroid.getTapPoints());
	}
	public virtual System.Collections.IEnumerator isFeaturedAppAvailable()
	{
		OBJ_T_CONNECTION = State.IAP_script.OBJ_T_COMMUNICATING;
		TEXT_CONNECTION = State.IAP_script.TEXT_COMMUNICATING;
		// Without internet, shows a message on the IAP script's communication text for one second
		// instead of opening offers.
		if (UnityEngine.iPhoneSettings.internetReachability == UnityEngine.iPhoneNetworkReachability.NotReachable)
		{
			OBJ_T_CONNECTION.active = true;
			TEXT_CONNECTION.text = " Internet Connection Required.";
			yield return new UnityEngine.WaitForSeconds(1);
			OBJ_T_CONNECTION.active = false;
			yield break;
		}
		TapjoyAndroid.showOffers();
	}
	public virtual void Add_Free_Coins_To_Player(int total_tj_coins)
	{
		if (total_tj_coins < 1)
		{
			return;
		}
		// For example, with 40 saved and a total of 55, it stores 55 and credits 15. The total is
		// saved before the check, so a smaller total also becomes the new baseline.
		int coins_received = sTools.Get_Pref("tj_coins_rec", 0);
		int new_coins = total_tj_coins - coins_received;
		UnityEngine.PlayerPrefs.SetInt("tj_coins_rec", total_tj_coins);
		if (new_coins < 1)
		{
			return;
		}
		State.IAP_script.Apply_Purchase("+ " + new_coins + " Free Coins!", new_coins, "Coins");
	}
	public virtual void OnApplicationPause(bool paused)
	{
		if (!paused)
		{
			StartCoroutine_Auto(Init_TapJoy());
		}
	}
}
