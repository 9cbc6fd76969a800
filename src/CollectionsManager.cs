/*
 * Runs the collections screen and the prize trinkets that fall into the play area. Spawned
 * trinkets are tracked in two parallel lists, one of objects and one of (collection, item) index
 * pairs, and every add and remove keeps the two aligned. Receiving a trinket adds to its count in
 * PlayerPrefs, and the play-area set is saved to PlayerPrefs after a spawn or receipt and on
 * pause, then rebuilt by Load_Trinkets_In_Game. Update turns touches into scrolling of the
 * collections menu, with momentum and rubber-band edges, or into taps that Button_Up routes to
 * showing a trinket, selling it or showing a lock bonus. Unlocking_Display scrolls to a collection
 * and plays a fade and sparkle while touch input is ignored.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CollectionsManager : MonoBehaviour
{
    /// <summary>
    /// Number of items in every collection; flat slot i maps to collection i/4 and item i%4, and
    /// spawn indices are checked against it.
    /// </summary>
    int COLLECTION_SIZE = 4;
    public Collection[] A_COLLECTION_SCRIPTS;
    Transform TRANS_COLLECTIONS_MENU;
    /// <summary>
    /// Vertical speed, in menu units per second, left over after a flick; Scrolling decays it each
    /// frame.
    /// </summary>
    float m_scrolling_momentum;
    /// <summary>
    /// Upper limit of the menu's local y; Awake overwrites any inspector value with 3.3.
    /// </summary>
    public float MAX_Y;
    /// <summary>
    /// Lower limit of the menu's local y; between MIN_Y and MAX_Y scrolling is free, and outside it
    /// is damped and pulled back.
    /// </summary>
    float MIN_Y = -0.28f;
    float RETURN_SPEED = 2.5f;
    public Renderer RENDERER_COLLECTIONS_TOP;
    public Renderer RENDERER_COLLECTIONS_TOP_BACK;
    public Transform TRANS_SELECTION_BOX;
    public Transform TRANS_SELECTED_LOCK_BOX;
    public Texture[] TEXTURE_LOCK_AND_TIERS;
    /// <summary>
    /// Indexed by State.full_version, so that value must be 0 or 1.
    /// </summary>
    float[] ADS_SELECTED_BACKGROUND_POS_Y = new float[2] {-0.03f, -0.12661216f};// position to move background down when the game is free versus when it has ads at the bottom
    public GameObject PREFAB_FX_NEW_TRINKET_SPARKLE;
    public ParticleEmitter EMITTER_SPARKLE;
    // dragging on the screen
    float m_delta_y_position_total_this_touch;
    /// <summary>
    /// Pixel threshold: a touch whose total vertical travel stays at or under this counts as a tap,
    /// and a single movement above it starts a scroll or a flick.
    /// </summary>
    float m_max_delta_y_for_button_press = 11;
    bool m_scrolling;
    public Renderer RENDERER_LINE_DIVIDER;
    public GameObject OBJ_T_SELLING_WILL_LOCK;
    public GameObject OBJ_SELECTED_BACKGROUND;
    public GameObject OBJ_B_SELL;
    public Transform TRANS_SELECTED_SPAWN_POINT;
    public GameObject OBJ_LINE_1_COLLECTION_BONUS;
    public TextMesh TEXT_LINE_2_BONUS_MESSAGE;
    public TextMesh TEXT_LINE_3_TRADE_MESSAGE;
    public ParticleEmitter EMITTER_PRIZES_FX;
    /// <summary>
    /// Count of Trinket_Recieved calls still inside their two-second window; the prize effect stops
    /// only when it falls to zero.
    /// </summary>
    int m_prizes_recieved_queue;
    GameObject m_object_being_displayed;
    Collection m_collection_script_of_object_being_displayed;
    /// <summary>
    /// The last three touch positions; movement is measured across two frames (this frame minus the
    /// frame before last), not one.
    /// </summary>
    Vector2 position_frame_before_last = new Vector2(0, 0);
    Vector2 position_last_frame = new Vector2(0, 0);
    Vector2 position_this_frame = new Vector2(0, 0);
    /// <summary>
    /// While true, Update returns at once, so taps and scrolls can't disturb the unlock animation.
    /// </summary>
    bool m_unlocking_display;
    int m_index_getting_unlocked;
    public GameObject OBJ_REWARD_UNLOCKED;
    public TextMesh TEXT_UNLOCKED;
    public GameObject OBJ_UNLOCKED_TEXT_BACKGROUND;
    
    // trinkets live on a seperate layer slightly behind collection doors
    // trinket movement and destruction are managed by this script
    // use this script to quickly get a indice of a_obj_trinkets_in_play_area, A_COLLECTION_SCRIPTS, A_TRINKET_PREFABS
    public UnityScript.Lang.Array a_obj_trinkets_in_play_area = new UnityScript.Lang.Array();
    /// <summary>
    /// Vector2 per trinket, x = collection index and y = item index, at the same position as its
    /// object in a_obj_trinkets_in_play_area.
    /// </summary>
    UnityScript.Lang.Array a_indices_trinkets_in_play_area = new UnityScript.Lang.Array();
    public Transform TRANS_TRINKET_SPAWN;
    
    object m_flurry;//FlurryAndroidProxy
    /// <summary>
    /// Collection indices that get a custom pose in Clicked_On_Trinket; PUPPY_INDEX also sets the
    /// spawn rotation.
    /// </summary>
    int BEARS_INDEX = 0;
    int GEMS_INDEX = 2;
    int HEARTS_INDEX = 3;
    int WHISTLES_INDEX = 4;
    int SUNGLASSES_INDEX = 7;
    int FISH_INDEX = 8;
    int PUPPY_INDEX = 9;
    bool m_loaded_saved_trinkets;
    /// <summary>
    /// Box a loaded trinket must lie in, on all three axes and inclusive at both ends, or it is
    /// removed at once.
    /// </summary>
    float LOAD_MIN_X = -1.3f;
    float LOAD_MAX_X = 1.3f;
    float LOAD_MIN_Y = -0.5f;
    float LOAD_MAX_Y = 1.5f;
    float LOAD_MIN_Z = -2.4f;
    float LOAD_MAX_Z = 1.6f;

    /// <summary>
    /// Coroutine that drops a trinket of the given collection and item from the spawn point,
    /// registers it in both play-area lists and saves them. Bad indices log a message and end the
    /// coroutine before anything is created.
    /// </summary>
    public IEnumerator  Spawn_Trinket (bool giant_coin_bonus, int collection_index, int item_index)
    {
        if(collection_index >= A_COLLECTION_SCRIPTS.Length || collection_index < 0){
            Debug.Log("Invalid argument: collection_index in function CollectionsManager:Spawn_Trinket()");
            yield break;
        }
        
        if(item_index >= COLLECTION_SIZE || item_index < 0)
        {
            Debug.Log("Invalid argument: item_index passed into function CollectionsManager:Spawn_Trinket()");
            yield break;
        }
        float extra_spawn_higher = 0;
        if(giant_coin_bonus)
            extra_spawn_higher = State.giant_coin_prize_spawn_distance_multiplier[State.giant_coin_prize_bonus_index] * 0.08f;
        GameObject trinket_prefab = A_COLLECTION_SCRIPTS[collection_index].A_TRINKET_PREFABS[item_index];
        GameObject trinket = (GameObject)Instantiate(trinket_prefab, TRANS_TRINKET_SPAWN.position, TRANS_TRINKET_SPAWN.rotation);
        Rigidbody rb = trinket.rigidbody;
        float	old_rb_mass = rb.mass;
       float old_rb_drag = rb.drag;
        // Light mass and drag while the trinket first appears; the real values are restored, with
        // bonuses, after the wait below.
        rb.mass = 0.05f;
        rb.drag = 0.05f;
        
        Vector3 temp_velocity = rb.velocity;
        temp_velocity.z = -1.15f;
        rb.velocity = temp_velocity;
        
        Transform trans = trinket.transform;
        //X Change, Right to Left
        Vector3 temp_position = trans.position;
        temp_position.x = Random.Range(-0.3f, 0.3f);
        trans.position = temp_position;
        //Y Change, Low to High
        temp_position = trans.position;
        temp_position.y = trans.position.y + extra_spawn_higher;
        trans.position = temp_position;
        //Z Change, Pulls Forward away from parrot bus
        temp_position = trans.position;
        temp_position.z = trans.position.z - (0.75f * extra_spawn_higher);
        trans.position = temp_position;
        if(collection_index == PUPPY_INDEX) {// Keeps puppy upside down at all times.
            // Random.Range with ints excludes the top, so y is from 270 to 449 and x stays at 270.
            int rand_y = 270+Random.Range(0,180);
            trans.eulerAngles = new Vector3(270, rand_y, 0);
        }else{
            int rand_angles = Random.Range(0, 360);
            // The same random angle, 0 to 359, is used on all three axes.
            trans.eulerAngles = new Vector3(rand_angles, rand_angles, rand_angles);
        }
        // Both pushes must happen together so that index i still pairs the object with its
        // collection and item.
        a_obj_trinkets_in_play_area.Push(trinket);        
        a_indices_trinkets_in_play_area.Push(new Vector2(collection_index, item_index));
        State.sound_script.play_character_sfx("new_prize_appears");
        GameObject sparkle_spawn = (GameObject)Instantiate(PREFAB_FX_NEW_TRINKET_SPARKLE, trans.position, trans.rotation);
        sparkle_spawn.transform.parent = trans;
        State.pan_player_script.Spawned_First_Prize();
		
        yield return new WaitForSeconds (1f*State.unpaused_game_speed);
        // The trinket can be received or removed during the wait, and a destroyed Unity object
        // tests false, so this skips touching it.
        if(trinket)//After X time, slow falling cards to slow down
        {
            // Each initial bonus adds 0.1 mass and 0.5 drag; with 2 bonuses that is +0.2 mass and
            // +1.0 drag over the prefab's values.
            rb.mass = old_rb_mass + (State.initial_bonuses_unlocked *0.1f);
            rb.drag = old_rb_drag + (State.initial_bonuses_unlocked * 0.5f);
		
            sparkle_spawn.particleEmitter.emit = false;
        }
        State.collections_manager_script.Save_Trinkets_In_Game();//save game in case the game is closed.
    }

    /// <summary>
    /// Picks a collection from 0 to Length-1 and an item from 0 to 3, so Spawn_Trinket's checks
    /// always pass.
    /// </summary>
    public void  Spawn_Random_Trinket (bool giant_coin_bonus)//used in testing to debug 'rare' Prizes
{
        int rand_collection_indice = Random.Range(0, A_COLLECTION_SCRIPTS.Length);
        int rand_item_indice = Random.Range(0,COLLECTION_SIZE);
        StartCoroutine_Auto(Spawn_Trinket(giant_coin_bonus, rand_collection_indice, rand_item_indice));
}

    public IEnumerator  Unlocking_Display (int collection_index, int tier)
{
        yield return new WaitForSeconds (0.45f);
        Collection collection_script = A_COLLECTION_SCRIPTS[collection_index];
        m_index_getting_unlocked = collection_index;//incase the player switches view, the screen won't break
        
        Set_Collectable_Counts_Display();// to whole screen.
        State.menus_script.Set_Position_To_Collections_Active();// show the collections page
        float new_Y_pos = collection_script.BEST_VISIBILITY_POS_Y;
        Vector3 temp = TRANS_COLLECTIONS_MENU.localPosition;
        temp.y = new_Y_pos;
        TRANS_COLLECTIONS_MENU.localPosition = temp;
        m_unlocking_display = true;
        // Re-enables the component that Start_CM turned off, so Update runs Scrolling and touch
        // handling again.
        enabled = true;
        yield return new WaitForSeconds (0.35f);
        OBJ_REWARD_UNLOCKED.SetActiveRecursively (true);
        TEXT_UNLOCKED.text = ("Tier " + tier + " of 6 unlocked!");
        float i = 1;
        Color temp2= OBJ_REWARD_UNLOCKED.renderer.material.color;
        temp2.a = i;
        OBJ_REWARD_UNLOCKED.renderer.material.color = temp2;
        // Alpha rises in 0.1 steps, about eleven frames with short waits between them, so the
        // banner fades in.
        for(i = 0; i <= 1; i += 0.1f)
        {
            Color temp4= OBJ_REWARD_UNLOCKED.renderer.material.color;
            temp4.a = i;
            OBJ_REWARD_UNLOCKED.renderer.material.color = temp4;
            yield return new WaitForSeconds (0.01f);
        }
        yield return new WaitForSeconds (0.25f);
        State.sound_script.play_menu_sfx("collection_unlocked");
        yield return new WaitForSeconds (0.25f);
        //pan to door
        EMITTER_SPARKLE.emit = true;
        collection_script.Switch_Tier_Icon(tier);
        EMITTER_SPARKLE.transform.position = collection_script.OBJ_LOCK.transform.position;
        Vector3 temp_sparkle = EMITTER_SPARKLE.transform.position;
        // Places the sparkle just off the lock icon: 0.3 down in z, 0.14 up and 0.1 left.
        temp_sparkle.z = EMITTER_SPARKLE.transform.position.z - 0.3f;
        EMITTER_SPARKLE.transform.position = temp_sparkle;
        temp_sparkle = EMITTER_SPARKLE.transform.position;
        temp_sparkle.y = EMITTER_SPARKLE.transform.position.y + 0.14f;
        EMITTER_SPARKLE.transform.position = temp_sparkle;
        temp_sparkle = EMITTER_SPARKLE.transform.position;
        temp_sparkle.x = EMITTER_SPARKLE.transform.position.x - 0.1f;
        EMITTER_SPARKLE.transform.position = temp_sparkle;
        yield return new WaitForSeconds (0.4f);

        // Fades out in 0.05 steps, twice as many steps as the fade-in.
        for(i = 1; i >= 0; i -=  0.05f)
        {
            Color temp6= OBJ_REWARD_UNLOCKED.renderer.material.color;
            temp6.a = i;
            OBJ_REWARD_UNLOCKED.renderer.material.color = temp6;
            yield return new WaitForSeconds (0.01f);
        }
        OBJ_REWARD_UNLOCKED.active = false;
        m_unlocking_display = false;
        yield return new WaitForSeconds (0.15f);
        EMITTER_SPARKLE.emit = false;
        yield return new WaitForSeconds (1f);
        OBJ_UNLOCKED_TEXT_BACKGROUND.SetActiveRecursively (false);
}
    public void  Awake ()
{
        // The component's own transform is the collections menu that scrolling moves.
        TRANS_COLLECTIONS_MENU = transform;
        State.collections_manager_script = this;
        MAX_Y = 3.3f;
}

    /// <summary>
    /// Sets the count labels and lock icons, then gives the collections UI fixed render queues. A
    /// higher queue draws later, so the order from back to front is divider 4000, selected
    /// background 5000, bonus and trade text 6000, sell button 7000, top 8000, top back 9000, with
    /// the shown trinket at 10000.
    /// </summary>
    public IEnumerator  Start_CM ()
{
        Set_Collectable_Counts_Display_Start();
        RENDERER_LINE_DIVIDER.material.renderQueue = 4000;
        RENDERER_COLLECTIONS_TOP.material.renderQueue = 8000;
        RENDERER_COLLECTIONS_TOP_BACK.material.renderQueue = 9000;
        OBJ_SELECTED_BACKGROUND.renderer.material.renderQueue = 5000;
        OBJ_LINE_1_COLLECTION_BONUS.renderer.material.renderQueue = 6000;
        TEXT_LINE_2_BONUS_MESSAGE.renderer.material.renderQueue = 6000;
        TEXT_LINE_3_TRADE_MESSAGE.renderer.material.renderQueue = 6000;
        OBJ_B_SELL.renderer.material.renderQueue = 7000;
        OBJ_T_SELLING_WILL_LOCK.renderer.material.renderQueue = 6000;
        yield return new WaitForSeconds (0.1f);
        // The component stays off until something sets enabled again, for example
        // Unlocking_Display, so Update costs nothing while the menu is idle.
        enabled = false;
        GameObject Flurry_Object = GameObject.Find ("Flurry(Clone)");
        if(Flurry_Object)
        {
            m_flurry = Flurry_Object.GetComponent ("Flurry");
        }
        else
            Debug.Log("Flurry Object Not Setup");
}

    /// <summary>
    /// Coroutine called when a trinket is collected. It adds to the trinket's saved count, drops it
    /// from both lists, destroys it, saves, and keeps the prize effect emitting for two seconds.
    /// </summary>
    public IEnumerator  Trinket_Recieved(GameObject trinket)
{
    
        for(int i = 0; i < a_obj_trinkets_in_play_area.length; i++)
            if(trinket == a_obj_trinkets_in_play_area[i])
            {
                Vector2 trinket_values = (Vector2)a_indices_trinkets_in_play_area[i];
                int set_value = (int)trinket_values.x;
                int member_value = (int)trinket_values.y;
                    
                Add_To_Collection (set_value, member_value);
                a_obj_trinkets_in_play_area.RemoveAt (i);
                a_indices_trinkets_in_play_area.RemoveAt (i);
                Destroy (trinket);
            }
        // Overlapping calls share the effect; with prizes at t=0 and t=1 the counter reads 1, then
        // 2, 1, and 0 at t=3, when emitting stops.
        m_prizes_recieved_queue++;
        EMITTER_PRIZES_FX.emit = true;
        State.collections_manager_script.Save_Trinkets_In_Game();//save game in case the game is closed.
        yield return new WaitForSeconds (2);
        m_prizes_recieved_queue--;
        if(m_prizes_recieved_queue <= 0)
            EMITTER_PRIZES_FX.emit = false;
}
        
/// <summary>
/// Same removal as Trinket_Recieved but without adding to the collection or saving.
/// </summary>
public void  Remove_Trinket_From_Play(GameObject trinket)
{
        for(int i = 0; i < a_obj_trinkets_in_play_area.length; i++)
            if(trinket == a_obj_trinkets_in_play_area[i])
            {
                a_obj_trinkets_in_play_area.RemoveAt (i);
                a_indices_trinkets_in_play_area.RemoveAt (i);
                Destroy (trinket);
            }
}

    /// <summary>
    /// Unity runs this as a coroutine. Pausing saves the play area first and then ends the
    /// analytics session; resuming starts a new one. Both depend on the component found in
    /// Start_CM.
    /// </summary>
    public IEnumerator  OnApplicationPause (bool paused)
{
        if(paused)
        {
            Save_Trinkets_In_Game();//save game in case the game is closed.
            yield return new WaitForSeconds (0.01f);
            if(m_flurry != null)
                FlurryAndroid.onEndSession();
        }else{
            yield return new WaitForSeconds (0.01f);
            if(m_flurry != null)
                FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY");
        }
}

    public void  Add_To_Collection(int set_value, int member_value)
{
        // Key is the two indices joined as text; collection 2, item 1 gives "collectable21".
        string key = "collectable"+set_value+member_value;
        int value = sTools.Get_Pref (key, 0);//checking for zero
        PlayerPrefs.SetInt(key, value + 1);
        Collection collection_script = A_COLLECTION_SCRIPTS[set_value];
        // Lets the collection re-check its tier after the count changes.
        collection_script.Update_Tier_Status();
}
        
        /// <summary>
        /// Same key format as Add_To_Collection; the stored count goes down by one.
        /// </summary>
        public void  Remove_From_Collection (int set_value, int member_value)
{
        string key = "collectable"+set_value+member_value;
        int value = sTools.Get_Pref (key, 0);//checking for zero
        PlayerPrefs.SetInt (key, value - 1);
}

    /// <summary>
    /// First-time setup. It fills every count label from PlayerPrefs, starts the lock-icon
    /// coroutine and gives each collection script its index, which Clicked_On_Trinket later reads.
    /// </summary>
    public void  Set_Collectable_Counts_Display_Start ()
{
        int j = A_COLLECTION_SCRIPTS.Length * COLLECTION_SIZE;
        for(int i = 0; i < j; i++)
        {
            // Flat index to key: i = 9 gives collection 2, item 1 and key "collectable21".
            string key = "collectable" + (i/COLLECTION_SIZE) + "" + (i%COLLECTION_SIZE); 
            int count = sTools.Get_Pref (key, 0);
            int collection_index = i/COLLECTION_SIZE;
            Collection collection_script = A_COLLECTION_SCRIPTS[collection_index];
            collection_script.StartCoroutine_Auto(collection_script.Attach_Lock_Icon());
            collection_script.m_collection_index = collection_index;
            collection_script.A_COLLECTABLES_TEXT[i%COLLECTION_SIZE].text = ("x"+count);
        }

}   
/// <summary>
/// Refreshes only the count labels, using the same flat-index mapping as the start version.
/// </summary>
public void  Set_Collectable_Counts_Display ()
{
            int j = A_COLLECTION_SCRIPTS.Length * COLLECTION_SIZE;
            for(int i = 0; i < j; i++)
            {
                {
                    string key = "collectable" + (i/COLLECTION_SIZE) + "" + (i%COLLECTION_SIZE); 
                    int count = sTools.Get_Pref (key, 0);
                    int collection_index = i/COLLECTION_SIZE;
                    A_COLLECTION_SCRIPTS[collection_index].A_COLLECTABLES_TEXT[i%COLLECTION_SIZE].text = ("x"+count);
                }
        }
}

/// <summary>
/// Shows a large copy of a tapped collection item. It replaces any copy already shown, clones the
/// prefab returned by the item's Collection script and poses it by collection. The touched object's
/// parent must hold a Collection component.
/// </summary>
public void  Clicked_On_Trinket (GameObject touched_object)//acts a lot like button down
{
        float new_Y_pos = ADS_SELECTED_BACKGROUND_POS_Y[State.full_version];
        Vector3 temp = OBJ_SELECTED_BACKGROUND.transform.localPosition;
        temp.y = new_Y_pos;
        OBJ_SELECTED_BACKGROUND.transform.localPosition = temp;
        if(m_object_being_displayed)//stop showing older trinket
        {
                m_collection_script_of_object_being_displayed.Unclick_Collectable();
                Destroy (m_object_being_displayed);
        }
        m_collection_script_of_object_being_displayed = (Collection)touched_object.transform.parent.GetComponent (typeof(Collection));
        GameObject prefab_of_object_to_display = m_collection_script_of_object_being_displayed.Clicked_Collectable (touched_object);
        GameObject duplicated_prefab = (GameObject)Instantiate(prefab_of_object_to_display, TRANS_SELECTED_SPAWN_POINT.position, TRANS_SELECTED_SPAWN_POINT.rotation);
        // Without its rigidbody the copy stays still, and removing the tag stops Button_Up's
        // "Trinket" check from matching it.
        Destroy (duplicated_prefab.rigidbody);
        duplicated_prefab.tag = "Untagged";
        Transform prefab_trans = duplicated_prefab.transform;
        Transform prefab_yoyo_trans = prefab_trans.Find ("YoYo");
        Transform prefab_umbrella_trans = prefab_trans.Find ("Umbrella");
        
        if(prefab_yoyo_trans)
        {
            // The copy draws after every collections layer (queue 10000), on the child mesh when
            // one exists, otherwise on the root.
            prefab_yoyo_trans.renderer.material.renderQueue = 10000;
            prefab_trans.localScale = prefab_trans.localScale*1.1f;
        }else if(prefab_umbrella_trans){
            prefab_umbrella_trans.renderer.material.renderQueue = 10000;
            prefab_trans.eulerAngles = new Vector3(0, 45, -90);
        }else
            duplicated_prefab.renderer.material.renderQueue = 10000;
        
        
        int selected_collection_index = m_collection_script_of_object_being_displayed.m_collection_index;
        if(selected_collection_index == BEARS_INDEX)
        {
            prefab_trans.eulerAngles = new Vector3(-45, 0, 0);
            prefab_trans.localScale = prefab_trans.localScale*0.95f;

        }else if(selected_collection_index == SUNGLASSES_INDEX)
            prefab_trans.eulerAngles = new Vector3(315, 180, 0);
        
        else if(selected_collection_index == HEARTS_INDEX)
        {
            prefab_trans.eulerAngles = new Vector3(0, 0, 0);
            prefab_trans.localScale = duplicated_prefab.transform.localScale*1.25f;
            
        }else if(selected_collection_index == GEMS_INDEX)
            prefab_trans.eulerAngles = new Vector3(180, 0, 0);
        
        else if(selected_collection_index == WHISTLES_INDEX)
            prefab_trans.eulerAngles = new Vector3(320, 145, 306);
        
        else if(selected_collection_index == PUPPY_INDEX)
        {
            float temp_posy = prefab_trans.position.y + 0.05f;
            Vector3 temp3 = prefab_trans.position;
            temp3.y = temp_posy;
            prefab_trans.position = temp3;
            
            float temp_y = prefab_trans.localEulerAngles.x + 280;
            Vector3 temp4 = prefab_trans.localEulerAngles;
            temp4.x = temp_y;
            prefab_trans.localEulerAngles = temp4;
            
            float temp_y2 =  prefab_trans.localEulerAngles.y - 0;
            Vector3 temp1 = prefab_trans.localEulerAngles;
            temp1.y = temp_y2;
            prefab_trans.localEulerAngles = temp1;
            
            float temp_y3 = prefab_trans.localEulerAngles.z + 160;
            Vector3 temp2 = prefab_trans.localEulerAngles;
            temp2.z = temp_y3;
            prefab_trans.localEulerAngles = temp2;
            prefab_trans.localScale = prefab_trans.localScale*0.9f;
        }else if(selected_collection_index == FISH_INDEX)
        {
            prefab_trans.localScale = prefab_trans.localScale*0.75f;
            prefab_trans.eulerAngles = new Vector3(305.507f, 0, 90);
        }
        // This scale applies after any per-collection factor, so a heart ends at 1.25 * 0.33 =
        // 0.4125 of the prefab scale and a fish at 0.75 * 0.33 = 0.2475.
        prefab_trans.localScale = duplicated_prefab.transform.localScale*0.33f;
        m_object_being_displayed = duplicated_prefab;
        // Parented last, after position, rotation and scale are set in world terms.
        prefab_trans.parent = State.menus_script.TRANS_MENUS;
}
        
    /// <summary>
    /// Routes a tap: trinket tags show the item, the sell button sells the shown item, and a lock
    /// icon switches the info panel to that collection's bonus message.
    /// </summary>
    public void  Button_Up (GameObject touched_object)//Works Like Button
{
        if(touched_object.tag == "Trinket")
            Clicked_On_Trinket(touched_object);
        else if(touched_object == OBJ_B_SELL){
            // Selling needs a collection script from an earlier trinket tap.
            if(m_collection_script_of_object_being_displayed)
            {
                m_collection_script_of_object_being_displayed.Sell_Trinket();
                Sell_Warning_Text();
            }
        }else if(touched_object.tag == "Lock_Icon"){
            OBJ_T_SELLING_WILL_LOCK.active = false;
            // Linear search for the collection whose lock was tapped; break stops at the first
            // match.
            for(int i = 0; i < A_COLLECTION_SCRIPTS.Length; i++)
                if(touched_object == A_COLLECTION_SCRIPTS[i].OBJ_LOCK)
                {
                    float new_Y_pos = ADS_SELECTED_BACKGROUND_POS_Y[State.full_version];
                    Vector3 temp = OBJ_SELECTED_BACKGROUND.transform.localPosition;
                    temp.y = new_Y_pos;
                    OBJ_SELECTED_BACKGROUND.transform.localPosition = temp;
                    if(m_object_being_displayed)//stop showing older trinket
                    {
                        m_collection_script_of_object_being_displayed.Unclick_Collectable();
                        Destroy (m_object_being_displayed);
                    }
                    TRANS_SELECTED_LOCK_BOX.gameObject.active = true;
                    TRANS_SELECTED_LOCK_BOX.position = touched_object.transform.position;
                    // Nudges the box 0.001 on local z so it doesn't share the lock icon's exact
                    // depth.
                    float temp_z = TRANS_SELECTED_LOCK_BOX.localPosition.z - 0.001f;
                    Vector3 temp1 = TRANS_SELECTED_LOCK_BOX.localPosition;
                    temp1.z = temp_z;
                    TRANS_SELECTED_LOCK_BOX.localPosition = temp1;
                    // Lock mode: hides the sell button and trade text and shows the bonus line and
                    // message, the reverse of Set_Sell_Display_Text.
                    OBJ_B_SELL.active = false;
                    OBJ_LINE_1_COLLECTION_BONUS.active = true;
                    TEXT_LINE_3_TRADE_MESSAGE.text = string.Empty;
                    TEXT_LINE_2_BONUS_MESSAGE.text = A_COLLECTION_SCRIPTS[i].m_bonus_message;
                    break;
                }
        }
}
        
    /// <summary>
    /// Needs m_collection_script_of_object_being_displayed to be set, so it is only called after a
    /// trinket has been shown.
    /// </summary>
    public void  Sell_Warning_Text ()
{
        if(m_collection_script_of_object_being_displayed.Selling_Will_Lock_Bonus())
            OBJ_T_SELLING_WILL_LOCK.active = true;
        else
            OBJ_T_SELLING_WILL_LOCK.active = false;
}

    /// <summary>
    /// Sell mode for the info panel: sell button and trade text on, bonus line off, then the lock
    /// warning refreshed.
    /// </summary>
    public void  Set_Sell_Display_Text (string trade_message)
    {
        OBJ_B_SELL.active = true;
        OBJ_LINE_1_COLLECTION_BONUS.active = false;
        TEXT_LINE_2_BONUS_MESSAGE.text = string.Empty;
        TEXT_LINE_3_TRADE_MESSAGE.text = trade_message;
        Sell_Warning_Text();
    }

    /// <summary>
    /// Writes each play-area trinket's indices, position and Euler angles under keys ending in its
    /// list position, then the count under "trinks_saved". Entries above that count from older
    /// saves are left in place and ignored on load.
    /// </summary>
    public void  Save_Trinkets_In_Game ()
    {
        // Saving is off until Load_Trinkets_In_Game has run, so a save made before loading can't
        // replace the stored set with a partial one.
        if(!m_loaded_saved_trinkets)
            return;
        
        int collection_size = 0;
        for(int j = 0; j < a_indices_trinkets_in_play_area.length; j++)
            {
            Vector2 temp = (Vector2)a_indices_trinkets_in_play_area[j];
            if (j >= a_obj_trinkets_in_play_area.length)
            {
                Debug.Log("WARNING a_indices_trinkets_in_play_area.length > a_obj_trinkets_in_play_area.length");
                            break;
            }
            
            GameObject trinket = (GameObject) a_obj_trinkets_in_play_area[j];
            Transform trinket_trans = trinket.transform;
            PlayerPrefs.SetInt("s_trink_set"+j, (int) temp.x);//0 at start points to first set
            PlayerPrefs.SetInt("s_trink_member"+j, (int)  temp.y);//0 is bear
            PlayerPrefs.SetFloat("s_trink_pos_x"+j, trinket_trans.position.x);
            PlayerPrefs.SetFloat("s_trink_pos_y"+j, trinket_trans.position.y);
            PlayerPrefs.SetFloat("s_trink_pos_z"+j, trinket_trans.position.z);
            PlayerPrefs.SetFloat("s_trink_angle_x"+j, trinket_trans.eulerAngles.x);
            PlayerPrefs.SetFloat("s_trink_angle_y"+j, trinket_trans.eulerAngles.y);
            PlayerPrefs.SetFloat("s_trink_angle_z"+j, trinket_trans.eulerAngles.z);
            collection_size++;//to check how many to load
        }
    PlayerPrefs.SetInt("trinks_saved", collection_size);
}

    /// <summary>
    /// Sets the flag first so saves are allowed from here on, then rebuilds each saved trinket at
    /// the spawn point and moves it to its saved pose. Missing pose keys fall back to 1.
    /// </summary>
    public void  Load_Trinkets_In_Game ()
    {
        m_loaded_saved_trinkets = true;
        
        int trinket_count = sTools.Get_Pref ("trinks_saved", 0);
        for(int i = 0; i < trinket_count; i++)
        {
            Vector2 temp_indice = new Vector2 (sTools.Get_Pref ("s_trink_set" + i, 0), sTools.Get_Pref ("s_trink_member" + i, 0));
            // A rejected entry stops the loop, and later saved entries are not loaded.
            if(!(temp_indice.x+1 <= A_COLLECTION_SCRIPTS.Length)) return;
            if(!(temp_indice.x >= 0)) return;
            if(!(temp_indice.y+1 <= A_COLLECTION_SCRIPTS[(int)temp_indice.x].A_TRINKET_PREFABS.Length)) return;
            if(!(temp_indice.y >= 0)) return;
            GameObject temp_trinket_prefab = A_COLLECTION_SCRIPTS[(int)temp_indice.x].A_TRINKET_PREFABS[(int)temp_indice.y];
            GameObject trinket = (GameObject)Instantiate(temp_trinket_prefab, TRANS_TRINKET_SPAWN.position, TRANS_TRINKET_SPAWN.rotation);
            // Pushed before the bounds check, so Destroy_If_Out_Of_Bounds can find it and remove
            // it from both lists.
            a_obj_trinkets_in_play_area.Push(trinket);
            a_indices_trinkets_in_play_area.Push(temp_indice);
            Transform trans = trinket.transform;
            Vector3 temp_position = trans.position;
            temp_position.x = sTools.Get_Pref ("s_trink_pos_x"+i, 1f);
            trans.position = temp_position;
            temp_position = trans.position;
            temp_position.y = sTools.Get_Pref ("s_trink_pos_y"+i, 1f);
            trans.position = temp_position;
            temp_position = trans.position;
            temp_position.z = sTools.Get_Pref ("s_trink_pos_z"+i, 1f);
            trans.position = temp_position;
            Vector3 temp_angles = trans.eulerAngles;
            temp_angles.x = sTools.Get_Pref ("s_trink_angle_x"+i, 1f);
            trans.eulerAngles = temp_angles;
            temp_angles = trans.eulerAngles;
            temp_angles.y = sTools.Get_Pref ("s_trink_angle_y"+i, 1f);
            trans.eulerAngles = temp_angles;
            temp_angles = trans.eulerAngles;
            temp_angles.z = sTools.Get_Pref ("s_trink_angle_z"+i, 1f);
            trans.eulerAngles = temp_angles;
            

                //check if past bounds. delete
            Destroy_If_Out_Of_Bounds(trans);
        }
    }

    /// <summary>
    /// Removes the trinket unless x is in [-1.3, 1.3], y in [-0.5, 1.5] and z in [-2.4, 1.6]; y = 2
    /// fails. The !(p &lt;= max) form also removes a NaN coordinate, since every comparison with
    /// NaN is false.
    /// </summary>
    public void  Destroy_If_Out_Of_Bounds (Transform trinket_transform)
    {
        bool destroy_trinket = false;
        if(trinket_transform.position.x < LOAD_MIN_X || !(trinket_transform.position.x <= LOAD_MAX_X))
            destroy_trinket = true;
        if(trinket_transform.position.y < LOAD_MIN_Y || !(trinket_transform.position.y <= LOAD_MAX_Y))
            destroy_trinket = true;
        if(trinket_transform.position.z < LOAD_MIN_Z || !(trinket_transform.position.z <= LOAD_MAX_Z))
            destroy_trinket = true;
        if(destroy_trinket)
            Remove_Trinket_From_Play(trinket_transform.gameObject);
    }

    /// <summary>
    /// Each frame, runs momentum scrolling, then tracks the first touch (or the mouse in the
    /// editor) to either drag the menu or, at touch end, raycast a tap into Button_Up.
    /// </summary>
    public void  Update ()
{
        if(m_unlocking_display)//don't respond to touch input
            return;
        
        Scrolling ();

        if(InputTools.Get_Touch_Count () > 0)
        {       
            Vector2 movement = new Vector2 (0, 0);
            Touch touch = new Touch();
            
            position_frame_before_last = position_last_frame;
            position_last_frame = position_this_frame;
            if(State.testing_in_editor)
                position_this_frame = Input.mousePosition;
            else
            {
                touch = Input.GetTouch(0);
                position_this_frame = touch.position;
            }
            
            // At touch start the history is shifted again so that next frame's movement is
            // measured from the start point rather than from the last touch's old positions.
            if(InputTools.Phase_is_Began(touch)){
                position_frame_before_last = position_last_frame;
                position_last_frame = position_this_frame;
            }
            movement = position_this_frame - position_frame_before_last;
            
            // A drag scrolls the menu by 0.0017 units per pixel, and 20 px moves 0.034. Past
            // either limit the factor drops to 0.35 of that, which gives a rubber-band feel.
            if(!InputTools.Phase_is_Began(touch))
             if(Mathf.Abs(movement.y) > m_max_delta_y_for_button_press || m_scrolling)
                {
                    float scale = 0.0017f;
                    float trans_y_pos = TRANS_COLLECTIONS_MENU.localPosition.y;
                    
                    if(trans_y_pos > MAX_Y)
                        scale *= 0.35f;
                    else if(trans_y_pos < MIN_Y)
                        scale *= 0.35f;
                    
                    float temp_to_move = TRANS_COLLECTIONS_MENU.localPosition.y+(movement.y*scale);
                    Vector3 temp = TRANS_COLLECTIONS_MENU.localPosition;
                    temp.y = temp_to_move;
                    TRANS_COLLECTIONS_MENU.localPosition = temp;
                    m_scrolling = true;
                }
            
            if(InputTools.Phase_is_Ended (touch))
            {
                if(Mathf.Abs(movement.y) > m_max_delta_y_for_button_press)
                {                   
                    // A flick on release becomes momentum of 0.04 per pixel, capped at ±3: 50 px
                    // gives 2.0 and 100 px gives 3.
                    m_scrolling_momentum = movement.y * 0.04f;

                    float max_momentum = 3;
                    if(m_scrolling_momentum < 0)
                        m_scrolling_momentum = Mathf.Clamp(m_scrolling_momentum, 0-max_momentum, 0);
                    else if(m_scrolling_momentum > 0)
                        m_scrolling_momentum = Mathf.Clamp(m_scrolling_momentum, 0, max_momentum);
                }
                m_scrolling = false;
            }
            
            if(InputTools.Phase_is_Began (touch))
                m_delta_y_position_total_this_touch = 0;
            else if(InputTools.Phase_is_Ended (touch))
            {
                
                // Only touches whose total vertical travel stayed at or under 11 px count as taps;
                // the ray reaches 100 units.
                if(m_delta_y_position_total_this_touch <= m_max_delta_y_for_button_press)
                {
                    Ray ray = Camera.main.ScreenPointToRay(InputTools.Get_Position(touch));
                    RaycastHit hit = new RaycastHit();
                    
                    if(Physics.Raycast(ray, out hit, 100))
                    {
                        GameObject touched = hit.collider.gameObject;
                        Button_Up(touched);
                    }
                }
                
                m_delta_y_position_total_this_touch = 0;
            }else
                m_delta_y_position_total_this_touch += Mathf.Abs(movement.y);
            
        }
}

    /// <summary>
    /// With any touch down, momentum is cleared. Otherwise momentum above 0.025 moves the menu and
    /// decays each frame by 0.92, or by 0.3 past a limit; momentum 2 becomes 1.84 and moves about
    /// 0.03 in a 1/60 s frame. Once it is spent, a menu past a limit returns at 2.5 units per
    /// second and snaps exactly to the limit rather than overshooting.
    /// </summary>
    public void  Scrolling ()
{
        if(InputTools.Get_Touch_Count() > 0)
            m_scrolling_momentum = 0;
        else
        {
            float trans_y_pos = TRANS_COLLECTIONS_MENU.localPosition.y;
            if(Mathf.Abs(m_scrolling_momentum) > 0.025f)
            {
                if(trans_y_pos > MAX_Y)
                    m_scrolling_momentum *= 0.3f;
                else if(trans_y_pos < MIN_Y)
                    m_scrolling_momentum *= 0.3f;
                else
                    m_scrolling_momentum *= 0.92f;
                
                float temp_to_move = TRANS_COLLECTIONS_MENU.localPosition.y + m_scrolling_momentum*Time.deltaTime;
                Vector3 temp = TRANS_COLLECTIONS_MENU.localPosition;
                temp.y = temp_to_move;
                TRANS_COLLECTIONS_MENU.localPosition = temp;
            }else if(trans_y_pos > MAX_Y)
            {
                float temp_y = trans_y_pos - RETURN_SPEED*Time.deltaTime;
                
                if(temp_y <= MAX_Y)
                {
                    Vector3 temp1 = TRANS_COLLECTIONS_MENU.localPosition;
                    temp1.y = MAX_Y;
                    TRANS_COLLECTIONS_MENU.localPosition = temp1;
                }else{
                    Vector3 temp3 = TRANS_COLLECTIONS_MENU.localPosition;
                    temp3.y = temp_y;
                    TRANS_COLLECTIONS_MENU.localPosition = temp3;
                }

                }else if(trans_y_pos < MIN_Y)
                {
                    float temp_y = trans_y_pos + RETURN_SPEED*Time.deltaTime;
                    
                    if(temp_y >= MIN_Y)
                    {
                        Vector3 temp1 = TRANS_COLLECTIONS_MENU.localPosition;
                        temp1.y = MIN_Y;
                        TRANS_COLLECTIONS_MENU.localPosition = temp1;
                    }else{
                        Vector3 temp3 = TRANS_COLLECTIONS_MENU.localPosition;
                        temp3.y = temp_y;
                        TRANS_COLLECTIONS_MENU.localPosition = temp3;
                    }
                }
            }
}
}
