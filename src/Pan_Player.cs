/*
 * Handles what happens when coins and trinkets enter the player's collector trigger: it grants XP
 * and coins, fires special-coin effects, and drives three on-screen message animations.
 * OnTriggerEnter feeds Coin_Drop_Bonus, which counts a combo of coins. Update ends the combo once
 * no coin has arrived for MAX_DELAY_BETWEEN_COINS seconds and passes its size to Apply_Coin_Bonus.
 * That running total periodically triggers Determine_Bonus_Type, which spawns a special coin,
 * silver coin or trinket. Coin totals, the first-prize flag and the drop-cycle counter persist
 * through PlayerPrefs. Start_Pan_Player is not a Unity message, so it must be called explicitly
 * before any trigger, since it fetches the tutorial component and the text's base scale.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Pan_Player : MonoBehaviour{
	
	//OBJECTS AND EFFECTS
	public TextMesh TEXT_TOTAL_COINS;
	
	//INFO SHOWN ON SCREEN
	private float MAX_DELAY_BETWEEN_COINS = 1;	
	/// <summary>
	/// Time of the most recent coin in the current combo; Update ends the combo once more than
	/// MAX_DELAY_BETWEEN_COINS has passed since it.
	/// </summary>
	private float m_time_of_last_coin;
	/// <summary>
	/// Size of the current coin combo, capped at TRANS_BONUS_MESSAGES.Length; 0 means no combo
	/// message is showing.
	/// </summary>
	private int m_coin_bonus_count;
	/// <summary>
	/// One message per combo size: index n-1 is shown for an n-coin combo.
	/// </summary>
	public Transform[] TRANS_BONUS_MESSAGES;//I sooooooooooooo should make this a class, but I'm lazy
	
	public Transform TRANS_PRIZE_MESSAGE;
	public Transform TRANS_BLUE_COIN_MESSAGE;
	public Transform TRANS_RED_COIN_MESSAGE;
	public Transform TRANS_SILVER_COIN_MESSAGE;
	public Transform TRANS_TEAL_COIN_MESSAGE;
	public Transform TRANS_BONUS_XP_MESSAGE;
	public Transform TRANS_COIN_GIFT_MESSAGE;
	
	/// <summary>
	/// State of the single special-coin message: whether it is rising, which transform is shown
	/// (null when none), and when it appeared, for the display timeout.
	/// </summary>
	private bool m_floating_special_message_up;
	private Transform m_special_recieved_message_trans;
	private float m_time_of_special_message_start;
	
	private float BONUS_MSG_START_POS_Y = -0.3f;
	private float BONUS_MSG_MAX_POS_Y = -0.1f;
	
	private bool m_floating_bonus_message_up;
	
	/// <summary>
	/// Prize message phases advanced in Update: floating up, waiting mid-screen, then floating
	/// toward the button, while expanding or shrinking runs alongside the movement.
	/// </summary>
	private bool m_prize_message_floating_up;
	private bool m_prize_waiting;
	private bool m_prize_message_floating_to_button;
	private bool m_prize_message_expanding;
	private bool m_prize_message_shrinking;
	public ParticleEmitter EMMITER_PRIZE_MESSAGE;
	private float MAX_PRIZE_SCALE_X = 0.9f;
	private float PRIZE_MSG_EXPAND_SPEED = 1.45f;
	
	private float MIDSCREEN_PRIZE_MESSAGE_POS_Y = 0.18f;
	private float PRIZE_MESSAGE_SPEED = 0.9f;
	private float PRIZE_WAIT_TIME = 1;
	private float PRIZE_FINAL_POS_X = 1.0f;
	
	private float m_prize_wait_start_time = 1;
	/// <summary>
	/// Applied per unit of move speed on both axes, so the message travels diagonally up and to the
	/// right.
	/// </summary>
	private Vector2 DIRECTION_TO_PRIZE_BUTTON = new Vector2(1, 1);
	
	
	//OTHER INFO
	private TutorialPopup tutorial_popup_script;
	
	
	//TESTING
	private float m_coin_text_default_size;
	/// <summary>
	/// Text scale factors used once the total reaches 3 and 4 digits.
	/// </summary>
	private float m_coin_text_3_digit_multiplier = 0.8f;
	private float m_coin_text_4_digit_multiplier = 0.65f;
	
	
	private int m_gamecenter_objects_collected;
	
	
	/// <summary>
	/// Mirrors the got_prize_once pref: 0 until the first prize spawns, which keeps the bonus
	/// threshold lower until then.
	/// </summary>
	private int m_got_prize_once;
	
	private float BONUS_MESSAGE_SPEED = 0.5f;	
	
	public ParticleEmitter EMITTER_PLUS_COIN_FX;
	
	
	//bonus logic
	private int m_bonus_count;
	/// <summary>
	/// Combo points needed to trigger a bonus drop; Set_Bonus_Count_Requirement replaces this with
	/// 40 or 83.
	/// </summary>
	private int m_bonus_count_requirement = 83;
	/// <summary>
	/// Points added per combo size, indexed by coin count: a 3-coin combo adds 36, while a 1-coin
	/// combo adds nothing.
	/// </summary>
	private int[] a_bonus_increments = new int[]{ 0, 11, 23, 36, 50, 65, 81 };
		
	/// <summary>
	/// Number of Pop_Up_Coin_Income coroutines still waiting, so only the last one to finish clears
	/// the popup.
	/// </summary>
	private int pop_up_count;
	public TextMesh TEXT_COIN_INCOME_POPUP;
	
	/// <summary>
	/// True while a delayed save of total_coins is pending.
	/// </summary>
	private bool m_updating_coins_pref;
	
	//BONUS CONSTANTS
	private int MAX_TRINKETS_IN_PLAY = 2;	
	private int MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY = 4;		
	private int TRINKET_DROP_FREQUENCY = 3;
	private float m_sepcial_message_display_time = 3;

	// Use this for initialization
	public void Awake () {
		State.pan_player_script = this;
	}public void Start_Pan_Player () {
		m_coin_text_default_size = TEXT_TOTAL_COINS.transform.localScale.x;
		
		Display_Total_Coins();
		Set_Rendering();
		
		// Stretches the prize wait by the game speed factor; since this multiplies in place, each
		// extra call compounds it.
		PRIZE_WAIT_TIME *= State.unpaused_game_speed;
		
		// Restores the first-prize flag so the threshold set next matches progress from earlier
		// sessions.
		m_got_prize_once = sTools.Get_Pref("got_prize_once", 0);
		
		Set_Bonus_Count_Requirement();
		
		tutorial_popup_script = (TutorialPopup)gameObject.GetComponent(typeof(TutorialPopup));
	}
	
	public void Set_Rendering () {
		// A render queue of 10000 draws the text after the standard queues, keeping it over the
		// scene.
		TEXT_TOTAL_COINS.renderer.material.renderQueue = 10000;
		TEXT_TOTAL_COINS.renderer.material.color = Color.black;
		
		TEXT_COIN_INCOME_POPUP.renderer.material.renderQueue = 10000;
		TEXT_COIN_INCOME_POPUP.renderer.material.color = Color.black;
	}
	
	public void Spawned_First_Prize () {
		if(m_got_prize_once==0){
			m_got_prize_once =1;
			PlayerPrefs.SetInt("got_prize_once", 1);
			
			Set_Bonus_Count_Requirement();
		}
	}
	
	public void Set_Bonus_Count_Requirement () {
		if(m_got_prize_once==0){
			m_bonus_count_requirement = 40;
		}else{
			m_bonus_count_requirement = 83;
		}
	}

	public void OnTriggerEnter(Collider other_collider){
		
		GameObject collided_object = other_collider.gameObject;
		
		// COLLIDED OBJECT IS A COIN
		Coin coin_script = (Coin)collided_object.GetComponent(typeof(Coin));
		if(coin_script){
			
			//XP
			if(coin_script.m_coin_type==0){
				State.progression_script.Add_XP( Progression.basic_coin_xp );
			}else{
				Special_Coin_Effect(coin_script.m_coin_type);
				
				if(coin_script.m_coin_type==State.Silver_Coin_Index){
					State.progression_script.Add_XP( Progression.silver_coin_xp );
				}else{
					State.progression_script.Add_XP( Progression.special_non_silver_coin_xp );
				}
				
				//increase xp for prize coins and special coins
				if(State.bonus_xp_for_prizes_and_special_coins>0){
					// Bonus XP is the State value plus one whenever that value is positive; for
					// example, 2 grants 3 extra XP.
					State.progression_script.Add_XP( State.bonus_xp_for_prizes_and_special_coins + 1);
				}
			}
			
			// Every coin, plain or special, extends the combo and adds exactly one coin; special
			// bonuses are added separately by Special_Coin_Effect.
			Coin_Drop_Bonus(coin_script.m_coin_type);
			
			StartCoroutine( Add_Coin_To_Player(1, false) );
			
			
			State.sound_script.play_collision_sfx("new_coin");
			collided_object.rigidbody.velocity = new Vector3(0, 0, 0);
			State.spawner_script.Remove_Coin(collided_object);
			
			//special coins
			if(coin_script.m_coin_type!=0){
				State.spawner_script.Save_Special_Coins_In_Game();
			}
		}
		
		// COLLIDED OBJECT IS A TRINKET
		if(collided_object.tag=="Trinket"){
			
			//XP
			State.progression_script.Add_XP( Progression.prize_coin_xp );
			//increase xp for prize coins and special coins
			if(State.bonus_xp_for_prizes_and_special_coins>0){
				State.progression_script.Add_XP( State.bonus_xp_for_prizes_and_special_coins + 1);
			}			
			
			State.collections_manager_script.StartCoroutine_Auto( State.collections_manager_script.Trinket_Recieved(collided_object) );
			
			
			
			
			State.sound_script.play_character_sfx("prize_recieved");
			
			// Restarts the prize animation from its first phase, even if one is already in
			// progress.
			Prize_Message_Start();
			
			
			
			
		}
		
	}

	
	/// <summary>
	/// Each call shows its own amount at once, but the popup clears only when no later popup is
	/// still waiting: popups at t=0 and t=2 leave the second amount visible until t=5.
	/// </summary>
	public IEnumerator Pop_Up_Coin_Income(int amount){
		pop_up_count++;

		TEXT_COIN_INCOME_POPUP.text = "+"+amount;
		EMITTER_PLUS_COIN_FX.emit = true;
		yield return new WaitForSeconds(3);
		pop_up_count--;
		
		if(pop_up_count<=0){
			TEXT_COIN_INCOME_POPUP.text = "";
			EMITTER_PLUS_COIN_FX.emit = false;
		}
		
	}
	
	
	public IEnumerator Add_Coin_To_Player(int amount, bool update_pref_now){
		// The total and the display update immediately; only the PlayerPrefs write may be
		// deferred, and an amount of 0 does nothing.
		if(amount!=0){
			State.player_coins = State.player_coins + amount;
			Display_Total_Coins();
		
			if(update_pref_now){
				PlayerPrefs.SetInt("total_coins", State.player_coins);
			}else{
				// While a save is pending, later calls return here, because the pending write
				// reads State.player_coins after the wait and so includes their amounts; coins at
				// t=0, 0.5 and 1.0 produce one write at t=1.5.
				if(m_updating_coins_pref){yield break;}
				m_updating_coins_pref = true;yield return new WaitForSeconds(1.5f);
				m_updating_coins_pref = false;
				PlayerPrefs.SetInt("total_coins", State.player_coins);
			}
		}
	}
	
	
	public void Display_Total_Coins(){
		
		TEXT_TOTAL_COINS.text = ""+State.player_coins;
		
		//continue to shrink coins if player goes above 100 coins
		if(State.player_coins>=1000){
			float coin_text_size = m_coin_text_default_size * m_coin_text_4_digit_multiplier;
			TEXT_TOTAL_COINS.transform.localScale = new Vector3(coin_text_size, coin_text_size, coin_text_size);
		}else if(State.player_coins>=100){
			float coin_text_size = m_coin_text_default_size * m_coin_text_3_digit_multiplier;
			TEXT_TOTAL_COINS.transform.localScale = new Vector3(coin_text_size, coin_text_size, coin_text_size);
		}
		
	}
	
	
	public void Coin_Drop_Bonus(int coin_type){
		m_time_of_last_coin = Time.time;
		m_coin_bonus_count++;
		
		//if we've counted more coins than bonuses to show; just show the last bonus
		//always update the bonus counter though (m_coin_bonus_count)
		if(m_coin_bonus_count>TRANS_BONUS_MESSAGES.Length){
			m_coin_bonus_count = TRANS_BONUS_MESSAGES.Length;
		}else{
			Display_Coin_Bonus(m_coin_bonus_count, coin_type);
		}
		
	}
	
	
	public void Display_Coin_Bonus(int count, int coin_type){

		// The tutorial sees every displayed combo size.
		tutorial_popup_script.Check_Tutorial(count, 0);
		
		//show bonus
		if(count>=1){
			m_floating_bonus_message_up = true;
			
			// A new combo places its first message at the start height; later messages take over
			// the previous one's current height, so the text appears to change in place.
			if(count==1){
				
				
				float temp_y = BONUS_MSG_START_POS_Y;
				Vector3 temp_pos = TRANS_BONUS_MESSAGES[count-1].localPosition;//have to save it like this, or the compiler gives an error
				temp_pos.y = temp_y;
				TRANS_BONUS_MESSAGES[count-1].localPosition = temp_pos;
			
				//make special messages skip the check if the message is going upwards yet
				if(coin_type>0){
					m_floating_bonus_message_up = false;
				
					float temp_new_y = TRANS_BONUS_MESSAGES[count-1].localPosition.y-0.2f;
					Vector3 temp_new_pos = TRANS_BONUS_MESSAGES[count-1].localPosition;
					temp_new_pos.y = temp_new_y;
					TRANS_BONUS_MESSAGES[count-1].localPosition = temp_new_pos;
				}
			}else{
				
				float temp_y = TRANS_BONUS_MESSAGES[count-2].localPosition.y;
				Vector3 temp_pos = TRANS_BONUS_MESSAGES[count-1].localPosition;
				temp_pos.y = temp_y;
				TRANS_BONUS_MESSAGES[count-1].localPosition = temp_pos;
				
				// The replaced message is parked far below view rather than disabled.
				int offscreen_y_pos = -50;
				
				Vector3 temp_pos_offscreen = TRANS_BONUS_MESSAGES[count-2].localPosition;
				temp_pos_offscreen.y = offscreen_y_pos;
				TRANS_BONUS_MESSAGES[count-2].localPosition = temp_pos_offscreen;
				
			}
		}	
		
	}
	
	
	public void Display_Special_Message(Transform transform_to_display){
		
		// A newer special message takes over the old one's current height, and the old one is
		// moved to y 50, out of view.
		if(m_special_recieved_message_trans){
			
			float temp_y = m_special_recieved_message_trans.localPosition.y;
			Vector3 temp_pos = transform_to_display.localPosition;
			temp_pos.y = temp_y;
			transform_to_display.localPosition = temp_pos;
				
			int offscreen_y_pos = 50;
			
			Vector3 temp_pos_offscreen = m_special_recieved_message_trans.localPosition;
			temp_pos_offscreen.y = offscreen_y_pos;
			m_special_recieved_message_trans.localPosition = temp_pos_offscreen;
			
		}else{
			
			Vector3 temp_pos = transform_to_display.localPosition;
			temp_pos.y = BONUS_MSG_START_POS_Y;
			transform_to_display.localPosition = temp_pos;
			
		}
		
		m_special_recieved_message_trans = transform_to_display;
		m_floating_special_message_up = true;
		
		// Each new message restarts the display timer checked in Update.
		m_time_of_special_message_start = Time.time;
	}
	
	
	public void Apply_Coin_Bonus(int count){
		
		// Clamps to the table's range; the count that Update passes in is also capped by the
		// number of bonus messages.
		count = Mathf.Clamp(count, 0, a_bonus_increments.Length - 1);
		
		m_bonus_count = m_bonus_count + a_bonus_increments[count];

		//silver coin bonus effect
		if(count>3){//4th/5th coin gives a silver coin
			State.spawner_script.Convert_Random_Coin_To_Specific_Special( State.Silver_Coin_Index, true );
		}
		
		
		// The threshold is lowered by a State modifier. With requirement 83 and a modifier of 0,
		// two 3-coin combos give 72, and a third gives 108 and triggers a drop. The total then
		// restarts at 0, dropping the surplus of 25.
		if(m_bonus_count>=(m_bonus_count_requirement-State.bonus_special_drop_frequency_modifier[ State.drop_frequency_bonus_index ])){
			
			m_bonus_count = 0;
			Determine_Bonus_Type();
		}
	}


	
	public void Determine_Bonus_Type(){
		
		// At most MAX_TRINKETS_IN_PLAY (2) trinkets may be on the board at once.
		bool trinket_is_possible = State.collections_manager_script.a_obj_trinkets_in_play_area.length<MAX_TRINKETS_IN_PLAY;		
		
		int counter_special_count_in_game = 0;
		int counter_red_coin_count_in_game = 0;
		foreach(GameObject obj in State.spawner_script.m_special_coins_in_game){
			
			Coin special_coin_script = (Coin)obj.GetComponent(typeof(Coin));
			
			if(special_coin_script.Is_Silver_Coin() == false){
				counter_special_count_in_game++;
			}
			
			if(special_coin_script.Is_Red_Coin()){
				counter_red_coin_count_in_game++;
			}
			

			
		}
		
		
		bool special_coins_are_possible = counter_special_count_in_game<MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY;		
		
		
		// Persistent position in a 3-step cycle; it defaults to 2, so the first cycle with no
		// saved pref starts on the trinket step.
		int special_drop_counter = sTools.Get_Pref("special_drop_counter", TRINKET_DROP_FREQUENCY-1);
		
		
		//special coins have priority
		if(special_coins_are_possible && special_drop_counter!=TRINKET_DROP_FREQUENCY-1){
			
			
			int total_coins_in_game = State.spawner_script.Get_Total_Coins();
			
			//we don't want too many red coins
			if(total_coins_in_game>60 && counter_red_coin_count_in_game<=0){
				State.spawner_script.Convert_Random_Coin_To_Specific_Special(2/*red coin*/, true);
			}else{
				State.spawner_script.Convert_Random_Coin_To_Random_Special();
			}
			
			special_drop_counter++;
			
			
		}else if(trinket_is_possible && special_drop_counter==TRINKET_DROP_FREQUENCY-1){

			State.collections_manager_script.Spawn_Random_Trinket(false);
			
			special_drop_counter++;
			
		}else{
			//special coins convert to silver coins at a certain rate per game run, in order to inrease
			//the number of silver coins in each game
			State.spawner_script.Convert_Random_Coin_To_Specific_Special(State.Silver_Coin_Index, true);
			special_drop_counter++;
		}
		
		//restrict special_drop_counter to (TRINKET_DROP_FREQUENCY-1), and save
		special_drop_counter %= TRINKET_DROP_FREQUENCY;
		PlayerPrefs.SetInt("special_drop_counter", special_drop_counter);
		
	}
	
	/// <summary>
	/// Applies the effect of a special coin type and its extra coin value, using State value tables
	/// indexed by special_coin_value_bonus_index. Types 6–10 grant 15, 30, 50, 75 and 100 XP. Types
	/// 4 and 6–8 add one extra coin and type 11 adds five. Types with no branch add nothing.
	/// </summary>
	public void Special_Coin_Effect(int coin_type){
		

		
		int coin_gain_bonus_amount = 0;
		
		//blue coins make all coin fall out
		if(coin_type==1){
			
			coin_gain_bonus_amount += State.bonus_blue_coin_value_increase[State.special_coin_value_bonus_index];
			
			State.game_script.Coin_Shower();
			
			Display_Special_Message( TRANS_BLUE_COIN_MESSAGE );
			
			
			//red coin drops a giant coin
		}else if(coin_type==2){

			coin_gain_bonus_amount += State.bonus_red_coin_value_increase[State.special_coin_value_bonus_index];

			State.game_script.StartCoroutine_Auto( State.game_script.Drop_Giant_Coin()  );
			
			Display_Special_Message( TRANS_RED_COIN_MESSAGE );
			
			
	
		
		}else if(coin_type==3){
	

			coin_gain_bonus_amount += State.bonus_lightblue_coin_value_increase[State.special_coin_value_bonus_index];


			State.game_script.StartCoroutine_Auto( State.game_script.Fill_Holes_Start() );
			
			Display_Special_Message( TRANS_TEAL_COIN_MESSAGE );
		
		
		}else if(coin_type==4){

			coin_gain_bonus_amount += State.bonus_silver_coin_value_increase[State.special_coin_value_bonus_index];
			
			
			
			coin_gain_bonus_amount += 1;	//extra bonus coin for this instance
			
			State.sound_script.play_menu_sfx("sell");
			
			Display_Special_Message(TRANS_SILVER_COIN_MESSAGE);

		
			//open present
		}else if(coin_type==5){
	

			coin_gain_bonus_amount += State.bonus_GC_coin_value_increase[State.special_coin_value_bonus_index];

			State.spawner_script.Coin_Gift();
			
			Display_Special_Message(TRANS_COIN_GIFT_MESSAGE);
		
		
		}else if(coin_type==6){
			
			coin_gain_bonus_amount += State.bonus_XP_coin_value_increase[State.special_coin_value_bonus_index];
			
			//funnily, it makes "sell" sound because it fits the scruby coin gain sound more than a chime
			State.sound_script.play_menu_sfx("sell");
			
			Display_Special_Message( TRANS_BONUS_XP_MESSAGE );
			
			State.progression_script.Add_XP(15);
			
			coin_gain_bonus_amount += 1;//extra bonus coin for this instance


		}else if(coin_type==7){
			
			coin_gain_bonus_amount += State.bonus_XP_coin_value_increase[State.special_coin_value_bonus_index];
			
			State.sound_script.play_menu_sfx("sell");
			
			Display_Special_Message( TRANS_BONUS_XP_MESSAGE );
			
			State.progression_script.Add_XP(30);
			
			coin_gain_bonus_amount += 1;//extra bonus coin for this instance
			
		}else if(coin_type==8){
			
			coin_gain_bonus_amount += State.bonus_XP_coin_value_increase[State.special_coin_value_bonus_index];
			
			State.sound_script.play_menu_sfx("sell");
			
			Display_Special_Message( TRANS_BONUS_XP_MESSAGE );
			
			State.progression_script.Add_XP(50);
			
			coin_gain_bonus_amount += 1;//extra bonus coin for this instance
			
		}else if(coin_type==9){
			
			coin_gain_bonus_amount += State.bonus_XP_coin_value_increase[State.special_coin_value_bonus_index];
			
			State.sound_script.play_menu_sfx("sell");
			
			Display_Special_Message( TRANS_BONUS_XP_MESSAGE );
			
			State.progression_script.Add_XP(75);
			
		}else if(coin_type==10){
			
			coin_gain_bonus_amount += State.bonus_XP_coin_value_increase[State.special_coin_value_bonus_index];
			
			State.sound_script.play_menu_sfx("sell");
			
			Display_Special_Message( TRANS_BONUS_XP_MESSAGE );
			
			State.progression_script.Add_XP(100);
			
		}else if(coin_type==11){
				
			coin_gain_bonus_amount += State.bonus_giant_coin_value_increase[State.special_coin_value_bonus_index];
						
			coin_gain_bonus_amount += 5;
			
			State.sound_script.play_menu_sfx("sell");
			
			Display_Special_Message(TRANS_SILVER_COIN_MESSAGE);
			
			// A positive giant_coin_prize_bonus_index makes giant coins also spawn a trinket.
			if(State.giant_coin_prize_bonus_index>0){
				//drop a prize
				State.collections_manager_script.Spawn_Random_Trinket(true);
				
			}
		}
		
		
		

		// The popup shows the bonus plus the single coin OnTriggerEnter adds for the same
		// collision: a silver coin with table value 2 adds 3 here and shows +4. A zero bonus shows
		// no popup.
		if(coin_gain_bonus_amount>0){
			StartCoroutine( Add_Coin_To_Player(coin_gain_bonus_amount, false));
			
			StartCoroutine( Pop_Up_Coin_Income(coin_gain_bonus_amount+1) );
		}
		
	}	

	
	/// <summary>
	/// Resets every prize phase and starts the message low on screen at a small scale, so a second
	/// prize restarts the animation.
	/// </summary>
	public void Prize_Message_Start(){
		m_prize_message_floating_up = true;
		m_prize_message_expanding = true;
		
		m_prize_message_floating_to_button = false;
		m_prize_message_shrinking = false;
		m_prize_waiting = false;
		
		EMMITER_PRIZE_MESSAGE.emit = true;
		
		TRANS_PRIZE_MESSAGE.localPosition = new Vector3(0, -0.61f, 0.81f);
		TRANS_PRIZE_MESSAGE.localScale = new Vector3(0.25f, 0.08f, 0.25f);
	}
	
	public void Update(){
		
		//show bonus messages
		if(m_coin_bonus_count>0){
			
			// FLOATING UP
			Transform m_bonus_message_trans = TRANS_BONUS_MESSAGES[m_coin_bonus_count-1];
			
			if(m_floating_bonus_message_up){
				
				float move_speed = Time.deltaTime*BONUS_MESSAGE_SPEED;				
				float temp_y = m_bonus_message_trans.localPosition.y + move_speed;
				
				//float upwards to a max for a bit
				if(temp_y >= BONUS_MSG_MAX_POS_Y){
					Vector3 temp_pos_max = m_bonus_message_trans.localPosition;
					temp_pos_max.y = BONUS_MSG_MAX_POS_Y;
					m_bonus_message_trans.localPosition = temp_pos_max;
					
				//move an amount until it reaches max bonus_floating_position_y
				}else{
					Vector3 temp_pos_new = m_bonus_message_trans.localPosition;
					temp_pos_new.y = temp_y;
					m_bonus_message_trans.localPosition = temp_pos_new;
				}
			}
			
			// REMOVE AFTER SOME TIME
			if(Time.time-m_time_of_last_coin>MAX_DELAY_BETWEEN_COINS){

				Apply_Coin_Bonus(m_coin_bonus_count);
				
				//move it offscreen
				int offscreen_y_pos = -50;
				Vector3 temp_pos_offscreen = m_bonus_message_trans.localPosition;
				temp_pos_offscreen.y = offscreen_y_pos;
				m_bonus_message_trans.localPosition = temp_pos_offscreen;
				
				m_coin_bonus_count = 0;
				m_floating_bonus_message_up = false;
				
			}
			
		}
		
		
		// SPECIAL MESSAGE FLOATING UP
		Transform special_msg_transform = m_special_recieved_message_trans;
		
		if(m_floating_special_message_up){
			
			float move_speed = Time.deltaTime*BONUS_MESSAGE_SPEED;				
			float temp_y = special_msg_transform.localPosition.y + move_speed;
			
			//float upwards to a max for a bit
			if(temp_y >= BONUS_MSG_MAX_POS_Y){
				Vector3 temp_pos_max = special_msg_transform.localPosition;
				temp_pos_max.y = BONUS_MSG_MAX_POS_Y;
				special_msg_transform.localPosition = temp_pos_max;
				
			//move an amount until it reaches max bonus_floating_position_y
			}else{
				Vector3 temp_pos_new = special_msg_transform.localPosition;
				temp_pos_new.y = temp_y;
				special_msg_transform.localPosition = temp_pos_new;
			}
		}
		
		// SPECIAL MESSAGE REMOVED AFTER A WHILE
		if(m_floating_special_message_up && Time.time-m_time_of_special_message_start>m_sepcial_message_display_time){
			
			//move it offscreen
			int offscreen_y_pos = -50;
			Vector3 temp_pos_offscreen = special_msg_transform.localPosition;
			temp_pos_offscreen.y = offscreen_y_pos;
			special_msg_transform.localPosition = temp_pos_offscreen;			
			
			m_floating_special_message_up = false;
			m_special_recieved_message_trans = null;
		}
		
		
		//prize message stuff
		if(m_prize_message_floating_up){

			float move_speed = Time.deltaTime * PRIZE_MESSAGE_SPEED;				
			float temp_y = TRANS_PRIZE_MESSAGE.localPosition.y + move_speed;
			
			//floating towards center of screen
			if(temp_y < MIDSCREEN_PRIZE_MESSAGE_POS_Y){
				
				Vector3 temp_pos_new = TRANS_PRIZE_MESSAGE.localPosition;
				temp_pos_new.y = temp_y;
				TRANS_PRIZE_MESSAGE.localPosition = temp_pos_new;
			
			//moment on screen without floating up
			}else{
				
				Vector3 temp_pos_max = TRANS_PRIZE_MESSAGE.localPosition;
				temp_pos_max.y = MIDSCREEN_PRIZE_MESSAGE_POS_Y;
				TRANS_PRIZE_MESSAGE.localPosition = temp_pos_max;
				
				m_prize_wait_start_time = Time.time;
				
				m_prize_message_floating_up = false;
				m_prize_waiting = true;
				
			}
			
		//float towards the prize button
		}else if(m_prize_message_floating_to_button){
			
			
			float move_speed = Time.deltaTime * PRIZE_MESSAGE_SPEED;
			float temp_x = TRANS_PRIZE_MESSAGE.localPosition.x + (move_speed * DIRECTION_TO_PRIZE_BUTTON.x);
			float temp_y = TRANS_PRIZE_MESSAGE.localPosition.y + (move_speed * DIRECTION_TO_PRIZE_BUTTON.y);
			
			//floating towards the prize button
			if(temp_x < PRIZE_FINAL_POS_X){
				
				Vector3 temp_pos_new_x = TRANS_PRIZE_MESSAGE.localPosition;
				temp_pos_new_x.x = temp_x;
				TRANS_PRIZE_MESSAGE.localPosition = temp_pos_new_x;
			
				Vector3 temp_pos_new_y = TRANS_PRIZE_MESSAGE.localPosition;
				temp_pos_new_y.y = temp_y;
				TRANS_PRIZE_MESSAGE.localPosition = temp_pos_new_y;
			
			//reached its final pos
			}else{

				
				Vector3 temp_pos_xx = TRANS_PRIZE_MESSAGE.localPosition;
				temp_pos_xx.x = 0;
				TRANS_PRIZE_MESSAGE.localPosition = temp_pos_xx;
				
				Vector3 temp_pos_yy = TRANS_PRIZE_MESSAGE.localPosition;
				temp_pos_yy.y = -30;
				TRANS_PRIZE_MESSAGE.localPosition = temp_pos_yy;
				
				
				
				m_prize_message_floating_to_button = false;
				m_prize_message_shrinking = false;
			}
		
		}else if(m_prize_waiting){
			
			//done waiting
			if(Time.time-m_prize_wait_start_time > PRIZE_WAIT_TIME){
				m_prize_message_floating_to_button = true;
				m_prize_message_shrinking = true;
				m_prize_waiting = false;
				EMMITER_PRIZE_MESSAGE.emit = false;
			}
		}


		// Growth is multiplicative each frame, so scale rises exponentially: from 0.25 to 0.9 on x
		// takes about ln(3.6)/1.45, roughly 0.9 seconds. Shrinking waits until expanding ends and
		// runs three times as fast.
		if(m_prize_message_expanding){
			float grow_speed = Time.deltaTime * PRIZE_MSG_EXPAND_SPEED;
			Vector3 temp_scale = TRANS_PRIZE_MESSAGE.localScale + (TRANS_PRIZE_MESSAGE.localScale*grow_speed);
			if(temp_scale.x>=MAX_PRIZE_SCALE_X){m_prize_message_expanding = false;}
			TRANS_PRIZE_MESSAGE.localScale = temp_scale;
		
		}else if(m_prize_message_shrinking){
			float grow_speed = Time.deltaTime * PRIZE_MSG_EXPAND_SPEED*3;
			TRANS_PRIZE_MESSAGE.localScale -= TRANS_PRIZE_MESSAGE.localScale*grow_speed;
		}
	
	}
	
}
