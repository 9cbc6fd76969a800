/*
 * Handles one coin's landing and its particle effects. On the first collision with the floor, the
 * plow or any object carrying a Coin component, it marks itself as landed and reacts once. A giant
 * coin starts the spawner's earthquake. Any other coin plays one of three landing sounds and may
 * be turned into a silver coin. Shared game state, sounds and the spawner are all reached through
 * the static State class.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Coin : MonoBehaviour {
    public int m_coin_type;
    /// <summary>
    /// Stays 0 until the first qualifying collision, then becomes 1, so the landing effects play
    /// only once per coin.
    /// </summary>
    public int touched_down;
    public ParticleEmitter EMITTER_FX;
    public Collider COLLIDER;

    public virtual void Set_Coin_Type (int type_number) {
        m_coin_type = type_number;
    }
    
    // Used for setting this value before the coin is dropped.
    public virtual void Set_Coin_Dynamic_Friction (float dynamic_friction) {
        COLLIDER.material.dynamicFriction = dynamic_friction;
    }
    
    public virtual void OnCollisionEnter (Collision collision) {
        if (touched_down == 0) {
            Coin potential_new_coin = (Coin) collision.gameObject.GetComponent (typeof (Coin));
            // Another coin is recognised by its Coin component, not by its name.
            if (collision.gameObject.name == "MBP_Floor" || collision.gameObject.name == "Plow" || potential_new_coin) {
                if (Is_Giant_Coin ())
                    StartCoroutine_Auto (Giant_Coin_Landing ());
                else {
                    // The integer overload of Random.Range excludes the upper bound, so this
                    // yields 1, 2 or 3 and each sound is equally likely.
                    int random_num = Random.Range (1, 4);
                    if (random_num == 1)
                        State.sound_script.play_collision_sfx ("new_coin_landing_a");
                    else if (random_num == 2)
                        State.sound_script.play_collision_sfx ("new_coin_landing_b");
                    else
                        State.sound_script.play_collision_sfx ("new_coin_landing_c");
                    // Only non-giant coins roll for the silver conversion.
                    Silver_Coin_Collection_Bonus ();
                }
                touched_down = 1;
                
            }
        }
    }
    
    public virtual void Silver_Coin_Collection_Bonus () {    
        // Gives 0 to 99, so the chance works as a percent: a chance of 25 converts on 25 of the
        // 100 outcomes.
        int bonus_chance = Random.Range (0, 100);
        if (bonus_chance < State.Get_Chance_To_Change_To_Silver ()) {
            // Convert this coin
            State.spawner_script.StartCoroutine_Auto (State.spawner_script.Convert_Coin_To_Special (gameObject, State.Silver_Coin_Index, true));
        }
    }
    
    public virtual IEnumerator Arrive_From_Shower (bool bonus_coin) {
        // Turn on an Emit effect for each coin that drops.
        Rigidbody my_rigid = rigidbody;
        my_rigid.drag += 2;		// This is so the coins fall into the box a little slower.  It's cuter that way.
        if (bonus_coin)
            my_rigid.drag += 1;
        EMITTER_FX.emit = true;
        EMITTER_FX.useWorldSpace = true;
        // The emission settings are saved before the burst and restored at the end of the
        // coroutine.
        int previous_minEmissions = (int) EMITTER_FX.minEmission;
        int previous_maxEmissions = (int) EMITTER_FX.maxEmission;
        
        EMITTER_FX.minEmission = 30;
        EMITTER_FX.maxEmission = 30;
        yield return new WaitForSeconds (1);
        EMITTER_FX.emit = false;
        // Takes off the same amounts that were added above, so the net drag returns to its
        // starting value unless something else changed it during the wait.
        my_rigid.drag -= 2;
        if (bonus_coin)
            my_rigid.drag -= 1;
        yield return new WaitForSeconds (0.4f);
        
        EMITTER_FX.useWorldSpace = false;
        EMITTER_FX.minEmission = previous_minEmissions;
        EMITTER_FX.maxEmission = previous_maxEmissions;
    }
    
    public virtual IEnumerator Sparkle () {
        EMITTER_FX.emit = true;
        yield return new WaitForSeconds (2);
        EMITTER_FX.emit = false;
    }
       
    
    public virtual void Start () {
        rigidbody.useConeFriction = false;	// to prevent coins from bouncing around like crazy when dropped from the shower.
        // Only giant coins keep the component enabled.
        if (!Is_Giant_Coin())	// because we only use the script for the Giant Coin for Earthquake purposes.
            enabled = false;
        
    }
        
    public virtual bool Is_Silver_Coin () {
        return (m_coin_type == State.Silver_Coin_Index);
    }
    
    public virtual bool Is_Red_Coin () {
        return (m_coin_type == 2);
    }
    
    public virtual bool Is_Giant_Coin () {
        return (m_coin_type == 11);
    }
    
    public virtual IEnumerator Giant_Coin_Landing () {
        State.spawner_script.StartCoroutine_Auto (State.spawner_script.Earthquake ());
        State.sound_script.play_collision_sfx ("giant_coin_landing");
        touched_down = 1;
        yield return new WaitForSeconds (0.5f);
        State.sound_script.play_collision_sfx ("many_coins_clanging");
    }
}
