// The "testlevel" scene: the HUD on the main camera, the player, the radar, the Wasted panel and
// one car the player can get into. Parts of the level added by other builders hook in through
// the partial methods at the end.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the test level's scene in code. Level makes the manager, the respawn and police spawn
    /// points, the player, the radar, the main camera with its HUD and the player's car, then runs
    /// the four partial hooks that add vehicles, rooms, missions and story. The builders create
    /// objects through Inactive and wire their components first; Level calls Activate on its four
    /// objects only after every hook has run. The static fields hold the built objects, so the
    /// hooks and the other builders can reach the camera's HUD, the player and the car. Child is
    /// the shared helper that hangs a named object, with its components, under a parent.
    /// </summary>
    public static GameObject MainCamera, Player, Car;

    public static void Level()
    {
        new GameObject("_GameManager");
        new GameObject("RESPAWN").transform.position = new Vector3(0f, 0f, -40f);
        var police = new GameObject("Point_resp_Police");
        // Point_0 and Point_1 both start on the parent, which sits at the origin; only the second
        // is moved, so Point_0 stays at (0,0,0) and Point_1 ends at (60,0,60).
        for (int i = 0; i < 2; i++) new GameObject("Point_" + i).transform.SetParent(police.transform, false);
        police.transform.GetChild(1).localPosition = new Vector3(60f, 0f, 60f);
        // BuildRadar loads this same path through Resources.Load, so the prefab has to be
        // registered before it runs.
        Host.Prefab("Prefabs/Radar/Arrow", "Arrow", typeof(SpriteRenderer));

        // The player is built before the camera because BuildCamera copies Player into StartGame
        // and select_control; with the order swapped, both would get null.
        Player = BuildPlayer();
        GameObject radar = BuildRadar();
        MainCamera = BuildCamera(radar.GetComponent<Radar>());
        Car = BuildCar("Car_player", new Vector3(0f, 0f, 8f));
        // The hooks run in this order for a reason: AddMissions' Marker finds the doors AddRooms
        // made (Warp_Weapon_Shop, Warp_Home_1) by name, and AddStory reads Missions, which
        // AddMissions sets.
        AddVehicles();
        AddRooms();
        AddMissions();
        AddStory();
        // Activate runs only after all the hooks, so whatever they hang on the camera's HUD and on
        // the player is in place first.
        Activate(radar);
        Activate(Player);
        Activate(MainCamera);
        Activate(Car);
        // Set while playing, not in the editor: no placeholders.
        MainCamera.GetComponent<GTA_CameraOrbit>().target = null;
        MainCamera.GetComponent<select_control>().control_object = null;
        MainCamera.GetComponent<UI_element>().temp_room = null;
        Player.GetComponentInChildren<Fighting>().target = null;
    }

    /// <summary>
    /// The root's Rigidbody cannot rotate, and its capsule is centred 1 up with radius 0.4; with
    /// the default height of 2, the capsule spans y 0 to 2 above the feet.
    /// </summary>
    private static GameObject BuildPlayer()
    {
        GameObject player = Inactive("Local_Player");
        player.tag = "Player";
        player.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        var capsule = player.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 1f, 0f);
        capsule.radius = 0.4f;
        // Animator, IK_Manager and Fighting share the one "Animation" child; the controller and
        // the IK manager both get this same Animator below.
        GameObject animation = Child(player, "Animation", typeof(Animator), typeof(IK_Manager), typeof(Fighting));
        // The player's kick fells a bandit in two, so the story's fights can be won.
        animation.GetComponent<Fighting>().damage = 50f;
        var controller = player.AddComponent<GTA_Controller>();
        player.AddComponent<HP_player>();
        player.AddComponent<ToRagdollTest>();
        player.AddComponent<RadarTarget>().MainTarget = true;
        controller.body_renderer = Child(player, "body", typeof(SkinnedMeshRenderer));
        controller.weapon_bon = Child(player, "weapon_bone").transform;
        // Hips hangs under the body child, and its Rigidbody starts kinematic, so physics leaves
        // it still until isKinematic is cleared.
        Child(controller.body_renderer, "Hips", typeof(Rigidbody)).GetComponent<Rigidbody>().isKinematic = true;
        controller.a = animation.GetComponent<Animator>();
        var ik = animation.GetComponent<IK_Manager>();
        // The loop below starts at 1, so weapon slot 0 keeps its flags.
        ik.owner = controller;
        ik.a = animation.GetComponent<Animator>();
        // The guns' left hands hold the grip while aiming.
        for (int i = 1; i < controller.weapons.slots.Length; i++) controller.weapons.slots[i].FLAGS.USE_IK_LH_AIM_MOVE = true;
        return player;
    }

    /// <summary>
    /// Radar with helper, camera and background children; its values are set directly: renderSize
    /// 60, radarDistance 45, arrows at full scale and opacity, and one enemy arrow colour, red.
    /// </summary>
    private static GameObject BuildRadar()
    {
        GameObject radar = Inactive("Radar", typeof(Radar));
        Child(radar, "helpTransform");
        Child(radar, "RadarCamera", typeof(Camera));
        Child(radar, "radarBG");
        Radar r = radar.GetComponent<Radar>();
        r.arrowPrefab = (GameObject)Resources.Load("Prefabs/Radar/Arrow");
        r.arrowMat = new Material();
        r.arrowsScale = 1f;
        r.ArrowsTransparency = 1f;
        r.renderSize = 60f;
        r.radarDistance = 45f;
        r.enemyArrowColors = new[] { Color.red };
        return radar;
    }

    /// <summary>
    /// All the HUD components live on the main camera, wired here to the radar, the player and each
    /// other; later builders reach them through MainCamera.GetComponent&lt;UI_element&gt;().
    /// </summary>
    private static GameObject BuildCamera(Radar radar)
    {
        GameObject camera = Inactive("Main Camera", typeof(Camera), typeof(AudioListener), typeof(StartGame), typeof(GTA_CameraOrbit),
            typeof(UI_element), typeof(select_control), typeof(GrayscaleEffect));
        camera.tag = "MainCamera";
        camera.GetComponent<StartGame>().Player = Player;
        var ui = camera.GetComponent<UI_element>();
        ui.TSTrafficSpawner_scr = Child(camera, "TrafficSpawner", typeof(TSTrafficSpawner), typeof(test_traffic)).GetComponent<TSTrafficSpawner>();
        // Traffic cars that are not in use are parked at (-200,0,-200).
        ui.TSTrafficSpawner_scr.unusedCarsPosition = new Vector3(-200f, 0f, -200f);
        ui.radar = radar;
        ui.image_icon_weapon = new GameObject[8];
        ui.clip_hit = new AudioClip[3];
        ui.image_noise_line = Child(Child(camera, "Noise_bar", typeof(Animator)), "image_noise_line", typeof(Image)).GetComponent<Image>();
        var wasted = Child(camera, "Wasted_Panel", typeof(Wasted), typeof(Animator));
        ui.Wasted_Panel = wasted;
        // The panel's clip: slow, slower, then the check (in scaled time, so the last waits longest).
        var clip = wasted.GetComponent<Animator>();
        clip.defaultState = "Wasted";
        clip.clipEvents = new[] { ("Wasted", 0.3f, "First_Slow", (string)null), ("Wasted", 0.6f, "Second_Slow", null), ("Wasted", 0.8f, "Check", null) };
        var select = camera.GetComponent<select_control>();
        select.radar = radar;
        select.player = Player;
        // Fill comes after the hand-set fields and before the lines that read button_USE,
        // text_HP_Player, Paused_panel, Bank_Panel and other references that nothing above
        // assigns, so the wiring below depends on Fill running here.
        Placeholders.Fill(camera);
        ui.button_USE.onClick.AddListener(select.button_USE);
        ui.button_BUY.onClick.AddListener(ui.button_buy);
        Child(ui.button_USE.gameObject, "USE", typeof(Text)).GetComponent<Text>().text = "USE";
        foreach (Component c in new Component[] { ui.text_HP_Player, ui.image_Warp, ui.button_PickUpDown })
            c.gameObject.AddComponent<Animator>();
        wasted.GetComponent<Wasted>().GamePlay = ui.Gameplay_Panel;
        wasted.SetActive(false);
        select.button_control_Vehicle.SetActive(false);
        ui.Paused_panel.SetActive(false);
        // The resume and menu texts move under the paused panel and keep their local layout, so
        // they hide and show with it.
        ui.text_resume.transform.SetParent(ui.Paused_panel.transform, false);
        ui.text_menu.transform.SetParent(ui.Paused_panel.transform, false);
        ui.Bank_Panel.SetActive(false);
        AddBank(ui.Bank_Panel);
        // Shown by the player's controller once a car is near.
        ui.button_USE.gameObject.SetActive(false);
        ui.show_characteristic = Child(camera, "Characteristic", typeof(Characteristic)).GetComponent<Characteristic>();
        return camera;
    }

    public static GameObject BuildCar(string name, Vector3 position)
    {
        GameObject car = Inactive(name);
        car.transform.position = position;
        car.AddComponent<Rigidbody>().mass = 100f;
        // The body's box on a child tagged as the game's rays read a car; it hands damage to the car.
        GameObject body = Child(car, "Body", typeof(MeshRenderer));
        body.tag = "TrafficCar";
        body.AddComponent<ReMessager>().recipient = car;
        var box = body.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 0.75f, 0f);
        box.size = new Vector3(2f, 1.5f, 4f);
        // The Door child is a larger trigger (4x2x5 around the car's origin) with the same tag and
        // recipient, so either child reports to the car.
        GameObject door = Child(car, "Door");
        door.tag = "TrafficCar";
        var zone = door.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.size = new Vector3(4f, 2f, 5f);
        door.AddComponent<ReMessager>().recipient = car;
        var control = car.AddComponent<CarControl>();
        control.Wheel_coll = new WheelCollider[4];
        control.Wheel_Mesh = new Transform[4];
        // Even indices go on the left (x -0.9) and odd ones on the right; 0 and 1 sit at the front
        // (z 1.3), 2 and 3 at the back. For example, i = 3 gives (0.9, 0, -1.3). Wheel_Mesh[i] is
        // the Mesh child of wheel i.
        for (int i = 0; i < 4; i++)
        {
            GameObject wheel = Child(car, "Wheel_" + i, typeof(WheelCollider));
            wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0f, i < 2 ? 1.3f : -1.3f);
            control.Wheel_coll[i] = wheel.GetComponent<WheelCollider>();
            control.Wheel_coll[i].radius = 0.3f;
            control.Wheel_Mesh[i] = Child(wheel, "Mesh").transform;
        }
        control.COM = Child(car, "COM").transform;
        var hp = car.AddComponent<HP_obj>();
        hp.HP = 100;
        hp.car_color = new[] { Color.white, Color.red };
        hp.body_car = body;
        car.AddComponent<AudioSource>();
        return car;
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's identity local transform, so
    /// it lands on the parent's origin. Components are added in the order given; with none, it is a
    /// bare transform.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // Other parts of the level add their objects here: traffic, police and helicopter; bandits and
    // rooms; the mission controller and endless missions; the story missions.
    static partial void AddVehicles();

    static partial void AddRooms();

    static partial void AddMissions();

    static partial void AddStory();
}
