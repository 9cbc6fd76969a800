/*
 * Runs the menu layer: it rotates a tappable ad texture, slides one menus transform along x to
 * show different panels, maps the Android Back, Menu and Home keys to panel moves or a quit, and
 * turns touches into button presses. Update follows the first finger: a touch that begins on an
 * object records it as the down button, sliding off cancels the press, sliding back re-presses it,
 * and lifting over the same object runs Button_Up. Awake registers this instance in State and sets
 * the game speed. Start_Menus must run before ad taps or purchases, because it picks the first ad
 * and finds or creates the billing object. A separate coroutine grants regenerated coins up to the
 * regen limit.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Menus : MonoBehaviour
{
	public GameObject OBJ_AD_SPACE;
	public Material MAT_AD_MATERIAL;
	public Texture[] AD_TEXTURES;
	/// <summary>
	/// Indexed by m_ad_url_index in step with AD_TEXTURES, so it needs at least as many entries as
	/// AD_TEXTURES has textures.
	/// </summary>
	private string[] AD_URLS;
	/// <summary>
	/// Index of the ad on show, shared by the rotation coroutine and the ad tap handler.
	/// </summary>
	private int m_ad_url_index;
	public GameObject OBJ_B_PRIZES;
	public GameObject OBJ_B_BACK_TO_GAME;
	public Transform TRANS_CAMERA;
	/// <summary>
	/// Panels sit at fixed x positions of this transform: 0 is the normal view, 10 the coin shop,
	/// -5 collections, 15 where Back goes from 0, and 20 where Menu goes.
	/// </summary>
	public Transform TRANS_MENUS;
	public GameObject OBJ_B_TAP_JOY;
	public GameObject OBJ_B_IAP_OPEN_SHOP;
	public GameObject OBJ_B_IAP_GET_50_COINS;
	public GameObject OBJ_B_IAP_GET_300_COINS;
	public GameObject OBJ_B_IAP_GET_750_COINS;
	public GameObject OBJ_B_IAP_GET_2000_COINS;
	public GameObject OBJ_B_IAP_BACK;
	public GameObject OBJ_T_IAP_BACK;
	public float m_time_since_last_successful_purchase;
	/// <summary>
	/// Set by Button_Cancel and cleared by Button_Down, so Update re-presses only after a real
	/// cancel.
	/// </summary>
	private bool m_original_button_cancelled;
	/// <summary>
	/// Object under the finger when the current touch began, compared against on move and release.
	/// </summary>
	private GameObject m_down_button;
	private float m_bought_coins_message_start_time;
	private bool m_allow_purchase_button_press;
	public GameObject OBJ_B_NO_DONT_EXIT;
	public GameObject OBJ_B_YES_EXIT;
	public GameObject OBJ_B_OPTIONS_BACK;
	private InAppPurchasing m_in_app_billing;
	private GameObject m_flurry_object;
	public GameObject FLURRY_PREFAB;
	public GameObject IAB_PREFAB;

	public Menus ()
	{
		// Private fields keep these values; public ones may be replaced by values serialized in
		// the scene.
		AD_URLS = (new string[] {
			"https://market.android.com/details?id=com.example.firstgame&feature=search_result",
			"https://market.android.com/details?id=com.example.secondgame",
			"https://market.android.com/details?id=com.example.firstgame&feature=search_result",
			"https://market.android.com/details?id=com.example.secondgame"
		});
		m_time_since_last_successful_purchase = -10;
		m_allow_purchase_button_press = true;
	}

	public virtual void Awake ()
	{
		// An identifier of "UnityEditor" marks an editor run, which loads coins, bonus indexes, XP
		// and device generation directly from saved preferences.
		State.testing_in_editor = SystemInfo.deviceUniqueIdentifier == "UnityEditor";
		if (State.testing_in_editor) {
			// A fresh save starts with a full regen allowance of coins.
			if (!PlayerPrefs.HasKey("total_coins")) {
				PlayerPrefs.SetInt("total_coins", State.Get_Coin_Regen_Limit());
			}
			State.player_coins = sTools.Get_Pref("total_coins", State.Get_Coin_Regen_Limit());
			State.Set_All_Bonus_Indexes();
			Progression.current_xp = sTools.Get_Pref("current_xp", 0);
			State.device_generation = sTools.Get_Device_Generation();
		}
		State.menus_script = this;
		// Time.timeScale also scales WaitForSeconds, so at 0.9 the 100 second ad rotation takes
		// about 111 real seconds.
		State.unpaused_game_speed = 0.9f;
		Time.timeScale = State.unpaused_game_speed;
	}

	public virtual void Start_Menus ()
	{
		// Render queue 13000 draws after ordinary geometry, so the menu backing and ad appear on
		// top.
		OBJ_T_IAP_BACK.renderer.material.renderQueue = 13000;
		OBJ_T_IAP_BACK.renderer.material.color = Color.black;
		// Integer Random.Range excludes its upper bound, giving 0 to Length-1; an empty
		// AD_TEXTURES throws on the next line.
		m_ad_url_index = UnityEngine.Random.Range(0, AD_TEXTURES.Length);
		MAT_AD_MATERIAL.mainTexture = AD_TEXTURES[m_ad_url_index];
		MAT_AD_MATERIAL.renderQueue = 13000;
		StartCoroutine(Next_Ad());
		// Existing objects are found by name, and the prefabs are instantiated only when none is
		// found.
		GameObject flurry_object = GameObject.Find("Flurry(Clone)");
		if (!flurry_object) {
			flurry_object = (GameObject)Instantiate(FLURRY_PREFAB);
		}
		GameObject billing_object = GameObject.Find("IABAndroidManager");
		if (!billing_object) {
			billing_object = (GameObject)Instantiate(IAB_PREFAB);
		}
		// The billing object must carry an InAppPurchasing component, or m_in_app_billing stays
		// null.
		m_in_app_billing = (InAppPurchasing)billing_object.GetComponent(typeof(InAppPurchasing));
		m_flurry_object = flurry_object;
	}

	/// <summary>
	/// Cycles forever, wrapping after the last texture: with 4 textures, starting at index 2 the
	/// order is 3, 0, 1, 2.
	/// </summary>
	public virtual IEnumerator Next_Ad ()
	{
		for (;;) {
			yield return new WaitForSeconds(100);
			m_ad_url_index++;
			if (m_ad_url_index >= AD_TEXTURES.Length) {
				m_ad_url_index = 0;
			}
			MAT_AD_MATERIAL.mainTexture = AD_TEXTURES[m_ad_url_index];
			MAT_AD_MATERIAL.renderQueue = 13000;
		}
	}

	/// <summary>
	/// Widths up to 640 get a 320x50 banner; otherwise a 728x90 banner appears when either side is
	/// at least 800, so a wider screen with both sides under 800 gets none. Positions scale by
	/// density: width 480 at density 1.5 puts the phone banner at x = 240 - 240 = 0 and y = height
	/// - 75.
	/// </summary>
	public virtual void Start_Admob ()
	{
		float density = 0f;
		if (Screen.width <= 640 || Screen.width <= 640) {
			AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
			density = AdMobAndroid.getScreenDensity();
			AdMobAndroid.createBanner(AdMobAndroidAd.phone_320x50, Screen.width / 2 - 160 * density, Screen.height - 50 * density);
		}
		else {
			if (Screen.width >= 800 || Screen.height >= 800) {
				AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
				density = AdMobAndroid.getScreenDensity();
				AdMobAndroid.createBanner(AdMobAndroidAd.tablet_728x90, Screen.width / 2 - 364 * density, Screen.height - 90 * density);
			}
		}
	}

	public virtual void Open_Coin_Shop ()
	{
		Vector3 v = TRANS_MENUS.position;
		v.x = 10;
		TRANS_MENUS.position = v;
	}

	public virtual void Set_Position_To_Collections_Active ()
	{
		Vector3 v = TRANS_MENUS.position;
		v.x = -5;
		TRANS_MENUS.position = v;
	}

	/// <summary>
	/// Once a second, converts the minutes reported by State.time_script into whole coins at the
	/// current bonus rate and adds them without passing the limit. Example: 25 minutes at 10
	/// minutes per coin gives 2 coins, and a player at 9 with limit 10 receives 1.
	/// </summary>
	public virtual IEnumerator Offline_Multasking_Coin_Regeneration ()
	{
		for (;;) {
			yield return new WaitForSeconds(1f);
			float minutes_passed = State.time_script.Get_Minutes_Passed();
			int coins_gained = (int)(minutes_passed / State.bonus_offline_minutes_per_coin[State.coin_regen_bonus_index]);
			int regen_limit = State.Get_Coin_Regen_Limit();
			// Taken before adding, so the welcome screen can report that the player was already
			// full.
			bool already_at_regen_lmit = State.player_coins >= regen_limit;
			if (coins_gained > 0 && State.player_coins < regen_limit) {
				if (State.player_coins + coins_gained > regen_limit) {
					State.pan_player_script.StartCoroutine(State.pan_player_script.Add_Coin_To_Player(regen_limit - State.player_coins, true));
				}
				else {
					State.pan_player_script.StartCoroutine(State.pan_player_script.Add_Coin_To_Player(coins_gained, true));
				}
			}
			// The welcome screen appears whenever coins were earned, even if none could be added.
			if (coins_gained > 0) {
				State.welcome_screen_script.Show_Welcome_Screen(coins_gained, already_at_regen_lmit);
			}
		}
	}

	/// <summary>
	/// Keys are checked first, so a frame with a key release skips touch handling.
	/// </summary>
	public virtual void Update ()
	{
		if (Input.GetKeyUp(KeyCode.Escape)) {
			Android_Back_Button();
		}
		else {
			if (Input.GetKeyUp(KeyCode.Menu)) {
				Android_Menu_Button();
			}
			else {
				if (Input.GetKeyUp(KeyCode.Home)) {
					StartCoroutine(Android_Home_Button());
				}
				else {
					State.game_script.Game_Script_Tapping();
					if (InputTools.Get_Touch_Count() > 0) {
						Touch finger = new Touch();
						// In the editor a default Touch goes to InputTools instead of
						// Input.GetTouch(0).
						if (!State.testing_in_editor) {
							finger = Input.GetTouch(0);
						}
						if (InputTools.Phase_is_Began(finger)) {
							if (InputTools.Raycast_Hit_Something(finger)) {
								m_down_button = InputTools.hit_object;
								Button_Down(InputTools.hit_object);
							}
						}
						else {
							// A release over a different object cancels the original; a release
							// over nothing leaves it unchanged.
							if (InputTools.Phase_is_Ended(finger)) {
								if (InputTools.Raycast_Hit_Something(finger)) {
									if (InputTools.hit_object == m_down_button) {
										StartCoroutine(Button_Up(InputTools.hit_object));
									}
									else {
										Button_Cancel(m_down_button);
									}
								}
							}
							else {
								// Moved or stationary touches: sliding off cancels once and
								// sliding back re-presses once, guarded by
								// m_original_button_cancelled.
								if (InputTools.Raycast_Hit_Something(finger)) {
									if (InputTools.hit_object != m_down_button) {
										if (!m_original_button_cancelled) {
											Button_Cancel(m_down_button);
										}
									}
									else {
										if (m_original_button_cancelled) {
											Button_Down(InputTools.hit_object);
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Only the four coin purchase buttons show feedback, turning black while held, and only while
	/// purchases may be pressed.
	/// </summary>
	public virtual void Button_Down (GameObject touched_object)
	{
		m_original_button_cancelled = false;
		if (touched_object == OBJ_B_IAP_GET_50_COINS) {
			if (State.IAP_script.Can_Press_Purchase_Button()) {
				touched_object.renderer.material.color = Color.black;
			}
		}
		else {
			if (touched_object == OBJ_B_IAP_GET_300_COINS) {
				if (State.IAP_script.Can_Press_Purchase_Button()) {
					touched_object.renderer.material.color = Color.black;
				}
			}
			else {
				if (touched_object == OBJ_B_IAP_GET_750_COINS) {
					if (State.IAP_script.Can_Press_Purchase_Button()) {
						touched_object.renderer.material.color = Color.black;
					}
				}
				else {
					if (touched_object == OBJ_B_IAP_GET_2000_COINS) {
						if (State.IAP_script.Can_Press_Purchase_Button()) {
							touched_object.renderer.material.color = Color.black;
						}
					}
				}
			}
		}
	}

	public virtual void Android_Back_Button ()
	{
		State.collections_manager_script.enabled = false;
		// True whenever x lies outside -0.1 to 0.1: from any panel Back returns to 0, and from the
		// normal view it moves to 15.
		if (TRANS_MENUS.position.x < -0.1f || !(TRANS_MENUS.position.x <= 0.1f)) {
			Vector3 v = TRANS_MENUS.position;
			v.x = 0;
			TRANS_MENUS.position = v;
		}
		else {
			Vector3 v = TRANS_MENUS.position;
			v.x = 15;
			TRANS_MENUS.position = v;
		}
	}

	public virtual void Android_Menu_Button ()
	{
		State.collections_manager_script.enabled = false;
		Vector3 v = TRANS_MENUS.position;
		v.x = 20;
		TRANS_MENUS.position = v;
	}

	/// <summary>
	/// Ends the session and waits 0.1 scaled seconds before quitting.
	/// </summary>
	public virtual IEnumerator Android_Home_Button ()
	{
		FlurryAndroid.onEndSession();
		yield return new WaitForSeconds(0.1f);
		Application.Quit();
	}

	/// <summary>
	/// The colour is reset first, and nothing else happens while State.paused. Purchase buttons
	/// wait 0.1 s, then start the billing coroutine and the purchase only if billing is supported.
	/// </summary>
	public virtual IEnumerator Button_Up (GameObject touched_object)
	{
		Button_Cancel(touched_object);
		if (State.paused) {
			yield break;
		}
		if (touched_object == OBJ_B_PRIZES) {
			State.collections_manager_script.enabled = true;
			State.collections_manager_script.Set_Collectable_Counts_Display();
			Set_Position_To_Collections_Active();
		}
		else {
			if (touched_object == OBJ_B_BACK_TO_GAME) {
				State.collections_manager_script.enabled = false;
				Vector3 v = TRANS_MENUS.position;
				v.x = 0;
				TRANS_MENUS.position = v;
			}
			else {
				if (touched_object == OBJ_B_TAP_JOY) {
					State.tapjoy_script.StartCoroutine(State.tapjoy_script.isFeaturedAppAvailable());
				}
				else {
					if (touched_object == OBJ_B_IAP_OPEN_SHOP) {
						Open_Coin_Shop();
					}
					else {
						if (touched_object == OBJ_B_IAP_GET_50_COINS) {
							if (State.IAP_script.Can_Press_Purchase_Button()) {
								yield return new WaitForSeconds(0.1f);
								if (State.IAP_script.isBillingSupported()) {
									State.IAP_script.StartCoroutine(State.IAP_script.Communicating_Billing_System());
									IABAndroid.purchaseProduct(InAppPurchasing.GET_50_Coins);
								}
							}
						}
						else {
							if (touched_object == OBJ_B_IAP_GET_300_COINS) {
								if (State.IAP_script.Can_Press_Purchase_Button()) {
									yield return new WaitForSeconds(0.1f);
									if (State.IAP_script.isBillingSupported()) {
										State.IAP_script.StartCoroutine(State.IAP_script.Communicating_Billing_System());
										IABAndroid.purchaseProduct(InAppPurchasing.GET_300_Coins);
									}
								}
							}
							else {
								if (touched_object == OBJ_B_IAP_GET_750_COINS) {
									if (State.IAP_script.Can_Press_Purchase_Button()) {
										yield return new WaitForSeconds(0.1f);
										if (State.IAP_script.isBillingSupported()) {
											State.IAP_script.StartCoroutine(State.IAP_script.Communicating_Billing_System());
											IABAndroid.purchaseProduct(InAppPurchasing.GET_750_Coins);
										}
									}
								}
								else {
									if (touched_object == OBJ_B_IAP_GET_2000_COINS) {
										if (State.IAP_script.Can_Press_Purchase_Button()) {
											yield return new WaitForSeconds(0.1f);
											if (State.IAP_script.isBillingSupported()) {
												State.IAP_script.StartCoroutine(State.IAP_script.Communicating_Billing_System());
												IABAndroid.purchaseProduct(InAppPurchasing.GET_2000_Coins);
											}
										}
									}
									else {
										if (touched_object == OBJ_B_IAP_BACK) {
											Vector3 v = TRANS_MENUS.position;
											v.x = 0;
											TRANS_MENUS.position = v;
										}
										else {
											if (touched_object == OBJ_AD_SPACE) {
												// Opens the link for the ad on show at release time,
												// which may differ from the ad when the press began.
												Application.OpenURL(AD_URLS[m_ad_url_index]);
											}
											else {
												if (touched_object == OBJ_B_NO_DONT_EXIT) {
													Vector3 v = TRANS_MENUS.position;
													v.x = 0;
													TRANS_MENUS.position = v;
												}
												else {
													if (touched_object == OBJ_B_YES_EXIT) {
														// Same end-session, wait and quit sequence as
														// Android_Home_Button.
														FlurryAndroid.onEndSession();
														yield return new WaitForSeconds(0.1f);
														Application.Quit();
													}
													else {
														if (touched_object == OBJ_B_OPTIONS_BACK) {
															Vector3 v = TRANS_MENUS.position;
															v.x = 0;
															TRANS_MENUS.position = v;
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Marks the press cancelled for any object; a purchase button returns to white only while
	/// Can_Press_Purchase_Button is true.
	/// </summary>
	public virtual void Button_Cancel (GameObject touched_object)
	{
		m_original_button_cancelled = true;
		if (touched_object == OBJ_B_IAP_GET_50_COINS) {
			if (State.IAP_script.Can_Press_Purchase_Button()) {
				touched_object.renderer.material.color = Color.white;
			}
		}
		if (touched_object == OBJ_B_IAP_GET_300_COINS) {
			if (State.IAP_script.Can_Press_Purchase_Button()) {
				touched_object.renderer.material.color = Color.white;
			}
		}
		if (touched_object == OBJ_B_IAP_GET_750_COINS) {
			if (State.IAP_script.Can_Press_Purchase_Button()) {
				touched_object.renderer.material.color = Color.white;
			}
		}
		if (touched_object == OBJ_B_IAP_GET_2000_COINS) {
			if (State.IAP_script.Can_Press_Purchase_Button()) {
				touched_object.renderer.material.color = Color.white;
			}
		}
	}
}
