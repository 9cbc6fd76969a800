/*
 * Tracks the player's total experience and level in static fields, turns that experience into a
 * level and a level requirement, and drives the level-up reward rotation and its popups.
 * Start_Progression rebuilds the level from current_xp through Set_Progression, then draws the
 * text, the bar and the next-reward coin. Add_XP feeds in gained experience, saves it to
 * PlayerPrefs and starts Level_Up when the requirement is reached. Level_Up raises the level,
 * advances level_req, then after a delay grants one of five rewards in turn. Update grows the
 * level-up popup and, after the fifth reward, a regen popup, each chained through paired draw and
 * remove coroutines.
 */
using System.Collections;
using UnityEngine;
public class Progression : MonoBehaviour
{
    /// <summary>
    /// Total experience across all levels, not reset on level-up; saved as an int under the key
    /// "current_xp".
    /// </summary>
    public static float current_xp;
    /// <summary>
    /// Requirement of the level just passed, 0 at level 1; it is the left end of the progress bar.
    /// </summary>
    public static float m_previous_level_req;
    /// <summary>
    /// Count of fifth-slot rewards earned; Set_Progression rebuilds it as (current_level - 1) / 5,
    /// so level 12 gives 2.
    /// </summary>
    public static int extra_limit_increase;
    public TextMesh current_xp_display;
    public TextMesh current_level_display;
    public Transform OBJ_LEVEL_BAR_BAR;
    public Transform OBJ_LEVEL_BAR_PROGRESS;
    public Transform OBJ_GIANT_COIN;
    public Transform OBJ_SHOWER_COIN;
    public Transform OBJ_WALL_COIN;
    public Transform OBJ_BONUS_COIN;
    public Transform OBJ_EXTRA_LIMIT_COIN;
    public Transform OBJ_LEVEL_STAR;
    public ParticleEmitter FX_LEVEL_UP;
    public ArrowPrompt S_PROMPT_LEVELING;
    public static int basic_coin_xp = 1;
    public static int silver_coin_xp = 3;
    public static int special_non_silver_coin_xp = 5;
    public static int prize_coin_xp = 10;
    public static int current_level = 1;
    /// <summary>
    /// Which of the five rewards the next level-up grants, from 1 to 5; Level_Up advances it and
    /// Draw_Level_Up_Coin shows it.
    /// </summary>
    public static int level_up_bonus = 1;
    public static int level_at_which_limit_increases = 5;
    public static int min_level_15_xp_coin = 3;
    public static int min_level_30_xp_coin = 10;
    public static int min_level_50_xp_coin = 15;
    public static int min_level_75_xp_coin = 50;
    public static int min_level_100_xp_coin = 75;
    public static float starting_level_req = 40;
    /// <summary>
    /// Total experience at which the next level-up happens; Loading_Determine_Level_And_Level_Reqs
    /// rebuilds it from starting_level_req.
    /// </summary>
    public static float level_req = 40;
    public static float level_req_early_addition = 60;
    public static int highest_early_level = 3;
    public static float level_req_increase_coefficient = 80;
    public static float level_req_increase_multiplier = 1.02f;
    float m_default_level_text_size;
    float m_leveL_two_digit_multiplier = 0.9f;
    float m_leveL_three_digit_multiplier = 0.7f;
    /// <summary>
    /// Set while a delayed save is pending, so repeated Add_XP calls share one write.
    /// </summary>
    bool m_updating_xp_pref;
    bool m_showing_level_up_popup;
    float LVL_UP_SCALE_SPEED = 2.8f;
    float LVL_UP_MAX_SCALE_X = 2.9f;
    public Transform TRANS_LEVEL_UP;
    /// <summary>
    /// Set by the fifth reward so the regen popup follows once the level-up popup is removed.
    /// </summary>
    bool m_will_show_plus_1_regen_message;
    bool m_showing_plus_1_regen_popup;
    float PLUS_1_REGEN_SCALE_SPEED = 3;
    float PLUS_1_REGEN_MAX_SCALE_X = 3;
    public Transform TRANS_PLUS_1_REGEN;
    public virtual void Awake()
    {
        State.progression_script = this;
    }

