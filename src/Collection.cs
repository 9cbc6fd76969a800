/*
 * Holds one trinket collection and turns the player's trinket counts into a bonus tier. The count
 * for each item is stored in PlayerPrefs under "collectable" followed by the collection index and
 * the item index. The tier is the smallest of those counts, capped at MAX_TIER. Update_Tier_Status
 * writes the tier under a pref key chosen by COLLECTION_TYPE, animates any change and calls a
 * matching State setter. Clicking an item selects it and moves the manager's selection box onto
 * it. Selling lowers that item's count, pays the player and re-evaluates the tier.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Collection : MonoBehaviour {
    public int m_collection_index;
    private int m_object_on_display_index;		// This is either 1, 2, or 3.  (The three items in a collection)
    public int TRINKET_VALUE;
    public TextMesh[] A_COLLECTABLES_TEXT;		// trinket1, trinket2, or trinket3.
    public string COLLECTION_TYPE;
    public string m_bonus_message;			// The text that will be displayed to talk about this bonus.
    private string m_sell_message;
    public GameObject[] A_TRINKET_PREFABS;
    public float BEST_VISIBILITY_POS_Y;			// This is the y position that will make the locked box closest to the mother ship.  We adjust this because the animations don't look good otherwise.
    public GameObject OBJ_LOCK;				// The lock box that covers all three collections when they aren't available.
    private string m_bonus_pref_string;			// the string that interacts with the preferences
    private int MAX_TIER;
    // Use this for initialization

	public Collection () {
		// Update_Tier_Status never stores a tier above this value.
		MAX_TIER = 6;
	}

    public virtual void Start () {
        // Set_Messages fills in the pref key and the sell text that later selling and tier updates
        // read.
        Set_Messages ();
        Switch_Tier_Icon (Get_Tier ());
    }
    
    // Used to Raise the icon after panels have switched.
    public virtual IEnumerator Attach_Lock_Icon () {
        yield return new WaitForSeconds (0.1f);
        // After the short delay, the lock box is reparented under this collection so it follows
        // it.
        OBJ_LOCK.transform.parent = transform;
    }
    
    public virtual void Switch_Tier_Icon (int tier) {
        // The tier is used directly as an index into the manager's texture array, so that array
        // needs an entry for every tier Get_Tier can return.
        OBJ_LOCK.renderer.material.mainTexture = State.collections_manager_script.TEXTURE_LOCK_AND_TIERS[tier];
    }
    
    // Set the tier of the collection depending on how many of the objects the player has collected, and
    // start an animation if the tier status has changed.
    public virtual bool Update_Tier_Status () {
        int previous_tier = Get_Tier ();
        
        // Starts from item 0 and keeps the minimum count. For example, counts 2, 5 and 1 give tier
        // 1, and counts 8, 9 and 7 give 7, which the cap below lowers to 6.
        int check_collected_value = sTools.Get_Pref ("collectable" + m_collection_index + "0", 0);
        for (int i = 1; i < A_COLLECTABLES_TEXT.Length; ++i) {
            int current_collected = sTools.Get_Pref ("collectable" + m_collection_index + i, 0);
            if (current_collected < check_collected_value)
                check_collected_value = current_collected;
        }
        if (check_collected_value > MAX_TIER)
            check_collected_value = MAX_TIER;
        // A lower tier plays a delayed relock, and a higher tier asks the manager to show the
        // unlock. An equal tier plays no animation, but the pref is still written and the bonus is
        // still re-applied.
        if (previous_tier > check_collected_value)
            StartCoroutine_Auto (Drop_Tier (check_collected_value));        
        else if (check_collected_value > previous_tier) {
            Raise_Tier (check_collected_value);
        }
        PlayerPrefs.SetInt (m_bonus_pref_string, check_collected_value);	// This is what determines what the player's actual bonus is in game.
        
        // Calls the State setter that matches this collection's type.
        Apply_Collection_Bonus (check_collected_value);
        // Always returns true.
        return true;
    }
    
    
    public virtual IEnumerator Drop_Tier (int new_tier) {
        yield return new WaitForSeconds (0.5f);
        Switch_Tier_Icon (new_tier);
        State.sound_script.play_menu_sfx ("collection_relocked");
    }
    
    public virtual void Raise_Tier (int tier) {
        State.collections_manager_script.StartCoroutine_Auto (State.collections_manager_script.Unlocking_Display (m_collection_index, tier));
    }

    public virtual int Get_Tier () {
        // Reads the current tier from the State field that matches COLLECTION_TYPE, and gives 0
        // for any unrecognised type.
        return (
            COLLECTION_TYPE == "Bears" ? State.coin_regen_bonus_index :
            (COLLECTION_TYPE == "Dice" ? State.coin_walls_bonus_index :
            (COLLECTION_TYPE == "Gems" ? State.special_coin_value_bonus_index :
            (COLLECTION_TYPE == "Hearts" ? State.drop_frequency_bonus_index :
            (COLLECTION_TYPE == "Whistles" ? State.save_from_sides_bonus_index :
            (COLLECTION_TYPE == "Yo-Yos" ? State.regen_limit_bonus_index :
            (COLLECTION_TYPE == "Umbrellas" ? State.coin_shower_bonus_index :
            (COLLECTION_TYPE == "Sunglasses" ? State.bonus_xp_for_prizes_and_special_coins :
            (COLLECTION_TYPE == "Fish" ? State.giant_coin_prize_bonus_index :
            (COLLECTION_TYPE == "Puppy" ? State.silver_coin_collection_bonus_index :
            0))))))))))
            ;
    }
    
    public virtual void Sell_Trinket () {
        // Uses the same key shape as Update_Tier_Status, so it reads the count of the currently
        // selected item.
        string item_string = "collectable" + m_collection_index + "" + m_object_on_display_index;
        int value = sTools.Get_Pref (item_string, 0);
        // A sale needs a count of at least one, so selling never takes the count below zero.
        if (value > 0) {
            State.sound_script.play_menu_sfx ("sell");
            --value;
            PlayerPrefs.SetInt (item_string, value);
            // The label shows the new count, for example "x3".
            A_COLLECTABLES_TEXT [m_object_on_display_index].text = "x" + value;
            State.pan_player_script.StartCoroutine_Auto (State.pan_player_script.Add_Coin_To_Player (TRINKET_VALUE, true));
        }
        else {
            State.sound_script.play_menu_sfx ("cant_sell");
        }
        // The tier is re-evaluated whether or not the sale went through.
        Update_Tier_Status ();
    }
    
    public virtual void Unclick_Collectable () {
        Vector3 selection_box_position = State.collections_manager_script.TRANS_SELECTION_BOX.position;
        // Deselects by moving the shared selection box 100 world units down and turning the item's
        // label back to white.
        selection_box_position.y = State.collections_manager_script.TRANS_SELECTION_BOX.position.y - 100;
        State.collections_manager_script.TRANS_SELECTION_BOX.position = selection_box_position;
        A_COLLECTABLES_TEXT[m_object_on_display_index].renderer.material.color = Color.white;
    }
    
    public virtual GameObject Clicked_Collectable (GameObject clicked_object) {
        // If the clicked object matches no label, the previous selection is kept. Before any
        // click, that is item 0.
        for (int i = 0; i < A_COLLECTABLES_TEXT.Length; ++i) {
            if (clicked_object == A_COLLECTABLES_TEXT[i].gameObject) {
                m_object_on_display_index = i;
                break;
            }
        }
        State.collections_manager_script.TRANS_SELECTED_LOCK_BOX.gameObject.active = false;
        A_COLLECTABLES_TEXT[m_object_on_display_index].renderer.material.color = Color.black;
        A_COLLECTABLES_TEXT[m_object_on_display_index].renderer.material.renderQueue = 3400;
        State.collections_manager_script.TRANS_SELECTION_BOX.position = A_COLLECTABLES_TEXT[m_object_on_display_index].transform.position;
        // The box is placed in world space first and then reparented. Changing transform.parent
        // keeps the world position, so the 0.03 offset below is applied in the manager's local
        // space.
        State.collections_manager_script.TRANS_SELECTION_BOX.parent = State.collections_manager_script.transform;
        Vector3 selection_box_local_position = State.collections_manager_script.TRANS_SELECTION_BOX.localPosition;
        selection_box_local_position.y += 0.03f;
        State.collections_manager_script.TRANS_SELECTION_BOX.localPosition = selection_box_local_position;
        State.collections_manager_script.Set_Sell_Display_Text (m_sell_message);
        
        // A_TRINKET_PREFABS must follow the same item order as A_COLLECTABLES_TEXT.
        return A_TRINKET_PREFABS[m_object_on_display_index];
    }
    
    public virtual bool Selling_Will_Lock_Bonus () {
        // True only when the selected count is exactly 1 and every item has at least 1, that is,
        // when selling would drop the minimum from 1 to 0. For example, counts 1, 3, 2 with item 0
        // selected give true, while counts 2, 3, 2 give false.
        if (sTools.Get_Pref ("collectable" + m_collection_index + m_object_on_display_index, 0) != 1)
            return false;
        for (int i = 0; i < A_COLLECTABLES_TEXT.Length; ++i)
            if (sTools.Get_Pref ("collectable" + m_collection_index + i, 0) < 1)
                return false;
        return true;
    }
    
    public virtual void Apply_Collection_Bonus (int completed_value) {
        // Any unrecognised type calls no setter.
        if (COLLECTION_TYPE == "Bears")
            State.Set_Coin_Regeneration_Index ();
        else if (COLLECTION_TYPE == "Dice")
            State.Set_Current_Barrier_Duration_Index ();
        else if (COLLECTION_TYPE == "Gems")
            State.Set_Current_Special_Coin_Value_Index ();
        else if (COLLECTION_TYPE == "Hearts")
            State.Set_Current_Drop_Frequency_Index ();
        else if (COLLECTION_TYPE == "Whistles")
            State.Set_Current_Chance_To_Save_Index ();
        else if (COLLECTION_TYPE == "Yo-Yos")
            State.Set_Current_Coin_Regeneration_Index ();
        else if (COLLECTION_TYPE == "Umbrellas")
            State.Set_Current_Coin_Shower_Index ();
        else if (COLLECTION_TYPE == "Sunglasses")
            State.Set_Current_XP_Bonus_Value ();
        else if (COLLECTION_TYPE == "Fish")
            State.Set_Giant_Coin_Prize_Bonus_Value ();
        else if (COLLECTION_TYPE == "Puppy")
            State.Set_Bonus_Coin_Chance_Bonus_Value ();
    }

    public virtual void Set_Messages () {
        // Each branch sets the pref key, the bonus text and the sell text for one type. The sell
        // text copies TRINKET_VALUE at the moment of this call, so a later change to the value
        // does not show until this runs again. An unrecognised type leaves all three unset.
        if (COLLECTION_TYPE == "Bears") {
            m_bonus_pref_string = "bears_cbonus";
            // The \n breaks split the text onto separate lines when it is shown.
            m_bonus_message = "Coins regenerate faster.\nHigher tiers give even faster\nregeneration.";
            m_sell_message = "Sell Bear for " + TRINKET_VALUE + " Coins.";
        }
        else if (COLLECTION_TYPE == "Dice") {
            m_bonus_pref_string = "dice_cbonus";
            m_bonus_message = "Coin Walls stay up longer.\nHigher tiers make Coin Walls\nstay up even longer.";
            m_sell_message = "Sell Die for " + TRINKET_VALUE + " Coins.";
        }
        else if (COLLECTION_TYPE == "Gems") {
            m_bonus_pref_string = "gems_cbonus";
            m_bonus_message = "Get extra Coins whenever\na Special Coin drops.  Higher tiers\ngive even more Coins.";
            m_sell_message = "Sell Gem for " + TRINKET_VALUE + " Coins.";
        }
        else if (COLLECTION_TYPE == "Hearts") {
            m_bonus_pref_string = "hearts_cbonus";
            m_bonus_message = "Special Coins and Prizes appear\nmore often.  Higher tiers make\nthem appear even more often.";
            m_sell_message = "Sell Heart for " + TRINKET_VALUE + " Coins.";
        }
        else if (COLLECTION_TYPE == "Whistles") {
            m_bonus_pref_string = "whistles_cbonus";
            m_bonus_message = "You get the Prizes that fall off\nthe sides.  Higher tiers give a\nchance to save Special Coins too!";
            m_sell_message = "Sell Whistle for " + TRINKET_VALUE + " Coins.";
        }
        else if (COLLECTION_TYPE == "Yo-Yos") {
            m_bonus_pref_string = "yoyos_cbonus";
            m_bonus_message = "Increase Coin regeneration\nlimit.  Higher tiers increase the\nlimit even more.";
            m_sell_message = "Sell Yo-Yo for " + TRINKET_VALUE + " Coins.";
        }
        else if (COLLECTION_TYPE == "Umbrellas") {
            m_bonus_pref_string = "umbrellas_cbonus";
            m_bonus_message = "Increase Coin Shower Coins.\nHigher tiers will increase the\nCoins even more.";
            m_sell_message = "Sell Umbrella for " + TRINKET_VALUE + " Coins.";
        }
        else if (COLLECTION_TYPE == "Sunglasses") {
            m_bonus_pref_string = "sunglasses_cbonus";
            m_bonus_message = "Special Coins and Prizes\ngive more XP.";
            m_sell_message = "Sell Sunglasses for " + TRINKET_VALUE + " Coins.";
        }
        else if (COLLECTION_TYPE == "Fish") {
            m_bonus_pref_string = "fish_cbonus";
            m_bonus_message = "A new prize will appear whenever you\ncollect a Giant Coin. Higher tiers make\nthe prize start closer to you.";
            m_sell_message = "Sell Fish for " + TRINKET_VALUE + " Coins.";
	    }
        else if (COLLECTION_TYPE == "Puppy") {
            m_bonus_pref_string = "puppies_cbonus";
            m_bonus_message = "New Coins will sometimes immediately\nchange to Silver Coins.\nHigher tiers increase the chance.";
            m_sell_message = "Sell Puppy for " + TRINKET_VALUE + " Coins.";
        }
    }
}
