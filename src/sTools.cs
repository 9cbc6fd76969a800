/*
 * Static helpers that return fixed device generation numbers, read PlayerPrefs with defaults,
 * cycle or add to stored integers, and format numbers as text with commas or two decimals.
 */
using System;
using UnityEngine;



[Serializable]
public class sTools : MonoBehaviour
{
	
	
	
	public static int Get_Device_Generation (){return 3;}
	
	public static int Get_Num_Generations (){return 4;}
	
	public static int Get_Pref (string key, int default_value)
	{return (!PlayerPrefs.HasKey(key)) ? default_value : PlayerPrefs.GetInt(key);}
	
	public static float Get_Pref (string key, float default_value)
	{return (!PlayerPrefs.HasKey(key)) ? default_value : PlayerPrefs.GetFloat(key);}
	
	public static string Get_Pref (string key, string default_value)
	{return (!PlayerPrefs.HasKey(key)) ? default_value : PlayerPrefs.GetString(key);}
	
	/// <summary>
	/// A missing key counts as 0, so the first call stores and returns 1; a stored 2 with three
	/// values wraps to 0.
	/// </summary>
	public static int Get_Next_Cycle_Pref (string key, int total_values)
	{int val = Get_Pref(key, 0);
	int next_val = (val+1)%total_values;
	PlayerPrefs.SetInt(key, next_val);
	return next_val;}
	
	public static int Increment_Pref (string key, int increment)
	{int val = Get_Pref(key, 0) + increment;
	PlayerPrefs.SetInt(key, val);
	return val;}
	
	public static string Add_Commas_To_Number (int amount)
	{string text = amount.ToString();
		// Digits are counted without the minus sign, so the sign never gets a comma after it.
		int len = text.TrimStart('-').Length;
		int comma_pos = 3;
		int commas_added = 0;
		while(len > comma_pos)
		{
			int adding_comma_to = comma_pos+commas_added;
			// Inserts a comma before each group of three digits from the right, counting commas
			// already added; e.g. 1234567 becomes 1,234,567 and -1234 becomes -1,234.
			text = text.Substring(0, text.Length-adding_comma_to) + "," + text.Substring(text.Length-adding_comma_to, adding_comma_to);
			commas_added++;
			comma_pos += 3;
		}
		return text;}
	
	/// <summary>
	/// Multiplies by 100 and cuts off the rest, so 3.456 gives "3.45", 0.5 gives ".50" and 0.07
	/// gives ".07", with no leading zero below one.
	/// </summary>
	public static string Truncate_Number_Two_Digits (float amount)
	{if(amount < 0)
		{
			print("HEY MAN NEGATIVE NUMBERS NOT SETUP YET");
			return "ERROR";
		}
		int new_amount_i = (int)((decimal)amount * 100);
		string new_amount = new_amount_i.ToString();
		return (new_amount_i < 100) ? ((new_amount_i < 10) ? (".0" + new_amount) : ("." + new_amount)) : (new_amount.Substring(0, new_amount.Length-2) + "." + new_amount.Substring(new_amount.Length-2, 2));}
}