    /// <summary>
    /// Must run before any Display_Current_Progress call: it captures the level text's starting
    /// scale, which the digit-count shrinking multiplies, and until then that float is 0.
    /// </summary>
    public virtual void  Start_Progression()
    {
        m_default_level_text_size = current_level_display.transform.localScale.x;
        Set_Rendering();
        Set_Progression();
        Display_Current_Progress();
        Draw_Level_Up_Coin();
    }
    public virtual void  Set_Rendering()
    {
        // Higher render queues draw later, so the text at 10000 draws over the star at 9600, which
        // draws over the bar progress at 9400.
        current_xp_display.renderer.material.color = Color.black;
        current_xp_display.renderer.material.renderQueue = 10000;
        current_level_display.renderer.material.color = Color.black;
        current_level_display.renderer.material.renderQueue = 10000;
        OBJ_LEVEL_BAR_PROGRESS.renderer.material.renderQueue = 9400;
        OBJ_LEVEL_STAR.renderer.material.renderQueue = 9600;
    }

    public static void  Set_Progression()
    {
        // Rebuilds the level from saved experience, then derives the reward slot: level_up_bonus
        // is ((level - 1) % 5) + 1, so level 1 or 6 gives 1 and level 7 gives 2, matching the
        // rotation Level_Up advances once per level.
        Loading_Determine_Level_And_Level_Reqs(((int) current_xp));
        int bonus_cycle_length = 5;
        level_up_bonus = (((current_level - 1) % bonus_cycle_length) + 1);
        extra_limit_increase = (current_level - 1) / bonus_cycle_length;
        if ((current_level - 1) % bonus_cycle_length > level_at_which_limit_increases) {
            extra_limit_increase++;
        }
    }

    public virtual void  Display_Current_Progress()
    {
        // Adding 0.99 before truncating rounds a fractional requirement up for display, so 304.4
        // shows as 305 while 40 stays 40.
        int cur_level_req_int = ((int) (level_req + 0.99f));
        current_xp_display.text = ("" + current_xp + "/" + cur_level_req_int);
        current_level_display.text = ("" + current_level);
        float txt_mult;
        // The bar spans 1.45 units across the current level's range; 70 XP between 40 and 100
        // gives 1.45 * 30 / 60 = 0.725.
        float new_progress_bar_scale = 1.45f * (current_xp - m_previous_level_req) / (level_req - m_previous_level_req);
        Vector3 v = OBJ_LEVEL_BAR_PROGRESS.localScale;
        v.x = new_progress_bar_scale;
        OBJ_LEVEL_BAR_PROGRESS.localScale = v;


        // Shrinks the level number for two or three digits from the captured default scale; below
        // level 10 the scale is left as it is.
        if (current_level >= 100) {
            txt_mult = m_default_level_text_size * m_leveL_three_digit_multiplier;
            current_level_display.transform.localScale = new Vector3(txt_mult, txt_mult, txt_mult);
        } else if (current_level >= 10) {
            txt_mult = m_default_level_text_size * m_leveL_two_digit_multiplier;
            current_level_display.transform.localScale = new Vector3(txt_mult, txt_mult, txt_mult);
        }
    }

    public virtual void  Add_XP(int XP)
    {
        current_xp += XP;
        // Level_Up runs synchronously up to its first yield, so the level and level_req are
        // already raised when Display_Current_Progress runs below; one call starts at most one
        // level-up. The crossing is saved at once instead of waiting for the delayed save.
        if (current_xp >= level_req) {
            StartCoroutine(Level_Up());
            PlayerPrefs.SetInt("current_xp", ((int) current_xp));
        }
        Display_Current_Progress();
        StartCoroutine(Update_XP_Pref());
    }

    public virtual IEnumerator Update_XP_Pref()
    {
        // The first call waits two seconds and then writes whatever current_xp holds by then, so
        // calls during that wait are covered by the same write.
        if (! m_updating_xp_pref) {
            m_updating_xp_pref = true;
            yield return new WaitForSeconds(2);
            m_updating_xp_pref = false;
            PlayerPrefs.SetInt("current_xp", ((int) current_xp));
        }
    }

    public static void  Loading_Determine_Level_And_Level_Reqs(int experience)
    {
        // Replays the level-ups from level 1: while the level is at most highest_early_level each
        // step adds a flat 60, so requirements run 40, 100, 160, 220, and 0 to 39 XP is level 1
        // while 160 to 219 is level 4.
        m_previous_level_req = 0;
        level_req = starting_level_req;
        current_level = 1;
        while (current_level <= highest_early_level){
            if (experience < level_req) break;
            m_previous_level_req = level_req;
            level_req += level_req_early_addition;
            current_level++;
        }
        // As in play, reaching a later requirement exactly counts as levelling up.
        while (experience >= level_req){
            m_previous_level_req = level_req;
            // From then on each requirement is the previous one times 1.02 plus 80, so after 220
            // comes 304.4, then 390.488.
            level_req = level_req * level_req_increase_multiplier + level_req_increase_coefficient;
            current_level++;
        }
    }

