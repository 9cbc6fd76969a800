/*
 * Runs the coin-dropping play field and registers itself in State.game_script on Awake. A tap goes
 * from Game_Script_Tapping through a raycast to Button_Down, which shifts the hit point and calls
 * Drop_Coin to spawn a coin. Drop_Coin and Coins_Dropped_Limiting share a four-slot ring of drop
 * times that caps how fast coins can be dropped. Update runs coin regeneration, the hole-filler
 * barrier, the dot display and coin friction every frame. Start_Game_Script has to run before the
 * first drop, because it rescales the limit window and resets the ring.
 */
using System;
using UnityEngine;



[Serializable]
public class sGame : MonoBehaviour
{
	public Transform TRANS_COIN_SPAWNER;
	public GameObject PREFAB_GOLD_COIN;
	public GameObject PREFAB_GOLD_COIN_W_BOX;
	int m_dot_arrow_count;
	public GameObject OBJ_NO_COINS_ARROWS_PARENT;
	int m_no_coins_arrow_count;
	public GameObject OBJ_FLOOR_BUTTON;
	public GameObject OBJ_PLOW;
	public GameObject[] COIN_DROP_LOCATION_OBJECTS;
	float MINIMUM_SPAWN_POSITION_Z = 0.6f;
	public GameObject OBJ_T_TAP_HERE_TOP_LEFT;
	public GameObject OBJ_T_TAP_HERE_TOP_RIGHT;
	public GameObject OBJ_T_TAP_HERE_BOTTOM_LEFT;
	public GameObject OBJ_T_TAP_HERE_BOTTOM_RIGHT;
	public GameObject OBJ_T_TAP_HERE_LARGE;
	/// <summary>
	/// Length of the window in which a drop holds one ring slot; Start_Game_Script multiplies it by
	/// Time.timeScale, so a scale of 2 makes it 8.
	/// </summary>
	float COIN_LIMIT_DURATION = 4;
	/// <summary>
	/// Ring of the last four drop times; a slot counts as free once its time is at least
	/// COIN_LIMIT_DURATION old, so the negative starting values make every slot free.
	/// </summary>
	float[] a_coin_dropped_times = new float[]{-4, -4, -4, -4};
	int m_droped_time_index;
	int m_dropped_coins_count;
	int MAX_COINS_DROPPED = 4;
	public Renderer[] A_COIN_DOT_RENDERERS;
	public TextMesh TEXT_REGEN_TIMER;
	float HOLE_FILLERS_ACTIVE_POSITION_Z = -0.95f;
	float HOLE_FILLERS_INACTIVE_POSITION_Z = 1.2f;
	float HOLE_FILLERS_MOVE_SPEED = 1;
	float m_hole_fillers_start_time;
	public Transform TRANS_HOLE_FILLERS;
	bool m_hole_fillers_rising;
	bool m_hole_fillers_dropping;
	public TutorialPopup S_TUTORIAL_POPUP;
	int m_no_dots_sfx_count;
	/// <summary>
	/// When true, Drop_Coin spawns the last special coin prefab and saves the special coins, in
	/// place of a gold coin.
	/// </summary>
	bool m_dropping_all_giant_coins;
	/// <summary>
	/// Whole second on which Regenerate_Coins last played the sound or added a coin, so each second
	/// fires at most once over many frames.
	/// </summary>
	int m_last_update_time;
	
	
	
	public void  Awake (){State.game_script = this;}
	
