// The mission framework and the endless missions, X1 to X6 and X9, through the scripts as
// "testlevel" joins them, with the mission prefabs the level registers.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads "testlevel" by way of the menu, moves the player and cars with Put and GetIn,
/// waits with Seconds or StepUntil, then checks the mission controller's state, the HUD texts and
/// the saved money.
/// </summary>
public class MissionTests : GameTest
{
    private UI_element ui;
    private select_control select;
    private GTA_Controller player;
    private Mission_Controller mc;

    // Statics a previous test's car or pick-up left set.
    public MissionTests() { UI_element.status_player = IK_Manager.current_is_stealing = false; }

    private void Load()
    {
        PlayerPrefs.SetInt("new_Mission", 1); // a fresh save starts the first story mission at once
        // The menu scene loads first so that its start-up runs; the level then gets 30 frames for
        // the missions to boot before the scripts are looked up.
        Host.LoadLevel("menu");
        Host.Step();
        Host.LoadLevel("testlevel");
        Host.Step(30);
        ui = Find<UI_element>();
        select = Find<select_control>();
        player = Find<GTA_Controller>();
        mc = Scenes.Missions.GetComponent<Mission_Controller>();
    }

    /// <summary>
    /// This reads straight from prefs, so it shows money only once the game has saved it.
    /// </summary>
    private static int Money { get { return PlayerPrefs.GetInt("pl_m"); } }

    private void Put(GameObject go, Vector3 at)
    {
        go.transform.position = at;
        // The three frames let triggers and updates notice the new position before the caller
        // checks anything.
        Host.Step(3);
    }

    // Stands at the car's door and taps USE, as the HUD's button does.
    private void GetIn(GameObject car)
    {
        Put(player.gameObject, car.transform.position);
        ui.button_USE.onClick.Invoke();
        Host.Step(2);
    }

    [Fact]
    public void X1_ControllerBootsAndTheCareerZoneBriefsTheNextMission()
    {
        Load();
        // With new_Mission set, the controller boots at Miss_State 1 and the career zone offers
        // mission 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Miss_State"));
        Assert.Equal(1, Scenes.CareerZone.GetComponent<Mission_AddTimer>().Mission);
        Put(player.gameObject, Scenes.CareerZone.transform.position);
        // After 0.4 s the zone has started the briefing, which shows for 15 s; mission_task[18]
        // then replaces it and hides after a further 5.1 s.
        Seconds(0.4f);
        Assert.Equal(Localization.mission_text[4], ui.text_briefing.text);
        Assert.True(mc.isAnyMission);
        // While a mission runs, the career zone, the weapon-shop warp and the Mike_Missions object
        // are all hidden.
        Assert.False(Scenes.CareerZone.activeSelf || mc.Warp_WeaponShop_RT.gameObject.activeSelf || mc.Mike_Missions.gameObject.activeSelf);
        Seconds(15f);
        Assert.False(ui.text_briefing.gameObject.activeSelf);
        Assert.Equal(Localization.mission_task[18], ui.text_message.text);
        Assert.True(mc.radar_targets[1].gameObject.activeSelf);
        Assert.Equal(mc.Car_Pizza_RT.gameObject, mc.GetComponent<Mission_Training>().Arrow_Targets[0].GetComponent<Look_at>().Pos_target);
        Seconds(5.1f);
        Assert.False(ui.text_message.gameObject.activeSelf);
        // The guide's pizza job starts once, its briefing shown.
        StartPizza(false);
        Assert.True(mc.isBriefing && mc.GetComponent<Mission_Pizza_infin>().isMission);
        // Starting the guide's pizza job moves the career on to Miss_State 2.
        Assert.Equal(2, PlayerPrefs.GetInt("Miss_State"));
    }

