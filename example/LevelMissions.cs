// The level's mission object: Mission_Controller with the endless missions (taxi, ambulance, pizza),
// training and the steal missions on one object, its HUD panels, the career zone, the radar markers
// it hides during a mission, "Car_taxi" and "Car_medic" with their pickup and drop-off points, and
// the pizza job's and the training's prefabs.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the level's mission layer. AddMissions puts Mission_Controller and five mission
    /// scripts on one "Missions" object and ties the controller to the camera's HUD texts and two
    /// hidden info panels. It then places the career zone, the radar markers, the taxi and
    /// ambulance cars and the trigger points that each mission reports through. Point makes those
    /// triggers, each with a RadarTarget and a Mission_AddTimer set to a state; Marker reuses a
    /// door from AddRooms when it finds one by name. After Placeholders.Fill, the run-time fields
    /// are cleared, Missions and the two cars are switched on, and MissionPrefabs builds the pizza
    /// and training prefabs under Host.Prefab roots through Prefab.
    /// </summary>
    public static GameObject Missions, CareerZone, CarTaxi, CarMedic;

    // Taxi points, two per sector of Mission_Taxi_infin.FindMe (1 to 6): the car starts in sector 4
    // facing -x, so its first pickup and drop-off (sector 3) lie straight ahead.
    private static readonly float[][] TaxiPoints =
    {
        new[] { -60f, 200f, -90f, 200f }, new[] { 0f, 200f, 30f, 200f }, new[] { -60f, -16f, -90f, -16f },
        new[] { -15f, -16f, -25f, -16f }, new[] { -60f, -300f, -90f, -300f }, new[] { 0f, -300f, 30f, -300f },
    };

    static partial void AddMissions()
    {
        Host.Prefab("Prefabs/Missions/Steal/Pointer", "Pointer", typeof(Look_at));
        var ui = MainCamera.GetComponent<UI_element>();
        // All six components share one object, so each Missions.GetComponent call below reaches
        // its own script, and AddStory reads Mission_Controller the same way.
        Missions = Inactive("Missions", typeof(Mission_Controller), typeof(Mission_Training), typeof(Mission_Pizza_infin),
            typeof(Mission_Medic_infin), typeof(Mission_Taxi_infin), typeof(Missions_TorveVel));
        var mc = Missions.GetComponent<Mission_Controller>();
        ui.scr_Mission_Controller = mc;
        mc.Text_Message = ui.text_message;
        mc.Text_Briefing = ui.text_briefing;
        // Both info panels are children of the main camera and start hidden; Label hangs each Text
        // under its panel.
        mc.UI_info_Taxi_missions = Child(MainCamera, "UI_info_Taxi_missions");
        mc.Text_Taxi_Fares = Label(mc.UI_info_Taxi_missions, "Text_Taxi_Fares");
        mc.Text_Taxi_Time = Label(mc.UI_info_Taxi_missions, "Text_Taxi_Time");
        mc.Text_Taxi_Money = Label(mc.UI_info_Taxi_missions, "Text_Taxi_Money");
        mc.Taxi_Time_Line = Child(Child(mc.UI_info_Taxi_missions, "Taxi_Time"), "Taxi_Time_Line", typeof(Image)).GetComponent<Image>();
        mc.UI_info_infinity_missions = Child(MainCamera, "UI_info_infinity_missions");
        mc.Text_Timer = Label(mc.UI_info_infinity_missions, "Text_Timer");
        mc.Text_lvl_mission = Label(mc.UI_info_infinity_missions, "Text_lvl_mission");
        mc.Text_Free_Place = Label(mc.UI_info_infinity_missions, "Text_Free_Place");
        mc.Text_Infin_addTime = Label(mc.UI_info_infinity_missions, "Text_Infin_addTime");
        mc.Text_Infin_addMoney = Label(mc.UI_info_infinity_missions, "Text_Infin_addMoney");
        mc.UI_info_Taxi_missions.SetActive(false);
        mc.UI_info_infinity_missions.SetActive(false);

        // The career zone is the only Point created active; every other Point here and in
        // MissionPrefabs passes false.
        CareerZone = Point(mc, "Crazy_Joe_Mission", new Vector3(20f, 0f, -20f), Mission_AddTimer.State.Career, true);
        mc.Crazy_Joe_Mission_RT = CareerZone.GetComponent<RadarTarget>();
        // Marker finds the doors AddRooms made ("Warp_" plus the state name) at these same
        // positions and only adds a RadarTarget; names it does not find get new objects at the
        // given positions.
        mc.Warp_WeaponShop_RT = Marker("Warp_Weapon_Shop", new Vector3(8f, 0f, -8f));
        mc.Warp_Home_RT = Marker("Warp_Home_1", new Vector3(-8f, 0f, -8f));
        mc.Mike_Missions = Marker("Mike_Missions", new Vector3(-20f, 0f, 20f));
        mc.Car_Pizza_RT = Marker("Pizza_start", new Vector3(-6f, 0f, 3f));
        mc.radar_targets = new[] { mc.Car_Pizza_RT, mc.Car_Pizza_RT };

        // Each car sits on the z line of its mission's points: the taxi at z -16 and the ambulance
        // at z -24.
        CarTaxi = BuildCar("Car_taxi", new Vector3(0f, 0f, -16f));
        CarMedic = BuildCar("Car_medic", new Vector3(0f, 0f, -24f));
        CarTaxi.transform.rotation = CarMedic.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        mc.Car_Taxi_RT = CarTaxi.AddComponent<RadarTarget>();
        mc.Car_Medic_RT = CarMedic.AddComponent<RadarTarget>();

        var taxi = Missions.GetComponent<Mission_Taxi_infin>();
        taxi.Arrow_Pointer = Child(CarTaxi, "Arrow_Pointer", typeof(LookAtTargetController));
        taxi.scr_LookAtTargetController = taxi.Arrow_Pointer.GetComponent<LookAtTargetController>();
        taxi.Arrow_Pointer.SetActive(false);
        // For sector s and i in {0,2}, each row gives two points named Taxi_(s+1)_(i/2). The
        // fourth row makes Taxi_4_0 at (-15,0,-16) and Taxi_4_1 at (-25,0,-16), just ahead of the
        // taxi at (0,0,-16). The result is six arrays of two Mission_AddTimer, one array per
        // sector.
        var sectors = TaxiPoints.Select((p, s) => new[] { 0, 2 }.Select(i => Point(mc, "Taxi_" + (s + 1) + "_" + i / 2,
            new Vector3(p[i], 0f, p[i + 1]), Mission_AddTimer.State.Taxi, false).GetComponent<Mission_AddTimer>()).ToArray()).ToArray();
        taxi.Mission_AddTimer_1 = sectors[0]; taxi.Mission_AddTimer_2 = sectors[1]; taxi.Mission_AddTimer_3 = sectors[2];
        taxi.Mission_AddTimer_4 = sectors[3]; taxi.Mission_AddTimer_5 = sectors[4]; taxi.Mission_AddTimer_6 = sectors[5];
        // The RadarTarget arrays keep the same order, so RadarTarget_n[k] sits on the same object
        // as Mission_AddTimer_n[k].
        RadarTarget[][] targets = sectors.Select(s => s.Select(p => p.GetComponent<RadarTarget>()).ToArray()).ToArray();
        taxi.RadarTarget_1 = targets[0]; taxi.RadarTarget_2 = targets[1]; taxi.RadarTarget_3 = targets[2];
        taxi.RadarTarget_4 = targets[3]; taxi.RadarTarget_5 = targets[4]; taxi.RadarTarget_6 = targets[5];

        // Injured people ahead of the ambulance, then the hospital beyond them.
        var medic = Missions.GetComponent<Mission_Medic_infin>();
        // Injured_0 to Injured_2 lie at x -30, -50 and -70 on z -24, and the hospital at x -90 on
        // the same line.
        medic.Waypoints = new[] { -30f, -50f, -70f }.Select((x, i) => Point(mc, "Injured_" + i, new Vector3(x, 0f, -24f),
            Mission_AddTimer.State.Hospital, false).GetComponent<Mission_AddTimer>()).ToArray();
        // Each injured person counts as one mission and adds 10 to the timer.
        foreach (Mission_AddTimer p in medic.Waypoints) { p.Count_Mission = 1; p.Add_Timer = 10f; }
        medic.Waypoint_Finish = Point(mc, "Hospital", new Vector3(-90f, 0f, -24f), Mission_AddTimer.State.Hospital_Finish, false).GetComponent<Mission_AddTimer>();

        var pizza = Missions.GetComponent<Mission_Pizza_infin>();
        pizza.RadarTarget_startPoint = mc.Car_Pizza_RT;
        // At sets a local position, so the pizza start is offset (6,0,16) from Missions.
        pizza.pos_player_start = At(Missions, "Pizza_player_start", new Vector3(6f, 0f, 16f)).transform;
        pizza.RadarTarget_finishPoint = Point(mc, "Pizza_finish", new Vector3(20f, 0f, 10f), Mission_AddTimer.State.Pizza_Finish, false).GetComponent<RadarTarget>();
        // Three houses, all named "House", at x 40, 60 and 80; each counts as one mission, and
        // Waypoints keeps their RadarTargets, not their timers.
        pizza.Waypoints = new[] { 40f, 60f, 80f }.Select(x => Point(mc, "House", new Vector3(x, 0f, 0f), Mission_AddTimer.State.Pizza, false)).Select(p =>
        {
            p.GetComponent<Mission_AddTimer>().Count_Mission = 1;
            return p.GetComponent<RadarTarget>();
        }).ToArray();
        // Fill runs after all the wiring above; the two lines after it set the run-time fields
        // back to null, whatever Fill put there.
        Placeholders.Fill(Missions);
        // Held at run time, unset in the scene.
        mc.temp_pick_obj = pizza.temp_pick_obj = Missions.GetComponent<Missions_TorveVel>().temp_pick_obj = null;
        taxi.First_point = taxi.Last_point = null;
        // Missions is switched on with SetActive, while the cars go through Activate.
        Missions.SetActive(true);
        Activate(CarTaxi);
        Activate(CarMedic);
        MissionPrefabs();
    }

    // The pizza job's boxes and car, its start point that the pizzeria's "working" shows in the
    // room, and the training's waypoints, targets and car.
    private static void MissionPrefabs()
    {
        // Pizza_0 to Pizza_2 sit at x 0, 2 and 4 (y 0.5, z 20), are tagged Steal and get left- and
        // right-hand IK goal children; Prefab activates them once they hang under the root.
        GameObject[] boxes = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject box = Inactive("Pizza_" + i, typeof(Rigidbody), typeof(BoxCollider), typeof(RadarTarget));
            box.tag = "Steal";
            box.transform.position = new Vector3(i * 2f, 0.5f, 20f);
            Child(box, "IK_GOAL_LH");
            Child(box, "IK_GOAL_RH");
            return box;
        }).ToArray();
        Prefab("Prefabs/Missions/Pizza/Pizza_obj", boxes.Append(MissionCar("Car_pizza", new Vector3(10f, 0f, 20f))).ToArray());
        // Inside the pizzeria's room (its door at (-6,0,0), the room 1000 up), past the job board.
        GameObject start = Point(null, "Pizza_start", new Vector3(-8f, 1000f, 9f), Mission_AddTimer.State.Career, false);
        start.GetComponent<Mission_AddTimer>().Mission = -1;
        Prefab("Prefabs/Missions/Pizza_mission", start);

        // Five waypoints, First to Final, lie along x -30 at z 0, 10, 20, 30 and 40, each with
        // Mission 0, against the pizza start's -1.
        GameObject[] points = new[] { "First", "Second", "Third", "Fourth", "Final" }.Select((n, i) =>
        {
            GameObject p = Point(null, n + "_Waypoint", new Vector3(-30f, 0f, 10f * i), Mission_AddTimer.State.Career, false);
            p.GetComponent<Mission_AddTimer>().Mission = 0;
            return p;
        }).ToArray();
        // Two targets with 50 HP each, then the training car and a particle-system object, all go
        // into Training_obj.
        GameObject[] targets = Enumerable.Range(0, 2).Select(i => Inactive("Target_" + i, typeof(BoxCollider), typeof(HP_Targets))).ToArray();
        foreach (GameObject target in targets) target.GetComponent<HP_Targets>().HP = 50;
        Prefab("Prefabs/Missions/Training_obj", points.Concat(targets).Concat(new[] { MissionCar("Training_car", new Vector3(-40f, 0f, 0f)),
            Inactive("ParticleSystem_Target", typeof(ParticleSystem)) }).ToArray());
    }

    // A prefab of objects made inactive in the scene, as the editor's asset folder holds it.
    private static void Prefab(string path, params GameObject[] parts)
    {
        // The root is named after the last path segment: "Prefabs/Missions/Pizza/Pizza_obj" gives
        // "Pizza_obj". A path without '/' gives the whole path, since LastIndexOf returns -1.
        GameObject root = Host.Prefab(path, path.Substring(path.LastIndexOf('/') + 1));
        foreach (GameObject part in parts)
        {
            // The parts were placed in world space with no parent, so with worldPositionStays
            // false that position becomes their offset from the root; each is activated only after
            // it hangs under the root.
            part.transform.SetParent(root.transform, false);
            Activate(part);
        }
    }

    private static GameObject MissionCar(string name, Vector3 at)
    {
        // A BuildCar car with a RadarTarget, returned without being activated.
        GameObject car = BuildCar(name, at);
        car.AddComponent<RadarTarget>();
        return car;
    }

    private static Text Label(GameObject panel, string name)
    {
        return Child(panel, name, typeof(Text)).GetComponent<Text>();
    }

    // A radar marker: an object the other parts of the level built (e.g. a door), or a new one.
    private static RadarTarget Marker(string name, Vector3 position)
    {
        // GameObject.Find sees only active objects. When it finds one, position is ignored, and an
        // existing RadarTarget is reused, so the object never gets a second one.
        GameObject go = GameObject.Find(name);
        if (go == null) (go = new GameObject(name)).transform.position = position;
        RadarTarget marker = go.GetComponent<RadarTarget>();
        return marker != null ? marker : go.AddComponent<RadarTarget>();
    }

    // A mission point: a trigger with Mission_AddTimer and its radar marker.
    public static GameObject Point(Mission_Controller mc, string name, Vector3 position, Mission_AddTimer.State state, bool active)
    {
        // mc may be null, as in MissionPrefabs, which leaves scr_Mission_Controller unset. The
        // active state is set before any component is added, and the trigger is 6x3x6 around the
        // object's centre.
        var go = new GameObject(name);
        go.SetActive(active);
        go.transform.position = position;
        var zone = go.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.size = new Vector3(6f, 3f, 6f);
        go.AddComponent<RadarTarget>();
        var point = go.AddComponent<Mission_AddTimer>();
        point.CurState = state;
        point.scr_Mission_Controller = mc;
        return go;
    }
}
