// One test a job of the game, each run through the host's scenes and commands.
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Every test builds its own Game, and each Game loads the scripts in a fresh load context, so no
/// test sees coins, prefs or statics left by another. Started and Run return the host's output
/// text, and the asserts search it for lines such as "screen:", "log:" and the marked lines whose
/// name follows "+", "-" or "~".
/// </summary>
public class JobTests
{
    /// <summary>
    /// Tap points shared by the tests. The names give the button or area each tap is expected to
    /// hit, and the tests below rely on that.
    /// </summary>
    const string CONTINUE = "tap 160 100", BOARD = "tap 100 340", PRIZES = "tap 40 70", SHOP = "tap 280 70";

    [Fact]
    public void Loading_seeds_a_first_time_player_and_reads_a_returning_one()
    {
        // With no prefs argument Game writes to a new temporary file, so the host starts as a
        // first-time player and seeds the board with three special coins, one prize and 45 coins.
        var first = new Game();
        Assert.True(first.Get("State", "is_new_player"));
        Assert.Equal(3, first.Script("spawner_script").m_special_coins_in_game.length);
        Assert.Equal(1, first.Script("collections_manager_script").a_obj_trinkets_in_play_area.length);
        Assert.Contains("+ Text_Total_Coins: \"45\"", first.Started);

        // WritePrefs stamps the logoff time as now, so no minutes pass and the 30 coins are not
        // topped up. A regen bonus index of 2 shows a 7-minute offline rate, against the 9 minutes
        // a new player sees.
        var back = new Game(Game.WritePrefs(("total_coins", 30), ("bears_cbonus", 2), ("current_xp", 150), ("sound_onoff", 0)));
        Assert.False(back.Get("State", "is_new_player"));
        Assert.Equal(30, back.Coins);
        Assert.Equal(2, back.Get("State", "coin_regen_bonus_index"));
        Assert.Equal(150f, back.Get("Progression", "current_xp"));
        Assert.Equal(0, back.Get("State", "sound_is_on"));
        // Nothing was saved as being in play, so a returning player gets none of the seeded
        // prizes.
        Assert.Equal(0, back.Script("collections_manager_script").a_obj_trinkets_in_play_area.length);
        Assert.Contains("+ Text_Offline_Rate: \"7 Minutes\"", back.Started);
    }

    [Fact]
    public void Welcome_screen_starts_the_systems_and_its_buttons_work()
    {
        var game = new Game();
        foreach (var shown in new[] { "screen: Welcome_Screen", "+ Tap_Here_Top_Left", "+ Text_Total_Coins: \"45\"", "+ Text_XP: \"0/40\"",
                                      "+ Text_Offline_Rate: \"9 Minutes\"", "+ Text_Online_Rate: \"30 Seconds\"", "+ Text_Income_Rules_2: \"45 Coins\"", "log: ad banner" })
            Assert.Contains(shown, game.Started);
        // This count includes every coin on the board. After a quit with no drops it is saved as
        // 36 + 9 plus the 3 specials, as the last test checks.
        Assert.Equal(48, game.Script("spawner_script").Get_Total_Coins());

        Assert.Contains("+ Prompt_Why_Message", game.Run("tap 270 170"));
        // The prompt is still up after 3.5 seconds and gone one second later, so it hides
        // somewhere between those two times.
        Assert.DoesNotContain("- Prompt_Why_Message", game.Run("wait 3.5"));
        Assert.Contains("- Prompt_Why_Message", game.Run("wait 1"));

        // Tapping this spot turns sound off, and the change is written to the prefs file at once,
        // not only on quit.
        game.Run("tap 50 170");
        Assert.Equal(0, game.Get("State", "sound_is_on"));
        Assert.Equal("0", game.Pref("sound_onoff"));
        // Dragged from Continue onto Why?, neither is taken and both lose the pressed colour.
        dynamic welcome = game.Script("welcome_screen_script");
        Assert.DoesNotContain("Prompt_Why_Message", game.Run("drag 160 100 270 170"));
        Assert.Equal(0f, (float)welcome.RENDERER_T_WHY.material.color.g);
        Assert.Equal(0f, (float)welcome.RENDERER_T_CONTINUE.material.color.g);
        // A real press on Continue also leaves the button's green channel at 0 once the screen has
        // changed.
        Assert.Contains("screen: Game", game.Run(CONTINUE));
        Assert.Equal(0f, (float)welcome.RENDERER_T_CONTINUE.material.color.g);
    }

