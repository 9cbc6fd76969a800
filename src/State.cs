/*
 * Holds game-wide state in static fields: references to scene scripts, which assign themselves in
 * Awake (as TapjoyScript, TimeScript and TutorialPopup do), player and pause settings, and bonus
 * upgrade tables. Each bonus has a current level index that a Set_ method loads from PlayerPrefs.
 * Lookups such as Get_Coin_Regen_Limit read the table entry at that index. Set_All_Bonus_Indexes
 * reloads every index and then tallies how many are above zero, so it has to run before any lookup
 * relies on saved progress.
 */
using System;
[Serializable]
public class State : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Scene script references stay null until the matching script assigns itself, so reading one
	/// earlier in startup gives null.
	/// </summary>
	public static TapjoyScript tapjoy_script;
	public static sGame game_script;
	public static Menus menus_script;
	public static Sound sound_script;
	public static Pan_Player pan_player_script;
	public static Spawner spawner_script;
	public static TimeScript time_script;
	public static CollectionsManager collections_manager_script;
	public static WelcomeScreen welcome_screen_script;
	public static Progression progression_script;
	public static InAppPurchasing IAP_script;
	public static TutorialPopup tutorial_popup_script;
	public static int player_coins;
	public static int full_version;
	public static bool paused;
	public static bool testing_in_editor;
	public static bool is_new_player;
	/// <summary>
	/// Bonus level indexes start at 0 and are loaded by the Set_ methods below. They index the
	/// seven-entry tables, so saved values must stay within 0 to 6.
	/// </summary>
	public static int coin_regen_bonus_index;
	public static int coin_walls_bonus_index;
	public static int special_coin_value_bonus_index;
	public static int bonus_xp_for_prizes_and_special_coins;
	public static int drop_frequency_bonus_index;
	public static int save_from_sides_bonus_index;
	public static int regen_limit_bonus_index;
	public static int coin_shower_bonus_index;
	public static int initial_bonuses_unlocked;
	public static int giant_coin_prize_bonus_index;
	public static int silver_coin_collection_bonus_index;
	public static int device_generation = 2;
	public static int Silver_Coin_Index = 4;
	public static int Giant_Coin_Index = 5;
	public static int sound_is_on = 1;
	/// <summary>
	/// TutorialPopup restores Time.timeScale to this value when a prompt is dismissed, so a speed
	/// change stored here also holds after a tutorial pause.
	/// </summary>
	public static float unpaused_game_speed = 1f;
	/// <summary>
	/// Upgrade tables have one entry per bonus level, 0 to 6, and level 0 is the base value. A
	/// table whose entry 0 is 0 has no effect until the first upgrade.
	/// </summary>
	public static int[] bonus_online_seconds_per_coin = new int[] { 30, 26, 25, 24, 23, 22, 21 };
	public static int[] bonus_offline_minutes_per_coin = new int[] { 9, 8, 7, 6, 5, 4, 3 };
	public static int[] bonus_barrier_duration = new int[] { 19, 22, 23, 24, 25, 26, 27 };
	public static int[] bonus_red_coin_value_increase = new int[] { 0, 2, 3, 3, 3, 3, 4 };
	public static int[] bonus_blue_coin_value_increase = new int[] { 0, 2, 2, 3, 3, 3, 3 };
	public static int[] bonus_lightblue_coin_value_increase = new int[] { 0, 2, 2, 2, 3, 3, 3 };
	public static int[] bonus_silver_coin_value_increase = new int[] { 0, 1, 1, 1, 1, 2, 2 };
	public static int[] bonus_giant_coin_value_increase = new int[] { 0, 2, 3, 3, 4, 4, 5 };
	public static int[] bonus_XP_coin_value_increase = new int[] { 0, 1, 1, 1, 1, 2, 2 };
	public static int[] bonus_GC_coin_value_increase = new int[] { 0, 1, 1, 1, 1, 2, 2 };
	public static int[] bonus_special_drop_frequency_modifier = new int[] { 0, 10, 11, 12, 13, 14, 15 };
	public static int bonus_save_prize_from_side_chance = 1;
	/// <summary>
	/// This chance is a fraction: level 4 gives 0.25, and levels 0 and 1 both give 0.
	/// </summary>
	public static float[] bonus_save_coins_from_side_chance = new float[] { 0f, 0f, 0.15f, 0.2f, 0.25f, 0.35f, 0.45f };
	public static int[] bonus_coin_regen_limit = new int[] { 45, 50, 55, 60, 65, 70, 75 };
	public static int[] bonus_coin_shower_amount = new int[] { 8, 10, 11, 12, 13, 14, 15 };
	public static int[] giant_coin_prize_spawn_distance_multiplier = new int[] { 0, 5, 6, 7, 8, 9, 10 };
	public static int[] chance_to_change_to_silver = new int[] { 0, 5, 7, 9, 11, 13, 15 };
	/// <summary>
	/// Adds Progression.extra_limit_increase to the table entry; for example, level 2 gives 55 plus
	/// that increase.
	/// </summary>
	public static int Get_Coin_Regen_Limit() => bonus_coin_regen_limit[regen_limit_bonus_index] + Progression.extra_limit_increase;
	public static int Get_Chance_To_Change_To_Silver() => chance_to_change_to_silver[silver_coin_collection_bonus_index];
	/// <summary>
	/// Each loader reads one saved preference with 0 passed as the default, so a player with no
	/// save starts that bonus at level 0.
	/// </summary>
	public static void Set_Coin_Regeneration_Index() => coin_regen_bonus_index = sTools.Get_Pref("bears_cbonus", 0);
	public static void Set_Current_Barrier_Duration_Index() => coin_walls_bonus_index = sTools.Get_Pref("dice_cbonus", 0);
	public static void Set_Current_Special_Coin_Value_Index() => special_coin_value_bonus_index = sTools.Get_Pref("gems_cbonus", 0);
	public static void Set_Current_Drop_Frequency_Index() => drop_frequency_bonus_index = sTools.Get_Pref("hearts_cbonus", 0);
	public static void Set_Current_Chance_To_Save_Index() => save_from_sides_bonus_index = sTools.Get_Pref("whistles_cbonus", 0);
	public static void Set_Current_Coin_Regeneration_Index() => regen_limit_bonus_index = sTools.Get_Pref("yoyos_cbonus", 0);
	public static void Set_Current_Coin_Shower_Index() => coin_shower_bonus_index = sTools.Get_Pref("umbrellas_cbonus", 0);
	public static void Set_Current_XP_Bonus_Value() => bonus_xp_for_prizes_and_special_coins = sTools.Get_Pref("sunglasses_cbonus", 0);
	public static void Set_Giant_Coin_Prize_Bonus_Value() => giant_coin_prize_bonus_index = sTools.Get_Pref("fish_cbonus", 0);
	public static void Set_Bonus_Coin_Chance_Bonus_Value() => silver_coin_collection_bonus_index = sTools.Get_Pref("puppies_cbonus", 0);
	/// <summary>
	/// Loads all ten saved bonus values, then recounts initial_bonuses_unlocked from scratch;
	/// resetting it to 0 first keeps a repeat call from counting twice.
	/// </summary>
	public static void Set_All_Bonus_Indexes()
	{
		Set_Coin_Regeneration_Index();
		Set_Current_Barrier_Duration_Index();
		Set_Current_Special_Coin_Value_Index();
		Set_Current_Drop_Frequency_Index();
		Set_Current_Chance_To_Save_Index();
		Set_Current_Coin_Regeneration_Index();
		Set_Current_Coin_Shower_Index();
		Set_Current_XP_Bonus_Value();
		Set_Giant_Coin_Prize_Bonus_Value();
		Set_Bonus_Coin_Chance_Bonus_Value();
		// Counts each of the nine checks below whose value is above zero; with only the coin
		// shower and giant coin prize at level 1, the count is 2.
		initial_bonuses_unlocked = 0;
		if (coin_regen_bonus_index > 0)
		{
			initial_bonuses_unlocked++;
		}
		if (coin_walls_bonus_index > 0)
		{
			initial_bonuses_unlocked++;
		}
		if (special_coin_value_bonus_index > 0)
		{
			initial_bonuses_unlocked++;
		}
		if (drop_frequency_bonus_index > 0)
		{
			initial_bonuses_unlocked++;
		}
		if (save_from_sides_bonus_index > 0)
		{
			initial_bonuses_unlocked++;
		}
		if (regen_limit_bonus_index > 0)
		{
			initial_bonuses_unlocked++;
		}
		if (coin_shower_bonus_index > 0)
		{
			initial_bonuses_unlocked++;
		}
		if (bonus_xp_for_prizes_and_special_coins > 0)
		{
			initial_bonuses_unlocked++;
		}
		if (giant_coin_prize_bonus_index > 0)
		{
			initial_bonuses_unlocked++;
		}
	}
	public static void Reset_Static_Vars()
	{
	}
}
