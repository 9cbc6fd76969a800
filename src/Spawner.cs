/*
 * Manages the coin population on the pusher. It builds the starting layout and spawns extra gold
 * and special coins for gifts, showers, giant drops and conversions. Every coin it creates goes
 * into one of three lists: plain gold, gold with a box collider, or special. Those lists drive the
 * coin total, friction tuning, the earthquake push, coin removal and saving, so coins must enter
 * through Add_New_Gold_Coin or Add_New_Special_Coin to be counted. Awake registers the instance in
 * State; Start_Spawner then restores a saved board or lays out fresh coins. On quit, newer devices
 * save every coin's pose to PlayerPrefs, and special coins are also saved after a giant drop or a
 * conversion.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Spawner : MonoBehaviour {
	
	public GameObject PREFAB_GOLD_COIN;
	public GameObject PREFAB_GOLD_COIN_W_BOX;
	public GameObject[] A_SPECIAL_COIN_PREFABS;
	/// <summary>
	/// Gold coins without a box collider. Remove_Coin chooses between this list and the next by
	/// checking for a BoxCollider, so each coin has to sit in the list that matches its collider.
	/// </summary>
	private UnityScript.Lang.Array m_gold_coins_in_game = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array m_gold_coins_using_box_in_game = new UnityScript.Lang.Array();
	/// <summary>
	/// Special coins, including the giant coin. When Remove_Coin empties this list, it triggers a
	/// bonus-type check.
	/// </summary>
	public UnityScript.Lang.Array m_special_coins_in_game = new UnityScript.Lang.Array();
	public Transform TRANS_GIANT_COIN_SPAWN;
	
	/// <summary>
	/// Set in Awake to this object's own transform, so Earthquake shakes whatever object this
	/// component sits on.
	/// </summary>
	private Transform TRANS_CAMERA;
	public Transform TRANS_MACHINE;
	
	/// <summary>
	/// Growth per step in Convert_Coin_To_Special. Three steps give 1.08^3 ≈ 1.26 on x and y, close
	/// to SPECIAL_COIN_FINAL_SCALE, which is used for coins created at full size.
	/// </summary>
	private float INCREMENTAL_SPECIAL_SCALE = 1.08f;
	private float SPECIAL_COIN_FINAL_SCALE = 1.25f;
	private Vector3 STARTING_CAMERA_ANGLES;
	
	public Transform TRANS_COIN_SPAWN;
	
	
	/// <summary>
	/// Offsets for the four Coin_Gift coins. The x value is added to world x and the Vector2 y
	/// value is added to world z, giving a shallow arc around the giant-coin spawn point.
	/// </summary>
	private Vector2[] SCE_Offsets = new Vector2[] {
		new Vector2(-1.0f, 0.55f), 
		new Vector2(-0.35f, 0.1f), 
		new Vector2(0.35f, 0.1f),
		new Vector2(1.0f, 0.55f)
	};
	
	/// <summary>
	/// Subtracted from the prefab count, together with 4, to get how many special types
	/// Convert_Random_Coin_To_Random_Special may pick from.
	/// </summary>
	private int COIN_INDEX_TO_SUBTRACT = 3;
	
	//earthquake
	private Vector3 EARTH_QUAKE_VELOCITY = new Vector3(0.0f, 1.22f, -1.05f);
	/// <summary>
	/// Coins at or below this z get no earthquake push. MAX_Z_FOR_QUAKE is the reference point for
	/// each coin's delay.
	/// </summary>
	private float MIN_Z_FOR_QUAKE = -2.1f;
	private float MAX_Z_FOR_QUAKE = 0.3f;
	private float QUAKE_YIELD_MULTIPLIER = 1.0f;
	
	//coin shower
	private int COIN_ROWS_PER_SHOWER = 3;
	private int COINS_PER_SHOWER_ROW = 3;
	
	//friction
	private int m_friction_level = 0;
	/// <summary>
	/// Coin-count thresholds, paired by index with the two friction tables below. The first
	/// threshold above the total picks the level, and 1000 acts as the top, catch-all level.
	/// </summary>
	private int[] m_friction_levels = new int[] { 60, 75, 80, 85, 1000};
	private float[] m_friction_values = new float[] { 0.32f, 0.27f, 0.20f, 0.15f, 0.05f};
	private float[] m_floor_friction_values = new float[] {0.30f, 0.18f, 0.13f, 0.1f, 0.05f};
	private float m_starting_floor_friction = 0.3f;
	public BoxCollider COLLIDER_FLOOR;
	
	//xp coins
	private int m_15_xp_coin_index = 6;
	private int m_30_xp_coin_index = 7;
	private int m_75_xp_coin_index = 9;
	private int m_100_xp_coin_index = 10;
	
	//specials coin save / loads
	private bool m_loaded_special_coins = false;
	private float SPECIAL_COIN_LOADING_SPAWN_POS_Y = 0.1f;
	/// <summary>
	/// Bounds applied only to restored coins, through Destroy_If_Out_Of_Bounds.
	/// </summary>
	private float LOAD_MIN_X = -1.3f;
	private float LOAD_MAX_X = 1.3f;
	private float LOAD_MIN_Y = -0.5f;
	private float LOAD_MAX_Y = 1.5f;
	private float LOAD_MIN_Z = -2.4f;
	private float LOAD_MAX_Z = 1.6f;
	
	/// <summary>
	/// Sums tracked entries across all three lists; Setup_Gold_Coin_Friction reads this total.
	/// </summary>
	public virtual int Get_Total_Coins() 
	{
		return m_gold_coins_in_game.length + m_gold_coins_using_box_in_game.length + m_special_coins_in_game.length;
	}

	public virtual void  Awake()
	{	
		// Registered here so other scripts, and Setup_Gold_Coin_Friction itself, reach this
		// instance through State.spawner_script.
		State.spawner_script = this;
		TRANS_CAMERA = transform;
		// Stored once so Earthquake can snap back to the exact angles after its relative
		// rotations.
		STARTING_CAMERA_ANGLES = TRANS_CAMERA.eulerAngles;
	}

	public virtual IEnumerator Start_Spawner()
	{
		// The full restore runs only on devices above generation 2 that saved on quit.
		// OnApplicationQuit sets the flag and Load_All_Coins clears it, so a session that ends
		// without that save gets a fresh layout next time.
		if (State.device_generation > 2 && sTools.Get_Pref( "saved_all_coins", 0 ) == 1)
		{
			Load_All_Coins();
			// If the restore left no gold coins, for example because all were out of bounds, the
			// standard 45-coin layout is built so the board starts with gold.
			if (m_gold_coins_in_game.length + m_gold_coins_using_box_in_game.length == 0)
				Spawn_Coins();
		}
		else
		{
			Spawn_Coins();			
			// Special coins are restored on top of the fresh layout after a short wait of at least
			// one frame.
			yield return new WaitForSeconds(0.01f);
			Load_Special_Coins_In_Game();
		}
		
		// Trinkets load last in both branches.
		State.collections_manager_script.Load_Trinkets_In_Game();
	}
	
	public virtual void Coin_Gift()
	{
		State.sound_script.play_character_sfx("coin_gift");
		int num_coins = 4;
		// Gives one coin per SCE_Offsets entry, so num_coins must not exceed that array's length.
		for (int i = 0; i < num_coins; i++)
		{
			
			//get special coin number
			int special_coin_number = Random.Range(1, A_SPECIAL_COIN_PREFABS.Length - 1);
			special_coin_number = Convert_XP_Coin_Index_Based_On_Level(special_coin_number);
			// Uses the giant-coin spawn position with the regular coin spawn's rotation.
			GameObject special_coin = Instantiate( A_SPECIAL_COIN_PREFABS[ special_coin_number ] , TRANS_GIANT_COIN_SPAWN.position,TRANS_COIN_SPAWN.rotation) as GameObject;
			Vector3 position = special_coin.transform.position;
			position.x += SCE_Offsets[i].x;
			position.z += SCE_Offsets[i].y;
			special_coin.transform.position = position;
			Vector3 scale = special_coin.transform.localScale;
			// Gift coins start at the full 1.25 scale on all three axes instead of growing like
			// converted coins.
			scale.x *= SPECIAL_COIN_FINAL_SCALE;
			scale.y *= SPECIAL_COIN_FINAL_SCALE;
			scale.z *= SPECIAL_COIN_FINAL_SCALE;
			special_coin.transform.localScale = scale;
			
			//set physx
			Add_New_Special_Coin(special_coin);
			
			Coin special_coin_script = special_coin.GetComponent(typeof(Coin)) as Coin;
			special_coin_script.Set_Coin_Type(special_coin_number);
			special_coin_script.StartCoroutine_Auto ( special_coin_script.Sparkle() );
			// Left at 0 here, while laid-out gold coins and restored gold and giant coins are set
			// to 1.
			special_coin_script.touched_down = 0;
		}
	}
	
	
	public virtual IEnumerator Spawn_Giant_Coin()
	{
		State.sound_script.play_character_sfx("giant_coin_falling");
		// The sound plays first and the coin appears one second later.
		yield return new WaitForSeconds(1);
		
		// The last prefab is the giant coin; the load paths check for that same index to skip
		// resizing.
		GameObject special_coin = Instantiate( A_SPECIAL_COIN_PREFABS[ A_SPECIAL_COIN_PREFABS.Length - 1 ] , TRANS_GIANT_COIN_SPAWN.position,TRANS_GIANT_COIN_SPAWN.rotation) as GameObject;
		
		
		float special_coin_velocity_z = 1.1f;
		Vector3 velocity = special_coin.rigidbody.velocity;
		velocity.z = special_coin_velocity_z;
		special_coin.rigidbody.velocity = velocity;
		
		//set physx
		Add_New_Special_Coin(special_coin);
		
		// Saved immediately, so the giant coin is stored with its spawn-time position.
		Save_Special_Coins_In_Game();
		
		// A destroyed GameObject tests false in Unity, so this loop ends once the coin is removed.
		// Until then, 0.2 is added to its current z velocity every 0.1 s.
		while (special_coin)
		{
			velocity = special_coin.rigidbody.velocity;
			velocity.z = velocity.z + 0.2f;
			special_coin.rigidbody.velocity = velocity;
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	public virtual IEnumerator Earthquake()
	{
		// Each coin and trinket gets its own delayed push coroutine. Coins farther from
		// MAX_Z_FOR_QUAKE are pushed later, which produces a wave.
		foreach (GameObject coin in m_gold_coins_in_game)
		{
			StartCoroutine ( Apply_Earthquake_Velocity(coin) );
		}
		
		foreach (GameObject coin in m_gold_coins_using_box_in_game)
		{
			StartCoroutine ( Apply_Earthquake_Velocity(coin) );
		}
		
		foreach (GameObject coin in m_special_coins_in_game)
		{
			StartCoroutine ( Apply_Earthquake_Velocity(coin) );
		}
		
		foreach (GameObject prize in State.collections_manager_script.a_obj_trinkets_in_play_area)
		{
			StartCoroutine ( Apply_Earthquake_Velocity(prize) );
		}
		
		iPhoneUtils.Vibrate();
		// The four relative rotations roughly net out to (-1, -1, 0) degrees, so the last line
		// restores the stored angles rather than relying on the sum.
		TRANS_CAMERA.Rotate(1,1,0);
		yield return new WaitForSeconds(0.01f);
		
		TRANS_CAMERA.Rotate(-2,0,0);
		yield return new WaitForSeconds(0.01f);
		
		TRANS_CAMERA.Rotate(2,-2,0);		
		yield return new WaitForSeconds(0.01f);
		
		TRANS_CAMERA.Rotate(-2,0,0);				
		yield return new WaitForSeconds(0.01f);
		
		TRANS_CAMERA.eulerAngles = STARTING_CAMERA_ANGLES;
	}
	
	public virtual IEnumerator Coin_Shower()
	{
		// Every shower coin spawns at TRANS_COIN_SPAWN offset by (0.31, 1.4, 2.6) and is then
		// moved into place.
		Transform spawn_trans = TRANS_COIN_SPAWN;
		Vector3 offset_location = new Vector3();
		offset_location.x = spawn_trans.position.x + 0.31f;
		offset_location.y = spawn_trans.position.y + 1.4f;
		offset_location.z = spawn_trans.position.z + 2.6f;
		
		int coins_rows = COIN_ROWS_PER_SHOWER;
		// Three rows of three, with the centre cell skipped, gives eight coins spaced 0.1 s apart.
		for (int i = 0; i < COINS_PER_SHOWER_ROW; i++)
		{
			for (int j = 0; j < coins_rows; j++)
			{
				
				if (i == 1 && j == 1)
				{
					//don't spawn the claw
					continue;
				}
				GameObject new_coin = Spawn_Coin(offset_location,spawn_trans.rotation) as GameObject;
				
				Coin coin_script = new_coin.GetComponent(typeof(Coin)) as Coin;
				// Grid coins pass false; the bonus coins below pass true.
				coin_script.StartCoroutine_Auto( coin_script.Arrive_From_Shower(false) );
				Vector3 velocity = new_coin.rigidbody.velocity;
				velocity.z += 0.1f;
				new_coin.rigidbody.velocity = velocity;
				
				Transform coin_trans = new_coin.transform;
				Vector3 position = coin_trans.position;
				// Columns are 0.46 apart, and in the middle row the outer coins move 0.25 inward.
				// For example, i = 1, j = 2 gives x + 0.92 - 0.25 = 0.67 and z + 0.25.
				position.x +=  j * 0.46f;
				if (i == 1)
				{
					if (j == 0)
					{					
						position.x +=  0.25f;
					}
					else if (j == 2)
					{
						position.x -=  0.25f;
					}
				}
				position.z +=  i * 0.25f;
				coin_trans.position = position;
				
				yield return new WaitForSeconds(0.1f);
			}
		}
		// Bonus coins beyond the base amount: the count is the current bonus entry minus entry 0,
		// so index 0 adds none. Each bonus coin lands at a random spot within 0.92 in x and 0.5 in
		// z.
		for (int i = 0; i < (State.bonus_coin_shower_amount[State.coin_shower_bonus_index] - State.bonus_coin_shower_amount[0]); i++)
		{
			yield return new WaitForSeconds(0.2f);
			GameObject new_coin = Spawn_Coin(offset_location,spawn_trans.rotation) as GameObject;
			
			Coin coin_script = new_coin.GetComponent(typeof(Coin)) as Coin;
			coin_script.StartCoroutine_Auto( coin_script.Arrive_From_Shower(true) );
			Transform coin_trans = new_coin.transform;
			Vector3 position = coin_trans.position;
			position.x +=  Random.Range(0.0f, 0.92f);
			position.z +=  Random.Range(0.0f, 0.5f);
			coin_trans.position = position;
		}
	}
	
	public virtual GameObject Spawn_Coin( Vector3 location, Quaternion rotation_to_use )
	{
		GameObject temp_coin = null;
		// Integer Random.Range returns -1 up to device_generation - 1, so a box-collider coin
		// comes out with chance 1 in (device_generation + 1). For example, generation 3 draws from
		// -1, 0, 1, 2, giving a 25% box chance.
		int random_percent = Random.Range(-1, State.device_generation);
		
		if (random_percent == -1)
			temp_coin = PREFAB_GOLD_COIN_W_BOX;
		else
			temp_coin = PREFAB_GOLD_COIN;
		
		GameObject new_coin = Instantiate( temp_coin , location, rotation_to_use) as GameObject;
		
		//add a new coin gameobject to the tracking array
		Add_New_Gold_Coin(new_coin, (random_percent == -1));
		
		return new_coin;
	}
	
	
	public virtual IEnumerator Apply_Earthquake_Velocity(GameObject coin)
	{
		if (!coin)
			yield break;
		
		// The delay grows with distance from MAX_Z_FOR_QUAKE. A coin at z = -1.0 waits (0.3 + 1.0)
		// * 0.15 = 0.195 s, while a coin at z = 0.3 is pushed at once.
		float distance_from_coin_drop_area = MAX_Z_FOR_QUAKE - coin.transform.position.z;
		if (coin.transform.position.z - MIN_Z_FOR_QUAKE > 0)
		{
			yield return new WaitForSeconds(distance_from_coin_drop_area * 0.15f);
			// Checked again after the wait, since the coin may have been destroyed or moved past
			// MIN_Z_FOR_QUAKE in the meantime. The push adds to the existing velocity.
			if (coin)
				if (coin.transform.position.z - MIN_Z_FOR_QUAKE > 0)
					coin.rigidbody.velocity = coin.rigidbody.velocity + EARTH_QUAKE_VELOCITY;
		}
	}
	
	public virtual void Add_New_Gold_Coin( GameObject coin, bool using_box_collider )
	{
		if ( using_box_collider )
			m_gold_coins_using_box_in_game.Push ( coin );
		else 
			m_gold_coins_in_game.Push ( coin );
	}
	
	public virtual void Add_New_Special_Coin( GameObject coin )
	{
		m_special_coins_in_game.Push ( coin );
	}
	
	public virtual void Remove_Coin( GameObject coin )
	{
		// Type 0 marks gold. The collider check picks which gold list to search, and each search
		// is linear, removing at the found index.
		Coin script = coin.GetComponent(typeof(Coin)) as Coin;
		if (script.m_coin_type == 0)
		{
			int coin_index_count;
			if ((coin.GetComponent(typeof(BoxCollider))))
			{	
				for ( coin_index_count = 0; coin_index_count < m_gold_coins_using_box_in_game.length; coin_index_count++ )
				{
					if ( m_gold_coins_using_box_in_game[coin_index_count] == coin )
					{
						m_gold_coins_using_box_in_game.RemoveAt( coin_index_count );
						Destroy( coin );
						return;
					}
				}
			}
			else
			{
				for ( coin_index_count = 0; coin_index_count < m_gold_coins_in_game.length; coin_index_count++ )
				{
					if ( m_gold_coins_in_game[coin_index_count] == coin  )
					{
						m_gold_coins_in_game.RemoveAt( coin_index_count );
						Destroy( coin );
						return;
					}
				}
			}
		}
		else
		{
			for ( int coin_index_count = 0; coin_index_count < m_special_coins_in_game.length; coin_index_count++ )
			{
				if ( m_special_coins_in_game[coin_index_count] == coin  )
				{
					m_special_coins_in_game.RemoveAt( coin_index_count );
					Destroy( coin );
					// Emptying the special list hands off to the pan player to decide the next
					// bonus type.
					if (m_special_coins_in_game.length == 0)
						State.pan_player_script.Determine_Bonus_Type();
					return;
				}
			}	
		}
		
		// A coin not found in its list is still destroyed, and the log names it.
		Destroy( coin );
		Debug.Log("Warning: Could not find " + coin.name + " in m_coins_in_game");
		return;
	}
	
	public virtual void Setup_Gold_Coin_Friction()
	{
		// Finds the first threshold above the total. For example, 70 coins stops at index 1 (70 <
		// 75), so gold coins get 0.27 and the floor gets 0.18.
		int total_coins = State.spawner_script.Get_Total_Coins();
		for (int i = 0; i < m_friction_levels.Length; i++)
		{
			if (total_coins < m_friction_levels[i])
			{
				
				if (i == m_friction_level)
					return;
				
				Coin gold_coin_script = null;
				
				//set floor friction
				COLLIDER_FLOOR.material.dynamicFriction = m_floor_friction_values[i];
				
				foreach (GameObject gold_coin in m_gold_coins_using_box_in_game)
				{
					// Destroyed entries test false and are skipped. Special coins keep their own
					// friction.
					if (!gold_coin)
					{
						continue;
					}
					
					gold_coin_script = gold_coin.GetComponent(typeof(Coin)) as Coin;
					gold_coin_script.Set_Coin_Dynamic_Friction( m_friction_values[i] );
				}
				
				foreach (GameObject gold_coin in m_gold_coins_in_game)
				{
					if (!gold_coin)
					{
						continue;
					}
					
					gold_coin_script = gold_coin.GetComponent(typeof(Coin)) as Coin;
					gold_coin_script.Set_Coin_Dynamic_Friction( m_friction_values[i] );
				}
				
				m_friction_level = i;
				break;
			}
		}
	}
	
	//usually called from Progression, to find targeted coins to remove.
	[Boo.Lang.DuckTyped()]
	public virtual object Find_Coin_Not_On_Edge( int original_index, bool pentagon_list )
	{
		// Walks forward from original_index with wraparound and returns the first coin with |x| at
		// most 0.75. The start index itself is not rechecked, since the caller already found it on
		// the edge.
		int index = original_index;
		
		if (pentagon_list)
		{
			do
			{
				// For example, with 5 coins and original_index 3, the walk checks 4, 0, 1 and 2,
				// then stops on reaching 3.
				index = index + 1;
				if (index >= m_gold_coins_in_game.length)
					index = 0;
				
				if (index == original_index)
				{
					//searched the whole list, didn't find a coin
					break;
				}
				
				GameObject candidate = m_gold_coins_in_game[ index ] as GameObject;
				if (Mathf.Abs(candidate.transform.position.x) <= 0.75f)
				{
					return m_gold_coins_in_game[ index ];
				}
			}while (true);
		}
		
		// Reached when pentagon_list is false or the plain list had no central coin, so the box
		// list is tried next.
		GameObject coin_to_remove = null;
		
		if (m_gold_coins_using_box_in_game.length > 0)
		{
			//couldn't find a coin from coins_in_game list, so let's see if we can find one with box
			index = original_index;
			// original_index may belong to the other list, so it is clamped to this list's last
			// index before searching.
			if (index >= m_gold_coins_using_box_in_game.length)
				index = m_gold_coins_using_box_in_game.length - 1;
			int start_index = index;
			do
			{
				index = index + 1;
				if (index >= m_gold_coins_using_box_in_game.length)
					index = 0;
				
				if (index == start_index)
				{
					//searched the whole list, didn't find a coin
					break;
				}
				
				coin_to_remove = m_gold_coins_using_box_in_game[ index ] as GameObject;
				if (Mathf.Abs(coin_to_remove.transform.position.x) <= 0.75f)
				{
					return m_gold_coins_using_box_in_game[ index ];
				}
			}while (true);
		}
		
		return null;
	}
	
	public virtual GameObject Get_Random_Coin_To_Convert()
	{
		GameObject coin_to_convert = null;
		int original_index;
		// The plain list is preferred, and the box list is used only when the plain list is empty.
		// Null comes back when both lists are empty or no central coin is found.
		if (m_gold_coins_in_game.length > 0)
		{
			original_index = Random.Range(0, m_gold_coins_in_game.length);
			coin_to_convert = m_gold_coins_in_game[ original_index ] as GameObject;
			
			if (Mathf.Abs(coin_to_convert.transform.position.x) > 0.75f)
			{
				//coin on the ledge or starting area
				coin_to_convert = Find_Coin_Not_On_Edge( original_index, true ) as GameObject;
			}
			
		}
		else if (m_gold_coins_using_box_in_game.length > 0)
		{
			original_index = Random.Range(0, m_gold_coins_using_box_in_game.length);
			coin_to_convert = m_gold_coins_using_box_in_game[ original_index ] as GameObject;
			
			if (Mathf.Abs(coin_to_convert.transform.position.x) > 0.75f)
			{
				//coin on the ledge or starting area - try to find a non-edge one
				coin_to_convert = Find_Coin_Not_On_Edge( original_index, false ) as GameObject;
			}
		}
		
		return coin_to_convert;
	}
	
	public virtual void Convert_Random_Coin_To_Random_Special()
	{
		//calculate how many special coins are currently unlocked:
		int specials_unlocked = A_SPECIAL_COIN_PREFABS.Length - 4 - COIN_INDEX_TO_SUBTRACT;
		if (Progression.current_level >= Progression.min_level_50_xp_coin) //can play xp 50
			specials_unlocked += 4;
		else if (Progression.current_level >= Progression.min_level_30_xp_coin)
			specials_unlocked += 3;
		else if (Progression.current_level >= Progression.min_level_15_xp_coin)
			specials_unlocked += 2;
		
		int special_coin_number = Random.Range(1, specials_unlocked );
		special_coin_number = Convert_XP_Coin_Index_Based_On_Level(special_coin_number);
		
		GameObject coin_to_convert = Get_Random_Coin_To_Convert();
		if (!coin_to_convert)
			return;
				
		// Runs as a coroutine so the new coin can grow over several frames.
		StartCoroutine ( Convert_Coin_To_Special(coin_to_convert, special_coin_number, true ) );
		
	}
	
	public virtual void Convert_Random_Coin_To_Specific_Special( int coin_type, bool play_SFX )
	{				
		GameObject coin_to_convert = Get_Random_Coin_To_Convert();
		if (!coin_to_convert)
			return;
				
		StartCoroutine ( Convert_Coin_To_Special(coin_to_convert, coin_type, play_SFX ) );
		
	}
	
	/// <summary>
	/// Swaps XP coin prefab indices to suit the player level. At or above the 100-XP level, 30
	/// becomes 100. From the 75-XP level up, 15 becomes 75 and 30 becomes 100. Below the 75-XP
	/// level, 100 and 75 drop back to 30 and 15; below the 100-XP level, 100 drops back to 30.
	/// </summary>
	public virtual int Convert_XP_Coin_Index_Based_On_Level( int coin_prefab_index )
	{
		//convert xp coins to higher ones, if we want
		if (Progression.current_level >= Progression.min_level_100_xp_coin)
		{
			if (coin_prefab_index == m_30_xp_coin_index)
				coin_prefab_index = m_100_xp_coin_index;
		}
		else if (Progression.current_level >= Progression.min_level_75_xp_coin)
		{
			if (coin_prefab_index == m_15_xp_coin_index)
				coin_prefab_index = m_75_xp_coin_index;
			else if (coin_prefab_index == m_30_xp_coin_index)
				coin_prefab_index = m_100_xp_coin_index;
		}
		
		// This second pass handles indices that already arrive as 75- or 100-XP coins, such as a
		// random pick landing on index 9 or 10, dropping them when the level is too low.
		if (Progression.current_level < Progression.min_level_75_xp_coin)
		{
			if (coin_prefab_index == m_100_xp_coin_index)
				coin_prefab_index = m_30_xp_coin_index;
			else if (coin_prefab_index == m_75_xp_coin_index)
				coin_prefab_index = m_15_xp_coin_index;
		}
		else if (Progression.current_level < Progression.min_level_100_xp_coin)
		{
			if (coin_prefab_index == m_100_xp_coin_index)
				coin_prefab_index = m_30_xp_coin_index;
		}
		
		return coin_prefab_index;
	}
	
	public virtual IEnumerator Convert_Coin_To_Special(GameObject coin_to_convert,  int coin_type, bool play_SFX)
	{
		GameObject new_special_coin = null;
		
		// The special coin takes the gold coin's pose and the gold coin is removed right after, so
		// the coin count stays the same.
		new_special_coin = Instantiate( A_SPECIAL_COIN_PREFABS[coin_type] , coin_to_convert.transform.position, coin_to_convert.transform.rotation) as GameObject;
		Remove_Coin( coin_to_convert );
		
		// Add To Physx
		Add_New_Special_Coin( new_special_coin );
		
		Coin coin_script = new_special_coin.GetComponent(typeof(Coin)) as Coin;
		coin_script.Set_Coin_Type( coin_type );
		coin_script.StartCoroutine_Auto( coin_script.Sparkle() );
		
		if (play_SFX)
		{
			State.sound_script.play_character_sfx("create_special_coin");
		}
		
		// Three growth steps on x and y only, each followed by a short wait. If the coin is
		// destroyed part-way, the remaining steps are skipped.
		for (int j = 0; j < 3; j++)
		{
			if (new_special_coin)
			{	
				Vector3 scale = new_special_coin.transform.localScale;
				scale.x = scale.x * INCREMENTAL_SPECIAL_SCALE; 
				scale.y = scale.y * INCREMENTAL_SPECIAL_SCALE;
				new_special_coin.transform.localScale = scale;
				yield return new WaitForSeconds(0.01f);
			}
		}
		// Saved only after growth finishes.
		Save_Special_Coins_In_Game();
	}
	
	public virtual GameObject Get_Random_Gold_Coin()
	{
		// Draws only from the plain-collider gold list.
		int index = Random.Range(0,m_gold_coins_in_game.length);
		
		return m_gold_coins_in_game[index] as GameObject;
	}

	public virtual void Spawn_Coins()
	{
		Transform spawn_trans = TRANS_COIN_SPAWN;
		Transform trans = null;
		
		// Places 45 gold coins at fixed cells relative to TRANS_COIN_SPAWN. Indices 0-35 are
		// box-collider coins in a 6 x 6 grid 0.33 apart, 36-40 are plain coins in a
		// half-cell-shifted row, and 41-44 are plain coins in a final row.
		for (int i = 0; i < 45; i++)
		{
		
			GameObject temp_coin = null;
			
			bool using_box = false;
			if (i < 36 )
			{
				temp_coin = PREFAB_GOLD_COIN_W_BOX;
				using_box = true;
			}
			else
				temp_coin = PREFAB_GOLD_COIN;
			
			
			GameObject new_coin = Instantiate( temp_coin , spawn_trans.position,spawn_trans.rotation) as GameObject;
			Add_New_Gold_Coin(new_coin, using_box);
			trans = new_coin.transform;
			float space_between_cells = 0.33f;
			if (i < 36)
			{
				Vector3 position = trans.position;
				// For example, i = 14 lands in column 2, row 2, so x and z each gain 0.66.
				position.x += ( i % 6 ) * space_between_cells;
				position.z += ( i / 6 ) * space_between_cells;
				trans.position = position;
				int rand_z = Random.Range(0,360);
				
				Vector3 euler = trans.eulerAngles;
				euler.z = rand_z;
				trans.eulerAngles = euler;
				// Each laid-out coin gets a random spin around z and is shrunk to 95% of its
				// prefab scale.
				trans.localScale *= 0.95f;
			}
			else if (i < 41)
			{
				int index = i - 36;
				Vector3 position = trans.position;
				// x gains 0.165, 0.495 and so on, and z gains 1.98 - 0.066 + 0.04 = 1.954.
				position.x += ( index %  6 ) * space_between_cells + (0.5f * space_between_cells);
				position.z += 6* space_between_cells - space_between_cells*0.2f + 0.04f;
				trans.position = position;
				int rand_z = Random.Range(0,360);
					
				Vector3 euler = trans.eulerAngles;
				euler.z = rand_z;
				trans.eulerAngles = euler;			
				trans.localScale *= 0.95f;
			}
			else if (i < 45)
			{
				int index = i - 41;
				Vector3 position = trans.position;
				// x gains 0.33, 0.66, 0.99 or 1.32, and z gains 2.31 - 0.066 = 2.244.
				position.x += (( index % 5 )*space_between_cells)+space_between_cells;
				position.z += 7*space_between_cells - space_between_cells*0.2f + 0.0f;
				trans.position = position;
				int rand_z = Random.Range(0,360);
					
				Vector3 euler = trans.eulerAngles;
				euler.z = rand_z;
				trans.eulerAngles = euler;
				trans.localScale *= 0.95f;
			}
			
			Coin script = new_coin.GetComponent(typeof(Coin)) as Coin;
			// Marked as already touched down, like coins restored from a save.
			script.touched_down = 1;
		}
	}
	
	public virtual void OnApplicationQuit()
	{
		// Matches the device_generation check in Start_Spawner, which reads this save.
		if (State.device_generation > 2)
			Save_All_Coins();
	}
	
	public virtual void Load_All_Coins()
	{		
		//normal coins
		int size = sTools.Get_Pref ( "s_nb_coins_saved", 0 );
		
		for (int i =0; i < size ; i++)
		{	
			GameObject temp_coin = PREFAB_GOLD_COIN;
			GameObject new_coin = Instantiate( temp_coin , TRANS_COIN_SPAWN.position, TRANS_COIN_SPAWN.rotation) as GameObject;
			Coin script = new_coin.GetComponent(typeof(Coin)) as Coin;
			script.touched_down = 1;
			
			Transform tr = new_coin.transform;
			tr.position = new Vector3( sTools.Get_Pref ( "s_nbCoinx" + i, 0.0f ),
										sTools.Get_Pref ( "s_nbCoiny" + i, 0.0f ),
										sTools.Get_Pref ( "s_nbCoinz" + i, 0.0f ) );
			
			tr.eulerAngles = new Vector3( sTools.Get_Pref ( "s_nbCoinax" + i, 0.0f ),
										sTools.Get_Pref ( "s_nbCoinay" + i, 0.0f ),
										sTools.Get_Pref ( "s_nbCoinaz" + i, 0.0f ) );
			
			// Added to its list before the bounds check, because Destroy_If_Out_Of_Bounds removes
			// coins through Remove_Coin, which searches the lists.
			Add_New_Gold_Coin(new_coin, false);		
			
			Destroy_If_Out_Of_Bounds( tr );
		}
		
		//normal coins with box
		size = sTools.Get_Pref ( "s_b_coins_saved",0 );
		for (int i =0; i < size ; i++)
		{	
			GameObject temp_coin = PREFAB_GOLD_COIN_W_BOX;
			GameObject new_coin = Instantiate( temp_coin , TRANS_COIN_SPAWN.position, TRANS_COIN_SPAWN.rotation) as GameObject;
			Coin script = new_coin.GetComponent(typeof(Coin)) as Coin;
			script.touched_down = 1;
			
			Transform tr = new_coin.transform;
			tr.position = new Vector3( sTools.Get_Pref ( "s_bCoinx" + i, 0.0f ),
										sTools.Get_Pref ( "s_bCoiny" + i, 0.0f ),
										sTools.Get_Pref ( "s_bCoinz" + i, 0.0f ) );
			
			tr.eulerAngles = new Vector3( sTools.Get_Pref ( "s_bCoinax" + i, 0.0f ),
										sTools.Get_Pref ( "s_bCoinay" + i, 0.0f ),
										sTools.Get_Pref ( "s_bCoinaz" + i, 0.0f ) );
			
			Add_New_Gold_Coin(new_coin, true);
			
			Destroy_If_Out_Of_Bounds( tr );
		}
		
		//special coins
		m_loaded_special_coins = true;
		size = sTools.Get_Pref( "sp_coins_saved", 0);
		// At most ten special coins are restored, whatever count was saved.
		if (size > 10)
			size = 10;
		
		for (int i =0; i < size ; i++)
		{
			// A missing type key defaults to prefab index 1.
			int special_coin_number = sTools.Get_Pref ( "s_sp_coin_type" + i, 1 );
			
			GameObject new_special_coin = Instantiate(A_SPECIAL_COIN_PREFABS[special_coin_number] , 
														TRANS_COIN_SPAWN.position, 
														TRANS_COIN_SPAWN.rotation) as GameObject;
			Transform tr = new_special_coin.transform;
			
			// Add To Physx
			Add_New_Special_Coin( new_special_coin );
			
			// Special coins other than the giant are enlarged on x and y to the converted size;
			// the giant keeps its prefab scale.
			if (special_coin_number != A_SPECIAL_COIN_PREFABS.Length - 1)
			{
				//resize
				Vector3 scale = tr.localScale;
				scale.x *= SPECIAL_COIN_FINAL_SCALE; 
				scale.y *= SPECIAL_COIN_FINAL_SCALE;
				tr.localScale = scale;
			}
			
			tr.position = new Vector3( sTools.Get_Pref ( "s_sp_coin_x" + i, 0.0f ),
										sTools.Get_Pref ( "s_sp_coin_y" + i, 0.0f ),
										sTools.Get_Pref ( "s_sp_coin_z" + i, 0.0f ) );
			
			tr.eulerAngles = new Vector3( sTools.Get_Pref ( "s_sp_coin_ax" + i, 0.0f ),
										sTools.Get_Pref ( "s_sp_coin_ay" + i, 0.0f ),
										sTools.Get_Pref ( "s_sp_coin_az" + i, 0.0f ) );
			
			if (special_coin_number == A_SPECIAL_COIN_PREFABS.Length - 1)
			{
				//this is a giant coin
				Coin new_coin_script = new_special_coin.GetComponent(typeof( Coin )) as Coin;
				new_coin_script.touched_down = 1;
			}		
			
			Destroy_If_Out_Of_Bounds( tr );
		}

		// Cleared once loaded, so this save is used only until the next quit writes it again.
		PlayerPrefs.SetInt ( "saved_all_coins", 0 );
	}
	
	public virtual void Save_All_Coins()
	{
		// Slots are numbered with a separate counter so skipped entries leave no gaps. For
		// example, [coin, destroyed, coin] writes slots 0 and 1 with a count of 2.
		PlayerPrefs.SetInt ( "saved_all_coins", 1 );
		
		int size = 0;
		
			//gold
		for (int i =0; i < m_gold_coins_in_game.length ; i++)
		{
			GameObject new_coin = m_gold_coins_in_game [i] as GameObject;
			if (!new_coin)
			{
				continue;
			}
			
			Transform tr = new_coin.transform;
			PlayerPrefs.SetFloat( "s_nbCoinx" + size, tr.position.x);
			PlayerPrefs.SetFloat( "s_nbCoiny" + size, tr.position.y);
			PlayerPrefs.SetFloat( "s_nbCoinz" + size, tr.position.z);
			
			PlayerPrefs.SetFloat( "s_nbCoinax" + size, tr.eulerAngles.x);
			PlayerPrefs.SetFloat( "s_nbCoinay" + size, tr.eulerAngles.y);
			PlayerPrefs.SetFloat( "s_nbCoinaz" + size, tr.eulerAngles.z);
			size++;
		}
		
		PlayerPrefs.SetInt ( "s_nb_coins_saved", size );
		
		//gold box
		size = 0;
		for (int i =0; i < m_gold_coins_using_box_in_game .length ; i++)
		{
			GameObject new_coin = m_gold_coins_using_box_in_game [i] as GameObject;
			if (!new_coin)
			{
				continue;
			}
			
			Transform tr = new_coin.transform;
			PlayerPrefs.SetFloat( "s_bCoinx" + size, tr.position.x);
			PlayerPrefs.SetFloat( "s_bCoiny" + size, tr.position.y);
			PlayerPrefs.SetFloat( "s_bCoinz" + size, tr.position.z);
			
			PlayerPrefs.SetFloat( "s_bCoinax" + size, tr.eulerAngles.x);
			PlayerPrefs.SetFloat( "s_bCoinay" + size, tr.eulerAngles.y);
			PlayerPrefs.SetFloat( "s_bCoinaz" + size, tr.eulerAngles.z);
			size++;
		}
		
		PlayerPrefs.SetInt ( "s_b_coins_saved", size );
		
	
		//specials
		size = 0; 
		for (int i =0; i < m_special_coins_in_game.length ; i++)
		{
			GameObject special_coin = m_special_coins_in_game [i] as GameObject;
			if (!special_coin)
			{
				continue;
			}
			
			Transform tr = special_coin.transform;
			Coin special_coin_script = special_coin.GetComponent(typeof( Coin )) as Coin;
			
			// The type is stored so the loader can pick the matching prefab index.
			PlayerPrefs.SetInt( "s_sp_coin_type" + size, special_coin_script.m_coin_type );
			
			PlayerPrefs.SetFloat( "s_sp_coin_x" + size, tr.position.x);
			PlayerPrefs.SetFloat( "s_sp_coin_y" + size, tr.position.y);
			PlayerPrefs.SetFloat( "s_sp_coin_z" + size, tr.position.z);
			
			PlayerPrefs.SetFloat( "s_sp_coin_ax" + size, tr.eulerAngles.x);
			PlayerPrefs.SetFloat( "s_sp_coin_ay" + size, tr.eulerAngles.y);
			PlayerPrefs.SetFloat( "s_sp_coin_az" + size, tr.eulerAngles.z);
			size++;
		}
		
		PlayerPrefs.SetInt ( "sp_coins_saved", size );
		

	}
	
	public virtual void Save_Special_Coins_In_Game()
	{
		// Skipped until special coins have been loaded; otherwise the stored specials would be
		// overwritten by the current list before being restored.
		if (!m_loaded_special_coins)
			return;
		
		int num_special_coins = 0;
		for (int i = 0; i < m_special_coins_in_game.length; i++)
		{
			GameObject special_coin = m_special_coins_in_game[i] as GameObject;
			if ( !special_coin )
			{
				continue;
			}
			
			Coin script = special_coin.GetComponent(typeof(Coin)) as Coin;
			Transform coin_transform = special_coin.transform;
			// Only type, x and z are written, sharing keys with Save_All_Coins, which also writes
			// y and angles.
			PlayerPrefs.SetInt( "s_sp_coin_type" + num_special_coins, script.m_coin_type );
			PlayerPrefs.SetFloat( "s_sp_coin_x" + num_special_coins, coin_transform.position.x);
			PlayerPrefs.SetFloat( "s_sp_coin_z" + num_special_coins, coin_transform.position.z);
			num_special_coins++;
		}
		PlayerPrefs.SetInt ( "sp_coins_saved", num_special_coins );
	}
	
	public virtual void Load_Special_Coins_In_Game()
	{
		// Set first so that later saves may overwrite the stored specials.
		m_loaded_special_coins = true;
		int size = sTools.Get_Pref( "sp_coins_saved", 0);
			if (size > 10)
				size = 10;
		
		for (int i = 0; i < size; i++)
		{
			int special_coin_number = sTools.Get_Pref ( "s_sp_coin_type" + i, 1 );
			
			GameObject new_special_coin = Instantiate(A_SPECIAL_COIN_PREFABS[special_coin_number] , 
														TRANS_COIN_SPAWN.position, 
														TRANS_COIN_SPAWN.rotation) as GameObject;
			Transform tr = new_special_coin.transform;
			
			// Add To Physx
			Add_New_Special_Coin( new_special_coin );
			
			if (special_coin_number != A_SPECIAL_COIN_PREFABS.Length - 1)
			{
				//scale up except for giant
				Vector3 scale = tr.localScale;
				scale.x *= SPECIAL_COIN_FINAL_SCALE; 
				scale.y *= SPECIAL_COIN_FINAL_SCALE;
				tr.localScale = scale;
			}
		
			Vector3 position = tr.position;
			position.x = sTools.Get_Pref ( "s_sp_coin_x" + i, 0.0f );
			// The height is fixed here because this path saves only x and z.
			position.y = 0.17f;
			position.z = sTools.Get_Pref ( "s_sp_coin_z" + i, 0.0f );
			tr.position = position;
			
			if (special_coin_number == A_SPECIAL_COIN_PREFABS.Length - 1)
			{
				//this is a giant coin
				Coin new_coin_script = new_special_coin.GetComponent(typeof( Coin )) as Coin;
				new_coin_script.touched_down = 1;
			}		
			
			Destroy_If_Out_Of_Bounds( tr );
		}
	}
	
	public virtual void Destroy_If_Out_Of_Bounds(Transform coin_transform)
	{	
		bool destroy = false;
		// A coin outside the LOAD bounds on any single axis is removed. For example, z = 1.7
		// exceeds LOAD_MAX_Z = 1.6 even when x and y are inside.
		if (coin_transform.position.x < LOAD_MIN_X || coin_transform.position.x > LOAD_MAX_X)
			destroy = true;
		
		if (coin_transform.position.y < LOAD_MIN_Y || coin_transform.position.y > LOAD_MAX_Y)
			destroy = true;
		
		if (coin_transform.position.z < LOAD_MIN_Z || coin_transform.position.z > LOAD_MAX_Z)
			destroy = true;
		
		if (destroy)
			Remove_Coin(coin_transform.gameObject);
	}
}
