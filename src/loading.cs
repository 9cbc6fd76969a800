/*
 * Runs the loading scene: it turns off keyboard autorotation, then loads the player's saved state
 * and moves on to the main scene.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Loading : MonoBehaviour
{
	public TextMesh TEXT_LOADING;

	public virtual void  Awake()
	{
		
		iPhoneKeyboard.autorotateToPortrait = false;
		iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
		iPhoneKeyboard.autorotateToLandscapeRight = false;
		iPhoneKeyboard.autorotateToLandscapeLeft = false;
	}

	/// <summary>
	/// Loads saved settings, coins and XP into State, sets up first-run data, and then opens the
	/// "Main" scene. The short waits between steps let the loading dots update on screen.
	/// </summary>
	public virtual IEnumerator  Start()
	{
		State.testing_in_editor = SystemInfo.deviceUniqueIdentifier == "UnityEditor";
		// If testing in Editor, delete all player preferences to test first time playing each time
		if (State.testing_in_editor)
		{
			PlayerPrefs.DeleteAll();
		}
		TEXT_LOADING.text = "Loading.";
		yield return new WaitForSeconds(0.1f);
		// The key defaults to 1, so sound is turned off only by a stored 0.
		if (PlayerPrefs.GetInt("sound_onoff", 1) == 0)
		{
			State.sound_is_on = 0;
		}
		if (! PlayerPrefs.HasKey("total_coins"))
		{
			// On a first run the coin total starts at the regen limit. The read below uses the
			// same value as its default.
			PlayerPrefs.SetInt("total_coins", State.Get_Coin_Regen_Limit());
		}
		State.player_coins = sTools.Get_Pref("total_coins", State.Get_Coin_Regen_Limit());
		State.Set_All_Bonus_Indexes();
		yield return new WaitForSeconds(0.1f);
		// The missing "logoff_month" key is what marks a new player. This method never writes that
		// key.
		if (! PlayerPrefs.HasKey("logoff_month"))
		{
			State.is_new_player = true;
			First_Time_Playing_Setup();
		}
		
		Progression.current_xp = sTools.Get_Pref("current_xp",0);
		State.device_generation = sTools.Get_Device_Generation();
		TEXT_LOADING.text += ".";
		yield return new WaitForSeconds(0.1f);
		TEXT_LOADING.text += ".";
		yield return new WaitForSeconds(0.1f);
		Application.LoadLevel("Main");
	}
	
	/// <summary>
	/// Writes one trink entry and three coin entries, with each key ending in its index. The counts
	/// "trinks_saved" and "sp_coins_saved" match those numbers of entries.
	/// </summary>
	public virtual void  First_Time_Playing_Setup()
	{
		// Save Trink Location
		PlayerPrefs.SetInt("trinks_saved", 1);
		PlayerPrefs.SetInt("s_trink_set" + 0, 0);
		PlayerPrefs.SetInt("s_trink_member" + 0, 1);
		PlayerPrefs.SetFloat("s_trink_pos_x" + 0, 0.4601970f);
		PlayerPrefs.SetFloat("s_trink_pos_y" + 0, 0.2784545f);
		PlayerPrefs.SetFloat("s_trink_pos_z" + 0, -1.350929f);
		PlayerPrefs.SetFloat("s_trink_angle_x" + 0, 270);
		PlayerPrefs.SetFloat("s_trink_angle_y" + 0, 52.85173f);
		PlayerPrefs.SetFloat("s_trink_angle_z" + 0, 0);
		// Save Coin Locations
		PlayerPrefs.SetInt("sp_coins_saved", 3);
		// #1
		PlayerPrefs.SetInt("s_sp_coin_type" + 0, 4); // Booster gem
		PlayerPrefs.SetFloat("s_sp_coin_x" + 0, -0.1732925f); // x
		PlayerPrefs.SetFloat("s_sp_coin_z" + 0, -1.738722f); // z
		
		// #2
		PlayerPrefs.SetInt("s_sp_coin_type" + 1, 2); // Silver Wellan
		PlayerPrefs.SetFloat("s_sp_coin_x" + 1, -0.3827879f); // x
		PlayerPrefs.SetFloat("s_sp_coin_z" + 1, -1.062207f); // z
		
		// #3
		PlayerPrefs.SetInt("s_sp_coin_type" + 2, 1); // Bronze Wellan
		PlayerPrefs.SetFloat("s_sp_coin_x" + 2, 0.4126971f); // x
		PlayerPrefs.SetFloat("s_sp_coin_z" + 2, -0.4546311f); // z
	}
}