	public void  Start_Game_Script ()
	{
		TEXT_REGEN_TIMER.renderer.material.color = Color.black;
		// A queue of 10000 makes the timer text draw after materials in lower queues.
		TEXT_REGEN_TIMER.renderer.material.renderQueue = 10000;
		// Time.time runs at timeScale, so scaling the window keeps it near four real seconds at
		// the scale in force when this runs.
		COIN_LIMIT_DURATION = COIN_LIMIT_DURATION * Time.timeScale;
		for(int i = 0; i < a_coin_dropped_times.Length; i++)
			a_coin_dropped_times[i] = -COIN_LIMIT_DURATION;
		// New players get four quadrant prompts and returning players one large prompt; Drop_Coin
		// destroys whichever is tapped.
		if(State.is_new_player)
		{
			OBJ_T_TAP_HERE_TOP_LEFT.active = true;
			OBJ_T_TAP_HERE_TOP_RIGHT.active = true;
			OBJ_T_TAP_HERE_BOTTOM_LEFT.active = true;
			OBJ_T_TAP_HERE_BOTTOM_RIGHT.active = true;
			OBJ_T_TAP_HERE_TOP_LEFT.renderer.material.color = Color.black;
			OBJ_T_TAP_HERE_TOP_RIGHT.renderer.material.color = Color.black;
			OBJ_T_TAP_HERE_BOTTOM_LEFT.renderer.material.color = Color.black;
			OBJ_T_TAP_HERE_BOTTOM_RIGHT.renderer.material.color = Color.black;
			OBJ_T_TAP_HERE_TOP_LEFT.renderer.material.renderQueue = 10000;
			OBJ_T_TAP_HERE_TOP_RIGHT.renderer.material.renderQueue = 10000;
			OBJ_T_TAP_HERE_BOTTOM_LEFT.renderer.material.renderQueue = 10000;
			OBJ_T_TAP_HERE_BOTTOM_RIGHT.renderer.material.renderQueue = 10000;
		}
		else
		{
			OBJ_T_TAP_HERE_LARGE.active = true;
			OBJ_T_TAP_HERE_LARGE.renderer.material.color = Color.black;
			OBJ_T_TAP_HERE_LARGE.renderer.material.renderQueue = 10000;
		}
	}
	
	public void  Coin_Shower (){State.spawner_script.StartCoroutine_Auto(State.spawner_script.Coin_Shower());}
	
	
	public System.Collections.IEnumerator  Drop_Giant_Coin ()
	{yield return new WaitForSeconds(0.25f);State.spawner_script.StartCoroutine_Auto(State.spawner_script.Spawn_Giant_Coin());}
	
	/// <summary>
	/// Starts the barrier rising only if it is not already at the active position, but always
	/// resets the start time, so a repeat call while it is up restarts its duration.
	/// </summary>
	public System.Collections.IEnumerator  Fill_Holes_Start ()
	{
		if(TRANS_HOLE_FILLERS.localPosition.z > HOLE_FILLERS_ACTIVE_POSITION_Z)
		{
			m_hole_fillers_dropping = false;
			m_hole_fillers_rising = true;
		}
		m_hole_fillers_start_time = Time.time;
		yield return new WaitForSeconds(0.5f);State.sound_script.play_character_sfx("barriers");
	}
	
	/// <summary>
	/// Rising lowers local z toward -0.95 and dropping raises it toward 1.2, both at one unit per
	/// second and clamped at the end; the full 2.15-unit trip takes about 2.15 seconds.
	/// </summary>
	public void  Hole_Filling ()
	{
		if(m_hole_fillers_rising)
		{
			float move_dist = Time.deltaTime * HOLE_FILLERS_MOVE_SPEED;
			float new_z = TRANS_HOLE_FILLERS.localPosition.z - move_dist;
			if(new_z > HOLE_FILLERS_ACTIVE_POSITION_Z)
			{
				Vector3 new_pos = TRANS_HOLE_FILLERS.localPosition;
				new_pos.z = new_z;
				TRANS_HOLE_FILLERS.localPosition = new_pos;
			}
			else
			{
				new_z = HOLE_FILLERS_ACTIVE_POSITION_Z;
				Vector3 new_pos = TRANS_HOLE_FILLERS.localPosition;
				new_pos.z = new_z;
				TRANS_HOLE_FILLERS.localPosition = new_pos;
				m_hole_fillers_rising = false;
			}
		}
		else if(m_hole_fillers_dropping)
		{
			float move_dist = Time.deltaTime * HOLE_FILLERS_MOVE_SPEED;
			float new_z = TRANS_HOLE_FILLERS.localPosition.z + move_dist;
			if(new_z <	HOLE_FILLERS_INACTIVE_POSITION_Z)
			{
				Vector3 new_pos = TRANS_HOLE_FILLERS.localPosition;
				new_pos.z = new_z;
				TRANS_HOLE_FILLERS.localPosition = new_pos;
			}
			else
			{
				new_z = HOLE_FILLERS_INACTIVE_POSITION_Z;
				Vector3 new_pos = TRANS_HOLE_FILLERS.localPosition;
				new_pos.z = new_z;
				TRANS_HOLE_FILLERS.localPosition = new_pos;
				m_hole_fillers_dropping = false;
			}
		}
		else if(TRANS_HOLE_FILLERS.localPosition.z <= HOLE_FILLERS_ACTIVE_POSITION_Z)
		{
			// Only while neither moving and fully at the active position; after the bonus duration
			// has passed since Fill_Holes_Start, the barrier starts dropping.
			if(Time.time - m_hole_fillers_start_time >= State.bonus_barrier_duration[State.coin_walls_bonus_index])
			{
				m_hole_fillers_dropping = true;
				State.sound_script.play_character_sfx("barriers");
			}
		}
	}
	