    [Fact]
    public void A_tap_on_the_board_drops_a_coin_four_in_four_seconds()
    {
        var game = new Game();
        game.Run(CONTINUE);
        // The first board tap hides the hint, takes one coin (45 to 44) and adds one coin to the
        // board (48 to 49).
        string first = game.Run(BOARD);
        Assert.Contains("- Tap_Here_Bottom_Left", first);
        Assert.Contains("~ Text_Total_Coins: \"45\" -> \"44\"", first);
        Assert.Equal(49, game.Script("spawner_script").Get_Total_Coins());

        // Four taps right after the first would make five drops within four seconds. Only three
        // are taken (44 to 41), and the refused one plays the max sound and hides a dot.
        string dots = game.Run(BOARD, BOARD, BOARD, BOARD, "wait 0.1");
        Assert.Equal(41, game.Coins);
        Assert.Contains("log: sound: max_coins_placed", dots);
        Assert.Contains("- Dot_1", dots);
        // After four seconds the dot comes back, so the next tap drops again (41 to 40).
        Assert.Contains("+ Dot_1", game.Run("wait 4"));
        game.Run(BOARD);
        Assert.Equal(40, game.Coins);

        game.Set("State", "player_coins", 0);
        // With no coins a tap shows the arrows, and the count stays at 0 rather than going
        // negative.
        Assert.Contains("+ No_Coins_Arrows", game.Run("wait 4", BOARD));
        Assert.Equal(0, game.Coins);
    }

    [Fact]
    public void Coins_regenerate_every_thirty_seconds_below_the_limit()
    {
        var game = new Game();
        game.Run(CONTINUE, BOARD, "wait 2");
        // The regen timer text changes from one second to the next, whatever its values are.
        Assert.Matches("Text_Regen_Timer: \"[0-9]+\" -> \"[0-9]+\"", game.Run("wait 1"));
        // Thirty seconds restore the one coin dropped (44 to 45) and save it. The next 30 seconds
        // add nothing, because 45 is the limit.
        string regenerated = game.Run("wait 30");
        Assert.Equal(45, game.Coins);
        Assert.Equal("45", game.Pref("total_coins"));
        Assert.Contains("log: sound: coin_regenerating", regenerated);
        Assert.Contains("~ Text_Regen_Timer: ", regenerated);
        game.Run("wait 30");
        Assert.Equal(45, game.Coins);
    }

    [Fact]
    public void Minutes_offline_give_coins_up_to_the_limit_also_while_running()
    {
        // The logoff hour, day and month are moved two hours back, and the minute is kept. The gap
        // is then 120 minutes, which at the 9-minute rate would be 13 coins, but 40 coins only
        // rise to the 45 limit, so 5 are granted.
        var hourAgo = DateTime.Now.AddHours(-2);
        string prefs = Game.WritePrefs(("total_coins", 40));
        File.WriteAllLines(prefs, File.ReadAllLines(prefs).Select(l => l.StartsWith("logoff_hour") ? "logoff_hour int " + hourAgo.Hour
                                                                     : l.StartsWith("logoff_day") ? "logoff_day int " + hourAgo.Day
                                                                     : l.StartsWith("logoff_month") ? "logoff_month int " + hourAgo.Month : l));
        var game = new Game(prefs);
        Assert.Equal(45, game.Coins);
        Assert.Contains("you gained 5 Coins.", game.Started);

        game.Run(CONTINUE, BOARD, BOARD, "wait 2");
        Assert.Equal(43, game.Coins);
        // The same logoff time is written into the running game's prefs. Within 1.2 seconds the
        // game goes back to the Welcome screen and tops 43 coins back up to 45.
        game.Call("UnityEngine.PlayerPrefs", "SetInt", "logoff_hour", hourAgo.Hour);
        game.Call("UnityEngine.PlayerPrefs", "SetInt", "logoff_day", hourAgo.Day);
        game.Call("UnityEngine.PlayerPrefs", "SetInt", "logoff_month", hourAgo.Month);
        Assert.Contains("screen: Welcome_Screen", game.Run("wait 1.2"));
        Assert.Equal(45, game.Coins);
    }

