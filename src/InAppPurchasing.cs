/*
 * Runs in-app coin purchases and the on-screen text around them. Start hides the two status texts
 * and starts an IABAndroid billing check. While a request runs, Communicating_Billing_System locks
 * the purchase button until Purchase_Complete or Purchase_Failed unlocks it. Purchase_Complete
 * maps a product id to a coin amount for Apply_Purchase, which shows a message, adds coins through
 * State and plays a sound.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class InAppPurchasing : MonoBehaviour
{
	public static string GET_50_Coins = "leftover_get_50_coins";
	public static string GET_300_Coins = "leftover_get_300_coins";
	public static string GET_750_Coins = "leftover_get_750_coins";
	public static string GET_2000_Coins = "leftover_get_2000_coins";
	public static string TEST_Coins = "android.test.purchased";
	public GameObject OBJ_T_COMMUNICATING;
	public TextMesh TEXT_COMMUNICATING;
	public GameObject OBJ_T_BOUGHT_COINS_MESSAGE;
	public TextMesh TEXT_BOUGHT_COINS_MESSAGE;
	private GameObject main_camera;
	private bool m_allow_purchase_button_press;
	/// <summary>
	/// All running Bought_Coins_Message calls share this, so a later message extends the one
	/// already on screen.
	/// </summary>
	private float m_bought_coins_message_start_time;
	/// <summary>
	/// Starts at -10 so the first purchase passes the 2-second check: at 0.5 s, 0.5 - (-10) = 10.5.
	/// </summary>
	private float m_time_since_last_successful_purchase;
	private bool m_is_billing_supported;
	public InAppPurchasing()
	{
		this.m_allow_purchase_button_press = true;
		this.m_time_since_last_successful_purchase = - 10;
	}
	
	public virtual void  Awake()
	{
		State.IAP_script = this;
	}
	
	public virtual bool  Can_Press_Purchase_Button()
	{
		return this.m_allow_purchase_button_press;
	}
	
	public virtual void  Start()
	{
		Connection_Message();
		IABAndroid.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		IABAndroid.startCheckBillingAvailableRequest();
	}
	
	public virtual void  init_billing()
	{
		this.m_is_billing_supported = true;
	}
	
	public virtual bool  isBillingSupported()
	{
		if (! this.m_is_billing_supported)
		{
			// The notice is shown on every check made while the flag is false.
			StartCoroutine(this.Bought_Coins_Message("Billing is not supported\non this device"));	
		}
		return this.m_is_billing_supported;
	}
	
	public virtual void  Connection_Message()
	{
		// GameObject.Find returns null for an unknown name, so the GetComponent calls below throw
		// if these scene objects are missing.
		this.OBJ_T_COMMUNICATING = GameObject.Find("Text_Communicating");
		this.TEXT_COMMUNICATING = ((TextMesh) (this.OBJ_T_COMMUNICATING.GetComponent(typeof(TextMesh))));
		this.OBJ_T_BOUGHT_COINS_MESSAGE = GameObject.Find("Text_Bought_Coins_Message");
		this.TEXT_BOUGHT_COINS_MESSAGE = ((TextMesh) (this.OBJ_T_BOUGHT_COINS_MESSAGE.GetComponent(typeof(TextMesh))));
		this.main_camera = GameObject.Find("Main Camera");
		TEXT_COMMUNICATING.gameObject.renderer.material.color = Color.black;
		TEXT_BOUGHT_COINS_MESSAGE.gameObject.renderer.material.color = Color.black;
		this.OBJ_T_COMMUNICATING.active = false;
		this.OBJ_T_BOUGHT_COINS_MESSAGE.active = false;
	}
	
	public virtual IEnumerator Communicating_Billing_System()
	{
		this.m_allow_purchase_button_press = false;
		OBJ_T_COMMUNICATING.active = true;
		TEXT_COMMUNICATING.text = "Connecting";
		yield return new WaitForSeconds(0.2f);
		int yield_count = 0;
		// Only Purchase_Complete or Purchase_Failed end this loop; a call dropped by the 2-second
		// check leaves the dots running.
		while (! this.m_allow_purchase_button_press)
		{
			yield_count = yield_count+1;
			TEXT_COMMUNICATING.text += ".";
			// The text grows to five dots, and the sixth step resets it, so one cycle takes about
			// 1.2 seconds.
			if (yield_count > 5)
			{
				yield_count = 0;
				TEXT_COMMUNICATING.text = "Connecting";	
			}
			yield return new WaitForSeconds(0.2f);
		}
		OBJ_T_COMMUNICATING.active = false;
	}
	
	public virtual void  Purchase_Complete(string purchase)
	{
		Debug.Log("Purchase_Complete Called"); 
		// A second call within 2 seconds of the last granted purchase is dropped, so a purchase
		// reported twice grants coins once.
		if (Time.realtimeSinceStartup  - this.m_time_since_last_successful_purchase >= 2)
		{
			if (purchase == InAppPurchasing.GET_50_Coins)
			{
				Apply_Purchase("+50 Coins!",50,"Coins");
			}
			else if (purchase == InAppPurchasing.GET_300_Coins)
			{
				Apply_Purchase("+300 Coins!",300,"Coins");
			}
			else if (purchase == InAppPurchasing.GET_750_Coins)
			{
				Apply_Purchase("+750 Coins!",750,"Coins");
			}
			else if (purchase == InAppPurchasing.GET_2000_Coins)
			{
				Apply_Purchase("+2000 Coins!",2000,"Coins");
			}
			else if (purchase == InAppPurchasing.TEST_Coins)
			{
				Apply_Purchase("+50 Coins!",50,"Coins");
			}
			// This also runs for an unknown product id, so the button unlocks even when no coins
			// are granted.
			m_allow_purchase_button_press = true;
		}
	}
	
	public virtual void  Apply_Purchase(string message_to_player, int amount, string purchase_type)
	{
		StartCoroutine(this.Bought_Coins_Message(message_to_player));
		this.m_time_since_last_successful_purchase = Time.realtimeSinceStartup;
		if (purchase_type == "Coins")
		{
			State.pan_player_script.StartCoroutine(State.pan_player_script.Add_Coin_To_Player(amount,true));
		}
		State.sound_script.play_menu_sfx("sell");
		
	}
	
	public virtual IEnumerator Bought_Coins_Message(string message)
	{
		this.m_bought_coins_message_start_time = Time.realtimeSinceStartup;
		// A message already on screen only gets new text; the coroutine already running hides it
		// once the timer reset above runs out.
		if (OBJ_T_BOUGHT_COINS_MESSAGE.active)
		{
			TEXT_BOUGHT_COINS_MESSAGE.text = message;
			yield break;
		}
		OBJ_T_BOUGHT_COINS_MESSAGE.active = true;
		TEXT_BOUGHT_COINS_MESSAGE.text = message;
		// The check runs once a second, so the message stays up between 5 and about 6 seconds
		// after the latest call.
		while (Time.realtimeSinceStartup - this.m_bought_coins_message_start_time < 5)
		{
			
			yield return new WaitForSeconds(1);
		}
		TEXT_BOUGHT_COINS_MESSAGE.text = string.Empty;
		OBJ_T_BOUGHT_COINS_MESSAGE.active = false;
	}
	
	public virtual IEnumerator Purchase_Failed()
	{
		yield return new WaitForSeconds(0.5f);
		OBJ_T_COMMUNICATING.active = true;
		// Only an unreachable network is reported as a missing connection; any other state reads
		// as a cancellation.
		if (iPhoneSettings.internetReachability != iPhoneNetworkReachability.NotReachable)
		{
			TEXT_COMMUNICATING.text = "Purchase Cancelled";
		}
		else
		{
			TEXT_COMMUNICATING.text = "Internet Connection Required.";
		}
		m_allow_purchase_button_press = true;
		yield return new WaitForSeconds(1);
		OBJ_T_COMMUNICATING.active = true;
		yield return new WaitForSeconds(1);
		OBJ_T_COMMUNICATING.active = false;
	}
}