	public System.Collections.IEnumerator  No_Coin_Dots_SFX ()
	{
		// The counter allows up to two overlapping plays; a third call within two seconds exits at
		// once.
		if(m_no_dots_sfx_count > 1)
			yield break;
		m_no_dots_sfx_count++;
		State.sound_script.play_menu_sfx("max_coins_placed");
		yield return new WaitForSeconds(2);
		m_no_dots_sfx_count--;
	}
	
	public void  Drop_Coin ( GameObject touched_object ,   Vector3 hit_position )
	{
		// Left and right are split at x = 0 and top and bottom at z = 1, so a tap removes only the
		// prompt for its quadrant.
		if(State.is_new_player)
		{
			if(hit_position.x < 0)
			{
				if(hit_position.z > 1 && OBJ_T_TAP_HERE_TOP_LEFT)
					UnityEngine.Object.Destroy(OBJ_T_TAP_HERE_TOP_LEFT);
				else if(hit_position.z <= 1 && OBJ_T_TAP_HERE_BOTTOM_LEFT)
					UnityEngine.Object.Destroy(OBJ_T_TAP_HERE_BOTTOM_LEFT);
			}
			else
			{
				if(hit_position.z > 1 && OBJ_T_TAP_HERE_TOP_RIGHT)
					UnityEngine.Object.Destroy(OBJ_T_TAP_HERE_TOP_RIGHT);
				else if(hit_position.z <= 1 && OBJ_T_TAP_HERE_BOTTOM_RIGHT)
					UnityEngine.Object.Destroy(OBJ_T_TAP_HERE_BOTTOM_RIGHT);
			}
		}
		else
		{
			if(OBJ_T_TAP_HERE_LARGE)
				UnityEngine.Object.Destroy(OBJ_T_TAP_HERE_LARGE);
		}
		// The slot at m_droped_time_index is the oldest drop, so if it is still in the window, all
		// four are in use; with drops at 0, 1, 2 and 3 seconds and a 4-second window, a tap at 3.5
		// is refused and one at 4.0 is allowed.
		if(State.player_coins < 1)
		{
			StartCoroutine_Auto(Flash_No_Coins_Arrows());
			State.sound_script.play_menu_sfx("coin_side_drop");
		}
		else if(Time.time - a_coin_dropped_times[m_droped_time_index] < COIN_LIMIT_DURATION)
			StartCoroutine_Auto(No_Coin_Dots_SFX());
		else
		{
			// A low tap is rejected after the prompts are removed but before a slot is used,
			// unless it is on the floor button or the plow.
			if(hit_position.z < MINIMUM_SPAWN_POSITION_Z && touched_object != OBJ_FLOOR_BUTTON && touched_object != OBJ_PLOW)
				return;
			a_coin_dropped_times[m_droped_time_index] = Time.time;
			m_droped_time_index = (m_droped_time_index + 1) % a_coin_dropped_times.Length;
			GameObject prefab = null;
			bool is_hot = false;
			if(m_dropping_all_giant_coins)
				prefab = State.spawner_script.A_SPECIAL_COIN_PREFABS[State.spawner_script.A_SPECIAL_COIN_PREFABS.Length-1];
			else
			{
				is_hot = false;
				int random_number = UnityEngine.Random.Range(0, 100);
				int total_coins = State.spawner_script.Get_Total_Coins();
				// Base 10 percent chance of a boxed hot coin, 60 at 50 to 54 coins, 80 at 55 to 59
				// and 100 at 60 or more, plus 14 per generation below Get_Num_Generations; with 52
				// coins and generation 3, 60 + 14 = 74, so a roll of 0 to 73 out of 0 to 99 picks
				// the boxed coin.
				int temp_chance = 10;
				if(total_coins >= 60)
					temp_chance = 100;
				else if(total_coins >= 55 && total_coins < 60)
					temp_chance = 80;
				else if(total_coins >= 50 && total_coins < 55)
					temp_chance = 60;
				temp_chance = temp_chance + 14 * (sTools.Get_Num_Generations()-State.device_generation);
				if(random_number < temp_chance)
				{
					prefab = PREFAB_GOLD_COIN_W_BOX;
					is_hot = true;
				}
				else
					prefab = PREFAB_GOLD_COIN;
			}
			// Spawns at the hit point with the plow's rotation, then turns the coin a random angle
			// about z and lifts it 0.5 in y.
			GameObject coin = (GameObject)Instantiate(prefab, hit_position, OBJ_PLOW.transform.rotation);
			if(m_dropping_all_giant_coins)
			{
				State.spawner_script.Add_New_Special_Coin(coin);
				State.spawner_script.Save_Special_Coins_In_Game();
			}
			else
				State.spawner_script.Add_New_Gold_Coin(coin, is_hot);
			coin.transform.Rotate(0,0, UnityEngine.Random.Range(0,360));
			float new_y = coin.transform.position.y + 0.5f;
			Vector3 new_pos = coin.transform.position;
			new_pos.y = new_y;
			coin.transform.position = new_pos;
			// Calls Add_Coin_To_Player on the pan player with an amount of -1 for this drop.
			State.pan_player_script.StartCoroutine_Auto(State.pan_player_script.Add_Coin_To_Player(-1, false));
		}
	}
	
