/*
 * Runs one scripted mission as a numbered step machine kept in step_Mission. Steps(int) stores the
 * step and does that step's one-time setup: spawning enemies, starting camera shots, animations
 * and dialogue. Update polls the current step every frame and advances it when camera shots end,
 * enemy groups die or distances are crossed. Take_message turns string signals from triggers,
 * animations and UI into steps or spawns, and coroutines add timed advances. From step 21 a chase
 * phase drives the camera directly and lets a click pick a traffic car to shoot. Finish_mission
 * reports to the Mission_manager and restores controls. Take_Mission_manager and
 * Take_GTA_Controller must run before Start, because Start dereferences scr_GTA_Controller.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class Mission_3 : MonoBehaviour {
	/// <summary>
	/// Assigned in Start with GetComponent&lt;Fighting&gt;() on scr_GTA_Controller.a, so it is
	/// hidden from the inspector.
	/// </summary>
	[HideInInspector] public Fighting scr_Fighting;

	/// <summary>
	/// Gates the self-rescheduling Shoot coroutine; step 19 sets it false, so the next Shoot pass
	/// fires nothing and schedules no further pass.
	/// </summary>
	private bool isCan_Sniper_Shooting = true;
	/// <summary>
	/// Passed to every SendMessage_text call and to Mission_manager.End_Mission when the mission
	/// ends.
	/// </summary>
	public int won_Money;
	#region//////////////CAMERAS
	public Mission_Cameras camera_manager;
	#endregion
	#region//////////////Messager
	public Mission_Message messager;
	#endregion
	#region//////////////Mission
	private Mission_manager scr_Mission_manager;
	private GTA_Controller scr_GTA_Controller;
	private UI_element scr_UI_element;
	private GTA_CameraOrbit scr_GTA_CameraOrbit;
	#endregion
	#region//////////////
	/// <summary>
	/// Current step. Positive values are mission stages and -3, -8 and -12 are pauses.
	/// End_Briefing_ only acts while the value is negative, and step 23 immediately rewrites it to
	/// 21.
	/// </summary>
	public int step_Mission;
	/// <summary>
	/// Index 1 is the start location used at steps 1–2 and index 2 the location shown at step 19.
	/// Every element needs a RadarTarget, because Finish_mission calls RemoveTarget on each.
	/// </summary>
	public GameObject[] poiners;
	#endregion
    private bool isFinish = false;
    #region//////////////NPS
    /// <summary>
    /// Before step 21 this NPC's health bar is driven by hp_dealer in ApplyDamage, not by the
    /// Bandit's own HP.
    /// </summary>
    public Bandit dealer;
	/// <summary>
	/// Set to attack the current chase camera target when the "camera" or "camera_5" message
	/// arrives.
	/// </summary>
	public Bandit dealer_from_car;
    /// <summary>
    /// Aimed each frame at step 18 and used as the shooter in Shoot.
    /// </summary>
    public Bandit sniper;
    /// <summary>
    /// Orbit-camera target during the chase (set at step 21). Update turns it toward
    /// target_pursuit, and Shoot_player forwards the fire input to it.
    /// </summary>
    public Bandit falsh_player;
    private Image image_Mission_HP_Line;
	private RadarTarget radar_dealer;
    /// <summary>
    /// Chosen in Update while step is 18 and read by Shoot, which dereferences it, so a "shooting"
    /// message has to arrive after step 18 has picked a living enemy.
    /// </summary>
    private Bandit sniper_target;
	/// <summary>
	/// Used in fixed groups: 0–1 first fight, 2–6 second, 7–10 third, 11–14 fourth. The code
	/// therefore needs at least 15 entries, and step 16 activates index 11 through the end.
	/// </summary>
	public Bandit[] enemys;
	#endregion
	#region//////////////AUTOS
	/// <summary>
	/// Activated one per "pursuit" message in array order through pursuit_id. Entries 0, 2 and 5
	/// also become camera targets.
	/// </summary>
	public HP_obj[] car_Enemys;
	/// <summary>
	/// Activated one per "civilan" message through civilian_id.
	/// </summary>
	public GameObject[] car_Civilians;
	/// <summary>
	/// Animators that play named clips when their stage starts. Initialization toggles car_1 to
	/// car_3, but not car_4.
	/// </summary>
	public Animator car_1;
	public Animator car_2;
	public Animator car_3;
	public Animator car_4;
	public GameObject car_pickup;
	#endregion
	/// <summary>
	/// Handed to enemies 2–6 as their target in States_num at step 9.
	/// </summary>
	public Transform male_empty;
	/// <summary>
	/// The player is teleported here at the end of step 20's delay and again at step 26.
	/// </summary>
	public Transform pos_finish;
    /// <summary>
    /// The dealer is snapped to this position and rotation at steps 16 and 17.
    /// </summary>
    public Transform point_dealer_after_3;
	#region//////////ПОГОНЯ
	/// <summary>
	/// Reparented in Start onto the regular fire button's spot. It is shown only while a chase
	/// target is selected and destroyed in Finish_mission.
	/// </summary>
	public RectTransform button_fire_mission;
	/// <summary>
	/// Pointer shown while time is frozen for the kick and chase tutorials.
	/// </summary>
	public RectTransform hand_tutorial;
	#endregion
	private RectTransform aim_cursor;
	private Transform traffic_spawner;

	/// <summary>
	/// Starts at -1 so the first "pursuit" message increments it to 0 and activates car_Enemys[0].
	/// The number of such messages may not exceed car_Enemys.Length.
	/// </summary>
	private int pursuit_id = -1;
	/// <summary>
	/// Same counting scheme as pursuit_id, for car_Civilians.
	/// </summary>
	private int civilian_id = -1;
	/// <summary>
	/// Once "camera_back" arrives, the free chase camera frames a point behind car_pickup instead
	/// of ahead. Nothing here sets it back to false.
	/// </summary>
	private bool isCameraBack = false;
	/// <summary>
	/// When set, the chase camera turns toward this transform; when null it frames car_pickup.
	/// </summary>
	private Transform target_camera;

	private Transform main_camera;
	/// <summary>
	/// The clicked traffic car. It is cleared when that car's HP_obj reaches zero or when the car
	/// gets more than 50 units from falsh_player.
	/// </summary>
	private Transform target_pursuit;
	private HP_obj target_pursuit_hp_car;
    /// <summary>
    /// Percent-style value (100 = full) reduced multiplicatively by ApplyDamage before step 21 and
    /// shown as fill = value × 0.01.
    /// </summary>
    private float hp_dealer = 100;


    private HP_obj car_pickup_hp;
    /// <summary>
    /// Same scheme as hp_dealer for the chase phase. Its truncated value is copied into
    /// car_pickup_hp.HP.
    /// </summary>
    private float hp_pickup = 100;
	/// <summary>
	/// Gathers references from components on the main camera and passes some of them to
	/// camera_manager. It then rearranges UI, hides the player's controls and enters step 1.
	/// </summary>
	void Start () {
		main_camera = Camera.main.transform;
		// The traffic spawner is a child of the main camera. Step 1 moves it to (999,999,999) and
		// Finish_mission puts it back at the origin.
		traffic_spawner = Camera.main.transform.FindChild("TrafficSpawner").transform;
		scr_UI_element = Camera.main.GetComponent<UI_element>();
		scr_GTA_CameraOrbit = Camera.main.GetComponent<GTA_CameraOrbit>();
		image_Mission_HP_Line = scr_UI_element.image_Mission_HP_Line;
		camera_manager.scr_GTA_Controller = scr_GTA_Controller;
		scr_Fighting = scr_GTA_Controller.a.GetComponent<Fighting>();
		camera_manager.scr_UI_element = scr_UI_element;
		camera_manager.camera = Camera.main.transform;
        isCan_Sniper_Shooting = true;
        car_pickup_hp = car_pickup.GetComponent<HP_obj>();
        radar_dealer = dealer.GetComponent<RadarTarget>();

        // Reparented to the grandparent of the control buttons so it sits in the same UI layer. It
        // copies the regular fire button's anchored position.
        button_fire_mission.transform.SetParent(scr_UI_element.button_control_player.transform.parent.parent);
        button_fire_mission.anchoredPosition = scr_UI_element.button_fire.GetComponent<RectTransform>().anchoredPosition;
        // SetParent keeps world scale by default, which can change localScale, so the scale is
        // reset to 1.
        button_fire_mission.localScale = new Vector3(1,1,1);

        hand_tutorial.transform.SetParent(scr_UI_element.button_control_player.transform.parent.parent);
        // Sibling index 0 is drawn first, so the hand renders beneath the other UI siblings in
        // that parent.
        hand_tutorial.transform.SetSiblingIndex(0);
        hand_tutorial.anchoredPosition = Vector2.zero;
	

        aim_cursor = scr_UI_element.aim_cursor;

        // This component is tied to the "kick_tutorial" message for this object. Take_message and
        // Finish_mission both remove it again.
        UI_Messager kick_messager = scr_UI_element.button_kick.gameObject.AddComponent<UI_Messager>();
        kick_messager.Taker = gameObject;
        kick_messager.name_taker = "Take_message";
        kick_messager.message = "kick_tutorial";
        
        // The dealer stays off the radar until he runs away at steps 7 and 11.
        radar_dealer.enabled = false;

        // The controls stay hidden through the opening. End_Briefing_, step 19 and Finish_mission
        // show them again.
        scr_UI_element.button_control_player.transform.parent.gameObject.SetActive(false);
        scr_UI_element.button_select_weapon.gameObject.SetActive(false);
        messager.cur_id_text = 3;
        Steps(1);
	}
    /// <summary>
    /// Each step block is a separate if, and Steps can change step_Mission inside one, so a later
    /// block can run for the new step in the same frame. For example, step 8 switching to -8 also
    /// runs the -8 block in that frame. Nothing runs after Finish_mission sets isFinish.
    /// </summary>
    private void Update()
    {
        if (!isFinish)
        {
            
            #region///////////////ДИАЛОГ С НАСТУПАЮЩИМ МУЖИКОМ
            if (step_Mission == 2)
            {
                LookAt_Rotation.Rotation(dealer.transform, scr_GTA_Controller.transform);
                LookAt_Rotation.Rotation(scr_GTA_Controller.transform, dealer.transform);
                // Steps(2) set cameras[0].isCanLerp true; this waits until it reads false again
                // before moving on. Steps 3 and 5 wait on cameras 1 and 2 the same way.
                if (camera_manager.cameras[0].isCanLerp == false)
                {
                    Steps(3);
                }
            }

            if (step_Mission == 3)
            {
                LookAt_Rotation.Rotation(dealer.transform, enemys[0].transform);
                LookAt_Rotation.Rotation(scr_GTA_Controller.transform, enemys[0].transform);
                if (camera_manager.cameras[1].isCanLerp == false)
                {
                    Steps(4);
                }
            }

            if (step_Mission == 5)
            {
                if (camera_manager.cameras[2].isCanLerp == false)
                {
                    Steps(6);
                }
            }
            #endregion
            #region///////////////БОЙ4ца
            // Steps(6) parks the step at -3 for the kick tutorial, so this block only runs after
            // "kick_tutorial" writes 6 back. The fight ends when both enemies have HP ≤ 0.
            if (step_Mission == 6)
            {
                if (enemys[0].HP_enemy <= 0 && enemys[1].HP_enemy <= 0)
                {
                    Steps(7);
                }
                else
                {
                    // Retargets the dealer to the first living enemy, and sends any enemy that
                    // went idle or turned back onto the dealer again, so the fight keeps going
                    // until both are down.
                    if (dealer.target == null)
                    {
                        if (enemys[0].HP_enemy > 0)
                        {
                            dealer.Take_target(enemys[0].transform);
                        }
                        else
                        {
                            dealer.Take_target(enemys[1].transform);
                        }
                    }
                    if (enemys[0].action == Bandit.Action_States.ComeBack || enemys[0].action == Bandit.Action_States.Idle)
                    {
                        enemys[0].Take_target(dealer.transform);
                    }
                    if (enemys[1].action == Bandit.Action_States.ComeBack || enemys[1].action == Bandit.Action_States.Idle)
                    {
                        enemys[1].Take_target(dealer.transform);
                    }
                }
            }
            #endregion
            #region/////////////УБЕГАЕТ ДИЛЕР ОТ ИГРОКА
            // While the dealer runs, a player more than 5 units behind switches to -8, where the
            // dealer stands, talks and turns to face the player. Coming within 5 units resumes
            // step 8. From either state, reaching within 2 units of run_away_points[0].points[1]
            // goes to step 9.
            if (step_Mission == 8)
            {
                if (Vector3.Distance(dealer.transform.position,scr_GTA_Controller.transform.position) > 5)
                {
                    Steps(-8);
                }
                if (Vector3.Distance(dealer.transform.position, dealer.run_away_points[0].points[1].position) < 2)
                {
                    Steps(9);
                }
            }

            if (step_Mission == -8)
            {
                LookAt_Rotation.Rotation(dealer.transform, scr_GTA_Controller.transform,5);
                if (Vector3.Distance(dealer.transform.position, scr_GTA_Controller.transform.position) <= 5)
                {
                    Steps(8);
                }
                if (Vector3.Distance(dealer.transform.position, dealer.run_away_points[0].points[1].position) < 2)
                {
                    Steps(9);
                }
            }
            #endregion
            #region///////////////ПОВОРАЧИВАЕМ К ЛИЦУ ИГРОКА
            if (step_Mission == 9)
            {
                // Holds the player at the rotation stored on camera 3 until that camera shot ends.
                scr_GTA_Controller.transform.rotation = camera_manager.cameras[3].player_pos_after.rotation;
                if (camera_manager.cameras[3].isCanLerp == false)
                {
                    Steps(10);
                }
            }
            #endregion
            #region////////////////БОЙ(22)
            if (step_Mission == 10)
            {
                // Same pattern as step 6 for enemies 2–6. The dealer's target order is simply 2,
                // 3, 4, 5, 6, first living wins.
                if (enemys[2].HP_enemy <= 0 & enemys[3].HP_enemy <= 0 & enemys[4].HP_enemy <= 0 & enemys[5].HP_enemy <= 0 & enemys[6].HP_enemy <= 0)
                {
                    Steps(11);
                }
                else
                {
                    if (dealer.target == null)
                    {
                        if (enemys[2].HP_enemy > 0)
                        {
                            dealer.Take_target(enemys[2].transform);
                        }
                        else if (enemys[3].HP_enemy > 0)
                        {
                            dealer.Take_target(enemys[3].transform);
                        }else if (enemys[4].HP_enemy>0)
                        {
                            dealer.Take_target(enemys[4].transform);
                        }
                        else if (enemys[5].HP_enemy > 0)
                        {
                            dealer.Take_target(enemys[5].transform);
                        }
                        else if (enemys[6].HP_enemy > 0)
                        {
                            dealer.Take_target(enemys[6].transform);
                        }
                    }
                    if (enemys[2].action == Bandit.Action_States.ComeBack || enemys[2].action == Bandit.Action_States.Idle)
                    {
                        enemys[2].Take_target(dealer.transform);
                    }
                    if (enemys[3].action == Bandit.Action_States.ComeBack || enemys[3].action == Bandit.Action_States.Idle)
                    {
                        enemys[3].Take_target(dealer.transform);
                    }
                    if (enemys[4].action == Bandit.Action_States.ComeBack || enemys[4].action == Bandit.Action_States.Idle)
                    {
                        enemys[4].Take_target(dealer.transform);
                    }
                    if (enemys[5].action == Bandit.Action_States.ComeBack || enemys[5].action == Bandit.Action_States.Idle)
                    {
                        enemys[5].Take_target(dealer.transform);
                    }
                    if (enemys[6].action == Bandit.Action_States.ComeBack || enemys[6].action == Bandit.Action_States.Idle)
                    {
                        enemys[6].Take_target(dealer.transform);
                    }
                }
            }
            #endregion
            #region/////////////УБЕГАЕТ ДИЛЕР ОТ ИГРОКА(2)
            // Same run-and-wait pattern as steps 8/-8 on route 1, with a 4-unit arrival radius at
            // points[1].
            if (step_Mission == 12)
            {
                if (Vector3.Distance(dealer.transform.position, scr_GTA_Controller.transform.position) > 5)
                {
                    Steps(-12);
                }
                if (Vector3.Distance(dealer.transform.position, dealer.run_away_points[1].points[1].position) < 4)
                {
                    Steps(13);
                }
            }

            if (step_Mission == -12)
            {
                LookAt_Rotation.Rotation(dealer.transform, scr_GTA_Controller.transform,5);
                if (Vector3.Distance(dealer.transform.position, scr_GTA_Controller.transform.position) <= 5)
                {
                    Steps(12);
                }
                if (Vector3.Distance(dealer.transform.position, dealer.run_away_points[1].points[1].position) < 4)
                {
                    Steps(13);
                }
            }

            // Step 13 starts car 2. Getting within 7 units of route 1's points[2] then starts car
            // 3 through step 14.
            if (step_Mission == 13)
            {
                if (Vector3.Distance(dealer.transform.position, dealer.run_away_points[1].points[2].position) < 7)
                {
                    Steps(14);
                }
            }

            #endregion
            #region//////////////БОЙ 3ки

            // Only the dealer is retargeted here; the enemies in this group keep the targets
            // States_num gave them.
            if (step_Mission == 15)
            {
                if (enemys[7].HP_enemy <= 0 & enemys[8].HP_enemy <= 0 & enemys[9].HP_enemy <= 0 & enemys[10].HP_enemy <= 0)
                {
                    Steps(16);
                }
                else
                {
                    if (dealer.target == null)
                    {
                        if (enemys[7].HP_enemy > 0)
                        {
                            dealer.Take_target(enemys[7].transform);
                        }
                        else if (enemys[8].HP_enemy > 0)
                        {
                            dealer.Take_target(enemys[8].transform);
                        }
                        else if (enemys[9].HP_enemy > 0)
                        {
                            dealer.Take_target(enemys[9].transform);
                        }
                        else if (enemys[10].HP_enemy > 0)
                        {
                            dealer.Take_target(enemys[10].transform);
                        }
                    }
                }
            }
            #endregion
            #region/////////////СЛУШАЕТ ДИЛЕРА
            if (step_Mission == 16)
            {
                // Both the player and the dealer keep facing enemys[14] until camera 4's shot
                // ends.
                LookAt_Rotation.Rotation(scr_GTA_Controller.transform, enemys[14].transform);
                LookAt_Rotation.Rotation(dealer.transform, enemys[14].transform);
                if (!camera_manager.cameras[4].isCanLerp)
                {
                    Steps(17);
                }
            }

            #endregion
            #region///////////////БОЙ 4ка

            // Steps 17 and 18 share the end check on enemies 11–14. The dealer targets them in the
            // order 13, 14, 11, 12.
            if (step_Mission == 17 || step_Mission==18)
            {
                if (enemys[11].HP_enemy <= 0 & enemys[12].HP_enemy <= 0 & enemys[13].HP_enemy <= 0 & enemys[14].HP_enemy <= 0)
                {
                    Steps(19);
                }
                else
                {
                    if (dealer.target == null)
                    {
                        if (enemys[13].HP_enemy > 0)
                        {
                            dealer.Take_target(enemys[13].transform);
                        }
                        else if (enemys[14].HP_enemy > 0)
                        {
                            dealer.Take_target(enemys[14].transform);
                        }
                        else if (enemys[11].HP_enemy > 0)
                        {
                            dealer.Take_target(enemys[11].transform);
                        }
                        else if (enemys[12].HP_enemy > 0)
                        {
                            dealer.Take_target(enemys[12].transform);
                        }
                    }
                    // At step 18 the sniper aims 2 units above the first living enemy in the same
                    // 13, 14, 11, 12 order, and that enemy becomes sniper_target for Shoot.
                    if (step_Mission == 18)
                    {
                        if (enemys[13].HP_enemy > 0)
                        {
                            sniper.transform.LookAt(enemys[13].transform.position + Vector3.up * 2);
                            sniper_target = enemys[13];
                        }
                        else if (enemys[14].HP_enemy > 0)
                        {
                            sniper.transform.LookAt(enemys[14].transform.position + Vector3.up * 2);
                            sniper_target = enemys[14];
                        }
                        else if (enemys[11].HP_enemy > 0)
                        {
                            sniper.transform.LookAt(enemys[11].transform.position + Vector3.up * 2);
                            sniper_target = enemys[11];
                        }
                        else if (enemys[12].HP_enemy > 0)
                        {
                            sniper.transform.LookAt(enemys[12].transform.position + Vector3.up * 2);
                            sniper_target = enemys[12];
                        }
                    }
                }
            }
            #endregion
            #region/////////////////ПЕРЕБЕЖКА ДИЛЕРА К МАШИНЕ
            // Run_Away(2, 0) is issued every frame until the dealer is within 0.5 units of route
            // 2's point 0. He then stands there and turns toward the player.
            if (step_Mission == 19)
            {
                if (Vector3.Distance(dealer.transform.position,dealer.run_away_points[2].points[0].position) < 0.5f)
                {
                    dealer.action = Bandit.Action_States.Standing;
                    LookAt_Rotation.Rotation(dealer.transform, scr_GTA_Controller.transform,5);
                }
                else
                {
                    dealer.Run_Away(2, 0);
                }
            }
            #endregion
            #region///////////////ПОГОНЯ
            if (step_Mission >= 21)
            {
                // The bar shows the pickup's HP_obj directly; for example, HP 47 fills to 0.47.
                image_Mission_HP_Line.fillAmount = car_pickup_hp.HP / 100f;
                #region//////////////CAMEAR WORK
                // The orbit script is disabled from step 20, so the camera transform is written
                // here each frame.
                if (target_camera)
                {
                    // With a target, the orbit offsets ease back to their normal values and the
                    // camera turns toward the target at a fast rate (deltaTime × 10).
                    scr_GTA_CameraOrbit.cameraRotationPoint_current = Vector3.MoveTowards(scr_GTA_CameraOrbit.cameraRotationPoint_current, scr_GTA_CameraOrbit.cameraRotationPoint_normal, Time.deltaTime * scr_GTA_CameraOrbit.speed_offsetChange);
                    scr_GTA_CameraOrbit.cameraPositionOffset_current = Vector3.MoveTowards(scr_GTA_CameraOrbit.cameraPositionOffset_current, scr_GTA_CameraOrbit.camera_PositionOffset_normal, Time.deltaTime * scr_GTA_CameraOrbit.speed_offsetChange);
                    scr_GTA_CameraOrbit.cRotation = Quaternion.Lerp(main_camera.rotation, Quaternion.LookRotation(target_camera.position - main_camera.position), Time.deltaTime * 10);
                    scr_GTA_CameraOrbit.cPosition = scr_GTA_CameraOrbit.CalculateCameraPosition(scr_GTA_CameraOrbit.cameraRotationPoint_current, scr_GTA_CameraOrbit.cameraPositionOffset_current, scr_GTA_CameraOrbit.cRotation);
                    scr_GTA_CameraOrbit.transform.position = scr_GTA_CameraOrbit.cPosition;
                    scr_GTA_CameraOrbit.transform.rotation = scr_GTA_CameraOrbit.cRotation;
                }
                else
                {
                    // Without a target, the camera looks at a point 8 units ahead of car_pickup
                    // (behind it once isCameraBack is set) and 1.3 units up, turning more slowly
                    // (× 2).
                    scr_GTA_CameraOrbit.cRotation = Quaternion.Lerp(main_camera.rotation, Quaternion.LookRotation(car_pickup.transform.position + (!isCameraBack ? car_pickup.transform.forward : -car_pickup.transform.forward) * 8 + Vector3.up * 1.3f - main_camera.position), Time.deltaTime * 2);
                    scr_GTA_CameraOrbit.cPosition = scr_GTA_CameraOrbit.CalculateCameraPosition(scr_GTA_CameraOrbit.cameraRotationPoint_current, scr_GTA_CameraOrbit.cameraPositionOffset_current, scr_GTA_CameraOrbit.cRotation);
                    scr_GTA_CameraOrbit.transform.position = scr_GTA_CameraOrbit.cPosition;
                    scr_GTA_CameraOrbit.transform.rotation = scr_GTA_CameraOrbit.cRotation;
                }
                #endregion
                if (target_pursuit)
                {
                    // Only the yaw toward the target is eased in; the current x and z Euler angles
                    // are kept, so falsh_player does not tilt.
                    falsh_player.transform.rotation = Quaternion.Lerp(falsh_player.transform.rotation, Quaternion.Euler(falsh_player.transform.rotation.eulerAngles.x, Quaternion.LookRotation(target_pursuit.position - falsh_player.transform.position).eulerAngles.y, falsh_player.transform.rotation.eulerAngles.z), Time.deltaTime * 8.5f);

                    // WorldToScreenPoint returns a Vector3; assigning it to a Vector2 drops depth,
                    // and the cursor is placed at the target's screen position.
                    Vector2 screen_point = Camera.main.WorldToScreenPoint(target_pursuit.position);
                    aim_cursor.transform.position = new Vector3(screen_point.x, screen_point.y, 0);

                    #region////////////////КУРСОР

                    if (target_pursuit_hp_car)
                    {
                        // When the selected car's HP runs out, aiming, the fire button and
                        // shooting are cleared. Null_target_camera keeps the camera on the wreck
                        // during its slow-motion wait and then copies target_pursuit, which is
                        // null here unless a new car was clicked meanwhile.
                        if (target_pursuit_hp_car.HP <= 0)
                        {
                            aim_cursor.gameObject.SetActive(false);
                            target_pursuit_hp_car = null;
                            target_pursuit = null;
                            button_fire_mission.gameObject.SetActive(false);
                            falsh_player.shooting.isShooting = false;
                            StartCoroutine(Null_target_camera());
                            falsh_player.action = Bandit.Action_States.Idle;
                        }
                        
                    }
                    #endregion
                }
                // Called every frame from step 21 on, including the frozen tutorial steps 22 and
                // 24; Input still reports clicks when timeScale is 0.
                Detect_target_on_click();

                if (hp_pickup <= 0)
                {
                    Finish_mission(false);
                }
            }
            // Keeps the dealer and the player facing each other during the final talk.
            if (step_Mission == 26)
            {
                LookAt_Rotation.Rotation(dealer.transform, scr_GTA_Controller.transform);
                LookAt_Rotation.Rotation(scr_GTA_Controller.transform, dealer.transform);
            }
            // Runs every frame for every step while the mission is not finished.
            camera_manager.Comparison();
            #endregion
        }
    }
    
	#region////////////ИНИЦИАЛИЗАЦИЯ
	/// <summary>
	/// Shows or hides every mission object together: enemies, pointers, cars, and the first child
	/// of each camera-shot transform. Used only by the two context-menu methods below.
	/// </summary>
	private void Initialization(bool isInitialization)
	{
		for (int i = 0; i < enemys.Length; i++)
		{
			enemys[i].gameObject.SetActive(isInitialization);
		}
		for (int i = 0; i < poiners.Length; i++)
		{
			poiners[i].SetActive(isInitialization);
		}
		#region/////////////АВТОМОБИЛИ
		car_1.gameObject.SetActive(isInitialization);
		car_2.gameObject.SetActive(isInitialization);
		car_3.gameObject.SetActive(isInitialization);
		car_pickup.SetActive(isInitialization);

		for (int i = 0; i < car_Enemys.Length; i++)
		{
			car_Enemys[i].gameObject.SetActive(isInitialization);
		}
		for (int i = 0; i < car_Civilians.Length; i++)
		{
			car_Civilians[i].SetActive(isInitialization);
		}
		#endregion
        #region/////////////CAMERAS
		for (int i = 0; i < camera_manager.cameras.Length; i++)
		{
			for (int j = 0; j < camera_manager.cameras[i].transforms.Length; j++)
			{
				camera_manager.cameras[i].transforms[j].GetChild(0).gameObject.SetActive(isInitialization);
			}

		}
        #endregion
    }
    #endregion
    #region////////////STEP MISSION
    /// <summary>
    /// Stores the step and then tests every block in order. Steps 7 and 11 call Steps again, so
    /// when the inner call returns, the outer one continues with the new value. For example,
    /// Steps(7) runs the step-8 block inside the nested call and then again in the outer call, so
    /// that block's actions have to be repeatable.
    /// </summary>
    private void Steps(int i)//~~номер шага
	{
		step_Mission = i;
		#region//////////////-3: tutorial
		if (step_Mission == -3)
		{
			
		}
		#endregion
		#region//////////////ропинся на точку для поговорить
		if (step_Mission == 1)
		{
			// Parks the traffic spawner far away for the mission; Finish_mission restores it.
			traffic_spawner.transform.position = new Vector3(999, 999, 999);
			scr_UI_element.anim_image_warp.Play("Locate");
			poiners[1].SetActive(true);
			scr_GTA_Controller.transform.position = poiners[1].transform.position;
		}
		#endregion
		#region////////////ДИАЛОГ С НАСТУПАЮЩИМ МУЖИКОМ
		if (step_Mission == 2)
		{
			// Reached through the "point_2" message. It locks the player's input and movement for
			// the first dialogue camera shot.
			poiners[1].SetActive(false);
			poiners[1].GetComponent<RadarTarget>().enabled = false;
			scr_GTA_Controller.isCanInput = false;
			scr_GTA_Controller.isCanMove = false;
			dealer.animator.Play("Talk");
			camera_manager.cameras[0].isCanLerp = true;
            messager.SendMessage_text(false,this,won_Money,true);
            scr_GTA_CameraOrbit.x = 35;
            scr_GTA_CameraOrbit.y = 0;
		}
		#endregion
		#region/////////////////СТЫЧКА С ДИЛЕРОМ
		if (step_Mission == 3)
		{
            // car_1's clip begins the confrontation. Its "Exit_human_car_1" message activates
            // enemies 0 and 1.
            car_1.gameObject.SetActive(true);
            car_1.Play("Mission_3");
			camera_manager.cameras[1].isCanLerp = true;
            messager.SendMessage_text(false, this, won_Money, true);
        }
		#endregion
		#region/////////////СТЫЧКА С ДИЛЕРОМ2
		if (step_Mission == 4)
		{
			// Places both enemies at their first patrol point as calm, idle talkers. Next_Step
			// moves on to step 5 after 5.6 s of scaled time.
			enemys[0].isAgressive = false;
			enemys[1].isAgressive = false;
			enemys[0].patrol.isPatrol = false;
			enemys[1].patrol.isPatrol = false;
			enemys[0].transform.position = enemys[0].patrol.patrol_points[0].point.position;
			enemys[1].transform.position = enemys[1].patrol.patrol_points[0].point.position;
            LookAt_Rotation.Rotation(enemys[0].transform, dealer.transform);
            LookAt_Rotation.Rotation(scr_GTA_Controller.transform, dealer.transform);
            LookAt_Rotation.Rotation(dealer.transform, enemys[0].transform);
            LookAt_Rotation.Rotation(scr_GTA_Controller.transform, enemys[0].transform);
            enemys[0].action = Bandit.Action_States.Idle;
			enemys[1].action = Bandit.Action_States.Idle;
			enemys[0].animator.Play("Talk");
			camera_manager.cameras[2].isCanLerp = true;
            messager.SendMessage_text(false, this, won_Money, true);
            StartCoroutine(Next_Step(5.6f));
		}
		#endregion
		#region////////////ДИАЛОГ 2й
		if (step_Mission == 5)
		{
			dealer.animator.Play("Talk");
			messager.SendMessage_text(false, this, won_Money, true);
		}
		#endregion
		#region////////////БОЙ4ца
		if (step_Mission == 6)
		{
            messager.text_talking.gameObject.SetActive(false);
			dealer.Take_target(enemys[0].transform);
			enemys[0].Take_target(dealer.transform);
			// Gives the player's Fighting component enemys[1] as target and starts its
			// "clean_target" coroutine by name.
			scr_GTA_Controller.transform.GetChild(0).GetComponent<Fighting>().target = enemys[1].gameObject;
			scr_GTA_Controller.transform.GetChild(0).GetComponent<Fighting>().StartCoroutine("clean_target");
			dealer.isAgressive = true;
			enemys[0].isAgressive = true;
			enemys[1].isAgressive = true;
			enemys[1].action = Bandit.Action_States.Pursuit;
            image_Mission_HP_Line.transform.parent.gameObject.SetActive(true);
			image_Mission_HP_Line.fillAmount = 1;
			image_Mission_HP_Line.transform.GetChild(0).GetComponent<Text>().text = "Mike Hp";
			// This sets step_Mission to -3 and freezes time until the kick button sends
			// "kick_tutorial". That message restores step 6 without calling Steps, so this setup
			// does not run twice.
			Stop_and_tutorial(1);
		}
		#endregion
		#region/////////////РЕЗЮМЕ МИССИИ2
		if(step_Mission == 7)
		{
			// Starts route 0 and shows the dealer on the radar. The nested Steps(8) then switches
			// him to running.
			dealer.Run_Away(0, 0);
			radar_dealer.enabled = true;
            messager.SendMessage_text(false, this, won_Money, false);
            Steps(8);
        }
		#endregion
		#region//////////////УБЕГАЕТ ДИЛЕР ОТ ИГРОКА
		if (step_Mission == 8)
		{
			dealer.SendMessage("Take_target_null");
			dealer.isAgressive = false;
			dealer.action = Bandit.Action_States.Run_Away;
		}
		#endregion
		#region/////////////////ОТВЕЧАЕТ НА ВОПРОСЫ(КОНЕЦ ГОВОРКИ ДИЛЕРА)
		if(step_Mission == -8)
		{
			dealer.animator.Play("Talk");
            dealer.action = Bandit.Action_States.Standing;
        }
		#endregion
		#region/////////////ПОДХОДИТ ДИЛЕР ДЛЯ ДИАЛОГА 3го
		if (step_Mission == 9)
		{
			dealer.action = Bandit.Action_States.Idle;
			camera_manager.cameras[3].isCanLerp = true;
			// States_num at step 9 spawns enemies 2–6. End_Briefing_timer hides the talk text
			// after 4 s.
			StartCoroutine("States_num");
			messager.SendMessage_text(false, this, won_Money, true);
			StartCoroutine("End_Briefing_timer", 4);
			radar_dealer.enabled = false;
            scr_GTA_CameraOrbit.x = 90;
            scr_GTA_CameraOrbit.y = 0;
        }
		#endregion
		#region///////////////БОЙ(22)
		if (step_Mission == 10)
		{
			// Enemies 2–4 go for the dealer while 5 and 6 pursue the player.
			dealer.SendMessage("Take_target", enemys[2].transform);
			dealer.isAgressive = true;
			enemys[2].SendMessage("Take_target", dealer.transform);
			enemys[3].SendMessage("Take_target", dealer.transform);
			enemys[4].SendMessage("Take_target", dealer.transform);
			enemys[5].SendMessage("Take_target", scr_GTA_Controller.transform);
			enemys[6].SendMessage("Take_target", scr_GTA_Controller.transform);
			enemys[5].action = Bandit.Action_States.Pursuit;
			enemys[6].action = Bandit.Action_States.Pursuit;

		}
		#endregion
		#region/////////////РЕЗЮМЕ МИССИИ3
		if (step_Mission == 11)
		{
			dealer.Run_Away(1, 0);
			messager.SendMessage_text(false, this, won_Money,false);
			Steps(12);
			radar_dealer.enabled = true;
		}
		#endregion
		#region////////////УБЕГАЕТ ДИЛЕР ОТ ИГРОКА(2)
		if (step_Mission == 12)
		{
			dealer.SendMessage("Take_target_null");
			dealer.isAgressive = false;
			dealer.action = Bandit.Action_States.Run_Away;
		}
		#endregion
		#region/////////////ОТВЕЧАЕТ НА ВОПРОСЫ(КОНЕЦ ГОВОРКИ ДИЛЕРА)2
		if (step_Mission == -12)
		{
			dealer.animator.Play("Talk");
			dealer.action = Bandit.Action_States.Standing;
		}
		#endregion
		#region///////////////МАШИНА 2Я ЕДЕТ
		if (step_Mission == 13)
		{
			car_2.gameObject.SetActive(true);
			car_2.Play("Mission_3_1");
			
		}
		#endregion
		#region///////////////МАШИНА 3Я ЕДЕТ
		if (step_Mission == 14)
		{
			car_3.gameObject.SetActive(true);
			car_3.Play("Mission_3_2");

		}
		#endregion
		#region//////////////БОЙ 3ки
		// Reached through the "Exit_human_car_3" message. States_num assigns this group's targets
		// after 0.2 s.
		if (step_Mission == 15)
		{
			enemys[7].gameObject.SetActive(true);
			enemys[8].gameObject.SetActive(true);
			enemys[9].gameObject.SetActive(true);
			enemys[10].gameObject.SetActive(true);
			radar_dealer.enabled = false;
			dealer.action = Bandit.Action_States.Pursuit;
			dealer.Take_target(enemys[7].transform);
			dealer.isAgressive = true;
			StartCoroutine("States_num");
			messager.SendMessage_text(false, this, won_Money, false);
		}
		#endregion
		#region/////////////СЛУШАЕТ ДИЛЕРА
		if (step_Mission == 16)
		{
			// Activates enemies from index 11 to the end of the array and locks the player's input
			// for camera 4's shot.
			for (int k = 11; k < enemys.Length; k++)
			{
				enemys[k].gameObject.SetActive(true);
			}
			camera_manager.cameras[4].isCanLerp = true;
            scr_GTA_CameraOrbit.x = 66;
            scr_GTA_CameraOrbit.y = 0;
            StartCoroutine("States_num");
            dealer.isAgressive = false;
            dealer.action = Bandit.Action_States.Standing;

            scr_GTA_Controller.isCanInput = false;
            dealer.transform.position = point_dealer_after_3.position;
            dealer.transform.rotation = point_dealer_after_3.rotation;
        }
		#endregion
		#region///////////////БОЙ 4ка
		if (step_Mission == 17)
		{
            scr_UI_element.button_control_player.transform.parent.gameObject.SetActive(false);
            // States_num waits 0.7 s here and then calls Steps(18).
            StartCoroutine("States_num");
			dealer.isAgressive = false;
            dealer.action = Bandit.Action_States.Standing;
            scr_GTA_Controller.isCanInput = false;
            dealer.transform.position = point_dealer_after_3.position;
            dealer.transform.rotation = point_dealer_after_3.rotation;
        }
		#endregion
		#region/////////////МАШИНА СО СНАЙПЕРОМ
		if (step_Mission == 18)
		{
			// The sniper car's clip runs at step 18. Its "shooting" message starts the Shoot loop.
			car_2.Play("Mission_3_3");

		}
		#endregion
		#region//////////////ПЕРЕБЕЖКА ДИЛЕРА К МАШИНЕ
		if (step_Mission == 19)
		{
			// Stops the sniper loop, shows destination pointer 2 and hands control back to the
			// player.
			isCan_Sniper_Shooting = false;
            poiners[2].SetActive(true);
            scr_UI_element.button_control_player.transform.parent.gameObject.SetActive(true);
            scr_GTA_Controller.isCanInput = true;
            messager.SendMessage_text(false, this, won_Money, false);
		}
		#endregion
		#region/////////////2Step
		// Reached through "point_3". The orbit script and radar are switched off; after 1.2 s
		// States_num teleports the player to pos_finish and enters step 21.
		if (step_Mission == 20)
		{
			poiners[2].GetComponent<RadarTarget>().enabled = false; 
			scr_UI_element.anim_image_warp.Play("Locate_Long");
			scr_UI_element.radar.enabled = false;
			StartCoroutine("States_num");
			scr_GTA_CameraOrbit.enabled = false;
        }
		#endregion
		#region///////////////ПОГОНЯ
		if (step_Mission == 21)
		{
			// Swaps weapon icon 0 for icon 5 during the chase; Finish_mission swaps them back.
			scr_UI_element.image_icon_weapon[0].SetActive(false);
			scr_UI_element.image_icon_weapon[5].SetActive(true);
			scr_GTA_CameraOrbit.target = falsh_player.transform;
			car_pickup.SetActive(true);
			car_pickup.GetComponent<Car_AI_Missions>().isDrive = true;
			scr_UI_element.button_control_player.transform.parent.gameObject.SetActive(false);
			image_Mission_HP_Line.transform.parent.gameObject.SetActive(true);
			image_Mission_HP_Line.fillAmount = 1;
			image_Mission_HP_Line.transform.GetChild(0).GetComponent<Text>().text = "Car Hp";
        }

		#region///TUTORIAL1
		if (step_Mission == 22)
		{
            // First chase tutorial: time freezes and the hand points at the mission fire button.
            // Shoot_player at this step calls Steps(23), which unfreezes time and returns the step
            // to 21.
            Time.timeScale = 0;
            hand_tutorial.gameObject.SetActive(true);
            hand_tutorial.transform.position = button_fire_mission.transform.position;
            
        }
        if (step_Mission == 23)
        {
            if(Time.timeScale==0)
            {
                Time.timeScale = 1;
            }
           if(hand_tutorial.gameObject.activeSelf)
            {
                hand_tutorial.gameObject.SetActive(false);
            }
            step_Mission = 21;
        }

        #endregion

        #region///TUTORIAL_2

        if (step_Mission==24)
        {
            // Second tutorial. It needs target_camera to be set, which "camera" and "camera_5" do
            // just before calling Steps(24). A click on a traffic car at this step chains into
            // step 22.
            Time.timeScale = 0;
            hand_tutorial.gameObject.SetActive(true);
            Vector2 screen_point = Camera.main.WorldToScreenPoint(target_camera.position);
            hand_tutorial.transform.position = new Vector3(screen_point.x, screen_point.y, 0);
        }

        if (step_Mission==25)
        {
            // Hides the bar and plays the warp animation. States_num enters step 26 after 1.5 s.
            image_Mission_HP_Line.transform.parent.gameObject.SetActive(false);
            scr_UI_element.anim_image_warp.Play("Locate_Long");
            StartCoroutine(States_num());
        }

        if(step_Mission==26)
        {
            // Final scene: the camera goes back to the player and the dealer is moved to the
            // Mission_manager's position. States_num calls Finish_mission(true) after 6 s.
            scr_GTA_CameraOrbit.target = scr_GTA_Controller.transform;
            dealer.transform.position = scr_Mission_manager.transform.position;
            scr_GTA_Controller.transform.position = pos_finish.position;
            scr_GTA_Controller.isCanInput = true;
            scr_GTA_CameraOrbit.x = -35;
            scr_GTA_CameraOrbit.y = 0;
            dealer.action = Bandit.Action_States.Standing;
            dealer.animator.Play("Talk");
            messager.SendMessage_text(false, this, won_Money, true);
            StartCoroutine(States_num());
        }
        #endregion
        #endregion
    }
    #endregion
    #region/////////////////МЕТОД ПЕРЕДАЧИ СИГНАЛОВ В СТЭК
    /// <summary>
    /// Routes string signals from triggers, animation events and UI to steps, spawns or camera
    /// targets. Unknown names are ignored.
    /// </summary>
    private void Take_message( string name)
	{
		if (name == "point_1")
		{
			Steps(1);
		}
		if(name == "point_2")
		{
			Steps(2);
		}
        if (name == "point_3")
        {
            Steps(20);
        }
        if (name == "shooting")
		{
			StartCoroutine(Shoot());
		}
		if (name == "Exit_human_car_1")
		{
			enemys[0].gameObject.SetActive(true);
			enemys[1].gameObject.SetActive(true);
		}
		if (name == "Exit_human_car_3")
		{
			Steps(15);
		}
		if (name == "pursuit")
		{
			pursuit_id = pursuit_id + 1;
			car_Enemys[pursuit_id].gameObject.SetActive(true);
			if(pursuit_id == 0)
			{
				target_camera = car_Enemys[0].transform;
                scr_GTA_Controller.isCanMove = false;
                scr_GTA_Controller.isCanInput = false;
            }
		}
		if (name == "civilan")
		{
			civilian_id = civilian_id + 1;
			car_Civilians[civilian_id].SetActive(true);
		}
		if (name == "active_hand")
		{
			Steps(24);
		}
		if (name == "camera")
		{
		// Acts only once the third "pursuit" message has set pursuit_id to 2; otherwise the
		// message is ignored.
		if (pursuit_id == 2)
			{
				target_camera = car_Enemys[pursuit_id].transform;
				dealer_from_car.isAgressive = true;
				dealer_from_car.action = Bandit.Action_States.Attack;
				dealer_from_car.target = target_camera;
				Steps(24);
			}
		}

		if (name == "camera_5")
		{
			target_camera = car_Enemys[5].transform;
			dealer_from_car.isAgressive = true;
			dealer_from_car.action = Bandit.Action_States.Attack;
			dealer_from_car.target = target_camera;
			Steps(24);
		}
		if (name == "active_car_4")
		{
			car_4.Play("Mission_3_1");
		}
		if (name == "camera_back")
		{
			isCameraBack = true;
		}
		if(name == "pre_Finnish")
		{
			messager.SendMessage_text(false, this, won_Money, true);
		}
		if(name == "Finish_pursuit")
		{
            Steps(25);
        }
        if(name=="kick_tutorial")
        {
            // Unfreezes time from the kick tutorial, writes step 6 directly to resume the fight
            // checks in Update, and removes the one-shot kick listener.
            Time.timeScale = 1;
            hand_tutorial.gameObject.SetActive(false);
            step_Mission = 6;
           Destroy( scr_UI_element.button_kick.gameObject.GetComponent<UI_Messager>());
        }
	}
	#endregion
	#region/////////////МЕТОД ЗАВЕРШЕНИЯ МИССИИ
	/// <summary>
	/// Sets isFinish first, which stops Update and ApplyDamage, then restores the player's
	/// controls, UI and orbit camera. Every pointer and enemy must carry a RadarTarget. A loss
	/// shows the wasted panel after 2 s and destroys the mission after 8 s; a win destroys it at
	/// once. Destroy takes effect at the end of the frame, so the remaining lines still run.
	/// </summary>
	public void Finish_mission(bool isWin)
	{
        isFinish = true;
        scr_GTA_CameraOrbit.enabled = true;
		scr_Mission_manager.End_Mission(isWin, won_Money);
		image_Mission_HP_Line.transform.parent.gameObject.SetActive(false);
		if(scr_UI_element.button_kick.gameObject.GetComponent<UI_Messager>())
		{
			Destroy(scr_UI_element.button_kick.gameObject.GetComponent<UI_Messager>());
		}
		scr_GTA_CameraOrbit.target = scr_GTA_Controller.transform;
        traffic_spawner.transform.position = Vector3.zero;
		scr_UI_element.radar.enabled = true;
        scr_GTA_Controller.isCanInput = true;
        scr_GTA_Controller.isCanMove = true;
		scr_UI_element.button_control_player.transform.parent.gameObject.SetActive(true);
        scr_UI_element.button_select_weapon.gameObject.SetActive(true);
        scr_UI_element.image_icon_weapon[5].SetActive(false);
		scr_UI_element.image_icon_weapon[0].SetActive(true);
		for (int i = 0; i < poiners.Length; i++)
		{
			poiners[i].GetComponent<RadarTarget>().RemoveTarget();
		}
		for (int i = 0; i < enemys.Length; i++)
		{
			enemys[i].GetComponent<RadarTarget>().RemoveTarget();
		}
        radar_dealer.RemoveTarget();
        if (!isWin)
		{
			StartCoroutine(Fail_Misssion());
			StartCoroutine("Destroy_mission");
		}
        if(isWin==true)
        {
            scr_UI_element.anim_image_warp.Play("Locate");
            Destroy(gameObject);
        }
		Destroy(hand_tutorial.gameObject);
		Destroy(button_fire_mission.gameObject);
	}
	#endregion
	#region//////////КОРУТИНА, КОТОРАЯ ЗАВЕРШАЕТ ДИАЛОГ, НЕ ОСТАНОВЛЯЯ ИГРУ
	/// <summary>
	/// Restarts End_Briefing_ with zero delay. StopCoroutine by name only stops a coroutine that
	/// was started by the same name.
	/// </summary>
	void End_Briefing()
	{
		StopCoroutine("End_Briefing_");
		StartCoroutine("End_Briefing_", 0);
	}
	/// <summary>
	/// Must be called before Start, since Steps(26) and Finish_mission use this reference.
	/// </summary>
	public void Take_Mission_manager(Mission_manager t_Mission_manager)
    {
        scr_Mission_manager = t_Mission_manager;
    }

    /// <summary>
    /// Must be called before Start, which reads scr_GTA_Controller.
    /// </summary>
    public void Take_GTA_Controller(GTA_Controller temp)
	{
		scr_GTA_Controller = temp;
	}
	/// <summary>
	/// The argument is ignored: each call removes a share of the current value. Before step 21,
	/// hp_dealer is multiplied by 0.95 above 20, 0.97 above 5, and 0.985 at 5 or below, so from 100
	/// it takes 32 calls (100 × 0.95^32 ≈ 19.4) to drop below 20. From step 21 on, hp_pickup uses
	/// 0.94 above 40, so 15 calls take it from 100 to about 39.5.
	/// </summary>
	public void ApplyDamage(float t_dammage)
	{
        if (!isFinish)
        {
            if (step_Mission < 21)
            {
                if (hp_dealer > 20)
                {
                    hp_dealer = hp_dealer * 0.95f;
                }
                else if (hp_dealer > 5)
                {
                    hp_dealer = hp_dealer * 0.97f;
                }
                else if (hp_dealer <= 5)
                {
                    hp_dealer = hp_dealer * 0.985f;
                }


                image_Mission_HP_Line.fillAmount = hp_dealer * 0.01f;
                if (hp_dealer < 1)
                {
                    // Below 1 the mission is lost, and a very large ApplyDamage is sent so the
                    // dealer itself dies.
                    Finish_mission(false);
                    dealer.SendMessage("ApplyDamage", 56654);
                }
            }
            else
            {
                if (hp_pickup > 40)
                {
                    hp_pickup = hp_pickup * 0.94f;
                }
                else if (hp_pickup > 5 & hp_pickup <= 40)
                {
                    hp_pickup = hp_pickup * 0.97f;
                }
                else if (hp_pickup <= 5)
                {
                    hp_pickup = hp_pickup * 0.985f;
                }
                image_Mission_HP_Line.fillAmount = hp_pickup * 0.01f;
                // The int cast truncates; for example, 39.5 becomes 39 on the car's HP_obj.
                car_pickup_hp.HP = (int)hp_pickup;
                if (hp_pickup < 0.3f)
                {
                    car_pickup_hp.SendMessage("ApplyDamage", 56654);
                }

            }
        }

	}
    public void Detect_target_on_click()
    {
        // Drops the selection once the camera target is more than 50 units from falsh_player.
        if (target_pursuit)
        {
            if (Vector3.Distance(target_camera.position, falsh_player.transform.position) > 50)
            {
                target_camera = null;
                aim_cursor.gameObject.SetActive(false);
                target_pursuit_hp_car = null;
                target_pursuit = null;
                button_fire_mission.gameObject.SetActive(false);
                falsh_player.shooting.isShooting = false;
                falsh_player.action = Bandit.Action_States.Idle;
            }
        }
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            RaycastHit hit;

            // Ray from the mouse position, limited to 50 units. Only colliders tagged "TrafficCar"
            // count, and their health is read from an HP_obj on the collider's parent.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 50))
            {
                if (hit.collider.tag == "TrafficCar")
                {
                    // At step 21 a pick restores normal time and stops every coroutine on this
                    // behaviour, including running Shoot, Null_target_camera or States_num chains.
                    if (step_Mission == 21)
                    {
                        Time.timeScale = 1;
                        StopAllCoroutines();
                    }
                    target_camera = hit.collider.transform;
                    target_pursuit = hit.collider.transform;
                    falsh_player.target = target_pursuit;
                    falsh_player.action = Bandit.Action_States.Aiming;
                    button_fire_mission.gameObject.SetActive(true);
                    aim_cursor.gameObject.SetActive(true);
                    if (target_pursuit.parent.GetComponent<HP_obj>())
                    {
                        target_pursuit_hp_car = hit.collider.transform.parent.GetComponent<HP_obj>();
                    }
                    if (step_Mission == 24)
                    {
                        Steps(22);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Called by the mission fire button. At step 22 it also ends the first chase tutorial.
    /// </summary>
    public void Shoot_player(bool isShoot)
    {
        falsh_player.Shoot_player(isShoot);
        if (step_Mission==22)
        {
            Steps(23);
        }
    }
    /// <summary>
    /// Only id 1 is handled: it parks the step at -3, puts the hand on the kick button and freezes
    /// time.
    /// </summary>
    void Stop_and_tutorial(int id_tut)
	{
		if (id_tut == 1)
		{
			step_Mission = -3;
			hand_tutorial.transform.position = scr_UI_element.button_kick.transform.position;
			hand_tutorial.gameObject.SetActive(true);
			Time.timeScale = 0;
		}
	}
	/// <summary>
	/// Runs only while the step is negative. After t seconds of scaled time it hides the talk text,
	/// shows the controls and moves to step_Mission + 1.
	/// </summary>
	IEnumerator End_Briefing_(float t)
	{
		if (step_Mission < 0)
		{
			yield return new WaitForSeconds(t);
			messager.text_talking.gameObject.SetActive(false);
			scr_UI_element.button_control_player.transform.parent.gameObject.SetActive(true);
			Steps(step_Mission + 1);
		}
	}
	IEnumerator End_Briefing_timer(float t)
	{
		yield return new WaitForSeconds(t);
			messager.text_talking.gameObject.SetActive(false);
	}
	IEnumerator Next_Step(float t)
	{
		yield return new WaitForSeconds(t);
		Steps(step_Mission + 1);
	}
	IEnumerator Destroy_mission()
	{
		yield return new WaitForSeconds(8);
		Destroy(gameObject);
	}
	IEnumerator Fail_Misssion()
	{
		yield return new WaitForSeconds(2);
        scr_UI_element.Wasted_Panel.GetComponent<Wasted>().isMissionFail = true;
        scr_UI_element.Wasted_Panel.SetActive(true);
	}
	/// <summary>
	/// Each branch tests step_Mission when it is reached, after any earlier branch's wait, and the
	/// waits use scaled time.
	/// </summary>
	IEnumerator States_num()
	{
		if (step_Mission == 9)
		{
			// Step 9: enemies 2–6 are enabled first. After 0.2 s they get male_empty as target and
			// become aggressive patrollers.
			for (int i = 2; i < 7; i++)
			{
				enemys[i].gameObject.SetActive(true);
			}
			yield return new WaitForSeconds(0.2f);
			for (int i = 2; i < 7; i++)
			{
				enemys[i].gameObject.SendMessage("Take_target", male_empty);
				enemys[i].isAgressive = true;
				enemys[i].patrol.isPatrol = true;
			}

		}
		if (step_Mission == 15)
		{
			yield return new WaitForSeconds(0.2f);
			enemys[7].Take_target(dealer.transform);
			enemys[8].Take_target(dealer.transform);
			enemys[9].Take_target(dealer.transform);
			enemys[10].Take_target(scr_GTA_Controller.transform);
		}
		if (step_Mission == 16)
		{
			yield return new WaitForSeconds(0.2f);
			enemys[11].Take_target(scr_GTA_Controller.transform);
			enemys[12].Take_target(dealer.transform);
			enemys[13].Take_target(dealer.transform);
			enemys[14].Take_target(dealer.transform);
		}
		if (step_Mission == 17)
		{
			yield return new WaitForSeconds(0.7f);
			Steps(18);
		}
		if (step_Mission == 20)
		{
			yield return new WaitForSeconds(1.2f);
			scr_GTA_Controller.transform.position = pos_finish.position;
			Steps(21);
		}
        if(step_Mission==25)
        {
            yield return new WaitForSeconds(1.5f);
            Steps(26);
        }
        if(step_Mission==26)
        {
            yield return new WaitForSeconds(6);
            Finish_mission(true);
        }
	}
    /// <summary>
    /// Every 0.15 s the sniper fires at sniper_target's body and sends it 25 damage. It then starts
    /// a new copy of itself, so each "shooting" message begins its own chain, which ends once
    /// isCan_Sniper_Shooting is false.
    /// </summary>
    IEnumerator Shoot()
    {
        yield return new WaitForSeconds(0.15f);
        if (isCan_Sniper_Shooting)
        {
            sniper.shooting.scr_GTA_WeaponManager.OnAttackStart(sniper_target.shooting.target_body.position, Vector3.Distance(sniper.shooting.start_point_ray.position, sniper_target.shooting.target_body.position));
            StartCoroutine(Shoot());
            sniper_target.SendMessage("ApplyDamage", 25);
        }
        else
        {
            StopCoroutine(Shoot());
        }
    }
    /// <summary>
    /// Half-speed time for 1.5 scaled seconds, which is 3 real seconds. Afterwards the camera takes
    /// whatever target_pursuit holds.
    /// </summary>
    IEnumerator Null_target_camera()
    {
        Time.timeScale = 0.5f;
        yield return new WaitForSeconds(1.5f);
        Time.timeScale = 1;
        target_camera = target_pursuit;

    }
    #endregion
    #region/////////////РЕДАКТОРНЫЕ МЕТОДЫ ДЛЯ УДОБСТВА РЕДАКТИРОВАНИЯ
    /// <summary>
    /// Context-menu helper: hides all mission objects.
    /// </summary>
    [ContextMenu("Initialization")]
	public void Init_editor()
	{
		Initialization(false);
	}
	/// <summary>
	/// Context-menu helper: shows all mission objects for editing in the scene.
	/// </summary>
	[ContextMenu("Prepear to edit")]
	public void Init_editor_2()
	{
		Initialization(true);
	}
	#endregion
}
