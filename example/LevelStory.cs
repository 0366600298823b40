// The story missions of "testlevel": the Mission_manager zone that starts them, Mike's car and the
// rewards, and the mission prefabs that Mission_manager and Missions_TorveVel load by their
// Resources paths, built here as the editor's asset folder would hold them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Adds the story layer. AddStory builds the player's spine bones for IK, moves HUD buttons and
    /// panels to where the missions use them, and makes the Mission_manager zone with Mike's car
    /// and two reward pickups; StoryPrefabs and StealPrefabs then build each mission prefab under
    /// its Resources path. mission_names lists the six prefabs that StoryPrefabs makes, and the
    /// manager is linked both ways with AddMissions' Mission_Controller, so AddStory must run after
    /// AddMissions. Each mission is made by Mission, filled through Mark, CarMark, Npc, Clip and
    /// Shots, and passed to Done, which runs Placeholders.Fill and clears what is found at run
    /// time.
    /// </summary>
    public static Mission_manager Story;

    static partial void AddStory()
    {
        // Each new bone nests under the previous one: Animation, Bip01, Bip01 Pelvis and so on
        // down to Bip01 Spine2.
        Transform bone = Player.transform.Find("Animation");
        bone.GetComponent<IK_Manager>().useIK = true;
        foreach (string name in new[] { "Bip01", "Bip01 Pelvis", "Bip01 Spine", "Bip01 Spine1", "Bip01 Spine2" })
            bone = Child(bone.gameObject, name).transform;

        // The player's buttons sit on the player's control panel, which the missions hide and show.
        Transform panel = MainCamera.GetComponent<select_control>().button_control_player.transform;
        // With worldPositionStays false, both buttons keep their local layout inside the control
        // panel.
        MainCamera.GetComponent<UI_element>().button_control_player.transform.SetParent(panel, false);
        MainCamera.GetComponent<UI_element>().button_kick.transform.SetParent(panel, false);

        // The zone stands at (10,0,0) with a 3x2x3 trigger, a marker mesh and its own RadarTarget.
        GameObject zone = Inactive("Mission_manager", typeof(RadarTarget));
        zone.transform.position = new Vector3(10f, 0f, 0f);
        Trigger(zone, 3f);
        Child(zone, "Marker", typeof(MeshRenderer));
        Story = zone.AddComponent<Mission_manager>();
        Story.mission_names = new[] { "Mission_2", "Mission_Reward", "Mission_3", "Mission_Mike_breaking_steal", "Mission_4", "Mission_5" };
        // The controller and the manager point at each other.
        Story.scr_Mission_Controller = Missions.GetComponent<Mission_Controller>();
        Story.scr_Mission_Controller.scr_Mission_manager = Story;
        // Mike's car at (16,0,8) carries six hidden Box children for Steal_obj, driver and
        // passenger seats, and isDontDestroy.
        GameObject mike = BuildCar("Car_Mike", new Vector3(16f, 0f, 8f));
        var boxes = mike.AddComponent<Steal_obj>();
        boxes.steal_box = new GameObject[6];
        for (int i = 0; i < 6; i++) (boxes.steal_box[i] = Child(mike, "Box_" + i)).SetActive(false);
        var control = mike.GetComponent<CarControl>();
        control.position_driver = Child(mike, "Driver").transform;
        control.position_passenger = Child(mike, "Passenger").transform;
        control.isDontDestroy = true;
        Story.car_Mike = mike.transform;
        // Point sets a world position, so the car point lies at (6,0,8) wherever the zone stands.
        Story.car_Mike_point = Point(zone, "Car_Mike_point", 6f, 8f);
        Story.Rewards = new GameObject[2];
        // Rewards sit at (30,0,-20) and (40,0,-20), each with a 2x2x2 trigger whose Pointer sends
        // SaveLoadMoney with 500 to the zone when the player enters. Rewards keeps what Activate
        // returns.
        for (int i = 0; i < 2; i++)
        {
            GameObject reward = Inactive("Reward_" + i);
            reward.transform.position = new Vector3(30f + 10f * i, 0f, -20f);
            Trigger(reward, 2f);
            Child(reward, "Marker", typeof(RadarTarget));
            Pointer pay = reward.AddComponent<Pointer>();
            pay.reaction_tags = new[] { "Player" };
            pay.object_taker = zone;
            pay.name_taker = "SaveLoadMoney";
            pay.mode = Pointer.types_message.m_int;
            pay.int_message = 500;
            Story.Rewards[i] = Activate(reward);
        }
        // The mission's health bar (Mission_3) sits in a HUD panel with its label.
        Transform line = MainCamera.GetComponent<UI_element>().image_Mission_HP_Line.transform;
        // The bar moves into a new Mission_HP child of the gameplay panel, with a Text under the
        // bar; the new panel starts hidden.
        line.SetParent(Child(MainCamera.GetComponent<UI_element>().Gameplay_Panel, "Mission_HP").transform, false);
        Child(line.gameObject, "Text", typeof(Text));
        line.parent.gameObject.SetActive(false);
        // The lock-pick panel (Mission_Hacking) in the HUD: rows of a target and a sweeping zone,
        // then the unlock button; the radar blinks at Mike's garages.
        UI_element ui = MainCamera.GetComponent<UI_element>();
        // Three rows, 100 wide and 20 high, each with a 100-wide Target and a 20-wide Zone, then a
        // 40-wide button wired to UI_element.Button_unlock; MissionMike gives its hacking_manager
        // three Locks to match.
        ui.locks.SetParent(ui.Gameplay_Panel.transform, false);
        for (int i = 0; i < 3; i++)
        {
            RectTransform row = Rect(ui.locks, "Lock_" + i, 100f);
            Rect(row, "Target", 100f);
            Rect(row, "Zone", 20f);
        }
        Rect(ui.locks, "Button_unlock", 40f).gameObject.AddComponent<Button>().onClick.AddListener(ui.Button_unlock);
        ui.locks.gameObject.SetActive(false);
        ui.radar.gameObject.AddComponent<Animator>();
        // The prefabs are built while Mike's car and the zone are still off; those two are
        // activated last.
        StoryPrefabs();
        StealPrefabs();
        Activate(mike);
        Activate(zone);
    }

    private static void StoryPrefabs()
    {
        GameObject m = Mission("Mission_2", typeof(Mission_2));
        var m2 = m.GetComponent<Mission_2>();
        // Mission_2 pays 500 and uses plain text lines instead of localized ids; its three markers
        // lie along z 20 at x 20, 40 and 60.
        m2.won_Money = 500;
        m2.messager.test_message_text = new[] { "Mike: a dealer owes me. Make him pay.", "Go to the marker", "Beat the dealer",
            "Dealer: fine, I'll talk...", "Catch the witness", "Get away from here" };
        m2.poiners = new[] { Mark(m, "point_1", 20f, 20f), Mark(m, "point_2", 40f, 20f), Mark(m, "point_finish", 60f, 20f) };
        // The dealer has 1000 HP and a radar marker; the sniper and the witness have 100.
        m2.sniper_target = Npc(m, "Dealer", 20f, 26f, 1000, true);
        m2.sniper = Npc(m, "Sniper", 30f, 40f, 100);
        // The sniper's AK47 is a child with its own Trail child, apart from the weapon prefabs
        // AddRooms registers.
        GameObject gun = Child(m2.sniper.gameObject, "AK47", typeof(AudioSource), typeof(GTA_WeaponManager));
        m2.sniper.shooting.scr_GTA_WeaponManager = gun.GetComponent<GTA_WeaponManager>();
        gun.GetComponent<GTA_WeaponManager>().trail = Child(gun, "Trail", typeof(TrailInstance));
        m2.witness = Npc(m, "Witness", 40f, 26f, 100, true).gameObject;
        m2.witness.GetComponent<Bandit>().run_away_points = new[] { new Run_Away_points { points = new[] { Point(m, "Away", 40f, 60f) } } };
        m2.witness_2 = Child(m, "Witness_2");
        m2.car_witness = Child(m, "Car_witness", typeof(Animator));
        // Clip turns each pair into an event of the "Mission_2" state: Aiming at 1, Shooting at
        // 1.5, End_Aiming and End_Shooting both at 3, and Gansters_Gone at 4.
        m2.Car_mission = Clip(m, "Car_mission", "Mission_2", (1f, "Aiming"), (1.5f, "Shooting"), (3f, "End_Aiming"), (3f, "End_Shooting"), (4f, "Gansters_Gone")).gameObject;
        m2.driver = Child(m2.Car_mission, "Driver", typeof(Animator)).transform;
        m2.point_dealer_after = Point(m, "Dealer_after", 22f, 24f);
        // Four shots, all laid out around (20,24).
        m2.camera_manager.cameras = Shots(m, 4, 20f, 24f);
        Done(m, m2.messager);

        m = Mission("Mission_Reward", typeof(Mission_Reward));
        var reward = m.GetComponent<Mission_Reward>();
        // Mission_Reward pays 300 and takes its six lines by localized ids 45 to 50.
        reward.won_Money = 300;
        reward.messager.isLocalize_complete = true;
        reward.messager.id_message_text = new[] { 45, 46, 47, 48, 49, 50 };
        reward.positions = new[] { Point(m, "Stand", 12f, -4f) };
        reward.dealer = Npc(m, "Mike", 12f, -2f, 100);
        reward.camera_manager.cameras = Shots(m, 2, 12f, -4f);
        Done(m, reward.messager);

        Mission3();
        MissionMike();
        Mission4();

        m = Mission("Mission_5", typeof(Mission_5));
        var m5 = m.GetComponent<Mission_5>();
        m5.won_Money = 1000;
        m5.poiners = new[] { Mark(m, "point_1", 20f, -30f) };
        Done(m, m5.messager);
    }

    // Mission_3: Mike's fights and runs, then the pursuit with the player shooting from the pickup
    // that Car_AI_Missions drives along the route's waypoints (ReNamer fills its list as in the
    // editor); markers on the route report the pickup.
    private static void Mission3()
    {
        GameObject m = Mission("Mission_3", typeof(Mission_3));
        var m3 = m.GetComponent<Mission_3>();
        m3.won_Money = 700;
        m3.messager.isLocalize_complete = true;
        // Enumerable.Range(11, 15) gives ids 11 to 25; Mission_4 takes 26 to 34, Mike's job 35 to
        // 44 and the reward 45 to 50, so the blocks never overlap.
        m3.messager.id_message_text = Enumerable.Range(11, 15).ToArray();
        m3.poiners = new[] { Mark(m, "point_1", 60f, -40f), Mark(m, "point_2", 62f, -40f), Mark(m, "point_3", 90f, -40f) };
        m3.dealer = Npc(m, "Mike", 64f, -38f, 1000, true);
        m3.dealer.gameObject.AddComponent<ReMessager>().recipient = m;
        // Three sets of three away points: Away_i_j lies at x 70 + 8i + 3j on z -30, so set 0
        // covers x 70, 73, 76 and set 2 covers x 86, 89, 92.
        m3.dealer.run_away_points = Enumerable.Range(0, 3).Select(i => new Run_Away_points { points = Enumerable.Range(0, 3)
            .Select(j => Point(m, "Away_" + i + "_" + j, 70f + 8f * i + 3f * j, -30f)).ToArray() }).ToArray();
        // Fifteen marked enemies stand at x 66 to 80 on z -44; the first two each get one post 2
        // nearer on z, e.g. Enemy_0_post at (66,0,-42).
        m3.enemys = Enumerable.Range(0, 15).Select(i => Npc(m, "Enemy_" + i, 66f + i, -44f, 100, true)).ToArray();
        foreach (Bandit e in m3.enemys.Take(2))
            e.patrol.patrol_points = new[] { new Patrol.Patrol_point { point = Point(m, e.name + "_post", e.transform.position.x, -42f) } };
        m3.sniper = Npc(m, "Sniper", 80f, -50f, 100);
        m3.sniper.cur_weapon = WeaponSystemSetup.Weapon_Slots.RIFLE; // his car's clip sends "shooting"
        m3.dealer_from_car = Npc(m, "Dealer_from_car", 100f, -62f, 100);
        // car_1 reports at 0.2, car_2 and car_3 at 1, all through Take_message; car_4 is a bare
        // Animator with no events.
        m3.car_1 = Clip(m, "Car_1", "Mission_3", (0.2f, "Exit_human_car_1"));
        m3.car_2 = Clip(m, "Car_2", "Mission_3_3", (1f, "shooting"));
        m3.car_3 = Clip(m, "Car_3", "Mission_3_2", (1f, "Exit_human_car_3"));
        m3.car_4 = Child(m, "Car_4", typeof(Animator)).GetComponent<Animator>();
        // The enemy car and the pickup are built at world positions, then parented with
        // worldPositionStays true so they keep them.
        GameObject enemy = BuildCar("Car_enemy_0", new Vector3(96f, 0f, -70f));
        enemy.transform.SetParent(m.transform, true);
        m3.car_Enemys = new[] { enemy.GetComponent<HP_obj>() };
        m3.car_Civilians = new GameObject[0];
        m3.car_pickup = BuildCar("Car_pickup", new Vector3(100f, 0f, -60f));
        m3.car_pickup.transform.SetParent(m.transform, true);
        m3.car_pickup.AddComponent<Car_AI_Missions>();
        // The shooter hangs under the pickup, but Npc sets its world position, (100,0,-61), one
        // unit ahead of the pickup; being kinematic, it moves only with its parent.
        m3.falsh_player = Npc(m3.car_pickup, "Player_in_pickup", 100f, -61f, 100);
        m3.falsh_player.GetComponent<Rigidbody>().isKinematic = true;
        // The shooter in the pickup holds a rifle (the pursuit's weapon icon) and is no obstacle to taps on the cars.
        m3.falsh_player.GetComponent<CapsuleCollider>().enabled = false;
        m3.falsh_player.cur_weapon = WeaponSystemSetup.Weapon_Slots.RIFLE;
        // ReNamer gets the Car_waypoint name and the pickup's Car_AI_Missions; the three points
        // and their motorSpeed of 25 are all set before Add_Waypoints is called.
        GameObject route = Child(m, "Route", typeof(ReNamer));
        route.GetComponent<ReNamer>().object_name = "Car_waypoint";
        route.GetComponent<ReNamer>().scr_Car_AI_Missions = m3.car_pickup.GetComponent<Car_AI_Missions>();
        foreach (Vector3 at in new[] { new Vector3(100f, 0f, -40f), new Vector3(110f, 0f, -20f), new Vector3(110f, 0f, 0f) })
            Child(route, "Point", typeof(Car_waypoint)).transform.position = at;
        foreach (Car_waypoint w in route.GetComponentsInChildren<Car_waypoint>()) w.motorSpeed = 25f;
        route.GetComponent<ReNamer>().Add_Waypoints();
        // The pursuit markers sit on the route's first and last waypoints, (100,-40) and (110,0),
        // and react to cars.
        CarMark(m, "pursuit", 100f, -40f);
        CarMark(m, "Finish_pursuit", 110f, 0f);
        m3.male_empty = Point(m, "Male_empty", 70f, -44f);
        m3.pos_finish = Point(m, "Pos_finish", 100f, -64f);
        m3.point_dealer_after_3 = Point(m, "Dealer_after_3", 86f, -32f);
        m3.camera_manager.cameras = Shots(m, 5, 64f, -40f);
        // The third shot lasts through the talk that step 5 waits out: slowly away, then back.
        Cameras talk = m3.camera_manager.cameras[2];
        talk.speed_camera = 1f;
        talk.transforms = new[] { Point(m, "Camera_2_away", 68f, -74f), talk.transforms[0] };
        Done(m, m3.messager);
        // The mission's fire button gets an OnPointer that reports to this Mission_3.
        m3.button_fire_mission.gameObject.AddComponent<OnPointer>().scr_Mission_3 = m3;
        // These parts are hidden only after Done, so the prefab holds them switched off.
        foreach (GameObject go in m3.poiners.Concat(m3.enemys.Select(e => e.gameObject)).Concat(new[] { m3.car_1.gameObject, m3.car_2.gameObject,
            m3.car_3.gameObject, m3.car_pickup, enemy })) go.SetActive(false);
    }

    // Mike's garage job: into his car, to the garages, a lock-pick and three boxes at each, back in
    // the car to the finish.
    private static void MissionMike()
    {
        GameObject m = Mission("Mission_Mike_breaking_steal", typeof(Mission_Mike_breaking_steal));
        var mike = m.GetComponent<Mission_Mike_breaking_steal>();
        // Mike's job pays 800, with ids 35 to 44.
        mike.won_Money = 800;
        mike.messager.isLocalize_complete = true;
        mike.messager.id_message_text = Enumerable.Range(35, 10).ToArray();
        // The second and fifth markers react to the car through CarMark; the other three react to
        // the player.
        mike.pointers = new[] { Mark(m, "ready_enter_car", 4.2f, 8f), CarMark(m, "car_at_garages", 30f, 40f),
            Mark(m, "ready_to_break", 34f, 44f), Mark(m, "ready_to_break_2", 44f, 44f), CarMark(m, "finish", 20f, -10f) };
        mike.points = new[] { Point(m, "Talk", 8f, 10f), Point(m, "Mike_at_car", 8f, 8f), Point(m, "Unused", 0f, 0f),
            Point(m, "Mike_out", 28f, 40f), Point(m, "Mike_at_garage_1", 32f, 44f), Point(m, "Mike_at_garage_2", 42f, 44f) };
        mike.dealer = Npc(m, "Mike", 8f, 11f, 1000);
        mike.garages = new GameObject[2];
        mike.Steal_Boxes = new GameObject[6];
        mike.Arrow_Boxes = new GameObject[6];
        for (int g = 0; g < 2; g++)
        {
            mike.garages[g] = Child(m, "Garage_" + g);
            for (int i = 0; i < 3; i++)
            {
                // Box 3g+i: garage 0 holds boxes 0 to 2 at x 36, 38, 40 and garage 1 holds 3 to 5
                // at x 46, 48, 50, all on z 48 at y 0.25, half the 0.5 box, so each rests on the
                // ground. Arrow_Boxes keeps each box's Arrow child at the same index.
                GameObject box = mike.Steal_Boxes[3 * g + i] = Child(mike.garages[g], "Box_" + i, typeof(Rigidbody));
                box.tag = "Steal";
                box.transform.position = new Vector3(36f + 10f * g + 2f * i, 0.25f, 48f);
                box.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
                Child(box, "IK_GOAL_LH");
                Child(box, "IK_GOAL_RH");
                mike.Arrow_Boxes[3 * g + i] = Child(box, "Arrow");
            }
        }
        mike.temp_CarArrow = Child(m, "Car_arrow", typeof(Look_at));
        // Three locks at speed 10, one for each row of the lock-pick panel that AddStory builds.
        mike.hacking_manager.locks = Enumerable.Range(0, 3).Select(i => new Locks { lock_speed = 10f }).ToArray();
        mike.camera_manager.cameras = Shots(m, 2, 8f, 10f);
        Done(m, mike.messager);
        foreach (GameObject go in mike.pointers.Concat(mike.garages).Concat(new[] { mike.temp_CarArrow })) go.SetActive(false);
    }

    // Mission_4: Mike takes the player to the gym. Its room-side points sit under transform_GYM,
    // which the mission moves onto the gym room; Mike walking onto a training place reports it.
    private static void Mission4()
    {
        GameObject m = Mission("Mission_4", typeof(Mission_4));
        var m4 = m.GetComponent<Mission_4>();
        // Mission_4 pays 400, with ids 26 to 34.
        m4.won_Money = 400;
        m4.messager.isLocalize_complete = true;
        m4.messager.id_message_text = Enumerable.Range(26, 9).ToArray();
        m4.dealer = Npc(m, "Mike", 12f, 3f, 1000);
        // Mike is tagged AI_enemy so the two GYM markers, which react only to that tag, see him.
        m4.dealer.tag = "AI_enemy";
        m4.dealer.action = Bandit.Action_States.Idle;
        m4.Player_falsh = Npc(m, "Player_double", 11f, 3f, 100);
        m4.transform_GYM = Child(m, "GYM").transform;
        var wp = new Transform[9];
        // Waypoints 0 to 5 lie at x 12 to 17 on z 4; waypoints 6 to 8 hang under transform_GYM at
        // x 0, -3 and 5 (z 0, 1.5, 1.5) and move with it.
        for (int i = 0; i < 6; i++) wp[i] = Point(m, "Waypoint_" + i, 12f + i, 4f);
        float[] x = { 0f, -3f, 5f };
        for (int i = 6; i < 9; i++) wp[i] = Point(m4.transform_GYM.gameObject, "Waypoint_" + i, x[i - 6], i == 6 ? 0f : 1.5f);
        m4.dealer_waypoints = wp;
        for (int i = 7; i < 9; i++)
        {
            Pointer p = Mark(m, i == 7 ? "dealer_on_first_GYM" : "dealer_on_second_GYM", 0f, 0f).GetComponent<Pointer>();
            // With worldPositionStays false, the marker keeps its local offset and travels with
            // its waypoint.
            p.transform.SetParent(wp[i], false);
            p.reaction_tags = new[] { "AI_enemy" };
        }
        // Moving transform_GYM 100 down takes waypoints 6 to 8 and their markers with it.
        m4.transform_GYM.position = Vector3.down * 100f;
        m4.poiners = new GameObject[0];
        m4.camera_manager.cameras = Shots(m, 3, 12f, 2f);
        Cameras inside = m4.camera_manager.cameras[2];
        // The third shot's camera point moves under transform_GYM, and the player stands at
        // waypoint 6 before and after that shot.
        inside.transforms[0].SetParent(m4.transform_GYM, false);
        inside.player_pos_before = inside.player_pos_after = wp[6];
        Done(m, m4.messager);
    }

    private static RectTransform Rect(Transform parent, string name, float width)
    {
        // The object is created with a RectTransform, so the cast holds; its height is 20 and its
        // width as given.
        var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        rect.SetParent(parent, false);
        rect.sizeDelta = new Vector2(width, 20f);
        return rect;
    }

    // A marker that the car (its door zone) drives into.
    private static GameObject CarMark(GameObject mission, string message, float x, float z)
    {
        GameObject go = Mark(mission, message, x, z);
        // TrafficCar is the tag BuildCar puts on a car's Body and Door, so a car driving in sets
        // the marker off.
        go.GetComponent<Pointer>().reaction_tags = new[] { "TrafficCar" };
        go.GetComponent<Pointer>().isEnter_Car = true;
        return go;
    }

    // The steal levels 4 to 7 (Missions_TorveVel): the car prefabs with their finish point, the
    // box sets with their enter point, the bank's waypoints, the bag and the pointer arrow.
    private static void StealPrefabs()
    {
        const string dir = "Prefabs/Missions/Steal/";
        Host.Prefab(dir + "Bag", "Bag");
        // Levels 4, 5 and 6 give Thief_Car_obj_0 to _2, each with a car at (-40,0,20) carrying
        // three hidden Load children and an EnterPoint career zone at (-40,0,-40) for that level.
        for (int level = 4; level <= 6; level++)
        {
            GameObject root = Host.Prefab(dir + "Thief_Car_obj_" + (level - 4), "Thief_Car_obj_" + (level - 4));
            GameObject car = BuildCar("Car_player_6", new Vector3(-40f, 0f, 20f));
            car.transform.SetParent(root.transform, true);
            car.AddComponent<RadarTarget>();
            var count = car.AddComponent<Thief_Car_Count>();
            count.Steal_obj = new GameObject[3];
            for (int i = 0; i < 3; i++) (count.Steal_obj[i] = Child(car, "Load_" + i)).SetActive(false);
            // This car is switched on before Fill runs on its root.
            car.SetActive(true);
            Career(root, "EnterPoint", level, -40f, -40f);
            Placeholders.Fill(root);
        }
        foreach (string set in new[] { "Steal_Museum", "Steal_Balloons_1", "Steal_Balloons_2" })
        {
            GameObject root = Host.Prefab(dir + set, set);
            // Steal_Museum is level 5 and both balloon sets are level 6; the second balloon set
            // lies at z 90 and the others at z 60, with their two boxes 4 and 7 beyond (z 64 and
            // 67 for z 60).
            float z = set == "Steal_Balloons_2" ? 90f : 60f;
            Career(root, "EnterPoint", set == "Steal_Museum" ? 5 : 6, -40f, z);
            for (int i = 0; i < 2; i++)
            {
                GameObject box = Child(root, "Box_" + i, typeof(Rigidbody));
                box.tag = "Steal";
                box.transform.position = new Vector3(-36f, 0.25f, z + 4f + 3f * i);
                box.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
                Child(box, "IK_GOAL_LH");
                Child(box, "IK_GOAL_RH");
            }
        }
        GameObject bank = Host.Prefab(dir + "Bank_Steal", "Bank_Steal");
        // Bank_Steal gets three level-7 waypoints, tagged Waypoint, at x 50, 70 and 90 on z 50.
        for (int i = 0; i < 3; i++) Career(bank, "Waypoint_" + i, 7, 50f + 20f * i, 50f).tag = "Waypoint";
    }

    private static GameObject Mission(string name, System.Type script)
    {
        // A mission prefab at "Prefabs/Missions/" plus the name, carrying its script.
        return Host.Prefab("Prefabs/Missions/" + name, name, script);
    }

    // Blank art for the unset references; the lines' texts, the camera and the NPCs' targets are
    // left for the scripts to find at run time.
    private static void Done(GameObject mission, Mission_Message messager)
    {
        Placeholders.Fill(mission);
        messager.text_message = messager.text_talking = null;
        // Passing true makes GetComponentsInChildren reach inactive Bandits as well.
        foreach (Bandit b in mission.GetComponentsInChildren<Bandit>(true)) b.target = null;
    }

    private static void Trigger(GameObject go, float size)
    {
        // Unlike the rooms' Trigger, the box keeps its centre at 0, spanning y -1 to 1 about the
        // object.
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(size, 2f, size);
    }

    private static Transform Point(GameObject parent, string name, float x, float z)
    {
        // Parented first, then placed in world space at y 0, whatever the parent's position.
        GameObject go = Child(parent, name);
        go.transform.position = new Vector3(x, 0f, z);
        return go.transform;
    }

    // A marker the player walks into: its Pointer sends the message to the mission's Take_message.
    private static GameObject Mark(GameObject mission, string message, float x, float z)
    {
        // Named "Pointer_" plus the message, with a 3x2x3 trigger and a RadarTarget.
        GameObject go = Point(mission, "Pointer_" + message, x, z).gameObject;
        go.AddComponent<RadarTarget>();
        Trigger(go, 3f);
        Pointer p = go.AddComponent<Pointer>();
        p.reaction_tags = new[] { "Player" };
        p.object_taker = mission;
        p.name_taker = "Take_message";
        p.text_message = message;
        return go;
    }

    // A career zone of the mission object (Mission_AddTimer reports it to Mission_Controller).
    private static GameObject Career(GameObject parent, string name, int level, float x, float z)
    {
        // A 4x2x4 trigger in State.Career, with the level in Mission; unlike AddMissions' Point,
        // it sets no controller.
        GameObject go = Point(parent, name, x, z).gameObject;
        go.AddComponent<RadarTarget>();
        Trigger(go, 4f);
        var zone = go.AddComponent<Mission_AddTimer>();
        zone.CurState = Mission_AddTimer.State.Career;
        zone.Mission = level;
        return go;
    }

    // A mission's animated car: its clip's events reach the mission's Take_message through a ReMessager.
    private static Animator Clip(GameObject mission, string name, string state, params (float time, string message)[] events)
    {
        GameObject go = Child(mission, name, typeof(Animator), typeof(ReMessager));
        go.GetComponent<ReMessager>().recipient = mission;
        var clip = go.GetComponent<Animator>();
        // (0.2, "Exit_human_car_1") on Car_1 of Mission_3 becomes ("Mission_3", 0.2,
        // "Take_message", "Exit_human_car_1").
        clip.clipEvents = events.Select(e => (state, e.time, "Take_message", e.message)).ToArray();
        return clip;
    }

    // An NPC of a mission; those the mission takes off the radar carry a RadarTarget.
    private static Bandit Npc(GameObject parent, string name, float x, float z, int hp, bool marked = false)
    {
        // Only a marked NPC gets a RadarTarget; every NPC is placed in world space, with drag 5,
        // frozen rotation, a capsule centred 1 up and Standing as its action.
        GameObject go = Child(parent, name, typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(Fighting), typeof(Bandit));
        if (marked) go.AddComponent<RadarTarget>();
        go.transform.position = new Vector3(x, 0f, z);
        go.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        go.GetComponent<Rigidbody>().drag = 5f;
        go.GetComponent<CapsuleCollider>().center = Vector3.up;
        var bandit = go.GetComponent<Bandit>();
        bandit.HP_enemy = hp;
        bandit.action = Bandit.Action_States.Standing;
        return bandit;
    }

    // Fly-throughs: one waypoint each near the scene, ending under a fade where the player stands.
    private static Cameras[] Shots(GameObject mission, int n, float x, float z)
    {
        // All n shots share one layout: Shots(m, 4, 20, 24) makes four camera points at (24,3,20),
        // each with its own stand at (20,0,22).
        var shots = new Cameras[n];
        for (int i = 0; i < n; i++)
        {
            Transform at = Point(mission, "Camera_" + i, x + 4f, z - 4f);
            at.position += Vector3.up * 3f;
            Child(at.gameObject, "Marker");
            Transform stand = Point(mission, "Stand_" + i, x, z - 2f);
            // Each shot moves at speed 5, stops within 1, fades to black at its finish and puts
            // the player on its stand both before and after.
            shots[i] = new Cameras { Name = "Camera_" + i, transforms = new[] { at }, speed_camera = 5f, close_dist = 1f,
                isBlack_in_Finish = true, player_pos_before = stand, player_pos_after = stand };
        }
        return shots;
    }
}