	/// <summary>
	/// Free slots are four minus the ring times still inside the window; dots at or past that count
	/// are hidden, so with two recent drops only dots 0 and 1 stay on.
	/// </summary>
	public void  Coins_Dropped_Limiting ()
	{
		m_dropped_coins_count = MAX_COINS_DROPPED;
		for(int i = 0; i < a_coin_dropped_times.Length; i++)
		{
			if(Time.time - a_coin_dropped_times[i] < COIN_LIMIT_DURATION)
				m_dropped_coins_count--;
		}
		for(int i = 0; i < A_COIN_DOT_RENDERERS.Length; i++)
		{
			if(i >= m_dropped_coins_count)
				A_COIN_DOT_RENDERERS[i].enabled = false;
			else
				A_COIN_DOT_RENDERERS[i].enabled = true;
		}
	}
	
	public System.Collections.IEnumerator  Manage_Dot_Arrows_Count ()
	{
		m_dot_arrow_count++;
		yield return new WaitForSeconds(0.5f);
		m_dot_arrow_count--;
	}
	
	/// <summary>
	/// Each call holds the counter up for 0.5 s; only a call that finds it at 1 runs the blink
	/// loop, toggling every 0.25 s while any hold is live, so repeated taps stretch one flash, and
	/// at the end the arrows are hidden.
	/// </summary>
	public System.Collections.IEnumerator  Flash_No_Coins_Arrows ()
	{
		StartCoroutine_Auto(Manage_No_Coins_Arrows_Count());
		if(m_no_coins_arrow_count > 1)
			yield break;
		while(m_no_coins_arrow_count > 0)
		{
			OBJ_NO_COINS_ARROWS_PARENT.SetActiveRecursively(!OBJ_NO_COINS_ARROWS_PARENT.active);
			yield return new WaitForSeconds(0.25f);
		}
		OBJ_NO_COINS_ARROWS_PARENT.SetActiveRecursively(false);
	}
	