    public virtual void  Set_Level_Req_When_Leveling_Up()
    {
        // Called after current_level is incremented, so the early step applies through the
        // level-up into level 4, matching the loading loop.
        if (current_level - 1 <= highest_early_level) {
            m_previous_level_req = level_req;
            level_req += level_req_early_addition;
        } else {
            m_previous_level_req = level_req;
            level_req = level_req * level_req_increase_multiplier + level_req_increase_coefficient;
        }
    }

    public virtual IEnumerator Level_Up()
    {
        // Level 1 here means the level-up out of level 1, so the leveling prompt is started only
        // then.
        if (current_level == 1) {
            StartCoroutine(Tutorial_Message());
        }
        StartCoroutine(Draw_Level_Up_Message());
        current_level++;
        Display_Current_Progress();
        Set_Level_Req_When_Leveling_Up();
        FX_LEVEL_UP.emit = true;
        // Rewards are granted 1.25 seconds after the level-up, when the particle effect stops.
        yield return new WaitForSeconds(1.25f);
        FX_LEVEL_UP.emit = false;
        // Grants the reward for the current slot and advances to the next, wrapping from 5 back to
        // 1; slot 5 raises extra_limit_increase and queues the regen popup.
        if (level_up_bonus == 1) {
            State.game_script.StartCoroutine(State.game_script.Fill_Holes_Start());
            level_up_bonus = 2;
        } else if (level_up_bonus == 2) {
            State.spawner_script.StartCoroutine(State.spawner_script.Coin_Shower());
            level_up_bonus = 3;
        } else if (level_up_bonus == 3) {
            State.spawner_script.StartCoroutine(State.spawner_script.Spawn_Giant_Coin());
            level_up_bonus = 4;
        } else if (level_up_bonus == 4) {
            Silver_Coin_Bonus();
            level_up_bonus = 5;
        } else if (level_up_bonus == 5) {
            extra_limit_increase++;
            level_up_bonus = 1;
            m_will_show_plus_1_regen_message = true;
        }
        // Redrawn after the slot advances, so the icon shows the reward the next level-up will
        // grant.
        Draw_Level_Up_Coin();
    }

    public virtual void  Draw_Level_Up_Coin()
    {
        // Places the icon matching level_up_bonus at one fixed spot and parks the other four at
        // (0, 20, 0); a value outside 1 to 5 parks all five.
        Vector3 new_drawing_position = new Vector3(-4.912985f, 1.240258f, 3.012127f);
        if (level_up_bonus == 1) OBJ_WALL_COIN.localPosition = new_drawing_position; else OBJ_WALL_COIN.localPosition = new Vector3(0, 20, 0);
        if (level_up_bonus == 2) OBJ_SHOWER_COIN.localPosition = new_drawing_position; else OBJ_SHOWER_COIN.localPosition = new Vector3(0, 20, 0);
        if (level_up_bonus == 3) OBJ_GIANT_COIN.localPosition = new_drawing_position; else OBJ_GIANT_COIN.localPosition = new Vector3(0, 20, 0);
        if (level_up_bonus == 4) OBJ_BONUS_COIN.localPosition = new_drawing_position; else OBJ_BONUS_COIN.localPosition = new Vector3(0, 20, 0);
        if (level_up_bonus == 5) OBJ_EXTRA_LIMIT_COIN.localPosition = new_drawing_position; else OBJ_EXTRA_LIMIT_COIN.localPosition = new Vector3(0, 20, 0);
    }

    public virtual IEnumerator Tutorial_Message()
    {
        // Shows the leveling prompt 5 seconds after the first level-up and hides it 5 seconds
        // later.
        yield return new WaitForSeconds(5);
        S_PROMPT_LEVELING.Display(true);
        yield return new WaitForSeconds(5);
        S_PROMPT_LEVELING.Hide(true);
    }

