using System;
using UnityEngine;
using System.Collections;
[Serializable]
public class TapjoyScript : UnityEngine.MonoBehaviour
{
	private UnityEngine.GameObject OBJ_B_TAPJOY;
	private UnityEngine.GameObject OBJ_T_CONNECTION;
	private UnityEngine.TextMesh TEXT_CONNECTION;
	public virtual void Awake()
	{ // Method Signature
		State.tapjoy_script = this;
	} // End Awake
	public virtual System.Collections.IEnumerator Start()
	{ // Method Signature
		// The short delay lets other Awake and Start methods run before the offer wall starts.
		yield return new UnityEngine.WaitForSeconds(0.1f);
		StartCoroutine_Auto(Init_TapJoy());
	}
	public virtual System.Collections.IEnumerator Init_TapJoy()
	{ // Method Signature
		TapjoyAndroid.init("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY");
		yield return new UnityEngine.WaitForSeconds((float)1);
		Add_Free_Coins_To_Player(TapjoyAndroid.getTapPoints());
	} // End Init_TapJoy
	public virtual System.Collections.IEnumerator isFeaturedAppAvailable()
	{ // Method Signature
		OBJ_T_CONNECTION = State.IAP_script.OBJ_T_COMMUNICATING;
		TEXT_CONNECTION = State.IAP_script.TEXT_COMMUNICATING;
		if (UnityEngine.iPhoneSettings.internetReachability == UnityEngine.iPhoneNetworkReachability.NotReachable)
		{ // if
			OBJ_T_CONNECTION.active = true;
			TEXT_CONNECTION.text = " Internet Connection Required.";
			yield return new UnityEngine.WaitForSeconds((float)1);
			OBJ_T_CONNECTION.active = false;
			yield break;
		} // End if
		TapjoyAndroid.showOffers();
	} // End isFeaturedAppAvailable
	/// <summary>
	/// The value passed in is the lifetime total from the offer wall, so only the increase over the
	/// stored total is credited. For example, a total of 120 with 100 already recorded credits 20.
	/// </summary>
	public virtual void Add_Free_Coins_To_Player(int total_tj_coins)
	{ // Method Signature
		if (total_tj_coins < 1)
		{ // if
			return;
		} // End if
		int coins_received = sTools.Get_Pref("tj_coins_rec", 0);
		int new_coins = total_tj_coins - coins_received;
		// The new total is saved before the check below, so a total lower than the stored one
		// becomes the new baseline and nothing is credited.
		UnityEngine.PlayerPrefs.SetInt("tj_coins_rec", total_tj_coins);
		if (new_coins < 1)
		{ // if
			return;
		} // End if
		State.IAP_script.Apply_Purchase("+ " + new_coins + " Free Coins!", new_coins, "Coins");
	} // End Add_Free_Coins_To_Player
	public virtual void OnApplicationPause(bool paused)
	{ // Method Signature
		// On resume the SDK is started again and the point balance is requested again, which picks
		// up offers completed outside the game.
		if (!paused)
		{ // if
			StartCoroutine_Auto(Init_TapJoy());
		} // End if
	} // End OnApplicationPause
	public virtual void Main()
	{ // Method Signature
	} // End Main
} // End TapjoyScript
