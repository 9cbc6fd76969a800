/*
 * Plays sound effects for the rest of the game: Awake registers the component in
 * State.sound_script, through which other scripts such as the level-up popups call it by name.
 * Each play method returns at once when State.sound_is_on is 0, otherwise maps a fixed name string
 * to one clip and plays it through the single AUDIO_SOURCE with PlayOneShot, so clips can overlap.
 * A name not listed plays nothing. Awake also turns off all four autorotation flags.
 */
using UnityEngine;
public class Sound : MonoBehaviour
{
    public AudioSource AUDIO_SOURCE;
    public AudioClip SFX_COIN_DROP_1;
    public AudioClip SFX_COIN_DROP_2;
    public AudioClip SFX_COIN_DROP_3;
    public AudioClip SFX_SELL;
    public AudioClip SFX_BARRIERS;
    public AudioClip SFX_CREATE_SPECIAL_COIN;
    public AudioClip SFX_COIN_SIDE_DROP;
    public AudioClip SFX_GIANT_COIN_FALLING;
    public AudioClip SFX_GIANT_COIN_LANDING;
    public AudioClip SFX_NEW_COIN_LANDING_A;
    public AudioClip SFX_NEW_COIN_LANDING_B;
    public AudioClip SFX_NEW_COIN_LANDING_C;
    public AudioClip SFX_MANY_COINS_CLANGING;
    public AudioClip SFX_MAX_COINS_PLACED;
    public AudioClip SFX_NEW_PRIZE_APPEARS;
    public AudioClip SFX_CANT_SELL;
    public AudioClip SFX_COIN_REGENERATING;
    public AudioClip SFX_PRIZE_RECIEVED;
    public AudioClip SFX_COLLECTION_RELOCKED;
    public AudioClip SFX_GUTTER_PRIZE;
    public AudioClip SFX_COLLECTION_UNLOCKED;
    public virtual void  Awake()
    {
        State.sound_script = this;
        iPhoneKeyboard.autorotateToPortrait = false;
        iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
        iPhoneKeyboard.autorotateToLandscapeRight = false;
        iPhoneKeyboard.autorotateToLandscapeLeft = false;
    }

    public virtual void  Start()
    {
    }

    /// <summary>
    /// Names are matched exactly and case-sensitively, as with "collection_unlocked" from
    /// Draw_Level_Up_Message.
    /// </summary>
    public virtual void  play_menu_sfx(string name_string)
    {
        if (State.sound_is_on == 0) return;
        if (name_string == "sell") AUDIO_SOURCE.PlayOneShot(SFX_SELL); else if (name_string == "max_coins_placed") AUDIO_SOURCE.PlayOneShot(SFX_MAX_COINS_PLACED); else if (name_string == "cant_sell") AUDIO_SOURCE.PlayOneShot(SFX_CANT_SELL); else if (name_string == "collection_relocked") AUDIO_SOURCE.PlayOneShot(SFX_COLLECTION_RELOCKED); else if (name_string == "collection_unlocked") AUDIO_SOURCE.PlayOneShot(SFX_COLLECTION_UNLOCKED);
    }

    public virtual void  play_collision_sfx(string name_string)
    {
        if (State.sound_is_on == 0) return;
        if (name_string == "new_coin") {
            // Random.Range with integers excludes the upper bound, so rand is 1, 2 or 3 and each
            // drop clip has an equal chance.
            int rand = UnityEngine.Random.Range(1, 4);
            if (rand == 1) AUDIO_SOURCE.PlayOneShot(SFX_COIN_DROP_1); else if (rand == 2) AUDIO_SOURCE.PlayOneShot(SFX_COIN_DROP_2); else if (rand == 3) AUDIO_SOURCE.PlayOneShot(SFX_COIN_DROP_3);
        } else if (name_string == "coin_side_drop") AUDIO_SOURCE.PlayOneShot(SFX_COIN_SIDE_DROP); else if (name_string == "giant_coin_landing") AUDIO_SOURCE.PlayOneShot(SFX_GIANT_COIN_LANDING); else if (name_string == "many_coins_clanging") AUDIO_SOURCE.PlayOneShot(SFX_MANY_COINS_CLANGING); else if (name_string == "new_coin_landing_a") AUDIO_SOURCE.PlayOneShot(SFX_NEW_COIN_LANDING_A); else if (name_string == "new_coin_landing_b") AUDIO_SOURCE.PlayOneShot(SFX_NEW_COIN_LANDING_B); else if (name_string == "new_coin_landing_c") AUDIO_SOURCE.PlayOneShot(SFX_NEW_COIN_LANDING_C);
    }

    public virtual void  play_character_sfx(string name_string)
    {
        if (State.sound_is_on == 0) return;
        // Matches "prize_recieved" spelled as Remove_Plus_1_Regen_Message passes it; any other
        // spelling plays nothing.
        if (name_string == "barriers") AUDIO_SOURCE.PlayOneShot(SFX_BARRIERS); else if (name_string == "create_special_coin") AUDIO_SOURCE.PlayOneShot(SFX_CREATE_SPECIAL_COIN); else if (name_string == "giant_coin_falling") AUDIO_SOURCE.PlayOneShot(SFX_GIANT_COIN_FALLING); else if (name_string == "new_prize_appears") AUDIO_SOURCE.PlayOneShot(SFX_NEW_PRIZE_APPEARS); else if (name_string == "coin_regenerating") AUDIO_SOURCE.PlayOneShot(SFX_COIN_REGENERATING); else if (name_string == "prize_recieved") AUDIO_SOURCE.PlayOneShot(SFX_PRIZE_RECIEVED); else if (name_string == "gutter_prize") AUDIO_SOURCE.PlayOneShot(SFX_GUTTER_PRIZE);
    }

    public virtual void  play_death_sfx(string name_string)
    {
        if (State.sound_is_on == 0) return;
        if (name_string == string.Empty) {
        }
    }
}