    public virtual void  Silver_Coin_Bonus()
    {
        // Turns seven random coins into silver coins, three with the flag true and four with it
        // false.
        State.spawner_script.Convert_Random_Coin_To_Specific_Special(State.Silver_Coin_Index, true);
        State.spawner_script.Convert_Random_Coin_To_Specific_Special(State.Silver_Coin_Index, true);
        State.spawner_script.Convert_Random_Coin_To_Specific_Special(State.Silver_Coin_Index, true);
        State.spawner_script.Convert_Random_Coin_To_Specific_Special(State.Silver_Coin_Index, false);
        State.spawner_script.Convert_Random_Coin_To_Specific_Special(State.Silver_Coin_Index, false);
        State.spawner_script.Convert_Random_Coin_To_Specific_Special(State.Silver_Coin_Index, false);
        State.spawner_script.Convert_Random_Coin_To_Specific_Special(State.Silver_Coin_Index, false);
    }

    public virtual void  Reset_Progression()
    {
        // Only the saved value is cleared; the static current_xp and level in memory are left
        // unchanged.
        PlayerPrefs.SetInt("current_xp", 0);
    }

    public virtual void  Update()
    {
        float m;
        // Each popup grows by a factor of (1 + speed * deltaTime) per frame; from the 0.1 reset
        // size the level-up popup reaches 2.9 in about ln(29) / 2.8, near 1.2 seconds, and the
        // regen popup reaches 3 in about 1.1 seconds. The else-if keeps the regen popup still
        // while the level-up popup grows.
        if (m_showing_level_up_popup) {
            m = UnityEngine.Time.deltaTime;
            TRANS_LEVEL_UP.localScale = TRANS_LEVEL_UP.localScale + TRANS_LEVEL_UP.localScale * LVL_UP_SCALE_SPEED * m;

            if (TRANS_LEVEL_UP.localScale.x >= LVL_UP_MAX_SCALE_X) {
                // Clamps the last frame's overshoot, clears the flag so growth stops, and hands
                // over to the removal coroutine.
                TRANS_LEVEL_UP.localScale = new Vector3(LVL_UP_MAX_SCALE_X, LVL_UP_MAX_SCALE_X, LVL_UP_MAX_SCALE_X);
                m_showing_level_up_popup = false;
                StartCoroutine(Remove_Level_Up_Message());
            }
        } else if (m_showing_plus_1_regen_popup) {
            m = UnityEngine.Time.deltaTime;
            TRANS_PLUS_1_REGEN.localScale = TRANS_PLUS_1_REGEN.localScale + TRANS_PLUS_1_REGEN.localScale * PLUS_1_REGEN_SCALE_SPEED * m;

            if (TRANS_PLUS_1_REGEN.localScale.x >= PLUS_1_REGEN_MAX_SCALE_X) {
                TRANS_PLUS_1_REGEN.localScale = new Vector3(PLUS_1_REGEN_MAX_SCALE_X, PLUS_1_REGEN_MAX_SCALE_X, PLUS_1_REGEN_MAX_SCALE_X);
                m_showing_plus_1_regen_popup = false;
                StartCoroutine(Remove_Plus_1_Regen_Message());
            }



        }
    }
    public virtual IEnumerator Draw_Level_Up_Message()
    {
        State.sound_script.play_menu_sfx("collection_unlocked");
        yield return new WaitForSeconds(0.25f);
        // Activated 0.25 seconds after the sound starts; setting the flag lets Update begin the
        // growth.
        TRANS_LEVEL_UP.gameObject.active = true;
        m_showing_level_up_popup = true;
    }

    public virtual IEnumerator Remove_Level_Up_Message()
    {
        yield return new WaitForSeconds(2);
        // Resets to 0.1 so the next showing grows from the same size, then starts the regen popup
        // if the fifth reward queued it.
        TRANS_LEVEL_UP.localScale = new Vector3(.1f, .1f, .1f);
        TRANS_LEVEL_UP.gameObject.active = false;
        if (m_will_show_plus_1_regen_message) {
            m_will_show_plus_1_regen_message = false;
            StartCoroutine(Draw_Plus_1_Regen_Message());
        }
    }

    public virtual IEnumerator Draw_Plus_1_Regen_Message()
    {
        yield return new WaitForSeconds(0.25f);
        TRANS_PLUS_1_REGEN.gameObject.active = true;
        m_showing_plus_1_regen_popup = true;
    }

    public virtual IEnumerator Remove_Plus_1_Regen_Message()
    {
        // Plays the prize sound as the regen popup reaches full size, keeps it for 2 seconds, then
        // resets and hides it.
        State.sound_script.play_character_sfx("prize_recieved");
        yield return new WaitForSeconds(2);
        TRANS_PLUS_1_REGEN.localScale = new Vector3(.1f, .1f, .1f);
        TRANS_PLUS_1_REGEN.gameObject.active = false;
    }
}
