/*
 * Runs a training mission as a numbered state machine. State_mission goes from 0 to 13, and each
 * call to Training_Mission does the current step's work and then moves to the next state: it shows
 * or hides waypoints, pointer arrows and radar markers and sends a message through
 * Mission_Controller. Update polls the states that wait on game conditions, and Enter_Car and
 * Enter_Point advance the states that wait on triggers. State 0 must run first, because it
 * instantiates the training prefab and fills every temp_ field and _RadarTarget slot that the
 * later states use. End_Mission and CleanAll tear the mission down, while guide reuses
 * Arrow_Targets for a single pointer toward one vehicle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Mission_Training : MonoBehaviour {

    [HideInInspector]
    public GameObject Player;
    [HideInInspector]
    public Mission_Controller scr_Mission_Controller;
    // warp-room
    [HideInInspector]
    public Warp_Room Warp_Weapon_Shop;
    private Warp_Room Warp_Weapon_Shop_in;
    private Button Buy_Button;
    // target
    [HideInInspector]
    public int State_mission;
    [HideInInspector]
    public int Target_Count;
    /// <summary>
    /// Health seen on the previous frame in state 12. State 11 seeds it so that a heal shows up as
    /// a rise.
    /// </summary>
    private int old_HP;
    /// <summary>
    /// Last number passed to guide. Update replays it once a briefing closes.
    /// </summary>
    private int old_guide_number;
    private GameObject temp_Training_Objects;
    private GameObject temp_Car;
    /// <summary>
    /// Object whose rigidbody Update brakes while isCarStop is set. Enter_Point assigns it.
    /// </summary>
    private GameObject temp_col_car;
    private GameObject temp_CarArrow;
    private GameObject temp_first_WP;
    private GameObject temp_second_WP;
    private GameObject temp_third_WP;
    private GameObject temp_fourth_WP;
    private GameObject temp_final_WP;
    private UI_element _UI_element;
    /// <summary>
    /// Every HP_Targets under the training prefab. In state 10, Target_Count is compared against
    /// this array's Length.
    /// </summary>
    private HP_Targets [] temp_Shoot_Targets;
    //
    [HideInInspector]
    public GameObject [] Arrow_Targets;
    private ParticleSystem PS;
    //
    [HideInInspector]
    public bool isMission;
    [HideInInspector]
    public bool isGuide; 
    //
    private bool isCarStop;
    //
    private RadarTarget [] _RadarTarget = new RadarTarget[6];

    //
    void Start () {
        scr_Mission_Controller = GetComponent<Mission_Controller>();
        Warp_Weapon_Shop = scr_Mission_Controller.Warp_WeaponShop_RT.gameObject.GetComponent<Warp_Room>();
        // _UI_element stays null until Start_Find's 3-second wait ends, and the state 6 purchase
        // check reads it.
        StartCoroutine("Start_Find", 3);
	}

    //
    void Update() {
        //
        if (isCarStop) {
            // MoveTowards changes the velocity vector by at most 1 per frame. A car moving at 20
            // therefore stops after 20 frames.
            temp_col_car.rigidbody.velocity = Vector3.MoveTowards(temp_col_car.rigidbody.velocity, Vector3.zero, 1f);
            // Exact equality works here because MoveTowards returns the target itself once it is
            // within the step.
            if (temp_col_car.rigidbody.velocity == Vector3.zero) {
                // Only at the second and third waypoints (states 4 and 9) does a stopped car call
                // button_USE and advance the mission. In other states the braking simply ends.
                if (State_mission == 4 | State_mission == 9) {
                    scr_Mission_Controller.scr_select_control.button_USE();
                    Training_Mission();
                }
                isCarStop = false;
            }
        }
        //
        if (isMission & isGuide) {
            if (!scr_Mission_Controller.isBriefing) {
                scr_Mission_Controller.scr_select_control.button_control_player.SetActive(true);
                scr_Mission_Controller.add_Message(0, 0, 0);
                isMission = false;
                guide(old_guide_number, false, true);
            }
        }
        //
        if (isMission) {
            // States whose case only breaks do not poll. Trigger callbacks advance them instead.
            switch (State_mission) {
                case 0:    // Подготовка к обуению
                    break;
                case 1: // Отображение на радаре активной миссии
                    if (!scr_Mission_Controller.isBriefing) {// Начало миссии
                        scr_Mission_Controller.scr_select_control.button_control_player.SetActive(true);
                        Training_Mission();
                    }           
                    break;
                case 2: // Сообщение о посадке в машину и выделение времени
                    break;
                case 3: // Победа ,машина найдена, поиск закончен
                    break;
                case 4: // Сообщение о поехавшем в точку и завершение захвата точки
                    break;
                case 5: // Ожидание врывода из оружейного магазина
                    if (Warp_Weapon_Shop.temp != null) {
                        Training_Mission();
                    }
                    break;
                case 6: // Отслеживание покупки шотгана
                    // Reads the main camera's UI_element found by Start_Find. It fires once
                    // buy_gun[1] equals 1.
                    if (_UI_element.buy_gun[1] == 1) {
                        Training_Mission();
                    }
                    break;
                case 7:  // Отслеживание покупки патронов к пистолету
                    if (UI_element.ammunition_HANDGUN > 0) {
                        Training_Mission();
                    }
                    break;
                case 8: // Ожидание выхода из оружейного магазина
                    if (Warp_Weapon_Shop.temp == null) {
                        Training_Mission();
                    }
                    break;
                case 9:  // Местоположение точки учебной стрельбы
                    break;
                case 10: // Уничтожение целей или полное использование амуниции (кол-во не важно)
                    // Because & binds tighter than |, this reads as "all targets hit, or (slot 1
                    // clip empty and slot 1 has no reserve ammo)". Either way the shooting stage
                    // advances.
                    if (Target_Count == temp_Shoot_Targets.Length | scr_Mission_Controller.scr_GTA_Controller.weapons.slots[1].AMMO_IN_CLIP == 0 & scr_Mission_Controller.scr_GTA_Controller.weapons.slots[1].HAS_AMMO == 0) {
                        Training_Mission();
                    }
                    break;
                case 11: // Прибытие к мед. пункту
                    break;
                case 12: // Восполнение здоровья
                    // Any rise in health advances the state. old_HP is refreshed every frame, so
                    // it only ever compares one frame with the next.
                    if (old_HP < UI_element.HP_player) {
                        Training_Mission();
                    }
                    old_HP = UI_element.HP_player;
                    break;
                case 13: // Директива "ТУШЕРНУТЬ"
                    break;
            }
        }
    }
    
    // - 
	public void End_Mission() {
        // Hides the final waypoint and its radar marker and stops Update's polling. It then
        // reports to the controller and destroys the spawned objects through CleanAll.
        temp_final_WP.SetActive(false);
        _RadarTarget[4].enabled = false;
        isMission = false;
        scr_Mission_Controller.EndMission(false);
        CleanAll();
    }

    // - 
    public void Training_Mission()
    {
        // Each case does one step and sets the next state. A call made while the current state's
        // condition is unmet still skips ahead one step.
        switch (State_mission)
        {
            case 0:
                Debug.Log("TrainingMission_Start");
                isMission = true;
                // The prefab is spawned at the world origin and its parts are looked up by child
                // name. If a child is renamed, Find returns null and the .gameObject access
                // throws.
                temp_Training_Objects = Instantiate(Resources.Load("Prefabs/Missions/Training_obj"), Vector3.zero, Quaternion.identity) as GameObject;
                temp_Car = temp_Training_Objects.transform.Find("Training_car").gameObject;
                // The car pointer follows temp_Car at 3 units above it and is scaled 2.5. It stays
                // hidden until state 2.
                temp_CarArrow = Instantiate(Resources.Load("Prefabs/Missions/Steal/Pointer"), temp_Car.transform.position, temp_Car.transform.rotation) as GameObject;
                temp_CarArrow.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
                temp_CarArrow.GetComponent<Look_at>().Pos_target = temp_Car;
                temp_CarArrow.GetComponent<Look_at>().Height_offset = 3;
                temp_CarArrow.SetActive(false);
                temp_first_WP = temp_Training_Objects.transform.Find("First_Waypoint").gameObject;
                temp_first_WP.SetActive(false);
                // Each waypoint's Mission_AddTimer receives the controller reference before the
                // waypoint is ever shown.
                temp_first_WP.GetComponent<Mission_AddTimer>().scr_Mission_Controller = scr_Mission_Controller;
                temp_second_WP = temp_Training_Objects.transform.Find("Second_Waypoint").gameObject;
                temp_second_WP.SetActive(false);
                temp_second_WP.GetComponent<Mission_AddTimer>().scr_Mission_Controller = scr_Mission_Controller;
                temp_third_WP = temp_Training_Objects.transform.Find("Third_Waypoint").gameObject;
                temp_third_WP.SetActive(false);
                temp_third_WP.GetComponent<Mission_AddTimer>().scr_Mission_Controller = scr_Mission_Controller;
                temp_fourth_WP = temp_Training_Objects.transform.Find("Fourth_Waypoint").gameObject;
                temp_fourth_WP.SetActive(false);
                temp_fourth_WP.GetComponent<Mission_AddTimer>().scr_Mission_Controller = scr_Mission_Controller;
                temp_final_WP = temp_Training_Objects.transform.Find("Final_Waypoint").gameObject;
                temp_final_WP.SetActive(false);
                temp_final_WP.GetComponent<Mission_AddTimer>().scr_Mission_Controller = scr_Mission_Controller;
                _RadarTarget[0] = temp_first_WP.GetComponent<RadarTarget>();
                _RadarTarget[0].enabled = false;
                _RadarTarget[1] = temp_second_WP.GetComponent<RadarTarget>();
                _RadarTarget[1].enabled = false;
                _RadarTarget[2] = temp_third_WP.GetComponent<RadarTarget>();
                _RadarTarget[2].enabled = false;
                _RadarTarget[3] = temp_fourth_WP.GetComponent<RadarTarget>();
                _RadarTarget[3].enabled = false;
                _RadarTarget[4] = temp_final_WP.GetComponent<RadarTarget>();
                _RadarTarget[4].enabled = false;
                _RadarTarget[5] = temp_Car.GetComponent<RadarTarget>();
                _RadarTarget[5].enabled = false;
                // Инициализация Targets 
                PS = temp_Training_Objects.transform.Find("ParticleSystem_Target").GetComponent<ParticleSystem>();
                //
                temp_Shoot_Targets = temp_Training_Objects.GetComponentsInChildren<HP_Targets>();
                // Each shooting target gets one pointer. The pointers are parented under the
                // training objects, so destroying those in CleanAll removes the pointers too.
                Arrow_Targets = new GameObject[temp_Shoot_Targets.Length];
                for (int i = 0; i < temp_Shoot_Targets.Length; i++) {
                    Arrow_Targets[i] = Instantiate(Resources.Load("Prefabs/Missions/Steal/Pointer"), temp_Shoot_Targets[i].transform.position, temp_Shoot_Targets[i].transform.rotation) as GameObject;
                    Arrow_Targets[i].transform.SetParent(temp_Training_Objects.transform);
                    Arrow_Targets[i].GetComponent<Look_at>().Pos_target = temp_Shoot_Targets[i].gameObject;
                    Arrow_Targets[i].SetActive(false);
                    // Gives each target a back-reference to this component, the shared particle
                    // system and its index in Arrow_Targets.
                    temp_Shoot_Targets[i]._Mission_Training = gameObject.GetComponent<Mission_Training>();
                    temp_Shoot_Targets[i].PS = PS;
                    temp_Shoot_Targets[i].Massive_index = i;
                }
                // --
                Warp_Weapon_Shop.gameObject.SetActive(false); 
                // --
                State_mission = 1;
                break;
            case 1:
                temp_first_WP.SetActive(true);
                _RadarTarget[0].enabled = true;
                State_mission = 2;
                // The second add_Message argument goes from 0 to 10 as the states advance, except
                // in state 8, which sends nothing.
                scr_Mission_Controller.add_Message(0, 0, 0);
                break;
            case 2:
                temp_first_WP.SetActive(false);
                _RadarTarget[0].enabled = false;
                temp_CarArrow.SetActive(true);
                _RadarTarget[5].enabled = true;
                State_mission = 3;
                scr_Mission_Controller.add_Message(0, 1, 0);
                break;
            case 3:
                temp_CarArrow.SetActive(false);
                _RadarTarget[5].enabled = false;
                temp_second_WP.SetActive(true);
                _RadarTarget[1].enabled = true;
                State_mission = 4;
                scr_Mission_Controller.add_Message(0, 2, 0);
                break;
            case 4:
                temp_second_WP.SetActive(false);
                _RadarTarget[1].enabled = false;
                // Reveals the shop warp and its radar marker. Update's state 5 then waits for
                // Warp_Weapon_Shop.temp to become non-null.
                Warp_Weapon_Shop.gameObject.SetActive(true);
                Warp_Weapon_Shop.gameObject.GetComponent<RadarTarget>().enabled = true;
                State_mission = 5;
                scr_Mission_Controller.add_Message(0, 3, 0);
                break;
            case 5:
                // Runs when the shop is entered, before the shotgun purchase is tracked in state
                // 6.
                scr_Mission_Controller.SaveLoadMoney(524);
                State_mission = 6;
                scr_Mission_Controller.add_Message(0, 4, 0);
                break;
            case 6:
                State_mission = 7;
                scr_Mission_Controller.add_Message(0, 5, 0);
                break;
            case 7:
                State_mission = 8;
                scr_Mission_Controller.add_Message(0, 6, 0);
                break;
            case 8:
                // Leaving the shop reveals the third waypoint, the shooting point. State 9 then
                // waits for the player or a car to reach it.
                temp_third_WP.SetActive(true);
                _RadarTarget[2].enabled = true;
                State_mission = 9;
                break;
            case 9:
                temp_third_WP.SetActive(false);
                _RadarTarget[2].enabled = false;
                //
                for (int i = 0; i < temp_Shoot_Targets.Length; i++) {
                    Arrow_Targets[i].SetActive(true);
                }
                //
                State_mission = 10;
                scr_Mission_Controller.add_Message(0, 7, 0);
                break;
            case 10:
                for (int i = 0; i < temp_Shoot_Targets.Length; i++) {
                    Arrow_Targets[i].SetActive(false);
                }
                temp_fourth_WP.SetActive(true);
                _RadarTarget[3].enabled = true;
                State_mission = 11;
                scr_Mission_Controller.add_Message(0, 8, 0);
                break;
            case 11:
                // Health at 75 or above is lowered by 25 in both the UI copy and the static value,
                // for example 100 becomes 75. Lower health is left alone, so state 12 still has
                // room for a rise.
                if (UI_element.HP_player >= 75) {
                    scr_Mission_Controller.scr_UI_element.HP_player_temp -= 25;
                    UI_element.HP_player -= 25;
                }
                scr_Mission_Controller.SaveLoadMoney(25);
                // Seeds old_HP with the health after any reduction, so the first frame of state 12
                // compares against this value.
                old_HP = UI_element.HP_player;
                temp_fourth_WP.SetActive(false);
                _RadarTarget[3].enabled = false;
                State_mission = 12;
                scr_Mission_Controller.add_Message(0, 9, 0);
                break;
            case 12:
                temp_final_WP.SetActive(true);
                _RadarTarget[4].enabled = true;
                State_mission = 13;
                scr_Mission_Controller.add_Message(0, 10, 0);
                break;
            case 13:
                // Reached only when something calls Training_Mission in state 13. Enter_Point's
                // final waypoint calls End_Mission directly.
                End_Mission();
                break;
        }
        // Logs the state after the switch, which is the new state when a step advanced.
        Debug.Log("Mission State = " + State_mission);
    }

    //
    public void CleanAll() {
        // Removes only the radar targets that have a radar and were actually added, and leaves the
        // others untouched.
        for (int i = 0; i < _RadarTarget.Length; i++) {
            if (_RadarTarget[i].radar & _RadarTarget[i].is_added_To_Radar) {
                _RadarTarget[i].RemoveTarget();
            }
        }
        // Destroying the prefab instance also removes the shooting-target pointers parented under
        // it in state 0.
        Destroy(temp_Training_Objects);
        // Frees loaded assets, such as the prefabs from Resources.Load, once nothing references
        // them.
        Resources.UnloadUnusedAssets();
    }


    // Put information 
    public void guide(int guide_Number, bool t_isMission, bool t_isGuide) {
        // The arguments are always stored. The switch runs only when t_isMission is false;
        // otherwise Update calls back later with false once the briefing ends.
        old_guide_number = guide_Number;
        isMission = t_isMission;
        isGuide = t_isGuide;
        if (isMission == false) {
            switch (guide_Number) {
                // Case 0 ends guidance. It destroys only the pointer in slot 0.
                case 0:
                    isGuide = false;
                    Destroy(Arrow_Targets[0]);
                    Resources.UnloadUnusedAssets();
                    break;
                case 1:
                    isGuide = true;
                    scr_Mission_Controller.radar_targets[1].gameObject.SetActive(true);
                    scr_Mission_Controller.radar_targets[1].enabled = true;
                    // Replacing the array drops the references to any earlier pointers without
                    // destroying them. Case 1 leaves its pointer inactive, while cases 2 and 3
                    // leave theirs active at scale 2 with their own height offsets.
                    Arrow_Targets = new GameObject[1];
                    Arrow_Targets[0] = Instantiate(Resources.Load("Prefabs/Missions/Steal/Pointer"), Vector3.zero, Quaternion.identity) as GameObject;
                    Arrow_Targets[0].GetComponent<Look_at>().Pos_target = scr_Mission_Controller.Car_Pizza_RT.gameObject;
                    Arrow_Targets[0].SetActive(false);
                    break;
                case 2: 
                    isGuide = true;
                    scr_Mission_Controller.Car_Medic_RT.gameObject.SetActive(true);
                    scr_Mission_Controller.Car_Medic_RT.enabled = true;
                    Arrow_Targets = new GameObject[1];
                    Arrow_Targets[0] = Instantiate(Resources.Load("Prefabs/Missions/Steal/Pointer"), Vector3.zero, Quaternion.identity) as GameObject;
                    Arrow_Targets[0].GetComponent<Look_at>().Pos_target = scr_Mission_Controller.Car_Medic_RT.gameObject;
                    Arrow_Targets[0].GetComponent<Look_at>().Height_offset = 4;
                    Arrow_Targets[0].gameObject.transform.localScale = new Vector3(2, 2, 2);
                    break;
                case 3:
                    isGuide = true;
                    scr_Mission_Controller.Car_Taxi_RT.gameObject.SetActive(true);
                    scr_Mission_Controller.Car_Taxi_RT.enabled = true;
                    Arrow_Targets = new GameObject[1];
                    Arrow_Targets[0] = Instantiate(Resources.Load("Prefabs/Missions/Steal/Pointer"), Vector3.zero, Quaternion.identity) as GameObject;
                    Arrow_Targets[0].GetComponent<Look_at>().Pos_target = scr_Mission_Controller.Car_Taxi_RT.gameObject;
                    Arrow_Targets[0].GetComponent<Look_at>().Height_offset = 2.4f;
                    Arrow_Targets[0].gameObject.transform.localScale = new Vector3(2, 2, 2);
                    break;
            }
        }
    }

    // Обработчики событий точек взаимодействия
    public void Enter_Car()
    {
        // Advances only in state 3, when the car pointer and marker are shown. Entering the car at
        // any other time does nothing here.
        if (State_mission == 3) {
            Training_Mission();
        }
    }

    /// <summary>
    /// A Player-tagged trigger advances states 2, 4, 9 and 11, ends the mission in state 13 and is
    /// ignored in state 3. In states 4 and 9, a TrafficCar-tagged collider also starts braking, and
    /// Update advances once that car stops.
    /// </summary>
    public void Enter_Point(Collider other, Mission_AddTimer Ent_Pt)
    {
        if (isMission) {
            switch (State_mission) {
                case 3:
                    break;
                case 2:// 1 Waypoint
                    if (other.collider.tag == "Player") {
                        Training_Mission();
                    }
                    break;
                case 4:// 2 Waypoint
                    if (other.transform.tag == "TrafficCar") {
                        isCarStop = true;
                        // The collider's parent is the object that gets braked, so it must carry
                        // the rigidbody that Update slows.
                        temp_col_car = other.transform.parent.gameObject;
                    }
                    if (other.collider.tag == "Player") {
                        Training_Mission();
                    }
                    break;
                case 9:// 3 Waypoint
                    if (other.transform.tag == "TrafficCar") {
                        isCarStop = true;
                        temp_col_car = other.transform.parent.gameObject;
                    }
                    if (other.collider.tag == "Player") {
                        Training_Mission();
                    }
                    break;
                case 11:// 4 Waypoint
                    if (other.collider.tag == "Player") {
                        Training_Mission();
                    }
                    break;
                case 13:// Final Waypoint
                    if (other.collider.tag == "Player") {
                        End_Mission();
                    }
                    break;
            }
        }
    }


    // For Start
    private IEnumerator Start_Find(float timer){
        // Start passes 3, so the UI lookup waits three seconds before finding the main camera's
        // UI_element.
        yield return new WaitForSeconds(timer);
        _UI_element = Camera.main.GetComponent<UI_element>();
    }
}