    [Fact]
    public void X2_GettingIntoCarTaxiOrCarMedicStartsItsMissionAndLeavingEndsIt()
    {
        Load();
        var taxi = mc.GetComponent<Mission_Taxi_infin>();
        GetIn(Scenes.CarTaxi);
        Assert.True(taxi.isMission && mc.UI_info_Taxi_missions.activeSelf);
        Assert.Equal(Localization.mission_text[0], ui.text_briefing.text);
        Assert.Equal(Localization.Text_Timer + " 0:00", mc.Text_Taxi_Time.text);
        // A second USE gets out of the car, which ends the mission and shows mission_task[4].
        ui.button_USE.onClick.Invoke();
        Host.Step();
        Assert.False(taxi.isMission || mc.UI_info_Taxi_missions.activeSelf || mc.isAnyMission);
        Assert.Equal(Localization.mission_task[4], ui.text_message.text);
        GetIn(Scenes.CarMedic);
        Assert.True(mc.GetComponent<Mission_Medic_infin>().isMission);
        Assert.Equal(Localization.mission_text[1], ui.text_briefing.text);
    }

    [Fact]
    public void BriefingSkipHidesItAtOnceElseItShowsFifteenSeconds()
    {
        Load();
        GetIn(Scenes.CarTaxi);
        // At 14.5 s into the taxi briefing it still shows, and at 15.5 s it is gone; for the
        // ambulance, Button_Briefing_Stop hides it at once.
        Seconds(14.5f);
        Assert.True(mc.isBriefing && ui.text_briefing.gameObject.activeSelf);
        Seconds(1f);
        Assert.False(mc.isBriefing || ui.text_briefing.gameObject.activeSelf);
        ui.button_USE.onClick.Invoke();
        GetIn(Scenes.CarMedic);
        mc.Button_Briefing_Stop();
        Assert.False(mc.isBriefing || ui.text_briefing.gameObject.activeSelf);
    }

    [Fact]
    public void X3_TaxiPaysEachFareByTimeAndSendsItToAnotherSector()
    {
        Load();
        var taxi = mc.GetComponent<Mission_Taxi_infin>();
        GetIn(Scenes.CarTaxi);
        int money = Money;
        GameObject drop = null;
        // Drives to the pickup, waits the given share of the fare's time, drives to the drop-off.
        Func<float, float> fare = share =>
        {
            Put(Scenes.CarTaxi, taxi.First_point.transform.position);
            drop = taxi.Last_point;
            // A fare's time is its straight distance from the pickup divided by 8, and share is
            // the fraction of that time spent before arriving.
            float time = Vector3.Distance(Scenes.CarTaxi.transform.position, drop.transform.position) / 8f;
            Seconds(time * share);
            Put(Scenes.CarTaxi, drop.transform.position);
            return time;
        };
        Assert.Contains(taxi.First_point.GetComponent<RadarTarget>(), taxi.RadarTarget_4);
        float t = fare(0.5f);
        Assert.Contains(drop.GetComponent<RadarTarget>(), taxi.RadarTarget_3);
        // Pay drops with lateness: with t = 50, half time pays (int)(50·0.9·1.2) = 54, nine tenths
        // pays (int)(50·0.6·1.3) = 39, and a late arrival pays (int)(50·0.2·2) = 20.
        Assert.Equal(money += (int)(t * 0.9f * 1.2f), Money);
        Assert.Equal(Localization.mission_task[0], ui.text_message.text);
        // The first fare runs from sector 4 to sector 3, and the next pickup waits in sector 3.
        Assert.Contains(taxi.First_point.GetComponent<RadarTarget>(), taxi.RadarTarget_3);
        t = fare(0.9f);
        Assert.Equal(money += (int)(t * 0.6f * 1.3f), Money);
        Assert.Equal(Localization.mission_task[1], ui.text_message.text);
        Assert.Equal(Localization.mission_task[2] + 2, mc.Text_Taxi_Fares.text);
        t = fare(1.1f);
        Assert.Equal(money + (int)(t * 0.2f * 2), Money);
        Assert.Equal(Localization.mission_task[3], ui.text_message.text);
        // A late fare still pays, but the fare count stays at 2.
        Assert.Equal(Localization.mission_task[2] + 2, mc.Text_Taxi_Fares.text);
        // Sector 1's drop-off is drawn from its own points, not tied to the pickup's index there.
        RadarTarget[][] sectors = { taxi.RadarTarget_1, taxi.RadarTarget_2, taxi.RadarTarget_3, taxi.RadarTarget_4, taxi.RadarTarget_5, taxi.RadarTarget_6 };
        bool free = false;
        // Up to 40 fares are driven until one has its drop-off in sector 1 at an index other than
        // the pickup's index in its own sector.
        for (int k = 0; k < 40 && !free; k++)
        {
            // IndexOf gives −1 for each array that lacks the pickup, so Max yields its index in
            // the array that holds it.
            int at = sectors.Max(a => Array.IndexOf(a, taxi.First_point.GetComponent<RadarTarget>()));
            Put(Scenes.CarTaxi, taxi.First_point.transform.position);
            int to = Array.IndexOf(taxi.RadarTarget_1, taxi.Last_point.GetComponent<RadarTarget>());
            free = to >= 0 && to != at;
            Put(Scenes.CarTaxi, taxi.Last_point.transform.position);
        }
        Assert.True(free);
    }