	public System.Collections.IEnumerator  Manage_No_Coins_Arrows_Count ()
	{
		m_no_coins_arrow_count++;
		yield return new WaitForSeconds(0.5f);
		m_no_coins_arrow_count--;
	}
	
	public System.Collections.IEnumerator  Play_Coin_Regen_Sound ()
	{yield return new WaitForSeconds(0.75f);State.sound_script.play_character_sfx("coin_regenerating");}
	
	/// <summary>
	/// Works in whole seconds of real time since startup; with 30 seconds per coin, at second 65
	/// the timer shows 30 - 5 = 25, at 89 the sound is queued, and at 90 a coin is added if the
	/// player is under the regen limit.
	/// </summary>
	public void  Regenerate_Coins ()
	{
		int current_time = (int)Time.realtimeSinceStartup;
		int time_per_coin = State.bonus_online_seconds_per_coin[State.coin_regen_bonus_index];
		int time_til_next_coin = time_per_coin-(current_time % time_per_coin);
		if(State.player_coins < State.Get_Coin_Regen_Limit())
			TEXT_REGEN_TIMER.text = time_til_next_coin.ToString();
		else
			TEXT_REGEN_TIMER.text = string.Empty;
		if((current_time+1) % time_per_coin == 0 && current_time != m_last_update_time)
		{
			m_last_update_time = current_time;
			StartCoroutine_Auto(Play_Coin_Regen_Sound());
		}
		if(current_time % time_per_coin == 0 && current_time != m_last_update_time)
		{
			m_last_update_time = current_time;
			if(State.player_coins < State.Get_Coin_Regen_Limit())
				State.pan_player_script.StartCoroutine_Auto(State.pan_player_script.Add_Coin_To_Player(1, true));
		}
	}
	
	public void  Update ()
	{
		Regenerate_Coins();
		Hole_Filling();
		Coins_Dropped_Limiting();
		State.spawner_script.Setup_Gold_Coin_Friction();
	}
	
	/// <summary>
	/// Acts only when exactly one touch is down, and only on its release; in editor mode the empty
	/// Touch is ignored by InputTools, which reads the mouse.
	/// </summary>
	public void  Game_Script_Tapping ()
	{
		if(InputTools.Get_Touch_Count() == 1)
		{
			Touch touch = new Touch();
			if(!State.testing_in_editor)
				touch = Input.GetTouch(0);
			if(InputTools.Phase_is_Ended(touch))
			{
				if(InputTools.Raycast_Hit_Something(touch))
					Button_Down(InputTools.hit_object);
			}
		}
	}
	
	/// <summary>
	/// Clearing the flag here makes the next frame's Raycast_Hit_Something cast a new ray.
	/// </summary>
	public void  LateUpdate (){InputTools.raycast_hit_something = false;}
	
	public void  Button_Down ( GameObject touched_object )
	{
		foreach(GameObject location_button in COIN_DROP_LOCATION_OBJECTS)
		{
			if(touched_object == location_button && !State.paused)
			{
				// Moves the hit 0.3 forward in z and clamps it to 0.65 through 2.5, writing it
				// back into the shared InputTools.hit; a hit at z 0.2 becomes 0.65. The tutorial
				// then gets the dot count from the last Update.
				float new_z = Mathf.Clamp(InputTools.hit.point.z + 0.3f, 0.65f, 2.5f);
				Vector3 new_pos = InputTools.hit.point;
				new_pos.z = new_z;
				InputTools.hit.point = new_pos;
				Drop_Coin(touched_object, InputTools.hit.point);
				S_TUTORIAL_POPUP.Check_Tutorial(-1, m_dropped_coins_count);
			}
		}
	}
}
