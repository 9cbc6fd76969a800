/*
 * Runs the game's startup and the welcome screen that reports coins earned while offline. Start
 * calls other scripts' start routines in a fixed order, then Start_Welcome_Screen credits offline
 * coins up to the regeneration limit, fills the rate texts and moves the shared menu transform to
 * x 5. Update follows a single touch: the object first pressed is remembered, moving off it
 * cancels its highlight, moving back presses it again, and releasing on the same object fires
 * Button_Up. Continue moves the menu transform back to x 0, the sound button toggles and saves
 * sound, and the why button shows a prompt for four seconds.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class WelcomeScreen : MonoBehaviour
{
	public GameObject OBJ_B_SOUND;

	public Renderer RENDERER_T_CONTINUE;

	public GameObject OBJ_B_CONTINUE;

	public TextMesh TEXT_COINS_GAINED;

	public TextMesh TEXT_OFFLINE_RATE;

	public TextMesh TEXT_ONLINE_RATE;

	public TextMesh TEXT_COIN_INCOME_RULES_2;

	public GameObject OBJ_B_WHY;

	public Renderer RENDERER_T_WHY;

	public ArrowPrompt S_PROMPT_WHY;

	/// <summary>
	/// Set by Button_Cancel and cleared by Button_Down, so a drag off the pressed button cancels
	/// only once and dragging back onto it presses it again.
	/// </summary>
	private bool m_original_button_cancelled;

	private GameObject m_down_button;

	/// <summary>
	/// Continue text color saved on press and put back by Button_Cancel.
	/// </summary>
	private Color m_original_button_color;

	private Color DOWN_COLOR = Color.white;

	public Texture[] SOUND_BUTTON_TEXTURES;

	private bool m_why_prompt_is_up;

	public virtual void Awake()
	{
		// Awake runs before Start, so other scripts can reach this instance through State before
		// the startup chain begins.
		State.welcome_screen_script = this;
	}

	/// <summary>
	/// Unlike Start_Welcome_Screen, this takes the coin count from the caller and neither computes
	/// nor credits coins.
	/// </summary>
	public virtual void Show_Welcome_Screen(int coins_gained, bool already_at_regen_lmit)
	{
		enabled = true;
		Income_Rules_Message();
		Display_Coins_Gained_Message(coins_gained, already_at_regen_lmit);
		Vector3 vector = State.menus_script.TRANS_MENUS.position;
		vector.x = 5;
		State.menus_script.TRANS_MENUS.position = vector;
	}

	public virtual IEnumerator Why_Not_Prompt()
	{
		// Stops repeated taps from starting overlapping coroutines while the prompt is already up.
		if (m_why_prompt_is_up)
		{
			yield break;
		}
		m_why_prompt_is_up = true;
		S_PROMPT_WHY.Display(false);
		yield return new WaitForSeconds(4f);
		m_why_prompt_is_up = false;
		S_PROMPT_WHY.gameObject.SetActiveRecursively(false);
	}

	public virtual void Display_Coins_Gained_Message(int coins_gained, bool already_at_regen_lmit)
	{
		if (already_at_regen_lmit)
		{
			TEXT_COINS_GAINED.text = "You already have\nmore coins than the Coin\nRegeneration Limit.";
		}
		else
		{
			TEXT_COINS_GAINED.text = "While you were offline\nyou gained " + coins_gained + " Coins.";
		}
	}

	public virtual void Start_Welcome_Screen()
	{
		Set_Rendering();
		Calculate_Coins_Gained();
		State.menus_script.StartCoroutine_Auto(State.menus_script.Offline_Multasking_Coin_Regeneration());
		Income_Rules_Message();
		enabled = true;
		Vector3 vector = State.menus_script.TRANS_MENUS.position;
		vector.x = 5;
		State.menus_script.TRANS_MENUS.position = vector;
		// The 0.3 increase to MAX_Y happens only when full_version is 0.
		if (State.full_version == 0)
		{
			State.collections_manager_script.MAX_Y += 0.3f;
		}
	}

	/// <summary>
	/// Each 0.01 second wait pushes the next step to a later frame, so the welcome screen, spawner,
	/// tutorial, ads and Tapjoy start one after another.
	/// </summary>
	public virtual IEnumerator Start()
	{
		State.menus_script.Start_Menus();
		Set_Sound_Button_Texture();
		State.collections_manager_script.StartCoroutine_Auto(State.collections_manager_script.Start_CM());
		State.game_script.Start_Game_Script();
		State.pan_player_script.Start_Pan_Player();
		State.progression_script.Start_Progression();
		yield return new WaitForSeconds(0.01f);
		Start_Welcome_Screen();
		yield return new WaitForSeconds(0.01f);
		State.spawner_script.StartCoroutine_Auto(State.spawner_script.Start_Spawner());
		yield return new WaitForSeconds(0.01f);
		State.tutorial_popup_script.Start_Tutorial_Script();
		yield return new WaitForSeconds(0.01f);
		State.menus_script.Start_Admob();
		yield return new WaitForSeconds(0.01f);
		State.tapjoy_script.StartCoroutine_Auto(State.tapjoy_script.Init_TapJoy());
	}

	public virtual void Set_Rendering()
	{
		Color color = renderer.material.color;
		color.a = 0.8f;
		renderer.material.color = color;
		RENDERER_T_CONTINUE.material.color = Color.black;
		RENDERER_T_CONTINUE.material.renderQueue = 10000;
		RENDERER_T_WHY.material.color = Color.black;
		RENDERER_T_WHY.material.renderQueue = 10000;
	}

	public virtual void Calculate_Coins_Gained()
	{
		float minutes_passed = State.time_script.Get_Minutes_Passed();
		int regen_limit = State.Get_Coin_Regen_Limit();
		// Truncates toward zero, e.g. 95 minutes at 10 minutes per coin gives 9; checked throws
		// OverflowException if the quotient does not fit in an int.
		int coins_gained = checked((int)(minutes_passed / State.bonus_offline_minutes_per_coin[State.coin_regen_bonus_index]));
		// Taken before any credit, so the message reflects the balance the player came back with.
		bool already_at_regen_lmit = State.player_coins >= regen_limit;
		if (coins_gained > 0 && State.player_coins < regen_limit)
		{
			// Caps the credit at the limit: with 45 coins, a limit of 50 and 9 gained, 54 exceeds
			// 50, so only 5 are added and 5 is shown.
			if (checked(State.player_coins + coins_gained) > regen_limit)
			{
				coins_gained = checked(regen_limit - State.player_coins);
				State.pan_player_script.StartCoroutine_Auto(State.pan_player_script.Add_Coin_To_Player(coins_gained, true));
			}
			else
			{
				State.pan_player_script.StartCoroutine_Auto(State.pan_player_script.Add_Coin_To_Player(coins_gained, true));
			}
		}
		else if (coins_gained < 0)
		{
			coins_gained = 0;
		}
		Display_Coins_Gained_Message(coins_gained, already_at_regen_lmit);
	}

	public virtual void Income_Rules_Message()
	{
		// Reads the same index as Calculate_Coins_Gained, so the displayed rates match the ones
		// applied.
		TEXT_OFFLINE_RATE.text = State.bonus_offline_minutes_per_coin[State.coin_regen_bonus_index] + " Minutes";
		TEXT_ONLINE_RATE.text = State.bonus_online_seconds_per_coin[State.coin_regen_bonus_index] + " Seconds";
		TEXT_COIN_INCOME_RULES_2.text = State.Get_Coin_Regen_Limit() + " Coins";
	}

	public virtual void Set_Colors_And_RenderQueue()
	{
		// Same settings as Set_Rendering; queue 10000 makes these texts draw after anything in a
		// lower queue.
		Color color = renderer.material.color;
		color.a = 0.8f;
		renderer.material.color = color;
		RENDERER_T_CONTINUE.material.color = Color.black;
		RENDERER_T_CONTINUE.material.renderQueue = 10000;
		RENDERER_T_WHY.material.color = Color.black;
		RENDERER_T_WHY.material.renderQueue = 10000;
	}

	public virtual void Sound_On_Off()
	{
		if (State.sound_is_on == 1)
		{
			State.sound_is_on = 0;
			PlayerPrefs.SetInt("sound_onoff", 0);
		}
		else
		{
			State.sound_is_on = 1;
			PlayerPrefs.SetInt("sound_onoff", 1);
		}
		Set_Sound_Button_Texture();
	}

	public virtual void Set_Sound_Button_Texture()
	{
		// sound_is_on is used as the index, so the array needs entries at 0 and 1.
		OBJ_B_SOUND.renderer.material.mainTexture = SOUND_BUTTON_TEXTURES[State.sound_is_on];
	}

	public virtual void Update()
	{
		if (InputTools.Get_Touch_Count() > 0)
		{
			Touch touch = default(Touch);
			// In the editor the default Touch is handed unchanged to the InputTools checks.
			if (!State.testing_in_editor)
			{
				touch = Input.GetTouch(0);
			}
			if (InputTools.Phase_is_Began(touch))
			{
				if (InputTools.Raycast_Hit_Something(touch))
				{
					m_down_button = InputTools.hit_object;
					Button_Down(InputTools.hit_object);
				}
			}
			else if (InputTools.Phase_is_Ended(touch))
			{
				if (InputTools.Raycast_Hit_Something(touch))
				{
					if (InputTools.hit_object == m_down_button)
					{
						Button_Up(InputTools.hit_object);
					}
					else
					{
						// Releasing over a different object cancels the press without acting;
						// releasing over nothing does nothing here.
						Button_Cancel(m_down_button);
					}
				}
			}
			else if (InputTools.Raycast_Hit_Something(touch))
			{
				if (InputTools.hit_object != m_down_button)
				{
					if (!m_original_button_cancelled)
					{
						Button_Cancel(m_down_button);
					}
				}
				else if (m_original_button_cancelled)
				{
					Button_Down(InputTools.hit_object);
				}
			}
		}
	}

	public virtual void Button_Down(GameObject touched_object)
	{
		m_original_button_cancelled = false;
		if (touched_object == OBJ_B_CONTINUE)
		{
			m_original_button_color = RENDERER_T_CONTINUE.material.color;
			RENDERER_T_CONTINUE.material.color = DOWN_COLOR;
		}
		if (touched_object == OBJ_B_WHY)
		{
			RENDERER_T_WHY.material.color = DOWN_COLOR;
		}
	}

	public virtual void Button_Up(GameObject touched_object)
	{
		// The highlight is restored before the action, whichever button was released.
		Button_Cancel(touched_object);
		if (touched_object == OBJ_B_CONTINUE)
		{
			Vector3 vector = State.menus_script.TRANS_MENUS.position;
			// Undoes the shift to x 5 made when the screen was shown.
			vector.x = 0;
			State.menus_script.TRANS_MENUS.position = vector;
		}
		else if (touched_object == OBJ_B_SOUND)
		{
			Sound_On_Off();
		}
		else if (touched_object == OBJ_B_WHY)
		{
			StartCoroutine_Auto(Why_Not_Prompt());
		}
	}

	public virtual void Button_Cancel(GameObject touched_object)
	{
		m_original_button_cancelled = true;
		if (touched_object == OBJ_B_CONTINUE)
		{
			RENDERER_T_CONTINUE.material.color = m_original_button_color;
		}
		if (touched_object == OBJ_B_WHY)
		{
			// Reset to black instead of a saved color, matching the color Set_Rendering gives it.
			RENDERER_T_WHY.material.color = Color.black;
		}
	}
}