    [Fact]
    public void The_board_is_laid_out_saved_on_quit_and_restored()
    {
        var game = new Game();
        // A quit saves every coin by kind. The three counts add up to the 48 starting coins plus
        // the one dropped.
        game.Run(CONTINUE, BOARD, "wait 2", "quit");
        Assert.Equal("1", game.Pref("saved_all_coins"));
        Assert.Equal(49, int.Parse(game.Pref("s_nb_coins_saved")) + int.Parse(game.Pref("s_b_coins_saved")) + int.Parse(game.Pref("sp_coins_saved")));

        var back = new Game(game.Prefs);
        Assert.Equal(49, back.Script("spawner_script").Get_Total_Coins());
        back.Run("quit");
        // Coin 0's saved z is rewritten to 5. The next load then keeps one coin fewer (48), so a
        // coin saved at that place is not restored.
        File.WriteAllLines(back.Prefs, File.ReadAllLines(back.Prefs).Select(l => l.StartsWith("s_bCoinz0 ") ? "s_bCoinz0 float 5" : l));
        Assert.Equal(48, new Game(back.Prefs).Script("spawner_script").Get_Total_Coins());
    }

    [Fact]
    public void The_plow_sweeps_and_saves_the_special_coins()
    {
        var game = new Game();
        game.Run(CONTINUE);
        dynamic special = game.Script("spawner_script").m_special_coins_in_game[0];
        special.transform.position = (dynamic)game.Vector(0.25f, 0.1f, -1.5f);
        // Moving the coin does not change its saved x at once. Within three seconds the saved
        // value follows the new position.
        Assert.Equal("-0.1732925", game.Pref("s_sp_coin_x0"));
        game.Run("wait 3");
        Assert.Equal("0.25", game.Pref("s_sp_coin_x0"));
    }

    /// <summary>
    /// Writes one special coin per given type, all at x 0, with z starting at -2.35 and rising 0.05
    /// for each. For example, Specials(1, 2) gives coin 0 of type 1 at z -2.35, coin 1 of type 2 at
    /// z -2.30, and sp_coins_saved 2.
    /// </summary>
    static string Specials(params int[] types) => Game.WritePrefs(types.SelectMany((type, i) => new (string, object)[] {
        ("s_sp_coin_type" + i, type), ("s_sp_coin_x" + i, 0f), ("s_sp_coin_z" + i, -2.35f + 0.05f * i) })
        .Append(("sp_coins_saved", types.Length)).Append(("got_prize_once", 1)).ToArray());

    [Fact]
    public void Each_special_coin_in_the_pan_has_its_effect()
    {
        var game = new Game(Specials(1, 2, 3, 4, 5, 6));
        dynamic spawner = game.Script("spawner_script");
        game.Run(CONTINUE);
        int total = spawner.Get_Total_Coins();
        // The asserts expect the falls to come in the order the coins were written, type 1 first.
        // This one adds a coin to the player (45 to 46).
        Assert.Contains("+ Blue_Coin_Message", game.Run("fall 1"));
        Assert.Equal(46, game.Coins);
        game.Run("wait 2");
        // The fallen coin leaves the board and eight coins arrive within two seconds.
        Assert.Equal(total - 1 + 8, spawner.Get_Total_Coins());

        Assert.Contains("+ Red_Coin_Message", game.Run("fall 1"));
        Assert.Contains("log: sound: giant_coin_falling", game.Run("wait 2"));
        bool giantCoin = false;
        foreach (dynamic coin in spawner.m_special_coins_in_game)
            giantCoin |= Game.Field(coin.GetComponent("Coin"), "m_coin_type") == 11;
        Assert.True(giantCoin);

        Assert.Contains("+ Teal_Coin_Message", game.Run("fall 1"));
        Assert.Contains("log: sound: barriers", game.Run("wait 1"));
        // The teal coin raises the barriers, which is seen as the hole fillers moving below z 1.2.
        Assert.True(game.Script("game_script").TRANS_HOLE_FILLERS.localPosition.z < 1.2f);

        int coins = game.Coins;
        float xp = game.Get("Progression", "current_xp");
        // The fourth coin gives 2 coins and 3 XP and shows "+2" in the popup.
        string silver = game.Run("fall 1");
        Assert.Contains("~ Text_Coin_Income_Popup: \"\" -> \"+2\"", silver);
        Assert.Equal(coins + 2, game.Coins);
        Assert.Equal(xp + 3, game.Get("Progression", "current_xp"));

        int specials = spawner.m_special_coins_in_game.length;
        Assert.Contains("+ Coin_Gift_Message", game.Run("fall 1"));
        // The gift coin leaves the board and four new specials replace it.
        Assert.Equal(specials - 1 + 4, spawner.m_special_coins_in_game.length);

        xp = game.Get("Progression", "current_xp");
        Assert.Contains("+ Bonus_XP_Message", game.Run("wait 4", "fall 1"));
        // Between the last fall and its bonus, XP rises by 20 in all.
        Assert.Equal(xp + 5 + 15, game.Get("Progression", "current_xp"));
    }

