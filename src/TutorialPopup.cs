/*
 * Shows one-time tutorial prompts during play and freezes the game until the player taps.
 * Check_Tutorial receives coin events and decides when a prompt is due. Each Display_ coroutine
 * shows its prompt, marks it seen in memory and PlayerPrefs, and sets Time.timeScale to 0 after a
 * short wait. Update then resumes play on the next single touch that ends. The static pauseStart,
 * in real time since startup, keeps prompts and dismissals at least numSecondsDelay apart.
 */
using System;
using UnityEngine;
using System.Collections;
[Serializable]
public class TutorialPopup : UnityEngine.MonoBehaviour
{
	private float numSecondsDelay = 0.25f;
	public ArrowPrompt S_PROMPT_TRY_TAPPING;
	public ArrowPrompt S_PROMPT_DOUBLE_TRIPLE;
	public ArrowPrompt S_PROMPT_COIN_ATTACK;
	private int numSingleDrops;
	private int numTripleCoins;
	private static float pauseStart;
	/// <summary>
	/// A nonzero flag means the tip was seen, and Check_Tutorial then returns at once. Only the
	/// triple coin flag is loaded from saved prefs, in Start_Tutorial_Script.
	/// </summary>
	private int m_got_single_drop_tip_once = 1;
	private int m_got_triple_coin_once;
	private int m_got_coin_attack_once = 1;
	public virtual void Awake()
	{
		State.tutorial_popup_script = this;
	}
	public virtual void Start_Tutorial_Script()
	{
		m_got_triple_coin_once = sTools.Get_Pref("got_triple-coin_once", 0);
	}
	public virtual void Check_Tutorial(int coin_index, int type)
	{
		// Index -1 is a single drop: type 4 adds one to the count, type 3 removes one, and type 1
		// marks the tip seen. The tip shows once the count reaches 5.
		if (coin_index == -1)
		{
			if (m_got_single_drop_tip_once != 0)
			{
				return;
			}
			if (type == 4)
			{
				numSingleDrops++;
			}
			else
			{
				if (type == 3)
				{
					numSingleDrops--;
				}
				else
				{
					if (type == 1)
					{
						m_got_single_drop_tip_once = 1;
					}
				}
			}
			UnityEngine.PlayerPrefs.SetInt("got_single-drop_tip_once", 1);
			if (numSingleDrops >= 5)
			{
				StartCoroutine_Auto(Display_SingleDrop_Tip());
			}
			return;
		}
		else
		{
			if (coin_index == 3)
			{
				if (m_got_triple_coin_once != 0)
				{
					return;
				}
				// The triple coin tip shows on the third such coin.
				numTripleCoins++;
				if (numTripleCoins >= 3)
				{
					StartCoroutine_Auto(Display_TripleCoin_Tip());
				}
				return;
			}
			else
			{
				if (coin_index == 4)
				{
					if (m_got_coin_attack_once != 0)
					{
						return;
					}
					StartCoroutine_Auto(Display_CoinAttack_Tutorial());
					return;
				}
			}
		}
	}
	public virtual System.Collections.IEnumerator Display_SingleDrop_Tip()
	{
		if (UnityEngine.Time.realtimeSinceStartup - pauseStart <= numSecondsDelay)
		{
			yield break;
		}
		S_PROMPT_TRY_TAPPING.Display(true);
		pauseStart = UnityEngine.Time.realtimeSinceStartup;
		m_got_single_drop_tip_once = 1;
		UnityEngine.PlayerPrefs.SetInt("got_single-drop_tip_once", 1);
		// WaitForSeconds runs in scaled time, so this wait has to come before the freeze, which is
		// the coroutine's last step.
		yield return new UnityEngine.WaitForSeconds(0.1f);
		UnityEngine.Time.timeScale = 0;
	}
	public virtual System.Collections.IEnumerator Display_TripleCoin_Tip()
	{
		if (UnityEngine.Time.realtimeSinceStartup - pauseStart <= numSecondsDelay)
		{
			yield break;
		}
		S_PROMPT_DOUBLE_TRIPLE.Display(true);
		pauseStart = UnityEngine.Time.realtimeSinceStartup;
		m_got_triple_coin_once = 1;
		UnityEngine.PlayerPrefs.SetInt("got_triple-coin_once", 1);
		yield return new UnityEngine.WaitForSeconds(0.1f);
		UnityEngine.Time.timeScale = 0;
	}
	public virtual System.Collections.IEnumerator Display_CoinAttack_Tutorial()
	{
		if (UnityEngine.Time.realtimeSinceStartup - pauseStart <= numSecondsDelay)
		{
			yield break;
		}
		S_PROMPT_COIN_ATTACK.Display(true);
		pauseStart = UnityEngine.Time.realtimeSinceStartup;
		m_got_coin_attack_once = 1;
		UnityEngine.PlayerPrefs.SetInt("got_coin-attack_once", 1);
		yield return new UnityEngine.WaitForSeconds(0.1f);
		UnityEngine.Time.timeScale = 0;
	}
	public virtual void Update()
	{
		if (InputTools.Get_Touch_Count() == 1)
		{
			UnityEngine.Touch touch = default(UnityEngine.Touch);
			// In editor testing, a default Touch is used instead of reading the device touch.
			if (!State.testing_in_editor)
			{
				touch = UnityEngine.Input.GetTouch(0);
			}
			// Only ends a freeze that has lasted numSecondsDelay, so a touch ending right as a
			// prompt appears does not close it.
			if (InputTools.Phase_is_Ended(touch) && UnityEngine.Time.timeScale == 0 && UnityEngine.Time.realtimeSinceStartup - pauseStart >= numSecondsDelay)
			{
				UnityEngine.Time.timeScale = State.unpaused_game_speed;
				S_PROMPT_TRY_TAPPING.gameObject.SetActiveRecursively(false);
				S_PROMPT_DOUBLE_TRIPLE.gameObject.SetActiveRecursively(false);
				S_PROMPT_COIN_ATTACK.gameObject.SetActiveRecursively(false);
				State.paused = false;
			}
		}
	}
}
