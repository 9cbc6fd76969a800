/*
 * Moves a rigidbody plow back and forth along world z between 0.52 and 1.6. At the back limit it
 * saves the trinkets and special coins in play, at most once a second, and snaps its local z and y
 * back to their starting values.
 */
using UnityEngine;

[System.Serializable]
public class Plow : MonoBehaviour{
	
	private Transform TRANSFORM;
	private Rigidbody RIGIDBODY;
	
	private float MAX_FOWARD = 0.52f;
	private float MAX_BACK = 1.6f;
	private float m_movement_direction = 1;
	
	private float SPEED = 0.55f;

	private float m_starting_local_z_pos;//used for making sure plow move back to start correctly
	private float m_starting_local_y_pos;
	
	private float time_of_last_save = 0;

	// Use this for initialization
	public void Start () {
		RIGIDBODY = rigidbody;
		TRANSFORM = transform;
		
		// Speed is divided by the game speed factor once at start, so it stays fixed for the
		// plow's lifetime.
		SPEED /= State.unpaused_game_speed;
		
		m_starting_local_z_pos = TRANSFORM.localPosition.z;
		m_starting_local_y_pos = TRANSFORM.localPosition.y;
			
		RIGIDBODY.useConeFriction = false;
	}
	
	public void FixedUpdate () {
		

		float move_amount = Time.deltaTime * SPEED;
		
		Vector3 new_transform = TRANSFORM.position;
		RIGIDBODY.MovePosition( new_transform + new Vector3(0, 0, (move_amount*m_movement_direction)) );
		
		Vector3 current_transform = TRANSFORM.position;
		
		//forward
		if(current_transform.z <= MAX_FOWARD){
            m_movement_direction = 1;
		
		//backwards
		}else if(current_transform.z >= MAX_BACK){
            m_movement_direction = -1;

			//do not save EVERY frame
			Save_Special_Stuff();
            Reset_Position();

		}
		
	}
	
	
	public void Save_Special_Stuff(){
		// Skips saves within one second of the last one, since the plow can stay past the back
		// limit for several physics steps.
		if(Time.time-time_of_last_save<1){return;}
		time_of_last_save = Time.time;
		
		//prize coins
		State.collections_manager_script.Save_Trinkets_In_Game();
		
		//special coins
		State.spawner_script.Save_Special_Coins_In_Game();
	
	}
	
	public void Reset_Position(){
		
		
		// Each axis is corrected only when it has drifted by more than 0.01.
		if(Mathf.Abs(TRANSFORM.localPosition.z-m_starting_local_z_pos)>0.01f){
		
			Vector3 temp_pos = TRANSFORM.localPosition;
			temp_pos.z = m_starting_local_z_pos;
			TRANSFORM.localPosition = temp_pos;
			
		}
		if(Mathf.Abs(TRANSFORM.localPosition.y-m_starting_local_y_pos)>0.01f){
		
			Vector3 temp_pos = TRANSFORM.localPosition;
			temp_pos.y = m_starting_local_y_pos;
			TRANSFORM.localPosition = temp_pos;
			
		}
	}
	
}