    [Fact]
    public void A_combo_shows_its_messages_and_feeds_special_drops()
    {
        var game = new Game();
        game.Run(CONTINUE);
        // Five coins falling at once show the x5 combo and raise the coins from 45 to 51. Two
        // seconds later a special coin and a prize are made and the combo text is hidden.
        string combo = game.Run("fall 5");
        Assert.Contains("+ Combo_5: \"Combo x5\"", combo);
        Assert.Equal(51, game.Coins);
        string drops = game.Run("wait 2");
        Assert.Contains("log: sound: create_special_coin", drops);
        Assert.Contains("log: sound: new_prize_appears", drops);
        Assert.Contains("- Combo_5", drops);
    }

    [Fact]
    public void Landing_coins_sound_may_turn_silver_and_the_giant_coin_shakes_the_board()
    {
        // Puppies tier 6 lets landing coins turn special. Game seeds Random with 5, so the same
        // round always produces one. The loop stops early once it does, and gives up after ten
        // rounds.
        var game = new Game(Game.WritePrefs(("puppies_cbonus", 6)));
        game.Run(CONTINUE);
        string landings = "";
        for (int i = 0; i < 10 && !landings.Contains("create_special_coin"); i++)
            landings += game.Run(BOARD, BOARD, BOARD, BOARD, "wait 4");
        Assert.Contains("log: sound: new_coin_landing_", landings);
        Assert.Contains("log: sound: create_special_coin", landings);

        // One red coin is saved, so the first fall makes the giant coin. Its landing vibrates,
        // plays a sound and throws the gold coins up at 1.22.
        var giant = new Game(Specials(2));
        giant.Run(CONTINUE, "fall 1");
        string quake = giant.Run("wait 2");
        Assert.Contains("log: vibrate", quake);
        Assert.Contains("log: sound: giant_coin_landing", quake);
        dynamic coin = giant.Script("spawner_script").Get_Random_Gold_Coin();
        Assert.Equal(1.22f, (float)coin.rigidbody.velocity.y, 3);
    }

    [Fact]
    public void A_prize_counts_in_its_collection_and_completing_a_set_unlocks_a_tier()
    {
        var game = new Game();
        game.Run(CONTINUE);
        // A prize is counted in its collectable pref and gives 10 XP.
        string prize = game.Run("prize");
        Assert.Contains("+ Prize_Message: \"Prize!\"", prize);
        Assert.Equal("1", game.Pref("collectable01"));
        Assert.Equal(10f, game.Get("Progression", "current_xp"));

        // Items 00, 02 and 03 of set 0 are owned, and the prize for member 1 is saved in play.
        // Collecting it completes the set, unlocks tier 1 and sets the regen bonus index to 1.
        var set = new Game(Game.WritePrefs(("collectable00", 1), ("collectable02", 1), ("collectable03", 1), ("trinks_saved", 1),
            ("s_trink_set0", 0), ("s_trink_member0", 1), ("s_trink_pos_x0", 0.4f), ("s_trink_pos_y0", 0.3f), ("s_trink_pos_z0", -1.3f)));
        set.Run(CONTINUE, "prize");
        string unlocked = set.Run("wait 2");
        Assert.Contains("screen: Collections", unlocked);
        Assert.Contains("~ Text_Unlocked: \"\" -> \"Tier 1 of 6 unlocked!\"", unlocked);
        Assert.Contains("log: sound: collection_unlocked", unlocked);
        Assert.Equal(1, set.Get("State", "coin_regen_bonus_index"));

        // Selecting the Bear and selling it drops the set below a full one, so the tier is
        // relocked and the index and bears pref go back to 0.
        string relocked = set.Run("wait 2", "tap 50 420", "tap 270 35", "wait 1");
        Assert.Contains("log: sound: collection_relocked", relocked);
        Assert.Equal(0, set.Get("State", "coin_regen_bonus_index"));
        Assert.Equal("0", set.Pref("bears_cbonus"));

        // A saved prize of no collection is not loaded, and a later prize counts in its own.
        var stray = new Game(Game.WritePrefs(("trinks_saved", 1), ("s_trink_set0", 12)));
        // Set 12 is not loaded, so this "prize" can only show because a new prize was made after
        // the falls.
        stray.Run(CONTINUE, "fall 40", "wait 5");
        Assert.Contains("+ Prize_Message", stray.Run("prize"));
    }

