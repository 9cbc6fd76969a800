// Tests of the rules that the jobs rest on, related cases grouped.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests call the scripts in the test's own load context, so PlayerPrefs, Progression and the
/// other statics are shared between them. Tests that read those statics set them first, while tests
/// that need a whole host still make a Game.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Only month, day, hour and minute are saved, so the year of a logoff is never known.
    /// </summary>
    static void Logoff(int month, int day, int hour, int minute)
    {
        PlayerPrefs.SetInt("logoff_month", month);
        PlayerPrefs.SetInt("logoff_day", day);
        PlayerPrefs.SetInt("logoff_hour", hour);
        PlayerPrefs.SetInt("logoff_minute", minute);
    }

    [Fact]
    public void Minutes_passed_since_the_saved_logoff()
    {
        PlayerPrefs.DeleteAll();
        var time = new TimeScript();
        // With no logoff saved, no minutes have passed.
        Assert.Equal(0, time.Determine_Minutes_Passed(new DateTime(2026, 5, 10, 10, 50, 0)));
        Logoff(5, 10, 10, 5);
        Assert.Equal(45, time.Determine_Minutes_Passed(new DateTime(2026, 5, 10, 10, 50, 0)));
        Logoff(5, 10, 22, 50);
        // From 22:50 to 01:10 the next day is 70 + 70 = 140 minutes.
        Assert.Equal(140, time.Determine_Minutes_Passed(new DateTime(2026, 5, 11, 1, 10, 0)));
        Logoff(5, 10, 10, 0);
        Assert.Equal(1440, time.Determine_Minutes_Passed(new DateTime(2026, 5, 11, 11, 0, 0)));
        // Forty-seven hours return 1440, the same as exactly one day.
        Assert.Equal(1440, time.Determine_Minutes_Passed(new DateTime(2026, 5, 12, 9, 0, 0)));
        Logoff(4, 30, 23, 0);
        // Each case here where the month differs returns 1440. That holds even across 30 April
        // 23:00 to 1 May 01:00, where only two hours passed, and across a year end ten minutes
        // long.
        Assert.Equal(1440, time.Determine_Minutes_Passed(new DateTime(2026, 5, 1, 1, 0, 0)));
        Logoff(4, 10, 9, 0);
        Assert.Equal(1440, time.Determine_Minutes_Passed(new DateTime(2026, 5, 10, 9, 30, 0)));
        Logoff(12, 31, 23, 50);
        Assert.Equal(1440, time.Determine_Minutes_Passed(new DateTime(2027, 1, 1, 0, 10, 0)));
    }

    [Fact]
    public void Level_requirements_and_the_level_up_bonus_cycle()
    {
        // XP equal to a requirement already counts as the next level: 39 stays at level 1 and 40
        // reaches level 2. Each requirement given is the XP that ends the level reached.
        foreach (var (xp, level, req) in new[] { (0, 1, 40f), (39, 1, 40f), (40, 2, 100f), (160, 4, 220f), (219, 4, 220f), (220, 5, 304.4f), (305, 6, 390.488f) })
        {
            Progression.Loading_Determine_Level_And_Level_Reqs(xp);
            Assert.Equal(level, Progression.current_level);
            Assert.Equal(req, Progression.level_req, 3);
        }
        // Levelling up live gives the requirements that loading gives.
        Progression.current_level = 1;
        Progression.level_req = Progression.starting_level_req;
        var progression = new Progression();
        foreach (var req in new[] { 100f, 160f, 220f, 304.4f, 390.488f })
        {
            Progression.current_level++;
            progression.Set_Level_Req_When_Leveling_Up();
            Assert.Equal(req, Progression.level_req, 3);
        }
        // Setting 450 XP and recomputing moves the level and the level-up bonus state forward
        // together.
        Progression.current_xp = 450;
        Progression.Set_Progression();
        Assert.Equal(7, Progression.current_level);
        Assert.Equal(2, Progression.level_up_bonus);
        Assert.Equal(1, Progression.extra_limit_increase);
    }

    [Fact]
    public void The_combo_threshold_and_the_choice_of_special_drop()
    {
        var game = new Game();
        dynamic pan = game.Script("pan_player_script"), spawner = game.Script("spawner_script");
        dynamic prizes = game.Script("collections_manager_script").a_obj_trinkets_in_play_area;
        // The pan starts needing 40. The calls below lower the count, and reaching 0 adds a prize
        // (1 to 2) and raises the requirement to 83.
        Assert.Equal(40, Game.Field(pan, "m_bonus_count_requirement"));
        pan.Apply_Coin_Bonus(3);
        Assert.Equal(36, Game.Field(pan, "m_bonus_count"));
        pan.Apply_Coin_Bonus(1);
        Assert.Equal(0, Game.Field(pan, "m_bonus_count"));
        Assert.Equal(2, prizes.length);
        Assert.Equal(83, Game.Field(pan, "m_bonus_count_requirement"));
        pan.Apply_Coin_Bonus(6);
        Assert.Equal(81, Game.Field(pan, "m_bonus_count"));

        int specials = spawner.m_special_coins_in_game.length;
        // Each call adds one special coin and counts the drop in the saved counter. The third call
        // makes a coin of type 4 and no prize.
        pan.Determine_Bonus_Type();
        pan.Determine_Bonus_Type();
        Assert.Equal(specials + 2, spawner.m_special_coins_in_game.length);
        Assert.Equal("2", game.Pref("special_drop_counter"));
        pan.Determine_Bonus_Type();
        Assert.Equal(specials + 3, spawner.m_special_coins_in_game.length);
        Assert.Equal(2, prizes.length);
        Assert.Equal(4, Game.Field(spawner.m_special_coins_in_game[specials + 2].GetComponent("Coin"), "m_coin_type"));

        var hearts = new Game(Game.WritePrefs(("hearts_cbonus", 1), ("got_prize_once", 1)));
        dynamic heartsPan = hearts.Script("pan_player_script");
        // With hearts at tier 1, the same call that left 81 of 83 in the first game brings this
        // count to 0.
        heartsPan.Apply_Coin_Bonus(6);
        Assert.Equal(0, Game.Field(heartsPan, "m_bonus_count"));
    }

    [Fact]
    public void A_collection_tier_is_its_lowest_count_capped_at_six_and_selling_the_last_of_a_set_warns()
    {
        // Dice counts of 3, 1, 5 and 2 give tier 1, the lowest of the four. The tier sets both the
        // dice pref and the coin walls bonus index.
        var game = new Game(Game.WritePrefs(("collectable10", 3), ("collectable11", 1), ("collectable12", 5), ("collectable13", 2)));
        dynamic manager = game.Script("collections_manager_script");
        dynamic dice = manager.A_COLLECTION_SCRIPTS[1];
        dice.Update_Tier_Status();
        Assert.Equal("1", game.Pref("dice_cbonus"));
        Assert.Equal(1, game.Get("State", "coin_walls_bonus_index"));
        for (int i = 0; i < 4; i++)
            game.Call("UnityEngine.PlayerPrefs", "SetInt", "collectable1" + i, 9);
        // With every count at 9, the tier is capped at 6.
        dice.Update_Tier_Status();
        Assert.Equal("6", game.Pref("dice_cbonus"));

        manager.Clicked_On_Trinket(dice.A_COLLECTABLES_TEXT[0].gameObject);
        Assert.False(dice.Selling_Will_Lock_Bonus());
        for (int i = 0; i < 4; i++)
            game.Call("UnityEngine.PlayerPrefs", "SetInt", "collectable1" + i, 1);
        // With every count at 1, selling one would take the tier from 1 to 0, so it warns. Once
        // item 13 is at 0 the tier is already 0, and nothing is left to lock.
        Assert.True(dice.Selling_Will_Lock_Bonus());
        game.Call("UnityEngine.PlayerPrefs", "SetInt", "collectable13", 0);
        Assert.False(dice.Selling_Will_Lock_Bonus());
    }

    [Fact]
    public void Xp_coins_follow_the_level_edges()
    {
        var spawner = new Spawner();
        // Each case gives a level, an index in and the index expected out. Below level 50, 10
        // becomes 7 and 9 becomes 6. From 50, 6 becomes 9 and 7 stays. At 74, 10 still becomes 7,
        // and from 75, 7 becomes 10 and 6 stays.
        foreach (var (level, from, to) in new[] { (10, 10, 7), (10, 9, 6), (49, 9, 6), (50, 6, 9), (50, 7, 7), (74, 10, 7), (75, 7, 10), (75, 6, 6) })
        {
            Progression.current_level = level;
            Assert.Equal(to, spawner.Convert_XP_Coin_Index_Based_On_Level(from));
        }
    }

    [Fact]
    public void Friction_follows_the_coin_count_and_pieces_out_of_bounds_are_removed()
    {
        var game = new Game();
        dynamic spawner = game.Script("spawner_script");
        // Twelve new coins on top of the 48 starting ones make 60, which sets floor friction to
        // 0.18 and coin friction to 0.27.
        for (int i = 0; i < 12; i++)
            spawner.Spawn_Coin(spawner.TRANS_COIN_SPAWN.position, spawner.TRANS_COIN_SPAWN.rotation);
        game.Run("wait 0.1");
        Assert.Equal(0.18f, (float)spawner.COLLIDER_FLOOR.material.dynamicFriction, 3);
        dynamic coin = spawner.Get_Random_Gold_Coin();
        Assert.Equal(0.27f, (float)coin.GetComponent("Coin").COLLIDER.material.dynamicFriction, 3);

        coin.transform.position = (dynamic)game.Vector(1.3f, 0.1f, 0);
        // At x 1.3 the coin is kept. At 1.31 it is removed, and the one coin fewer (59) raises
        // floor friction to 0.30 after the next update.
        spawner.Destroy_If_Out_Of_Bounds(coin.transform);
        Assert.Equal(60, spawner.Get_Total_Coins());
        coin.transform.position = (dynamic)game.Vector(1.31f, 0.1f, 0);
        spawner.Destroy_If_Out_Of_Bounds(coin.transform);
        Assert.Equal(59, spawner.Get_Total_Coins());
        game.Run("wait 0.1");
        Assert.Equal(0.30f, (float)spawner.COLLIDER_FLOOR.material.dynamicFriction, 3);
    }

    [Fact]
    public void The_offline_grant_stops_at_the_limit_and_the_online_timer_counts_down()
    {
        var full = new Game(Game.WritePrefs(("total_coins", 45)));
        // At the limit, the start shows the message and leaves the regen timer empty.
        Assert.Contains("You already have\\nmore coins than the Coin\\nRegeneration Limit.", full.Started);

        var game = new Game(Game.WritePrefs(("total_coins", 30), ("bears_cbonus", 2)));
        game.Run("wait 1");
        int real = (int)game.Get("UnityEngine.Time", "realtimeSinceStartup");
        // At bears tier 2 the online timer runs on 25 seconds and shows the seconds left. For
        // example, one real second shows "24".
        Assert.Equal((25 - real % 25).ToString(), game.Script("game_script").TEXT_REGEN_TIMER.text);
        Assert.Equal("", full.Script("game_script").TEXT_REGEN_TIMER.text);
    }

    [Fact]
    public void Pref_helpers_and_number_text()
    {
        PlayerPrefs.DeleteAll();
        // Each getter returns the default while the key is absent, and the stored value once it is
        // set.
        Assert.Equal(7, sTools.Get_Pref("count", 7));
        Assert.Equal(1.5f, sTools.Get_Pref("ratio", 1.5f));
        Assert.Equal("none", sTools.Get_Pref("name", "none"));
        PlayerPrefs.SetInt("count", 3);
        Assert.Equal(3, sTools.Get_Pref("count", 7));
        // Each call steps the saved value and wraps it at 3. Starting absent, four calls give 1,
        // 2, 0, 1.
        Assert.Equal(new[] { 1, 2, 0, 1 }, new[] { 0, 0, 0, 0 }.Select(_ => sTools.Get_Next_Cycle_Pref("cycle", 3)).ToArray());
        // Increment returns and stores the new total: absent plus 5 is 5, then 5 + 3 is 8.
        Assert.Equal(5, sTools.Increment_Pref("bumped", 5));
        Assert.Equal(8, sTools.Increment_Pref("bumped", 3));
        Assert.Equal(8, PlayerPrefs.GetInt("bumped"));

        Assert.Equal("0", sTools.Add_Commas_To_Number(0));
        Assert.Equal("999", sTools.Add_Commas_To_Number(999));
        Assert.Equal("1,000", sTools.Add_Commas_To_Number(1000));
        Assert.Equal("1,234,567", sTools.Add_Commas_To_Number(1234567));
        Assert.Equal("-123", sTools.Add_Commas_To_Number(-123));
        // The value is cut, not rounded (3.456 gives "3.45"), and no zero is kept before the
        // point. A negative number gives "ERROR".
        Assert.Equal("3.45", sTools.Truncate_Number_Two_Digits(3.456f));
        Assert.Equal(".05", sTools.Truncate_Number_Two_Digits(0.05f));
        Assert.Equal(".50", sTools.Truncate_Number_Two_Digits(0.5f));
        Assert.Equal("12.00", sTools.Truncate_Number_Two_Digits(12));
        Assert.Equal("ERROR", sTools.Truncate_Number_Two_Digits(-1));
    }

    [Fact]
    public void Free_coins_credit_only_the_increase_and_purchases_two_seconds_apart()
    {
        var game = new Game();
        dynamic tapjoy = game.Script("tapjoy_script"), billing = game.Script("IAP_script");
        game.Run("wait 0.5");
        // Each pair is a total reported by the offer wall and the coins expected after it. 100
        // credits 100 and 120 credits 20. 50 credits nothing, but 60 then credits 10, so the mark
        // has moved to 50. The closing 0 credits nothing and leaves the saved mark at 60.
        foreach (var (total, coins) in new[] { (100, 145), (120, 165), (50, 165), (60, 175), (0, 175) })
        {
            tapjoy.Add_Free_Coins_To_Player(total);
            Assert.Equal(coins, game.Coins);
        }
        Assert.Equal("60", game.Pref("tj_coins_rec"));

        game.Run("wait 2.1");
        // Two purchases in the same moment credit only the first (175 + 50 = 225). After 2.1
        // seconds the same product credits 300 again (525).
        billing.Purchase_Complete("leftover_get_50_coins");
        billing.Purchase_Complete("leftover_get_300_coins");
        Assert.Equal(225, game.Coins);
        game.Run("wait 2.1");
        billing.Purchase_Complete("leftover_get_300_coins");
        Assert.Equal(525, game.Coins);
    }
}