    private Mission_Pizza_infin StartPizza(bool skip = true)
    {
        var pizza = mc.GetComponent<Mission_Pizza_infin>();
        // The player at the job's start, which the pizzeria's "working" shows in its room.
        Put(player.gameObject, new Vector3(-8f, 1000f, 9f));
        // The pizza mission prefab, spawned at the origin, starts the job for a player standing at
        // its start point; 0.5 s lets it begin, and the briefing is skipped unless skip is false.
        UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Missions/Pizza_mission"), Vector3.zero, Quaternion.identity);
        Seconds(0.5f);
        if (skip) mc.Button_Briefing_Stop();
        Host.Step(2);
        return pizza;
    }

    [Fact]
    public void X4_PizzaLoadsTheBoxesOfItsLevelDeliversThemAndLevelsUp()
    {
        Load();
        Mission_Pizza_infin pizza = StartPizza();
        Assert.True(pizza.isMission && mc.UI_info_infinity_missions.activeSelf);
        // Level 1 loads one box, tagged Steal.
        Assert.Single(GameObject.FindGameObjectsWithTag("Steal"));
        GameObject box = GameObject.FindGameObjectWithTag("Steal");
        // The player stands 0.95 short of the box along z and 0.5 lower; the raycast below fills
        // ik._hit as the IK pass would, so pressing E picks up the box.
        Put(player.gameObject, box.transform.position - new Vector3(0f, 0.5f, 0.95f));
        IK_Manager ik = player.a.GetComponent<IK_Manager>();
        // The IK pass's ray in front of the player.
        Physics.Raycast(player.transform.position + Vector3.up * 0.2f, player.transform.forward, out ik._hit);
        Host.PressKey(KeyCode.E);
        Host.Step();
        Assert.Same(box, pizza.temp_pick_obj);
        GameObject car = GameObject.Find("Car_pizza");
        // Pressing E 4.2 short of the car along z loads the box, so Steal_Count becomes 1 and the
        // box hides.
        Put(player.gameObject, car.transform.position - new Vector3(0f, 0f, 4.2f));
        Host.PressKey(KeyCode.E);
        Host.Step(2);
        Assert.Equal(1, pizza.Steal_Count);
        Assert.False(box.activeSelf);
        GetIn(car);
        // One house is marked; reaching it shows the finish point, and arriving there pays 20,
        // lifts the job to level 2 with two boxes and two houses, and clears status_player.
        RadarTarget house = pizza.Waypoints.Single(w => w.gameObject.activeSelf);
        Put(car, house.transform.position);
        Assert.True(pizza.RadarTarget_finishPoint.gameObject.activeSelf);
        Put(car, pizza.RadarTarget_finishPoint.transform.position);
        Host.Step(2);
        Assert.Equal(20, Money);
        Assert.Equal(Localization.Text_lvl_mission + " 2", mc.Text_lvl_mission.text);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Steal").Length);
        Assert.Equal(2, pizza.Waypoints.Count(w => w.gameObject.activeSelf));
        Assert.False(UI_element.status_player);
    }