    [Fact]
    public void The_collections_screen_scrolls_shows_items_and_sells_them()
    {
        var game = new Game(Game.WritePrefs(("collectable00", 1), ("collectable01", 1), ("collectable02", 1), ("collectable03", 2), ("bears_cbonus", 1)));
        game.Run(CONTINUE);
        Assert.Contains("screen: Collections", game.Run(PRIZES, "wait 3"));
        // Each item of set 0 was owned, with item 03 owned twice, so the Bear sells for 25 coins
        // and warns that the bonus will lock.
        string bear = game.Run("tap 50 420");
        Assert.Contains("~ Text_Line_3_Trade_Message: \"\" -> \"Sell Bear for 25 Coins.\"", bear);
        Assert.Contains("\"Selling this will lock the bonus!\"", bear);
        // The sale adds 25 coins (45 to 70). Selling again is refused with a sound, because none
        // is left.
        string sold = game.Run("tap 270 35");
        Assert.Equal(70, game.Coins);
        Assert.Contains("~ Bears_1: \"x1\" -> \"x0\"", sold);
        Assert.Contains("log: sound: cant_sell", game.Run("tap 270 35"));
        Assert.Equal(70, game.Coins);
        Assert.Contains("~ Text_Line_3_Trade_Message: \"\" -> \"Sell Die for 25 Coins.\"", game.Run("tap 290 420", "tap 50 360"));
        Assert.Contains("Coin Walls stay up longer.", game.Run("tap 290 360"));

        dynamic list = game.Script("collections_manager_script").transform;
        // A drag releases the list with speed: after one second it has moved further than where it
        // was let go.
        game.Run("drag 160 200 160 400");
        float released = list.localPosition.y;
        Assert.True(released > 0.3f);
        game.Run("wait 1");
        Assert.True(list.localPosition.y > released);
        // Placed past its end at 4.2, the list is pulled back and comes to rest at 3.6 within two
        // seconds.
        list.localPosition = (dynamic)game.Vector(0, 4.2f, 0);
        game.Run("wait 2");
        Assert.Equal(3.6f, (float)list.localPosition.y, 3);
        Assert.Contains("screen: Game", game.Run("tap 280 455"));
    }

    [Fact]
    public void Xp_levels_up_through_the_bonus_cycle()
    {
        var game = new Game(Game.WritePrefs(("current_xp", 39)));
        game.Run(CONTINUE);
        // At 39 XP, one falling coin makes 40, which is level 2's requirement, and the new XP is
        // saved. Level 2's bonus raises the barriers and announces the coin shower next.
        string up = game.Run("fall 1", "wait 2");
        Assert.Equal(2, game.Get("Progression", "current_level"));
        Assert.Equal("40", game.Pref("current_xp"));
        Assert.Contains("+ Level_Up_Message: \"Level Up!\"", up);
        Assert.Contains("log: sound: barriers", up);
        Assert.Contains("+ Bonus_Coin_Shower: \"Next bonus: Coin Shower\"", up);

        dynamic spawner = game.Script("spawner_script");
        int total = spawner.Get_Total_Coins();
        // Each XP value set below sits one under the next level's requirement (100, 160, 220, and
        // 305 past 304.4), so one fall goes through the cycle: coin shower, giant coin, special
        // coin, then +1 regen limit (45 to 46).
        game.Set("Progression", "current_xp", 99f);
        game.Run("wait 2", "fall 1", "wait 3");
        Assert.Equal(total - 1 + 8, spawner.Get_Total_Coins());
        game.Set("Progression", "current_xp", 159f);
        Assert.Contains("log: sound: giant_coin_falling", game.Run("wait 2", "fall 1", "wait 3"));
        game.Set("Progression", "current_xp", 219f);
        Assert.Contains("log: sound: create_special_coin", game.Run("wait 2", "fall 1", "wait 2"));
        game.Set("Progression", "current_xp", 304f);
        Assert.Contains("+ Plus_1_Regen_Message: \"+1 Regen Limit\"", game.Run("wait 2", "fall 1", "wait 5"));
        Assert.Equal(46, game.Call("State", "Get_Coin_Regen_Limit"));
    }

