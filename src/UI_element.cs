/*
 * Runs the in-game HUD: each frame it keeps health, wanted level, arrest progress, money and loot
 * pop-ups in range and on screen, and its button handlers carry out shop purchases, pause, bank,
 * movement and fighting input. Most of its state lives in static fields, so other scripts such as
 * add_loot write ammo counts and raise enable_add_loot, and the next Update shows and consumes
 * that change. Money is stored only in PlayerPrefs under "pl_m"; Update reads it every frame and
 * eases a separate displayed value toward it. The player controller is looked up half a second
 * after Start, and handlers that use GTA_Controller_scr depend on that lookup having finished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_element : MonoBehaviour {	
	public TSTrafficSpawner TSTrafficSpawner_scr;
 	public Mission_Controller scr_Mission_Controller;
	
	/// <summary>
	/// Fill amounts for the wanted-level indicator, indexed by the integer wanted level 0 to 6; the
	/// clamp in Update keeps the index inside these seven entries.
	/// </summary>
	float[] cop_level_image_pos = new float[]{0, 0.165f, 0.335f, 0.504f, 0.67f, 0.83f, 1};
	/// <summary>
	/// Wanted level as a fraction; its integer part is the displayed star count, and its fractional
	/// part lets it decay smoothly.
	/// </summary>
	public static float cop_level;
	public static bool cop_active;
	public static int indicator_cop_level;
	
	public static bool status_player;
	/// <summary>
	/// Arrest progress from 0 to 1; reaching 0.99 opens the wasted panel.
	/// </summary>
	public static float arrest_level = 0;
	
	/// <summary>
	/// Crosshair size; other code may raise it above 35, and Update shrinks it back.
	/// </summary>
	[HideInInspector] public float size_aim;
	/// <summary>
	/// Ownership flag per weapon slot, read from the keys "buy_gun_0" to "buy_gun_7".
	/// </summary>
	[HideInInspector] public int[] buy_gun = new int[8];
	/// <summary>
	/// Weapon prices in shop order, matched by name in Update and button_buy.
	/// </summary>
	int[] price_weapon = new int[7]{500, 750, 1000, 1500, 2000, 2250, 3000};
	int[] price_ammo = new int[7]{24, 60, 24, 18, 90, 90, 50};
	
	int price_cactus_cola = 25;
	[HideInInspector] public int price_goods;
	/// <summary>
	/// Money balance as last read from or written to PlayerPrefs.
	/// </summary>
	[HideInInspector] public int pl_m;
	/// <summary>
	/// Health from the previous Bloods call, used to detect damage taken since then.
	/// </summary>
	[HideInInspector] public int HP_player_temp;
	/// <summary>
	/// Seconds until the next connectivity check that decides whether the free money button is
	/// shown.
	/// </summary>
	float timer_show_free_money;
	float dist_pl_cop;
	/// <summary>
	/// Countdown used while the wanted level sits at or below 1.05 before it is cleared.
	/// </summary>
	float timer_cop_level;
	float timer_show_loot_info;
	/// <summary>
	/// Money value shown on screen, eased toward pl_m so changes count up or down.
	/// </summary>
	float temp_pl_m;
	float timer_jump;
	
	
	/// <summary>
	/// Raised by loot pickups and purchases; the next Update shows the loot message, then clears
	/// it.
	/// </summary>
	public static bool enable_add_loot;
	/// <summary>
	/// Each ammunition field holds the amount just gained for one weapon type, not a running total;
	/// Update names the non-zero one in the loot message.
	/// </summary>
	public static int HP_player;
	public static int ammunition_HANDGUN;
	public static int ammunition_SUBMACHINEGUN;
	public static int ammunition_SHOTGUN;
	public static int ammunition_DAO_12;
	public static int ammunition_RIFLE;
	public static int ammunition_M16;
	public static int ammunition_HEAVY;
	
	GTA_Controller GTA_Controller_scr;
	Fighting scr_Fighting;

	public GameObject[] image_icon_weapon;
	public GameObject _GameManager;
	bool intrnetAn;
	public GameObject Paused_panel;
	public GameObject Wasted_Panel;
    public GameObject Gameplay_Panel;
    public GameObject Bank_Panel;
	bool paused;
    bool isBank;

	public AudioClip[] clip_hit;
	public AudioClip clip_Money_pick;
	public AudioClip clip_Ammo_pick;
	public AudioClip clip_Buy;
	public AudioSource Source_sound;
	
	/// <summary>
	/// Police car currently near the player, set by other scripts; it drives arrest progress and is
	/// cleared once it is farther than 25 units away.
	/// </summary>
	public static Transform police_obj;
	Transform player;
	
	public RectTransform aim_cursor;
	public RectTransform locks;
	public Image image_Arrest;
	public Image image_indicator_cop;
	public Image pointer_auto_focus;
	public Image button_control_player;
	public Image image_aim;
	public Image image_blood;
	public Image image_Warp;
	public Image image_noise_line;
	public Image image_Mission_HP_Line;
	public Text text_HP_Player;
	public Text text_price;
	public Text text_buy_info;
	public Text text_loot_info;
	public Text text_money;
	public Text text_ammunition;
	public Text text_resume;
	public Text text_menu;
	public Text text_message;
	public Text text_briefing;
    public Button button_free_money;
	public Button button_select_weapon;
	public Button button_USE;
	public Button button_BUY;
	public Button button_jump;
	public Button button_aim;
	public Button button_fire;
	public Button button_kick;
	public Button button_PickUpDown;
	Vector2 size_image_aim;
	public Color color_active;
	public Color color_defoult;
	Vector2 Acc;
	public Radar radar;
	
	Animator anim_HP;
	[HideInInspector] public Animator anim_image_warp;
	public Sprite Sprite_Up;
	public Sprite Sprite_Down;
	public GameObject temp_room;
	public Characteristic show_characteristic;

	/// <summary>
	/// Object that Button_unlock acts on; it is null when nothing can be unlocked.
	/// </summary>
	[HideInInspector] public Mission_Hacking lock_object;
	
	void Start () {
		Wasted_Panel.SetActive(false);
		// Resets time scale, because pausing or opening the bank in an earlier session of this
		// scene could have left it at 0.
		Time.timeScale = 1;
        Camera.main.GetComponent<GrayscaleEffect>().enabled = false;
		// The player object is looked up after a delay, so GTA_Controller_scr and player stay null
		// for the first half second.
		StartCoroutine(find_scr());
		//ads
		AdmobAd.Instance().ShowBannerAd();
		AdmobAd.Instance().ShowInterstitialAd();
		//вытягиваем информацию
		TSTrafficSpawner_scr.amount = PlayerPrefs.GetInt("slider_traffic_density_value");
		// The shown money starts equal to the stored balance, so no count-up animation plays on
		// load.
		pl_m = PlayerPrefs.GetInt("pl_m");
		temp_pl_m = pl_m;
		//начальные параметры
		_GameManager = GameObject.Find("_GameManager");
		
		size_aim = 35;
		timer_jump = 1;
		
		
		HP_player = 100;
		
		ammunition_HANDGUN = 0;
		ammunition_SUBMACHINEGUN = 0;
		ammunition_SHOTGUN = 0;
		ammunition_DAO_12 = 0;
		ammunition_RIFLE = 0;
		ammunition_M16 = 0;
		ammunition_HEAVY = 0;
		
		cop_level = 0;
		arrest_level = 0;
		timer_cop_level = 30;
		
		enable_add_loot = false;
		
		paused = false;
		//покупки
		PlayerPrefs.SetInt("buy_gun_0", 1);
		for (int i = 0; i < buy_gun.Length; i++) {
			buy_gun[i] = PlayerPrefs.GetInt("buy_gun_" + i);
		}
		
		//находим аниматоры
		anim_HP = text_HP_Player.GetComponent<Animator>();
		anim_image_warp = image_Warp.GetComponent<Animator>();
		
		// Shows the blood overlay at zero alpha so later fades start from invisible.
		Bloods_Deactive();
		
		// Hidden until the connectivity check below succeeds.
		button_free_money.gameObject.SetActive(false);
		StartCoroutine(wwwGETUrl());
		text_resume.text = Localization.game_continue; 
		text_menu.text = Localization.game_quit;
	}
	
	/// <summary>
	/// Waits 0.5 seconds, then caches the controller and transform of the object named
	/// "Local_Player".
	/// </summary>
	IEnumerator find_scr () {
		yield return new WaitForSeconds (0.5f);
		GTA_Controller_scr = GameObject.Find("Local_Player").GetComponent<GTA_Controller>();
		player = GameObject.Find("Local_Player").transform;
	}
	
	/// <summary>
	/// Requests a fixed web address and shows the free money button only if the request finishes
	/// without an error; intrnetAn records the result.
	/// </summary>
	IEnumerator wwwGETUrl () {
        string url = "http://www.google.com";
		WWW www = new WWW (url);
		yield return www;
		// Any error text, such as no connection, counts as offline.
		if (!string.IsNullOrEmpty(www.error)){
            button_free_money.gameObject.SetActive(false);
            intrnetAn = false;
		}else{	
			intrnetAn = true;
			button_free_money.gameObject.SetActive(true);
		}
		www.Dispose();
	}
	
	/// <summary>
	/// Per-frame order: connectivity timer, value clamps, wanted-level decay, arrest progress,
	/// crosshair, loot or money display, shop price, indicators, damage effects, then audio mute.
	/// </summary>
	void Update () {
		//говорим то что нет интернета(для появления кнопки free money)
		if(timer_show_free_money > 0){
			// Recheck every 60 seconds, or 180 seconds after free_money was used.
			timer_show_free_money -= Time.deltaTime;
		}else{
				//проверка на наличие интернета
				StartCoroutine(wwwGETUrl());
			timer_show_free_money = 60;
		}
		//ограничения
		HP_player = Mathf.Clamp(HP_player, 0, 100);
		// The upper bound 6.9 keeps the integer level at most 6, a valid index into
		// cop_level_image_pos.
		cop_level = Mathf.Clamp(cop_level, 0, 6.9f);
		indicator_cop_level = (int)cop_level;
		// Wanted level decays only while police are not actively chasing.
		if (!cop_active && cop_level > 0) {
			//Если полиция не активна то отключаем полицейского 
			if (cop_level <= 1.05f) {
				// At level 1 or below, a 30 second countdown runs: cops show on the radar for the
				// first 15 seconds, radar search mode runs for the last 15, and then the level
				// drops to 0.
				if (timer_cop_level > 0) {
					timer_cop_level -= Time.deltaTime;
					
					if (timer_cop_level > 15) {
					//Показываем на радаре полицейских
					radar.Cops = true;
				} else {
					//Скрываем параметры
					radar.Cops = false;
					radar.CopsSearch = true;
				}
				} else {
					// Countdown finished: wanted level and both radar modes are cleared.
					cop_level = 0;
					radar.Cops = false;
					radar.CopsSearch = false;
				}
			} else {
				// Re-arms the low-level countdown so it starts full once the level falls to 1.05.
				timer_cop_level = 30;
				// Higher levels decay more slowly: at level 3 one unit takes 100 + 3 × 5 = 115
				// seconds.
				cop_level -= Time.deltaTime / (100 + indicator_cop_level * 5);
				radar.Cops = true;
			}
		}
		//арест
		arrest_level = Mathf.Clamp(arrest_level, 0, 1);
		// The arrest bar shows only while some arrest progress exists.
		image_Arrest.gameObject.SetActive(arrest_level > 0 ? true : false);
		image_Arrest.fillAmount = arrest_level;
		if (arrest_level < 0.99f) {
			if (police_obj != null && status_player) {
				// Uses player, which find_scr fills in after its half-second delay.
				dist_pl_cop = Vector3.Distance(player.position, police_obj.position);
				// An arrest builds only when the police car is within 10 units and moving slower
				// than 50.
				if (dist_pl_cop < 10 && police_obj.GetComponent<CarControl>().Speed < 50) {
					// Closer cops arrest faster: at distance 5 the rate is 1 / (15 + 10) per
					// second, so an empty bar fills in 25 seconds.
					arrest_level = Mathf.MoveTowards(arrest_level, 1, Time.deltaTime / (15 + dist_pl_cop * 2));
				} else {
					// Away from a slow, close police car, the bar drains at one tenth per second,
					// so a full bar empties in 10 seconds.
					arrest_level = Mathf.MoveTowards(arrest_level, 0, Time.deltaTime / 10);
					// Beyond 25 units the police car is dropped, and arrest progress stops until
					// another script sets one again.
					if (dist_pl_cop > 25) {
						police_obj = null;
					}
				}
			} else {
				arrest_level = Mathf.MoveTowards(arrest_level, 0, Time.deltaTime / 10);
			}
		} else {
			//окно wasted
			Wasted_Panel.gameObject.SetActive(true);
		}
		//Делаем доброс прицела
		if (size_aim > 35) {
			// Shrinks the crosshair back toward 35 at 30 units per second.
			size_aim = Mathf.MoveTowards(size_aim, 35, Time.deltaTime * 30);
			size_image_aim = new Vector2(size_aim, size_aim);
			image_aim.rectTransform.sizeDelta = size_image_aim;
		}
		if (GTA_Controller_scr != null) {
			button_aim.image.color = GTA_Controller_scr.IS_AIMING ? color_active : color_defoult;
		}
		//таймер на переходы
		if (timer_jump > 0) {
			timer_jump -= Time.deltaTime;
		}
		//если получаем предмет вкл.
		if (enable_add_loot) {
			// The loot message takes one of two branches: if the stored money differs from the
			// shown money, it reports that difference; otherwise it reports ammunition.
			pl_m = PlayerPrefs.GetInt("pl_m");
			if (pl_m != temp_pl_m) {
				text_loot_info.gameObject.SetActive(true);
				// The difference can be negative: after a 500 purchase from a shown 1000, this
				// reads "Money -500$".
				text_loot_info.text = "Money " + (pl_m - (int)temp_pl_m) + "$";
				text_loot_info.CrossFadeAlpha(0, 2.5f, false);
				timer_show_loot_info = 3;
				Source_sound.clip = clip_Money_pick;
				Source_sound.Play();
			} else {
				text_loot_info.gameObject.SetActive(true);
				// Checks run in order and each match overwrites the text, so if several counts are
				// non-zero, the last one named here is shown.
				if(ammunition_HANDGUN > 0){
					text_loot_info.text = "+" + ammunition_HANDGUN + " Glock 18 ammo";
				}
				if(ammunition_SUBMACHINEGUN > 0){
				text_loot_info.text = "+" + ammunition_SUBMACHINEGUN + " Uzi ammo";
				}
				if(ammunition_SHOTGUN > 0){
					text_loot_info.text = "+" + ammunition_SHOTGUN + " Pump SG ammo";
				}
				if(ammunition_DAO_12 > 0){
					text_loot_info.text = "+" + ammunition_DAO_12 + " Dao 12 ammo";
				}
				if(ammunition_RIFLE > 0){
					text_loot_info.text = "+" + ammunition_RIFLE + " AK-47 ammo";
				}
				if(ammunition_M16 > 0){
					text_loot_info.text = "+" + ammunition_M16 + " M4 ammo";
				}
				if(ammunition_HEAVY > 0){
					text_loot_info.text = "+" + ammunition_HEAVY + " RPG ammo";
				}
				
				// The message fades out over 2.5 seconds while the 3 second timer keeps it active.
				text_loot_info.CrossFadeAlpha(0, 2.5f, false);
				timer_show_loot_info = 3;
                GTA_Controller_scr.update_ammo = true;
				Source_sound.clip = clip_Ammo_pick;	
				Source_sound.Play();
			}
			// One-shot flag, cleared so the message and sound trigger once per pickup.
			enable_add_loot = false;
		} else {
			//если монет изменилось
			pl_m = PlayerPrefs.GetInt("pl_m");
			if (temp_pl_m != pl_m) {
				// The easing step uses real time when the game is paused, because deltaTime-based
				// steps do not advance at a time scale near 0.
				if(Time.timeScale < 0.1f){
					temp_pl_m = Mathf.Lerp(temp_pl_m, pl_m, Time.realtimeSinceStartup * 2);
				}else{
					temp_pl_m = Mathf.Lerp(temp_pl_m, pl_m, Time.deltaTime * 2);
				}
				// Once the remaining gap is below 5, the shown value snaps to the balance. A gap
				// that is a drop, which is negative, snaps at once.
				if (pl_m - temp_pl_m < 5) {
					temp_pl_m = pl_m;
				}
			}
			// Decrements the loot timer and hides the message once it goes below zero.
			text_loot_info.gameObject.SetActive((timer_show_loot_info -= Time.deltaTime) >= 0 ? true : false);
		}
		
		text_money.text = (int)temp_pl_m + " $";
		//цена предметов
		if (text_buy_info.text == "Glock 18") {
			price_goods = price_weapon[0];
		}
		if (text_buy_info.text == "Uzi") {
			price_goods = price_weapon[1];
		}
		if (text_buy_info.text == "Pump SG") {
			price_goods = price_weapon[2];
		}
		if (text_buy_info.text == "DAO 12") {
			price_goods = price_weapon[3];
		}
		if (text_buy_info.text == "AK-47") {
			price_goods = price_weapon[4];
		}
		if (text_buy_info.text == "M4") {
			price_goods = price_weapon[5];
		}
		if (text_buy_info.text == "RPG") {
			price_goods = price_weapon[6];
		}
		if (text_buy_info.text == "Ammo Glock 18") {
			price_goods = price_ammo[0];
		}
		if (text_buy_info.text == "Ammo Uzi") {
			price_goods = price_ammo[1];
		}
		if (text_buy_info.text == "Ammo Pump SG") {
			price_goods = price_ammo[2];
		}
		if (text_buy_info.text == "Ammo DAO 12") {
			price_goods = price_ammo[3];
		}
		if (text_buy_info.text == "Ammo AK-47") {
			price_goods = price_ammo[4];
		}
		if (text_buy_info.text == "Ammo M4") {
			price_goods = price_ammo[5];
		}
		if (text_buy_info.text == "Ammo RPG") {
			price_goods = price_ammo[6];
		}
		if (text_buy_info.text == "Cactus Cola") {
			price_goods = price_cactus_cola;
		}
		
	    // This price is the one button_buy checks against the balance.
	    text_price.text = price_goods + " $";
		
		//показываем уровень копов
		image_indicator_cop.fillAmount = cop_level_image_pos[indicator_cop_level];
		//Здоровье игрока
		text_HP_Player.text = HP_player + " HP";
		
		// Must run after the HP clamp so that damage is compared against the clamped value.
		Bloods();

		// A stored "Sound" value of 1 pauses all game audio.
		if (PlayerPrefs.GetInt("Sound") == 1) {
			AudioListener.pause = true;
		} else {
			AudioListener.pause = false;
		}
	}
	
	/// <summary>
	/// Buys the item named in text_buy_info for price_goods, which the last Update set; nothing
	/// happens if the balance is too low.
	/// </summary>
	public void button_buy () {
		if (pl_m >= price_goods) {
			pl_m -= price_goods;
			// Writes the new balance immediately so Update's money display and later reads see it.
			PlayerPrefs.SetInt("pl_m", pl_m);
			//частное оружие
			if (text_buy_info.text == "Glock 18") {
				// Shop names map to weapon slots 1 to 7; slot 0 is the weapon owned from the
				// start.
				PlayerPrefs.SetInt("buy_gun_1", 1);
			}
			if (text_buy_info.text == "Uzi") {
				PlayerPrefs.SetInt("buy_gun_2", 1);
			}
			if (text_buy_info.text == "Pump SG") {
				PlayerPrefs.SetInt("buy_gun_3", 1);
			}
			if (text_buy_info.text == "DAO 12") {
				PlayerPrefs.SetInt("buy_gun_4", 1);
			}
			if (text_buy_info.text == "AK-47") {
				PlayerPrefs.SetInt("buy_gun_5", 1);
			}
			if (text_buy_info.text == "M4") {
				PlayerPrefs.SetInt("buy_gun_6", 1);
			}
			if (text_buy_info.text == "RPG") {
				PlayerPrefs.SetInt("buy_gun_7", 1);
			}
			//патроны
			if (text_buy_info.text == "Ammo Glock 18") {
				// Ammo purchases set fixed per-type amounts that the loot message then reports.
				ammunition_HANDGUN = 12;
			}
			if (text_buy_info.text == "Ammo Uzi") {
				ammunition_SUBMACHINEGUN = 30;
			}
			if (text_buy_info.text == "Ammo Pump SG") {
				ammunition_SHOTGUN = 8;
			}
			if (text_buy_info.text == "Ammo DAO 12") {
				ammunition_DAO_12 = 6;
			}
			if (text_buy_info.text == "Ammo AK-47") {
				ammunition_RIFLE = 30;
			}
			if (text_buy_info.text == "Ammo M4") {
				ammunition_M16 = 30;
			}
			if (text_buy_info.text == "Ammo RPG") {
				ammunition_HEAVY = 1;
			}
			//восстановление хп
			if (text_buy_info.text == "Cactus Cola") {
				// Health can exceed 100 here; Update clamps it back to 100.
				HP_player += 25;
			} else {
				Source_sound.clip = clip_Buy;
				Source_sound.Play();
				// Triggers Update's loot message and asks the controller to refresh ammo, then
				// reloads ownership flags so new weapons count at once.
				enable_add_loot = true;
                GTA_Controller_scr.update_ammo = true;
				for (int i = 0; i < buy_gun.Length; i++) {
					buy_gun[i] = PlayerPrefs.GetInt("buy_gun_" + i);
				}
			}
		}
	}
	
	/// <summary>
	/// Cycles to the next weapon; this needs the controller that find_scr found.
	/// </summary>
	public void select_weapon () {
		GTA_Controller_scr.Update_WeaponSelection_next();
	}
	
	/// <summary>
	/// Button ids: 0 toggles aiming, 1 jumps, 2 toggles run or walk, 3 crouches.
	/// </summary>
	public void button_control (int id_button) {
		//если нажали на кнопку
		if (id_button == 0) {
			if (!GTA_Controller_scr.IS_AIMING) {
				GTA_Controller_scr.IS_AIMING = true;
			} else {
				GTA_Controller_scr.IS_AIMING = false;
			}
		}
		// Jumps are limited to one per second by timer_jump, which Update counts down.
		if (id_button == 1 && timer_jump <= 0) {
			GTA_Controller_scr.JUMP = true;
			timer_jump = 1;
		}
		if (id_button == 2) {
			if (!GTA_Controller_scr.RUN_WALK) {
				GTA_Controller_scr.RUN_WALK = true;
			} else {
				GTA_Controller_scr.RUN_WALK = false;
			}
		}
		if (id_button == 3) {
			GTA_Controller_scr.Crouching();
		}
	}
	
	/// <summary>
	/// Button ids: 0 toggles pause, 1 quits to the menu, 2 toggles the bank panel.
	/// </summary>
	public void Paused_button (int id_button) {
		//пауза
		if (id_button == 0) {
			if (!paused) {
				paused = true;
                // A time scale of 0 freezes gameplay and deltaTime, which is why Update's money
                // easing falls back to real time.
                Time.timeScale = 0;
				Paused_panel.SetActive(true);
				AdmobAd.Instance().LoadInterstitialAd(false);
			} else {
				paused = false;
                Time.timeScale = 1;
				Paused_panel.SetActive(false);
			}
		}
		if (id_button == 1) {
			// Destroys the game manager object before loading the menu scene, and resets the time
			// scale because it carries across scene loads.
			Destroy(_GameManager);
			Application.LoadLevel("menu");
			Time.timeScale = 1;
		}
        // Opening the bank freezes time and hides the radar and banner ad; closing it restores all
        // three.
        if (id_button == 2) {
            AdmobAd.Instance().HideBannerAd();
            if (!isBank)
            {
                radar.gameObject.SetActive(false);
                isBank = true;
                Time.timeScale = 0;
                Bank_Panel.SetActive(true);
            }
            else
            {
                AdmobAd.Instance().ShowBannerAd();
                radar.gameObject.SetActive(true);
                isBank = false;
                Time.timeScale = 1;
                Bank_Panel.SetActive(false);
            }
        }
	}
	
	/// <summary>
	/// Re-reads the stored balance before adding 150, so changes made elsewhere are not lost.
	/// </summary>
	public void free_money () {
        AdmobAd.Instance().LoadInterstitialAd(false);
        pl_m = PlayerPrefs.GetInt("pl_m");
        button_free_money.gameObject.SetActive(false);
        pl_m += 150;
        PlayerPrefs.SetInt("pl_m", pl_m);
        // Hides the button and sets the timer to 180, so Update waits three minutes before the
        // next connectivity check can show it again.
        timer_show_free_money = 180;
    }
	
	/// <summary>
	/// Plays the damage effect when health fell since the previous call, and opens the wasted panel
	/// once health reaches 0.
	/// </summary>
	void Bloods () {
		//если игрока ударили - показываем кровь
		if (HP_player_temp > HP_player) {
			// Starting blood alpha is (1 − HP/100) × 2; at 75 HP that is 0.5, and at 40 HP it is
			// 1.2. The overlay then fades to 0 over one second.
			image_blood.CrossFadeAlpha((1 - Mathf.InverseLerp(0, 100, HP_player)) * 2, 0, false);
			image_blood.CrossFadeAlpha(0, 1, false);
			Source_sound.clip = clip_hit[Random.Range(0, clip_hit.Length)];
			Source_sound.Play();
			anim_HP.Play("UI_HP_Lost");
		}
		//die
		if (HP_player <= 0 && !Wasted_Panel.activeSelf) {
			// The wasted panel check makes this run once; it also clears the blood overlay and
			// sets enabled to false on GTA_Controller_scr.a.
			Bloods_Deactive();
			Wasted_Panel.SetActive(true);
			GTA_Controller_scr.a.enabled = false;
		}
		// Stores this frame's health for the next comparison.
		HP_player_temp = HP_player;
	}
	
	public void Bloods_Deactive () {
		// Activates the overlay if needed so that the alpha reset and later fades apply.
		if (!image_blood.gameObject.activeSelf) {
			image_blood.gameObject.SetActive(true);
		}
		image_blood.CrossFadeAlpha(0, 0, false);
	}
	//Удар руками/ногами
	public void Button_kick () {
		// Caches the Fighting component from GTA_Controller_scr.a's object the first time a kick
		// is pressed.
		if (!scr_Fighting) {
			scr_Fighting = GTA_Controller_scr.a.gameObject.GetComponent<Fighting>();
		}
		scr_Fighting.Rec_button();
	}
	//Взлом
	public void Button_unlock(){
		// Does nothing unless some other script has assigned an object to unlock.
		if(lock_object != null){
			lock_object.Unlock ();
		}
	}
	
    /// <summary>
    /// Overwrites the stored money balance with 10000.
    /// </summary>
    public void ResetPP()
    {
       PlayerPrefs.SetInt("pl_m", 10000);
    }
}