    [Fact]
    public void EndlessMissionsFailWhenTheirTwoMinutesRunOut()
    {
        Load();
        Mission_Pizza_infin pizza = StartPizza();
        // At 119 s the job still runs, and by 121 s it has stopped: its HUD is hidden,
        // mission_task[5] shows, the boxes are gone and the pizza car's radar target is back.
        Seconds(119f);
        Assert.True(pizza.isMission);
        Seconds(2f);
        Assert.False(pizza.isMission || mc.UI_info_infinity_missions.activeSelf);
        Assert.Equal(Localization.mission_task[5], ui.text_message.text);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Steal"));
        Assert.True(mc.Car_Pizza_RT.gameObject.activeSelf);
        var medic = mc.GetComponent<Mission_Medic_infin>();
        GetIn(Scenes.CarMedic);
        mc.Button_Briefing_Stop();
        // The ambulance job fails the same way at two minutes and hides all its patients.
        Seconds(121f);
        Assert.False(medic.isMission || mc.isAnyMission);
        Assert.Equal(Localization.mission_task[5], ui.text_message.text);
        Assert.DoesNotContain(medic.Waypoints, w => w.gameObject.activeSelf);
        // Out and in again, the next ambulance job shows its patient and runs its timer.
        ui.button_USE.onClick.Invoke();
        GetIn(Scenes.CarMedic);
        mc.Button_Briefing_Stop();
        Host.Step(2);
        Assert.Single(medic.Waypoints, w => w.gameObject.activeSelf);
        Assert.True(mc.UI_info_infinity_missions.activeSelf);
    }

    [Fact]
    public void X5_AmbulancePaysPerPatientAtTheHospitalAndLevelsUp()
    {
        Load();
        var medic = mc.GetComponent<Mission_Medic_infin>();
        GetIn(Scenes.CarMedic);
        mc.Button_Briefing_Stop();
        Host.Step(2);
        // Level 1 shows one patient, and the hospital stays hidden until that patient is aboard.
        Mission_AddTimer injured = medic.Waypoints.Single(w => w.gameObject.activeSelf);
        Assert.False(medic.Waypoint_Finish.gameObject.activeSelf);
        Put(Scenes.CarMedic, injured.transform.position);
        Assert.Equal(1, medic.Steal_Count);
        Assert.Equal("+10 sec", mc.Text_Infin_addTime.text);
        Put(Scenes.CarMedic, medic.Waypoint_Finish.transform.position);
        // Delivering pays (int)(10 + 2·1.4) = (int)12.8 = 12, and the job moves to level 2 with
        // two patients.
        Assert.Equal((int)(10 + 2 * 1.4f), Money);
        Assert.Equal(2, medic.Waypoints.Count(w => w.gameObject.activeSelf));
        Assert.Equal(Localization.Text_lvl_mission + " 2", mc.Text_lvl_mission.text);
        // Shown again under the car, the hospital is entered anew and hides.
        Host.Step(2);
        Assert.False(medic.Waypoint_Finish.gameObject.activeSelf);
    }

    [Fact]
    public void X6_TrainingLeadsFromPointToCarAndItsTargetsBreak()
    {
        Load();
        var training = mc.GetComponent<Mission_Training>();
        mc.number_of_Mission = 0;
        // The training mission is started by hand as mission 0; it waits at state 2 for the first
        // point, then asks for the car with mission_task[8], and getting in leads to state 4.
        mc.StartCoroutine(mc.StartMission(0));
        mc.Button_Briefing_Stop();
        Host.Step(2);
        Assert.Equal(2, training.State_mission);
        Assert.Equal(Localization.mission_task[7], ui.text_message.text);
        Put(player.gameObject, GameObject.Find("First_Waypoint").transform.position);
        Assert.Equal(Localization.mission_task[8], ui.text_message.text);
        GetIn(GameObject.Find("Training_car"));
        Assert.Equal(4, training.State_mission);
        Assert.True(GameObject.Find("Second_Waypoint").activeSelf);
        HP_Targets shot = GameObject.Find("Target_1").GetComponent<HP_Targets>();
        // A target survives one 30-point hit and breaks on the second: it hides itself and the
        // arrow at its Massive_index, counts one, and its particle system is moved to where it
        // stood.
        shot.SendMessage("ApplyDamage", 30f);
        Assert.True(shot.gameObject.activeSelf);
        shot.SendMessage("ApplyDamage", 30f);
        Assert.False(shot.gameObject.activeSelf || training.Arrow_Targets[shot.Massive_index].activeSelf);
        Assert.Equal(1, training.Target_Count);
        Assert.Equal(shot.transform.position, shot.PS.transform.position);
        // Driven to the second point, the player gets the gun money on entering the weapon shop.
        Put(GameObject.Find("Training_car"), GameObject.Find("Second_Waypoint").transform.position);
        // Reaching the second point leads to state 5, and entering the weapon shop leads to state
        // 6 with 524 money.
        Assert.True(StepUntil(() => training.State_mission == 5));
        Put(player.gameObject, training.Warp_Weapon_Shop.transform.position);
        Assert.True(StepUntil(() => training.State_mission == 6));
        Assert.Equal(524, Money);
    }