    [Fact]
    public void Menus_and_keys_move_between_screens_and_quit()
    {
        var game = new Game();
        game.Run(CONTINUE);
        Assert.Contains("screen: Coin_Shop", game.Run(SHOP));
        Assert.Contains("screen: Game", game.Run("tap 60 60"));
        Assert.Contains("screen: Exit_Dialog", game.Run("key Escape"));
        Assert.Contains("screen: Game", game.Run("tap 220 200"));
        Assert.Contains("screen: Options", game.Run("key Menu"));
        Assert.Contains("screen: Game", game.Run("key Escape"));
        game.Run("key Menu");
        Assert.Contains("screen: Game", game.Run("tap 160 100"));

        // The URL log line is the second line of the tap's output. After 112 seconds the same tap
        // opens a different address.
        string url = game.Run("tap 160 20").Split('\n')[1];
        Assert.StartsWith("log: open URL: https://", url);
        game.Run("wait 112");
        string next = game.Run("tap 160 20").Split('\n')[1];
        Assert.StartsWith("log: open URL: https://", next);
        Assert.NotEqual(url, next);

        // Escape opens the exit dialog and the tap confirms it. A fresh game is used for Home
        // because the first one has already quit.
        game.Run("key Escape", "tap 100 200", "wait 0.2");
        Assert.True(game.Get("UnityEngine.Engine", "quit"));
        var home = new Game();
        Assert.Contains("log: quit", home.Run("key Home", "wait 0.2"));
    }

    [Fact]
    public void Buying_coins_connects_and_answers_cancelled_offline_or_paid()
    {
        var game = new Game();
        game.Run(CONTINUE, SHOP);
        Assert.Contains("~ Text_Communicating: \"\" -> \"Connecting\"", game.Run("tap 160 380", "wait 0.2"));
        game.Run("tap 160 320");
        Assert.Contains("Purchase Cancelled", game.Run("wait 1"));
        // Only one purchase request reaches billing, and the cancel answer leaves the coins alone.
        Assert.Equal(1, game.Log.Split('\n').Count(l => l.StartsWith("billing: purchase requested")));
        game.Run("net off", "wait 2", "tap 160 260");
        Assert.Contains("\"Internet Connection Required.\"", game.Run("wait 1"));
        Assert.Equal(45, game.Coins);

        var paid = new Game(setup: g => g.Set("IABAndroid", "answerPaid", true));
        paid.Run(CONTINUE, SHOP, "tap 160 200");
        // The product tapped here credits 2000 coins (45 to 2045).
        Assert.Contains("~ Text_Bought_Coins_Message: \"\" -> \"+2000 Coins!\"", paid.Run("wait 0.3"));
        Assert.Equal(2045, paid.Coins);

        var unsupported = new Game(setup: g => g.Set("IABAndroid", "billingSupported", false));
        Assert.Contains("Billing is not supported\\non this device", unsupported.Run(CONTINUE, SHOP, "tap 160 380", "wait 0.2"));
    }

