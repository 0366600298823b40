/*
 * Runs the game's missions: it keeps story progress in PlayerPrefs under "Miss_State", starts
 * mission scripts by number, shows briefing and message texts, and hides or shows radar markers
 * while a mission runs. Entry zones call Enter_Point, and the USE button calls
 * EnterCar_To_Mission. Both set number_of_Mission and start the StartMission coroutine. That
 * coroutine fills the message and briefing arrays, dispatches through ChangeMission and hides the
 * radar icons. Mission scripts report back through EndMission, add_Message, SaveMissionState,
 * SaveLoadMoney and the panel display methods. Start must run first, and the player references
 * arrive 0.02 s later from StartGet.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class Mission_Controller : MonoBehaviour {

	#region Script_Components

	[HideInInspector]public Mission_Training scr_Mission_Training;
	[HideInInspector]public Mission_Pizza_infin scr_Mission_Pizza_infin;
	[HideInInspector] public Mission_Medic_infin scr_Mission_Medic_infin;
	[HideInInspector]public Mission_Taxi_infin scr_Mission_Taxi_infin;
	[HideInInspector]public Missions_TorveVel scr_Missions_TorveVel;

	[HideInInspector] public IK_Manager scr_IK_Manager;
	[HideInInspector] public UI_element scr_UI_element;
	[HideInInspector] public GTA_Controller scr_GTA_Controller;
	[HideInInspector] public Mission_AddTimer Crazy_Joe_Mission;
	[HideInInspector] public select_control scr_select_control;
	/// <summary>
	/// Start does not fetch this field, so it must be assigned in the inspector;
	/// Button_Briefing_Stop calls it when no briefing is showing.
	/// </summary>
	public Mission_manager scr_Mission_manager;
	[HideInInspector] public Button Button_Fire;
	[HideInInspector] public Button Button_Next_Gun;

	public GameObject UI_info_infinity_missions;
	public GameObject UI_info_Taxi_missions;

	#endregion Script_Components
	[Header("RadarTargets_For_Disable")]
	public RadarTarget Warp_WeaponShop_RT;
	public RadarTarget Warp_Home_RT;
	public RadarTarget Car_Taxi_RT;
	public RadarTarget Car_Medic_RT;
	public RadarTarget Car_Pizza_RT;
	public RadarTarget Crazy_Joe_Mission_RT;
	public RadarTarget Mike_Missions;
	/// <summary>
	/// Extra radar markers that Radar_Icon switches together with the named ones; an empty array is
	/// fine because the loop simply does nothing.
	/// </summary>
	public RadarTarget[] radar_targets;



	#region Texts

	[Space(15f)]
	public bool isBriefing;
	/// <summary>
	/// Only Radar_Icon writes this flag, always as the inverse of its argument, so it is true
	/// exactly while the radar icons are hidden; Enter_Point and EnterCar_To_Mission check it
	/// before starting a new mission.
	/// </summary>
	public bool isAnyMission;
	public Text Text_Message;
	public Text Text_Infin_addTime;
	public Text Text_Infin_addMoney;
	public Text Text_Briefing;
	public Text Text_Timer;
	public Text Text_lvl_mission;
	public Text Text_Free_Place;
	public Text Text_Taxi_Fares;
	public Text Text_Taxi_Time;
	public Text Text_Taxi_Money;

	#endregion Texts

	#region Private_Variables

	#region Ints

	/// <summary>
	/// Selects the case in ChangeMission, ChangeMessage and ChangeBriefing; -3, -2 and -1 go to the
	/// taxi, medic and pizza scripts, and 0 to 8 go to the training and TorveVel scripts. Other
	/// values match no case, so the text arrays keep their previous contents.
	/// </summary>
	public int number_of_Mission;
	/// <summary>
	/// Mirrors the stored "Miss_State"; it starts at 1 and rises by one per SaveMissionState call,
	/// and the zone and car gates compare it with the mission number.
	/// </summary>
	public int mission_State;

	/// <summary>
	/// Count of briefing lines still to show, reset by ChangeBriefing and counted down by
	/// Briefing_SwitchText.
	/// </summary>
	int briefing_Length;
	#endregion Ints

	#region Strings
	[HideInInspector]public string text_DeactiveWeapon;
	[HideInInspector]public string text_MissionComplete;
	[HideInInspector]public string text_MissionBank_buy;
	[HideInInspector]public string text_DownCops;
	[HideInInspector]public string text_PizzaEmpty;
	[HideInInspector]public string text_MissionEmpty;
	/// <summary>
	/// Filled per mission by ChangeBriefing; Briefing_SwitchText walks it from first to last.
	/// </summary>
	string[] text_Briefing;
	/// <summary>
	/// Filled per mission by ChangeMessage; add_Message states 0 and 1 index into it with
	/// number_Message.
	/// </summary>
	string[] text_Message;
	#endregion Strings

	#region AudioSources
	[HideInInspector]public AudioSource ASource_Mission;
	#endregion AudioSources

	#region AudioClips
	public AudioClip AClip_Mission;
	public AudioClip AClip_Miss_Complete;
	#endregion AudioClips

	#region Images
	public Image Taxi_Time_Line;
	#endregion

	#region Animators

	public Animator Anim_Taxi_Time;
	[HideInInspector]public Animator Anim_Warp; 
	#endregion Animator

	#region Floats
	/// <summary>
	/// Highest fare level already written to Text_Taxi_Fares, so Taxi_Time_Animator only rewrites
	/// the text when the level rises.
	/// </summary>
	[HideInInspector]public int old_Fares;
	#endregion Floats

	#region GameObjects

	GameObject Player;
	GameObject Button_controls_player;
	GameObject Button_controls_vehicle;

	/// <summary>
	/// Receives the "Take_message" SendMessage calls when a free object is picked up, placed or
	/// dropped, and becomes the parent of dropped objects.
	/// </summary>
	public GameObject mission_pick_up_taker;
	/// <summary>
	/// The object the player carries outside the pizza and TorveVel missions; null means the hands
	/// are empty, and Button_Pick_UP_Down uses that to choose between picking up and putting down.
	/// </summary>
	public GameObject temp_pick_obj;
	#endregion GameObjects

	#endregion Private_Variables

	// Use this for initialization
	void Start () {
		// GetInt returns 0 for a missing key, so a first run stores 1 as the starting progress.
		if(PlayerPrefs.GetInt("Miss_State")==0)
		    PlayerPrefs.SetInt("Miss_State", 1);
		mission_State = PlayerPrefs.GetInt("Miss_State");
		// The Mission_AddTimer component sits on the same object as its radar target, and it is
		// given the current progress here and again on each SaveMissionState call.
		Crazy_Joe_Mission = Crazy_Joe_Mission_RT.gameObject.GetComponent<Mission_AddTimer>();
		Crazy_Joe_Mission.Mission = mission_State;
		scr_UI_element = Camera.main.GetComponent<UI_element>();
		Anim_Warp = scr_UI_element.image_Warp.GetComponent<Animator>();

		// The warp locator image starts in its disabled state until StartMission or EndMission
		// plays "Locate".
		Anim_Warp.Play("Locate_Disable");

		Button_Next_Gun = scr_UI_element.button_select_weapon;
		Button_Fire =scr_UI_element.button_fire;
		scr_Mission_Training = GetComponent<Mission_Training>();
		scr_Mission_Pizza_infin = GetComponent<Mission_Pizza_infin>();
		scr_Mission_Medic_infin = GetComponent<Mission_Medic_infin>();
		scr_Mission_Taxi_infin = GetComponent<Mission_Taxi_infin>();
		scr_Missions_TorveVel = GetComponent<Missions_TorveVel>();

		// Message and briefing texts stay hidden until add_Message or Briefing_SwitchText turns
		// them on.
		if (Text_Message.gameObject.activeSelf)
			Text_Message.gameObject.SetActive(false);

		if (Text_Briefing.gameObject.activeSelf)
			Text_Briefing.gameObject.SetActive(false);

		// Must run before any add_Message call with states 3 to 8, and before ChangeMessage,
		// because both read the cached condition texts.
		ChangeString ();

		// Player references are filled 0.02 s later, so the mission scripts' Player fields and
		// scr_IK_Manager are unset during the first frames.
		StartCoroutine("StartGet",0.02f);
		Add_Use_button ();

		// A child of the main camera carries the mission audio source, so message sounds play at
		// the camera; with playOnAwake off, sound plays only through add_Message.
		GameObject Mission_audio = new GameObject("Mission_audio");
		Mission_audio.transform.SetParent(Camera.main.transform);
		Mission_audio.transform.position = Camera.main.transform.position;
		Mission_audio.AddComponent<AudioSource> ();

		ASource_Mission = Mission_audio.GetComponent<AudioSource> ();
		ASource_Mission.playOnAwake = false;
		ASource_Mission.clip = AClip_Mission;
	}
	
	// Update is called once per frame
	void Update () {

		// The E key does the same as the on-screen pick button.
		if (Input.GetKeyDown (KeyCode.E))
			Button_Pick_UP_Down ();
	}

		/// <summary>
		/// Looks up the object tagged "Player" and the IK_Manager on its "Animation" child, then
		/// hands the player to every mission script; the taxi script gets the Transform, and
		/// TorveVel also gets the IK manager.
		/// </summary>
		IEnumerator StartGet(float timer) {
			yield return new WaitForSeconds(timer);

		Player = GameObject.FindGameObjectWithTag ("Player");
		scr_IK_Manager = Player.transform.Find("Animation").GetComponent<IK_Manager>();
		scr_GTA_Controller = Player.GetComponent<GTA_Controller> ();
		scr_select_control = Camera.main.GetComponent<select_control> ();
		scr_Mission_Taxi_infin.Player = Player.transform;
		scr_Mission_Medic_infin.Player = Player;
		scr_Mission_Pizza_infin.Player = Player;
		scr_Mission_Training.Player = Player;
		scr_Missions_TorveVel.Player = Player;
		scr_Missions_TorveVel.scr_IK_Manager = scr_IK_Manager;
		}

	/// <summary>
	/// An id of 0 switches the locator off at once, and an id of 1 plays "Locate" and waits 0.3 s
	/// first; any other id skips both. The texts are rebuilt before ChangeMission so the new
	/// mission's strings are in place when its script starts, and the briefing then begins with no
	/// delay.
	/// </summary>
	public IEnumerator StartMission(int id)
	{
		if(id==0)Anim_Warp.Play("Locate_Disable");
		if(id==1)
		{
		Anim_Warp.Play("Locate");
		yield return new WaitForSeconds(0.3f);
		}

		ASource_Mission.clip = AClip_Mission;
		ChangeMessage ();
		ChangeBriefing ();

		isBriefing = true;
		ChangeMission ();
		StartCoroutine("Briefing_SwitchText",0);
		}

	/// <summary>
	/// On success the completion text and clip play; on failure the Wasted panel is told it is a
	/// mission failure and is given this controller. Both paths restore the radar icons, which also
	/// clears isAnyMission.
	/// </summary>
	public void EndMission(bool isFail)
	{
		if (!isFail) {
			Anim_Warp.Play("Locate");
			add_Message(3,0,0);
		} else {
			scr_UI_element.Wasted_Panel.gameObject.GetComponent<Wasted> ().isMissionFail = true;
			scr_UI_element.Wasted_Panel.gameObject.GetComponent<Wasted> ().scr_Mission_Controller = this;
			scr_UI_element.Wasted_Panel.SetActive (true);
		}
		Radar_Icon(true);
	}

	/// <summary>
	/// Cases 0 to 8 first hide the player control button; cases 4 to 8 pass the number on to
	/// TorveVel. Radar_Icon(false) runs after the switch even when no case matched, so isAnyMission
	/// becomes true for any number.
	/// </summary>
	void ChangeMission()
	{
		switch(number_of_Mission)
		{
		case -3:scr_Mission_Taxi_infin.Start_Mission();
			break;
		case -2:scr_Mission_Medic_infin.Start_Mission();
			break;
		case -1:scr_Mission_Pizza_infin.Start_Mission ();
			break;
		case 0:
			scr_select_control.button_control_player.SetActive(false);
			scr_Mission_Training.Training_Mission();
			break; // Начало первого обучающего задание

		case 1:
			scr_select_control.button_control_player.SetActive(false);
			scr_Mission_Training.guide(1,true, true);
			break; // начало второго обучающего задания

		case 2:
			scr_select_control.button_control_player.SetActive(false);
			scr_Mission_Training.guide(2,true, true);
			break;

		case 3:
			scr_select_control.button_control_player.SetActive(false);
			scr_Mission_Training.guide(3,true, true);
			break;
		case 4:
			scr_select_control.button_control_player.SetActive(false);
			scr_Missions_TorveVel.Start_Mission(number_of_Mission);

			break;
		case 5:
			scr_select_control.button_control_player.SetActive(false);
			scr_Missions_TorveVel.Start_Mission(number_of_Mission);
			break;
		case 6:
			scr_select_control.button_control_player.SetActive(false);
			scr_Missions_TorveVel.Start_Mission(number_of_Mission);
			break;
		case 7:
			scr_select_control.button_control_player.SetActive(false);
			scr_Missions_TorveVel.Start_Mission(number_of_Mission);
			break;
		case 8:
			scr_select_control.button_control_player.SetActive(false);
			scr_Missions_TorveVel.Start_Mission(number_of_Mission);
			break;

		}

		Radar_Icon (false);
	}

	/// <summary>
	/// Each mission gets its own array, and the valid number_Message range follows its length: 0 to
	/// 3 for mission -1, 0 to 4 for -3 and -2, and 0 to 10 for mission 0.
	/// </summary>
	void ChangeMessage()
	{
		switch(number_of_Mission)
		{
		case -3: text_Message = new string[5];
			text_Message[0] = Localization.mission_task[0];
			text_Message[1] = Localization.mission_task[1];
			text_Message[2] = Localization.mission_task[2];
			text_Message[3] = Localization.mission_task[3];
	        text_Message[4] = Localization.mission_task[4];
			break;
		case -2: text_Message = new string[5];
			text_Message[0] = text_DeactiveWeapon;
			text_Message[1] = Localization.mission_task[2];
			text_Message[2] = Localization.mission_task[5];//"Talk to attending physician";
			text_Message[3] = Localization.mission_task[6];//"Bring injuries to the appointed place"
			text_Message[4] = Localization.mission_task[4];
			break;
		case -1: text_Message = new string[4];
			text_Message[0] = text_DeactiveWeapon;
			text_Message[1] = Localization.mission_task[2];
			text_Message[2]= Localization.mission_task[5];
			text_Message[3] = Localization.mission_task[6];
			break;
		case 0: text_Message= new string[11];
			text_Message[0] = Localization.mission_task[7];
			text_Message[1] = Localization.mission_task[8];
			text_Message[2] = Localization.mission_task[9];
			text_Message[3] = Localization.mission_task[10];
			text_Message[4] = Localization.mission_task[11];
			text_Message[5] = Localization.mission_task[12];
			text_Message[6] = Localization.mission_task[13];
			text_Message[7] = Localization.mission_task[14];
			text_Message[8] = Localization.mission_task[15];
			text_Message[9] = Localization.mission_task[16];
			text_Message[10] = Localization.mission_task[17];
			break;
		case 1:text_Message= new string[1];
			text_Message[0] = Localization.mission_task[18];
			break;
		case 2: text_Message= new string[1];
			text_Message[0] = Localization.mission_task[19];
			break;
		case 3: text_Message= new string[1];
			text_Message[0] = Localization.mission_task[20];
			break;
		case 4: text_Message= new string[2];
			text_Message[0] = Localization.mission_task[21];
			text_Message[1] = Localization.mission_task[22];
			break;
		case 5: text_Message= new string[5];
			text_Message[0] = Localization.mission_task[23];
			text_Message[1] = Localization.mission_task[24];
			text_Message[2] = Localization.mission_task[25];
			text_Message[3] = Localization.mission_task[26];
			text_Message[4] = Localization.mission_task[27];
			break;
		case 6:text_Message= new string[8];
			text_Message[0] = Localization.mission_task[28];
			text_Message[1] = Localization.mission_task[29];
			text_Message[2] = Localization.mission_task[30];
			text_Message[3] = Localization.mission_task[31];
			text_Message[4] = Localization.mission_task[32];
			text_Message[5] = Localization.mission_task[33];
			text_Message[6] = Localization.mission_task[34];
			text_Message[7] = Localization.mission_task[35];
			break;
		case 7: text_Message= new string[1];
			text_Message[0] = Localization.mission_task[36];
			break;
		case 8: text_Message= new string[1];
			text_Message[0] = "NowNowNow";
			break;
		}	// Сообщения имеющиеся во время игры
	}

	/// <summary>
	/// Every mission has a single briefing line, so with briefing_Length reset to 1,
	/// Briefing_SwitchText shows that line for 15 s and then hides the text.
	/// </summary>
	void ChangeBriefing()
	{
		switch(number_of_Mission)
		{
		case -3: text_Briefing= new string[1];
			text_Briefing[0] = Localization.mission_text[0];
			break;
		case -2: text_Briefing= new string[1];
			text_Briefing[0] = Localization.mission_text[1];
			break;
		case -1: text_Briefing= new string[1];
			text_Briefing[0] = Localization.mission_text[2];
			break;
		case 0: text_Briefing= new string[1];
			text_Briefing[0] = Localization.mission_text[3];
			break;
		case 1: text_Briefing= new string[1];
			text_Briefing[0] = Localization.mission_text[4];
			break;
		case 2: text_Briefing= new string[1];
			text_Briefing[0] = Localization.mission_text[5];
			break;
		case 3: text_Briefing= new string[1];
			text_Briefing[0] = Localization.mission_text[6];
			break;
		case 4: text_Briefing= new string[1];
			text_Briefing[0] = Localization.mission_text[7];
			break;
		case 5: text_Briefing= new string[1];
			text_Briefing[0] = Localization.mission_text[8];
			break;
		case 6: text_Briefing= new string[1];
			text_Briefing[0] = Localization.mission_text[9];
			break;
		case 7: text_Briefing= new string[1];
			text_Briefing[0] = Localization.mission_text[10];
			break;
		case 8: text_Briefing= new string[1];
			text_Briefing[0] = "Now";
			break;
		}

		briefing_Length = text_Briefing.Length;	// Инструкция миссий перед началом процесса
	}

	/// <summary>
	/// Caches the six condition texts from Localization.mission_if in a fixed order; add_Message
	/// states 3 to 8 and ChangeMessage read them.
	/// </summary>
	void ChangeString()
	{
		
		text_DeactiveWeapon = Localization.mission_if[0];
		text_MissionComplete = Localization.mission_if[1];
		text_MissionBank_buy = Localization.mission_if[2];
		text_DownCops = Localization.mission_if[3];
		text_PizzaEmpty = Localization.mission_if[4];
		text_MissionEmpty = Localization.mission_if[5];
	}

	/// <summary>
	/// The index Length - briefing_Length shows the lines in order: with one line, a count of 1
	/// gives index 0, and the next call finds 0 and hides the text. The coroutine restarts itself
	/// by name every 15 s so StopCoroutine("Briefing_SwitchText") can cancel it, and isBriefing is
	/// checked only before the wait.
	/// </summary>
	IEnumerator Briefing_SwitchText(float timer)
	{

		if (isBriefing) {
			yield return new WaitForSeconds (timer);
			if (briefing_Length > 0) {
				Text_Briefing.text = text_Briefing [text_Briefing.Length - briefing_Length];
				briefing_Length--;
				StartCoroutine ("Briefing_SwitchText", 15.0f);
				Text_Briefing.gameObject.SetActive (true);
			} else {
				isBriefing = false;
				Text_Briefing.gameObject.SetActive (false);
			}
		}


	}

	/// <summary>
	/// Pressing during a briefing only cancels and hides it; a later press, with no briefing
	/// showing, hands over to Mission_manager.End_Briefing.
	/// </summary>
	public void Button_Briefing_Stop()
	{


		if (isBriefing) {
			StopCoroutine ("Briefing_SwitchText");
			isBriefing = false;
			Text_Briefing.gameObject.SetActive (false);
		}
		else
		scr_Mission_manager.End_Briefing ();
	}


	/// <summary>
	/// The shop, home, Crazy_Joe_Mission and Mike_Missions markers have both their object and
	/// component switched. Car_Taxi_RT and Car_Medic_RT have only the component switched, so their
	/// objects stay active, and Car_Pizza_RT is not touched here.
	/// </summary>
	public void Radar_Icon(bool isActive)
	{
        Warp_WeaponShop_RT.gameObject.SetActive(isActive);
        Warp_Home_RT.gameObject.SetActive(isActive);
        
        Warp_WeaponShop_RT.enabled = isActive;
        Crazy_Joe_Mission_RT.gameObject.SetActive(isActive);
        Crazy_Joe_Mission_RT.enabled = isActive;
        Mike_Missions.gameObject.SetActive(isActive);
        Mike_Missions.enabled = isActive;
        Warp_Home_RT.enabled = isActive;
        Car_Taxi_RT.enabled = isActive;
        Car_Medic_RT.enabled = isActive;

        for (int i = 0; i < radar_targets.Length; i++)
        {
            radar_targets[i].enabled = isActive;
            radar_targets[i].gameObject.SetActive(isActive);
        }

        if (isActive)
            isAnyMission = false;
        else
            isAnyMission = true;
	}

	/// <summary>
	/// Called once from Start; each further call adds another listener, so EnterCar_To_Mission
	/// would run once more per press.
	/// </summary>
	public void Add_Use_button()
	{
		scr_UI_element.button_USE.onClick.AddListener (() => {EnterCar_To_Mission();});
        Debug.Log("Controll_Function_Added");
    }
    /// <summary>
    /// With a control_object selected, its name picks what to start. With none, any running taxi or
    /// medic mission ends with message 4, and a pizza mission gets Exit_Car(true).
    /// </summary>
    private void EnterCar_To_Mission()
    {
        if (scr_select_control.control_object)
        {
            if (!scr_Mission_Pizza_infin.isMission)
            {
                // At guide progress 2 the medic car advances progress to 3 and closes the guide;
                // at progress 3 the taxi car further down does the same, moving it to 4.
                if (scr_select_control.control_object.name == "Car_medic")
                {
                    if (!isAnyMission)
                    {
                        number_of_Mission = -2;
                        StartCoroutine("StartMission", 0);
                    }
                    if (scr_Mission_Training.isGuide & mission_State == 2)
                    {
                        SaveMissionState();
                        scr_Mission_Training.guide(0, false, false);
                        number_of_Mission = -2;
                        StartCoroutine("StartMission", 0);
                    }
                }
                if (scr_select_control.control_object.name == "Car_taxi")
                {
                    if (!isAnyMission)
                    {
                        number_of_Mission = -3;
                        StartCoroutine("StartMission", 0);
                    }
                    if (scr_Mission_Training.isGuide & mission_State == 3)
                    {
                        SaveMissionState();
                        scr_Mission_Training.guide(0, false, false);
                        number_of_Mission = -3;
                        StartCoroutine("StartMission", 0);
                    }
                }
                // The training and TorveVel cars forward entry to their scripts, and no mission
                // number is set.
                if (scr_select_control.control_object.name == "Training_car")
                {
                    scr_Mission_Training.Enter_Car();
                }
                if (scr_select_control.control_object.name == "Car_player_6")
                {
                    scr_Missions_TorveVel.Enter_Car();
                }
            }
            // Runs after the name checks; when the pizza mission is active, an active mission is
            // never started from here, and the pizza script gets Exit_Car(false) instead.
            if (scr_Mission_Pizza_infin.isMission & scr_select_control.control_object)
            {
                scr_Mission_Pizza_infin.Exit_Car(false);
            }

        }
        else
        {
            if (scr_Mission_Taxi_infin.isMission)
            {
                // Index 4 is the same Localization.mission_task[4] text in both the taxi and the
                // medic arrays, and both have five entries.
                add_Message(0, 4, 0);
                scr_Mission_Taxi_infin.End_Mission();
                isBriefing = false;
                Text_Briefing.gameObject.SetActive(false);
            }
            if (scr_Mission_Medic_infin.isMission)
            {
                add_Message(0, 4, 0);
                scr_Mission_Medic_infin.End_Mission();
                isBriefing = false;
                Text_Briefing.gameObject.SetActive(false);
            }
            if (scr_Mission_Pizza_infin.isMission)
            {
                scr_Mission_Pizza_infin.Exit_Car(true);
            }
        }
    }	// Функция кнопки для входа в транспорт экстренных стуаций

	/// <summary>
	/// Adds to the stored "pl_m" total and copies the result into the UI; negative amounts
	/// subtract, so 100 plus -30 stores 70.
	/// </summary>
	public void SaveLoadMoney(int addMoney)
	{
		PlayerPrefs.SetInt ("pl_m", PlayerPrefs.GetInt ("pl_m") + addMoney);
		scr_UI_element.pl_m = PlayerPrefs.GetInt ("pl_m");
	}	// Функция сохранения/загрузки денег игрока

	/// <summary>
	/// The value is written first and then read back, so the field always equals what is stored;
	/// for example 2 becomes 3, and the Crazy_Joe_Mission component receives 3.
	/// </summary>
	public void SaveMissionState()
	{
		PlayerPrefs.SetInt ("Miss_State", mission_State + 1);
		mission_State = PlayerPrefs.GetInt ("Miss_State");
		Crazy_Joe_Mission.Mission = mission_State;
	}	// Функция сохранения/загрузки в какую миссию мы сейчас играем

	#region Enter_Zone_To_Start_Mission

	/// <summary>
	/// The zone's mission number replaces number_of_Mission only when no mission is active, or for
	/// pizza zones (-1). Zones 1 to 3 start without checking the collider tag. Zones 4 to 6 need
	/// the Player tag and a matching mission_State, and they always forward to TorveVel afterwards.
	/// </summary>
	public void Enter_Point(Collider other, Mission_AddTimer Ent_Pt, int Cur_miss)
	{
		Debug.Log ("First_Control_Script");
		if (!isAnyMission | Cur_miss == -1) {
			number_of_Mission = Cur_miss;	
		}
		Debug.Log ("number_of_Mission = " + number_of_Mission);
		Debug.Log ("Cur_miss = " + Cur_miss);
		switch (Cur_miss) {
		case -1:
			if (other.collider.tag == "Player") {
				StartCoroutine ("StartMission", 1);
				Ent_Pt.gameObject.SetActive (false);
				if(Ent_Pt._RadarTarget)
					Ent_Pt._RadarTarget.enabled = false;

			}
			// At guide progress 1 the pizza zone advances progress to 2 and closes the guide; the
			// block above has already started the mission.
			if (other.collider.tag == "Player" & scr_Mission_Training.isGuide & mission_State == 1) { 
				SaveMissionState ();
				scr_Mission_Training.guide (0, false, false);
				number_of_Mission = -1;
				Ent_Pt.gameObject.SetActive (false);
				Ent_Pt._RadarTarget.enabled = false;

			}
			break;
		case 0:
			scr_Mission_Training.Enter_Point (other, Ent_Pt);
			break;
			
		case 1:
			if (!isAnyMission) {
				StartCoroutine ("StartMission", 1);
			}
			break;
		case 2:
			if (!isAnyMission) {
				StartCoroutine ("StartMission", 1);
			}
			break;
		case 3:
			if (!isAnyMission) {
				StartCoroutine ("StartMission", 1);
			}
			break;
		case 4:	
			if (!isAnyMission & other.collider.tag == "Player"  & mission_State == 4) {
				StartCoroutine ("StartMission", 0);
			}
			scr_Missions_TorveVel.Enter_Point (other, Ent_Pt);
		break;
		case 5:
			if (!isAnyMission & other.collider.tag == "Player"  & mission_State == 5) {
				StartCoroutine ("StartMission", 0);
			}
			scr_Missions_TorveVel.Enter_Point (other, Ent_Pt);
			break;
		case 6:
			if (!isAnyMission & other.collider.tag == "Player"  & mission_State == 6) {
				StartCoroutine ("StartMission", 0);
			}
			scr_Missions_TorveVel.Enter_Point (other, Ent_Pt);
			break;
		case 7:

			if (!isAnyMission & other.collider.tag == "Player"  & mission_State == 7) {
				// Mission 7 also needs weapon slot 5 bought, meaning "buy_gun_5" equals 1, and
				// ammo either in the clip or in reserve. Otherwise add_Message state 5 shows
				// text_MissionBank_buy.
				if (PlayerPrefs.GetInt ("buy_gun_"+5) == 1) {
					if(scr_GTA_Controller.weapons.slots [5].AMMO_IN_CLIP > 0 | scr_GTA_Controller.weapons.slots [5].HAS_AMMO > 0)
					StartCoroutine ("StartMission", 0);	else add_Message(5,0,0);
				} else
					add_Message (5, 0, 0);
			}
			Debug.Log ("Control_Script");
			scr_Missions_TorveVel.Enter_Point (other, Ent_Pt);
			break;
		case 8:
			if (!isAnyMission & other.collider.tag == "Player"  & mission_State == 8) {
				
			}
			// Zone 8 starts nothing and shows text_MissionEmpty on every entry, whatever the tag
			// or progress.
			add_Message(8, 0, 0);
		break;

		}
	}

	#endregion Enter_Zone_To_Start_Mission	// Выбирает какая миссия должна проигрываться после входа в зону

	/// <summary>
	/// An active pizza mission takes priority, then TorveVel, then the free carry; for the two
	/// missions, their own temp_pick_obj decides between pick up and put down.
	/// </summary>
	public void Button_Pick_UP_Down()
	{
		if (scr_Mission_Pizza_infin.isMission) {

			if (!scr_Mission_Pizza_infin.temp_pick_obj) { 
				scr_Mission_Pizza_infin.Button_UP ();

			}
			else
				scr_Mission_Pizza_infin.Button_Down ();
		} else 
		if (scr_Missions_TorveVel.isMission) {

			if (!scr_Missions_TorveVel.temp_pick_obj) { 
				scr_Missions_TorveVel.Button_UP ();

			}
			else
				scr_Missions_TorveVel.Button_Down ();
		} 
		
					else 

		if (temp_pick_obj == null)
			{		
				// Picking up needs a "Steal"-tagged object under the IK_Manager hit and a hidden
				// fire button; otherwise state 4 shows text_DeactiveWeapon.
				if (scr_IK_Manager._hit.collider && scr_IK_Manager._hit.collider.gameObject.tag == "Steal")
				{
				if (!scr_UI_element.button_fire.gameObject.activeSelf) { 
					temp_pick_obj = scr_IK_Manager._hit.collider.gameObject;
					// While carried, the object is kinematic, has its collider off and follows the
					// steal anchor. The hands aim at its IK_GOAL_LH and IK_GOAL_RH children, and
					// the next-gun button is disabled.
					temp_pick_obj.GetComponent<Rigidbody>().isKinematic = true;
					temp_pick_obj.transform.SetParent(scr_IK_Manager.steal.transform);
					temp_pick_obj.transform.position = scr_IK_Manager.steal.transform.position;
					temp_pick_obj.transform.rotation =scr_IK_Manager.steal.transform.rotation;
					temp_pick_obj.GetComponent<Collider>().enabled=false;
					IK_Manager.current_is_stealing = true;
					scr_IK_Manager.IK_Goal_Stealing_LH = temp_pick_obj.transform.FindChild ("IK_GOAL_LH").transform;
					scr_IK_Manager.IK_Goal_Stealing_RH = temp_pick_obj.transform.FindChild ("IK_GOAL_RH").transform;

						scr_IK_Manager.Button_Pick.sprite = scr_IK_Manager.Sprite_Down;
					mission_pick_up_taker.SendMessage("Take_message","pickUp_obj");
						Button_Next_Gun.GetComponent<Button>().enabled = false;
				}
				else add_Message(4,0,0);
				}
				
			}
			else
			{
			RaycastHit hit;

		// A 2-unit ray forward from 0.5 above the player looks for a TrafficCar whose parent is
		// named "Car_Mike". A hit hides the object and sends "pick_place_obj" before the general
		// drop below.
		if (Physics.Raycast (new Vector3 (scr_GTA_Controller.transform.position.x, scr_GTA_Controller.transform.position.y + 0.5f, scr_GTA_Controller.transform.position.z), scr_GTA_Controller.transform.forward, out hit, 2.0f)) {
				if (hit.collider.tag == "TrafficCar") {
					if (hit.collider.gameObject.transform.parent.name == "Car_Mike") {
					if(temp_pick_obj.GetComponent<RadarTarget>())	
					temp_pick_obj.GetComponent<RadarTarget>().enabled=false;
					temp_pick_obj.SetActive (false);
					mission_pick_up_taker.SendMessage ("Take_message", "pick_place_obj");
					}
				}
			}

			// Every drop sends "pickDown_obj", so a placed object gets both messages. Physics and
			// collider are restored, and clearing temp_pick_obj makes the next press a pick-up
			// again.
			mission_pick_up_taker.SendMessage("Take_message","pickDown_obj");
			temp_pick_obj.transform.SetParent(mission_pick_up_taker.transform);
			IK_Manager.current_is_stealing = false;
			temp_pick_obj.GetComponent<Rigidbody>().isKinematic = false;
			temp_pick_obj.GetComponent<Collider>().enabled=true;
			temp_pick_obj =null;
			Button_Next_Gun.GetComponent<Button>().enabled = true;
			}		// Кнопка взять/положить объект в миссии с сумкой или объектом её заменяющим

	}

	/// <summary>
	/// The clip is reset first so only state 3 plays the completion clip. States 0 and 1 index
	/// text_Message, and state 2 or any unlisted state keeps the old text but still plays the
	/// sound.
	/// </summary>
	public void add_Message(int State, int number_Message = 0, int LVL = 0)
	{
		ASource_Mission.clip = AClip_Mission;
		switch(State)
		{
		case 0: Text_Message.text = text_Message[number_Message]; break;	// Простой вывод сообщения
		case 1: Text_Message.text = text_Message[number_Message] + " " + LVL; break;	// Отображение "Доставлено" + количество доставленных палет
		case 3: Text_Message.text = text_MissionComplete; ASource_Mission.clip = AClip_Miss_Complete; break; // Конец миссии
		case 4: Text_Message.text = text_DeactiveWeapon; break; // Уберите оружия прежде чем трогать
		case 5: Text_Message.text = text_MissionBank_buy; break;
		case 6: Text_Message.text = text_DownCops; break;
		case 7: Text_Message.text = text_PizzaEmpty; break;
		case 8: Text_Message.text = text_MissionEmpty; break;
		
		}
		ASource_Mission.Play ();

		Text_Message.gameObject.SetActive(true);
		// Alpha jumps back to full, and the pending hide and disable coroutines are stopped, so
		// each new message gets the full 2 s hold plus 3 s fade.
		Text_Message.CrossFadeAlpha(1,0,false);
		StopCoroutine("Hide_Message");
		StopCoroutine("Disable_Message");
		StartCoroutine("Hide_Message",2);
	}

	/// <summary>
	/// Starts a 3 s fade after the wait and deactivates the text once that fade ends, about 5 s
	/// after add_Message.
	/// </summary>
	IEnumerator Hide_Message(float timer)
	{
		yield return  new WaitForSeconds(timer);
		Text_Message.CrossFadeAlpha(0, 3, false);
		StartCoroutine("Disable_Message",3);
	}

	IEnumerator Disable_Message(float timer)
	{
		yield return  new WaitForSeconds(timer);
		Text_Message.gameObject.SetActive(false);
	}	// Отключаем сообщения

	/// <summary>
	/// A zero argument leaves its text alone; for example, (10, 0) shows "+10 sec" at full alpha
	/// and fades it over 3 s, while the money text stays as it was.
	/// </summary>
	public void Message_AddTime(int addTime,int addMoney)
	{
		if (addTime != 0) {
			Text_Infin_addTime.text = "+" + addTime + " sec";
			Text_Infin_addTime.CrossFadeAlpha (1, 0, false);
			Text_Infin_addTime.CrossFadeAlpha (0, 3, false);
		}
		if (addMoney != 0) {
			Text_Infin_addMoney.text = "+" + addMoney + " $";
			Text_Infin_addMoney.CrossFadeAlpha (1, 0, false);
			Text_Infin_addMoney.CrossFadeAlpha (0, 3, false);
		}
	}	// Прибавление/убавление удачного выполнения некоторых заданий

	/// <summary>
	/// mm is printed as a float and ss is truncated with no zero padding, so mm 2 and ss 5.7 give
	/// "2 : 5".
	/// </summary>
	public void ShowTimer(float mm, float ss, int lvl, int freePlace)
	{


		Text_Timer.text = Localization.Text_Timer + " " + mm + " : " + (int)ss + " ";
		Text_lvl_mission.text = Localization.Text_lvl_mission + " " + lvl;
		Text_Free_Place.text = Localization.Text_Free_Place + " " + freePlace;
	}	// Информация о Количестве заказов, Количество свободных ячеек в груз. отсеке пиццы, Информации о таймере

	/// <summary>
	/// Alpha is set to 0 at once so the texts stay invisible until Message_AddTime fades them in;
	/// only the add-time object is activated here.
	/// </summary>
	public void Info_Ifinity_Missions(bool isEnable)
	{
		UI_info_infinity_missions.SetActive (isEnable);

		if (isEnable) {
			if(!Text_Infin_addTime.gameObject.activeSelf)
			Text_Infin_addTime.gameObject.SetActive(true);
			Text_Infin_addTime.CrossFadeAlpha (0, 0, false);
			Text_Infin_addMoney.CrossFadeAlpha (0, 0, false);
		}
	}	// Информационная панель в бесконечных физических миссиях

	/// <summary>
	/// The money text is made transparent at once, so it shows only when Taxi_Time_Animator flashes
	/// a fare payment.
	/// </summary>
	public void Info_Taxi_Missions(bool isEnable)
	{
		UI_info_Taxi_missions.SetActive (isEnable);

		if (isEnable) {
			if(!Text_Taxi_Time.gameObject.activeSelf)
				Text_Taxi_Time.gameObject.SetActive(true);
			Text_Taxi_Money.CrossFadeAlpha (0, 0, false);
		}
	}	// Информационная панель в миссии на такси

	/// <summary>
	/// Seconds below 10 get a leading zero, so mm 1.2 and ss 7.9 give "1:07"; a timer below 10 sets
	/// the animator's "isGiveUp" flag.
	/// </summary>
	public void Taxi_Time_Animator(float timer, float mm,float ss,int lvl, int money,bool isActive_Anim)
	{
		if(ss < 10)
			Text_Taxi_Time.text = Localization.Text_Timer + " "+(int)mm + ":0" + (int)ss;
		else 
			Text_Taxi_Time.text = Localization.Text_Timer + " "+(int)mm + ":" + (int)ss;

		if (timer < 10)
			Anim_Taxi_Time.SetBool ("isGiveUp", true);
		else
			Anim_Taxi_Time.SetBool ("isGiveUp", false);

		// The money flash happens only on the call that hides an active time line, so later calls
		// with isActive_Anim false do not repeat it.
		if (isActive_Anim) {
			if (!Taxi_Time_Line.gameObject.transform.parent.gameObject.activeSelf)
				Taxi_Time_Line.gameObject.transform.parent.gameObject.SetActive (true);
		}
		else if (Taxi_Time_Line.gameObject.transform.parent.gameObject.activeSelf) {
			Taxi_Time_Line.gameObject.transform.parent.gameObject.SetActive (false);
			if (money != 0) {
				Text_Taxi_Money.text = "+" + money;
				Text_Taxi_Money.CrossFadeAlpha (1, 0, false);
				Text_Taxi_Money.CrossFadeAlpha (0, 3, false);
			}
		}
		// The fare text changes only when the level rises: with old_Fares at 2, a level of 3 shows
		// mission_task[2] followed by 3, and lower levels are ignored.
		if (old_Fares < lvl) {
			Text_Taxi_Fares.text = Localization.mission_task [2] + lvl;
			old_Fares = lvl;
		}
	}	// Информационная панель в миссии на такси|Информационное окно до окончания времени каждого вызова

}