    [Theory]
    [InlineData(2, "Car_medic")]
    [InlineData(3, "Car_taxi")]
    public void X6_GuideShowsItsCarAndGettingInAdvancesTheCareer(int state, string car)
    {
        // Miss_State 2 points the guide at the ambulance and 3 at the taxi; getting into that car
        // raises Miss_State by one, ends the guide and starts the car's mission.
        PlayerPrefs.SetInt("Miss_State", state);
        Load();
        Put(player.gameObject, Scenes.CareerZone.transform.position);
        Seconds(0.4f);
        mc.Button_Briefing_Stop();
        Host.Step(2);
        var training = mc.GetComponent<Mission_Training>();
        GameObject arrow = training.Arrow_Targets[0];
        Assert.Equal(car, arrow.GetComponent<Look_at>().Pos_target.name);
        GetIn(GameObject.Find(car));
        Assert.Equal(state + 1, PlayerPrefs.GetInt("Miss_State"));
        // A destroyed GameObject converts to false, so this also checks that the arrow is gone.
        Assert.False(arrow || training.isGuide);
        Assert.True(state == 2 ? mc.GetComponent<Mission_Medic_infin>().isMission : mc.GetComponent<Mission_Taxi_infin>().isMission);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void X9_FlyThroughFreezesThePlayerAndReturnsControl(bool blackFinish)
    {
        Load();
        // As the pizzeria and the missions do around a fly-through, the orbit rig stands still.
        Scenes.MainCamera.GetComponent<GTA_CameraOrbit>().enabled = false;
        Transform[] path = { new GameObject("A").transform, new GameObject("B").transform };
        path[0].position = new Vector3(10f, 5f, 0f);
        path[1].position = new Vector3(10f, 5f, 10f);
        Transform after = new GameObject("After").transform;
        after.position = new Vector3(3f, 0f, 3f);
        // A two-point path 10 long at height 5, run by Initialization and then by Comparison,
        // which is called each frame as an update would call it.
        var cams = new Mission_Cameras { cameras = new[] { new Cameras { transforms = path, speed_camera = 5f, close_dist = 0.5f,
            isCanLerp = true, isBlack_in_Finish = blackFinish, player_pos_after = after } } };
        cams.Initialization();
        Vector3 start = Scenes.MainCamera.transform.position;
        GameObject controls = ui.button_control_player.transform.parent.gameObject;
        cams.Comparison();
        // During the flight, input is off, player.c and the control group are disabled, and the
        // rigidbody is kinematic.
        Assert.False(player.isCanInput || player.c.enabled || controls.activeSelf);
        Assert.True(player.rigidbody.isKinematic);
        for (int i = 0; i < 2000 && cams.cameras[0].isCanLerp; i++)
        {
            Host.Step();
            cams.Comparison();
        }
        Assert.False(cams.cameras[0].isCanLerp);
        Assert.True(player.isCanInput && player.c.enabled && controls.activeSelf && Scenes.MainCamera.activeSelf);
        Assert.False(player.rigidbody.isKinematic);
        Assert.Equal(after.position, player.transform.position);
        // With a black finish, the camera stays near the last path point, within close_dist 0.5;
        // without one, it returns to where it started, within 0.03.
        Assert.True(Vector3.Distance(blackFinish ? path[1].position : start, Scenes.MainCamera.transform.position) < (blackFinish ? 0.5f : 0.03f));
    }

    [Fact]
    public void X9_MissionLinesShowInOrderThenFadeAndTheLastOneCompletes()
    {
        Load();
        var lines = new Mission_Message { test_message_text = new[] { "One", "Two" }, id_message_text = new int[0] };
        // With the last argument false a line goes to the message text, and with true it goes to
        // the briefing; successive calls walk the lines in order and wrap: "One", "Two", "One".
        lines.SendMessage_text(false, mc, 0, false);
        Assert.Equal("One", ui.text_message.text);
        lines.SendMessage_text(false, mc, 0, true);
        Assert.Equal("Two", ui.text_briefing.text);
        Assert.True(ui.text_briefing.gameObject.activeSelf);
        lines.SendMessage_text(false, mc, 0, false);
        Assert.Equal("One", ui.text_message.text);
        // After 5.7 s the message has faded to alpha 0 and the briefing is hidden.
        Seconds(5.7f);
        Assert.Equal(0f, ui.text_message.canvasAlpha);
        Assert.False(ui.text_briefing.gameObject.activeSelf);
        var localized = new Mission_Message { isLocalize_complete = true, id_message_text = new[] { 7 }, test_message_text = new string[0] };
        // With isLocalize_complete set, id 7 picks mission_text[7] instead of a literal line.
        localized.SendMessage_text(false, mc, 0, false);
        Assert.Equal(Localization.mission_text[7], ui.text_message.text);
        // A line sent again 3 s later shows its own 5.1 s: the earlier fade no longer cuts it short.
        lines.SendMessage_text(false, mc, 0, true);
        Seconds(3f);
        lines.SendMessage_text(false, mc, 0, true);
        localized.SendMessage_text(false, mc, 0, false);
        // At 2.7 s after the later sends, which is 5.7 s after the first, the message is still
        // fully shown.
        Seconds(2.7f);
        Assert.Equal(1f, ui.text_message.canvasAlpha);
        Assert.True(ui.text_briefing.gameObject.activeSelf);
        // A true first argument with 100 shows mission_if[1] instead.
        localized.SendMessage_text(true, mc, 100, false);
        Assert.Equal(Localization.mission_if[1], ui.text_message.text);
    }

    [Fact]
    public void X9_LockPickHitPassesToTheNextLockMissGoesBackOne()
    {
        Load();
        var hacking = new Mission_Hacking { locks = new[] { new Locks { lock_speed = 10f }, new Locks { lock_speed = 10f } } };
        hacking.Initialize();
        // Start_unlock shows the lock UI, makes lock 0 active and hides the player control button.
        hacking.Start_unlock(true);
        Assert.True(ui.locks.gameObject.activeInHierarchy && hacking.locks[0].isActive);
        Assert.False(select.button_control_player.activeSelf);
        hacking.Comparison();
        // One Comparison at speed 10 moves lock 0's zone to x = 5.
        Assert.Equal(5f, hacking.locks[0].lock_zone.anchoredPosition.x);
        // A press with the zone at 5 is a hit and passes to lock 1; at 41 it misses and goes back
        // to lock 0, still at 5, so the next press returns to lock 1, where −40 is a hit that
        // finishes the last lock.
        ui.Button_unlock();
        Assert.True(hacking.locks[1].isActive && !hacking.locks[0].isActive);
        hacking.locks[1].lock_zone.anchoredPosition = new Vector2(41f, 0f);
        ui.Button_unlock();
        Assert.True(hacking.locks[0].isActive && !hacking.locks[1].isActive);
        ui.Button_unlock();
        hacking.locks[1].lock_zone.anchoredPosition = new Vector2(-40f, 0f);
        ui.Button_unlock();
        Assert.True(hacking.isFinish);
        Assert.False(ui.locks.gameObject.activeInHierarchy || hacking.locks[1].isActive);
        Assert.True(select.button_control_player.activeSelf);
    }
}