    [Fact]
    public void Free_coins_show_the_offer_wall_and_credit_its_increase()
    {
        var game = new Game();
        game.Run(CONTINUE, SHOP, "net off");
        Assert.Contains("\" Internet Connection Required.\"", game.Run("tap 160 140"));
        game.Run("wait 2", "net on");
        Assert.Contains("log: offer wall shown", game.Run("tap 160 140"));
        // Points reported by the offer wall are credited when the game resumes (45 + 120 = 165). A
        // second pause and resume with no new points adds nothing.
        string credited = game.Run("points 120", "pause", "resume", "wait 1.2");
        Assert.Contains("\"+ 120 Free Coins!\"", credited);
        Assert.Equal(165, game.Coins);
        game.Run("pause", "resume", "wait 1.2");
        Assert.Equal(165, game.Coins);
    }

    [Fact]
    public void The_ads_banner_is_made_at_start_by_screen_width()
    {
        Assert.Contains("log: ad banner phone_320x50 at 0, 430", new Game().Started);
        var tablet = new Game(setup: g => { g.Set("UnityEngine.Screen", "width", 800); g.Set("UnityEngine.Screen", "height", 1280); });
        // For the tablet, the banner is centred horizontally ((800 - 728) / 2 = 36) and sits flush
        // with the bottom (1280 - 90 = 1190).
        Assert.Contains("log: ad banner tablet_728x90 at 36, 1190", tablet.Started);
    }

    [Fact]
    public void The_analytics_session_ends_on_pause_exit_and_home_and_starts_on_resume()
    {
        var game = new Game();
        game.Run(CONTINUE);
        Assert.Contains("log: analytics session ended", game.Run("pause"));
        Assert.Contains("log: analytics session started", game.Run("resume"));
        Assert.Contains("log: analytics session ended", game.Run("key Escape", "tap 100 200"));
        Assert.Contains("log: analytics session ended", new Game().Run("key Home"));
    }

    [Fact]
    public void The_tutorial_pauses_for_the_triple_coin_tip_and_prompts_after_the_first_level()
    {
        var game = new Game();
        // The tip appears on the third triple fall. While it shows, time is stopped (timeScale 0),
        // and a board tap resumes play at 0.9.
        game.Run(CONTINUE, "fall 3", "wait 2", "fall 3", "wait 2");
        Assert.Contains("+ Prompt_Triple_Coin_Message", game.Run("fall 3", "wait 0.3"));
        Assert.Equal(0f, game.Get("UnityEngine.Time", "timeScale"));
        game.Run(BOARD);
        Assert.Equal(0.9f, game.Get("UnityEngine.Time", "timeScale"));

        var level = new Game(Game.WritePrefs(("current_xp", 39)));
        // After the first level up, the levelling prompt shows within six seconds and hides within
        // the next six.
        level.Run(CONTINUE, "fall 1");
        Assert.Contains("+ Prompt_Leveling_Message", level.Run("wait 6"));
        Assert.Contains("- Prompt_Leveling_Message", level.Run("wait 6"));
    }

    [Fact]
    public void Sounds_play_by_name_and_none_while_sound_is_off()
    {
        var game = new Game();
        Assert.Contains("log: sound: new_coin_landing_", game.Started);
        game.Run("tap 50 170", CONTINUE);
        // With sound off no sound line is logged at all, even for drops, falls and landings that
        // log one with sound on.
        Assert.DoesNotContain("sound:", game.Run(BOARD, BOARD, "fall 3", "wait 3"));
    }

    [Fact]
    public void Pause_saves_the_prizes_resume_asks_the_offer_wall_and_quit_saves_every_coin()
    {
        var game = new Game();
        game.Run(CONTINUE);
        dynamic prize = game.Script("collections_manager_script").a_obj_trinkets_in_play_area[0];
        // The prize moved here has its position saved on pause, not only on quit.
        prize.transform.position = (dynamic)game.Vector(0.5f, 0.3f, -1f);
        game.Run("pause");
        Assert.Equal("0.5", game.Pref("s_trink_pos_x0"));
        Assert.Contains("\"+ 7 Free Coins!\"", game.Run("points 7", "resume", "wait 1.2"));
        game.Run("quit");
        Assert.Equal("1", game.Pref("saved_all_coins"));
        // With no drops, quit saves the 48 starting coins as 3 special, 36 and 9.
        Assert.Equal("3", game.Pref("sp_coins_saved"));
        Assert.Equal("36", game.Pref("s_b_coins_saved"));
        Assert.Equal("9", game.Pref("s_nb_coins_saved"));
    }
}
