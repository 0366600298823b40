// The level's bandit and rooms: the weapon prefabs the bandit loads, the room prefabs the four
// outdoor doors spawn (Weapon_Shop with its goods, Home_1, GYM, Pizzeria), the doors, one armed
// bandit on patrol, and the gym stats that the HUD's Characteristic lets decay.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Adds the level's rooms and its first bandit. AddRooms registers a shared tracer trail and
    /// two gun prefabs and loads the money loot. It builds four room prefabs through Room, each
    /// with a floor and a "WarpPoint" exit, and fills the shop, gym and pizzeria. Then it places an
    /// outdoor door for each room and sets up a patrolling bandit and the HUD's gym stats. Door
    /// serves both the outdoor doors and the room exits, which differ in Warp_State and in the
    /// isWarp and player fields that OutDoor sets; BuildBandit serves both the outdoor bandit and
    /// the pizzeria's waiter.
    /// </summary>
    static partial void AddRooms()
    {
        // One trail prefab, registered first, is shared by both guns.
        GameObject trail = Host.Prefab("Prefabs/Weapons/Trail", "Trail", typeof(TrailInstance));
        foreach (string gun in new[] { "Glock18", "AK47" }) Weapon(gun, trail);
        // Resources.Load returns null when nothing sits at that path; loot would then be null for
        // every bandit built here.
        GameObject loot = (GameObject)Resources.Load("Prefabs/Loot/Money");

        // The shop's goods: a tap puts the goods' name where the HUD's price and BUY read it.
        GameObject shop = Room("Weapon_Shop");
        Text info = MainCamera.GetComponent<UI_element>().text_buy_info;
        string[] guns = { "Glock 18", "Uzi", "Pump SG", "DAO 12", "AK-47", "M4", "RPG" };
        // Fifteen buttons: seven guns, seven "Ammo " entries and Cactus Cola, with spaces turned
        // to underscores (e.g. Goods_Ammo_Pump_SG). In C#, each foreach pass gets its own goods
        // variable, so every listener writes its own name.
        foreach (string goods in guns.Concat(guns.Select(g => "Ammo " + g)).Append("Cactus Cola"))
            Ui<Button>(shop, "Goods_" + goods.Replace(' ', '_')).onClick.AddListener(() => info.text = goods);
        Room("Home_1");
        BuildGym(Room("GYM"));
        BuildPizzeria(Room("Pizzeria"), loot);
        // The door names come from the enum, e.g. "Warp_Weapon_Shop"; AddMissions' Marker finds
        // the shop and Home_1 doors by these names.
        OutDoor(Warp_Room.State.Weapon_Shop, new Vector3(8f, 0f, -8f));
        OutDoor(Warp_Room.State.Home_1, new Vector3(-8f, 0f, -8f));
        OutDoor(Warp_Room.State.Gym, new Vector3(-6f, 0f, -4f));
        GameObject pizzeria = OutDoor(Warp_Room.State.Pizzeria, new Vector3(-6f, 0f, 0f)).gameObject;
        // Where the pizza job starts, and the eating camera's two points inside the room above.
        At(pizzeria, "Job_point", new Vector3(0f, 0f, 3f));
        // These points hang under the pizzeria door at (-6,0,0), so Camera_0 ends at world (-4.5,
        // 1001.8, 1) and Camera_1 at (-7.5, 1001.8, 1).
        At(pizzeria, "Camera_0", new Vector3(1.5f, 1001.8f, 1f));
        At(pizzeria, "Camera_1", new Vector3(-1.5f, 1001.8f, 1f));

        // The bandit stands at (6,0,3) with a handgun and patrols between (6,0,0) and (6,0,12),
        // waiting 6 at each; its three away points lie to its +x side.
        Bandit bandit = BuildBandit(new GameObject("Bandit"), new Vector3(6f, 0f, 3f), WeaponSystemSetup.Weapon_Slots.HANDGUN, loot);
        bandit.patrol.patrol_points = new[] { new Vector3(6f, 0f, 0f), new Vector3(6f, 0f, 12f) }
            .Select(p => new Patrol.Patrol_point { point = Point("Patrol_point", p), wait_time = 6f }).ToArray();
        bandit.run_away_points = new[] { new Run_Away_points { points = new[] {
            Point("Away_point", new Vector3(14f, 0f, 3f)), Point("Away_point", new Vector3(14f, 0f, 14f)), Point("Away_point", new Vector3(20f, 0f, 14f)) } } };

        // Each stat uses its name as its pprefs key, the same keys BuildGym gives its places; both
        // get removed_time 30 and remove_value 0.05.
        Characteristic stats = MainCamera.GetComponent<UI_element>().show_characteristic;
        stats.colors = new[] { Color.white, Color.green, Color.red };
        stats.gym_characteristics = new[] { "Muscles", "MoveSpeed" }.Select(key => new Characteristic.GYM_characteristic
            { name = key, pprefs_key = key, removed_time = 30f, remove_value = 0.05f }).ToArray();
    }

    // A gun as the bandit holds it: shot and reload effects, tracer start, flash, left hand goal.
    private static void Weapon(string name, GameObject trail)
    {
        // The prefab sits at "Prefabs/Weapons/" plus the name; its muzzle flash child starts
        // hidden.
        GameObject gun = Host.Prefab("Prefabs/Weapons/" + name, name, typeof(AudioSource), typeof(GTA_WeaponManager));
        var manager = gun.GetComponent<GTA_WeaponManager>();
        manager.trail = trail;
        manager.trailStart = Child(gun, "trailStart").transform;
        manager.muzzleFlash = Child(gun, "muzzleFlash");
        manager.muzzleFlash.SetActive(false);
        Child(gun, "LeftHandIKGoal");
    }

    /// <summary>
    /// Takes an existing GameObject so the waiter can already hang under its room; localPosition is
    /// a world position for the parentless bandit and a room-relative one for the waiter. Drag 5
    /// and frozen rotation keep the body upright and damp its sliding; the capsule is centred 1 up.
    /// </summary>
    private static Bandit BuildBandit(GameObject go, Vector3 position, WeaponSystemSetup.Weapon_Slots weapon, GameObject loot)
    {
        go.transform.localPosition = position;
        go.AddComponent<Animator>();
        var body = go.AddComponent<Rigidbody>();
        body.drag = 5f;
        body.constraints = RigidbodyConstraints.FreezeRotation;
        var capsule = go.AddComponent<CapsuleCollider>();
        capsule.center = Vector3.up;
        capsule.radius = 0.4f;
        go.AddComponent<Fighting>();
        var bandit = go.AddComponent<Bandit>();
        bandit.cur_weapon = weapon;
        bandit.HP_enemy = 100;
        bandit.loot = loot;
        bandit.shooting.weapon_bone = Child(go, "weapon_bone").transform;
        return bandit;
    }

    /// <summary>
    /// A parentless point at a world position, used for patrol and run-away points.
    /// </summary>
    private static Transform Point(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        return go.transform;
    }

    /// <summary>
    /// The trigger is 1.5x2x1.5 with its centre 1 up, so it covers from the door's base to 2 above;
    /// Enter_Circle carries a MeshRenderer.
    /// </summary>
    private static Warp_Room Door(GameObject go, Vector3 position, Warp_Room.State state)
    {
        go.transform.localPosition = position;
        Child(go, "Enter_Circle", typeof(MeshRenderer));
        var zone = go.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.center = Vector3.up;
        zone.size = new Vector3(1.5f, 2f, 1.5f);
        var warp = go.AddComponent<Warp_Room>();
        warp.Warp_State = state;
        return warp;
    }

    /// <summary>
    /// Only outdoor doors get isWarp and the player; Room's exits don't set them.
    /// </summary>
    private static Warp_Room OutDoor(Warp_Room.State state, Vector3 position)
    {
        Warp_Room warp = Door(new GameObject("Warp_" + state), position, state);
        warp.isWarp = true;
        warp.player = Player;
        return warp;
    }

    // A room prefab with its way out, "WarpPoint", near its back wall.
    private static GameObject Room(string name)
    {
        // The floor box is 30x1x30 and centred 0.5 down, so its top lies at the room's y 0. The
        // exit sits 5 back on z with State.Out, and BuildGym and BuildPizzeria look it up as
        // "WarpPoint".
        GameObject room = Host.Prefab("Prefabs/Rooms/" + name, name);
        var floor = Child(room, "Floor", typeof(BoxCollider));
        floor.transform.localPosition = new Vector3(0f, -0.5f, 0f);
        floor.GetComponent<BoxCollider>().size = new Vector3(30f, 1f, 30f);
        Door(Child(room, "WarpPoint"), new Vector3(0f, 0f, -5f), Warp_Room.State.Out);
        return room;
    }

    private static T Ui<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// A child with a RectTransform from creation, parented with its local values kept, for UI
    /// panels.
    /// </summary>
    private static GameObject Panel(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    private static GameObject At(GameObject parent, string name, Vector3 position)
    {
        GameObject go = Child(parent, name);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Unlike Door, the box keeps its default size and is only lifted 1 above the point.
    /// </summary>
    private static GameObject Trigger(GameObject parent, string name, Vector3 position)
    {
        GameObject go = At(parent, name, position);
        var zone = go.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.center = Vector3.up;
        return go;
    }

    // Six training places (weights raise Muscles, the runs MoveSpeed) and the training panel.
    private static void BuildGym(GameObject room)
    {
        // Looks up the room's WarpPoint, so it needs a root built by Room.
        var gym = room.AddComponent<Gym>();
        gym.scr_Warp_Room = room.transform.Find("WarpPoint").GetComponent<Warp_Room>();
        string[] exercises = { "Bench", "Barbell", "Dumbbells", "Treadmill", "Bike", "Pull_up" };
        // The places sit at x -5, -3, -1, 1, 3 and 5 on z 3 (i*2-5); Treadmill and Bike use the
        // MoveSpeed key, the other four Muscles; anim_bool is the exercise name.
        gym.gym_places = exercises.Select((e, i) => new Gym.Gym_place
        {
            enter_pointer = At(room, "Place_" + e, new Vector3(i * 2f - 5f, 0f, 3f)),
            anim_bool = e,
            pprefs_key = e == "Treadmill" || e == "Bike" ? "MoveSpeed" : "Muscles",
        }).ToArray();
        // The panel holds the exit button and four texts; the button gets no listener here.
        gym.button_gym = Panel(room, "Panel_GYM");
        Ui<Button>(gym.button_gym, "Button_GYM_exit");
        gym.text_amount = Ui<Text>(gym.button_gym, "Text_amount");
        gym.text_power = Ui<Text>(gym.button_gym, "Text_power");
        gym.text_speed = Ui<Text>(gym.button_gym, "Text_speed");
        gym.text_stat = Ui<Text>(gym.button_gym, "Text_stat");
    }

    /// <summary>
    /// One menu row: a child with Image, Name, Energy and Cost children.
    /// </summary>
    private static Pizzeria_meal_UI MealUi(GameObject parent, string name)
    {
        GameObject row = Child(parent, name);
        return new Pizzeria_meal_UI { image_meal = Ui<Image>(row, "Image"), text_name = Ui<Text>(row, "Name"),
            text_energy = Ui<Text>(row, "Energy"), text_cost = Ui<Text>(row, "Cost") };
    }

    // The counter where the waiter serves the meals (eating), the job board (working), the food
    // menu and its "are you sure" panel, and the eating camera.
    private static void BuildPizzeria(GameObject room, GameObject loot)
    {
        var pizzeria = room.AddComponent<Pizzeria>();
        // "eating" at (0,0,2) and "working" at (4,0,2) send Take_Message with their word to the
        // room when the player enters; the room's WarpPoint is appended as the third entry.
        pizzeria.pointers = new[] { "eating", "working" }.Select((m, i) =>
        {
            var pointer = Trigger(room, "Pointer_" + m, new Vector3(i * 4f, 0f, 2f)).AddComponent<Pointer>();
            pointer.reaction_tags = new[] { "Player" };
            pointer.object_taker = room;
            pointer.name_taker = "Take_Message";
            pointer.text_message = m;
            return pointer.transform;
        }).Append(room.transform.Find("WarpPoint")).ToArray();

        GameObject waiter = Child(room, "Waiter");
        // The waiter stands at local (0,0,4), unarmed and Standing. It is kinematic so nothing
        // pushes it, and turned 180 degrees to face -z, toward the pointers at z 2.
        Bandit bandit = BuildBandit(waiter, new Vector3(0f, 0f, 4f), WeaponSystemSetup.Weapon_Slots.UNARMED, loot);
        bandit.action = Bandit.Action_States.Standing;
        waiter.GetComponent<Rigidbody>().isKinematic = true;
        waiter.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        waiter.AddComponent<IK_Manager_AI>().hand = Child(waiter, "Hand").transform;
        pizzeria.anim_officiant = waiter.GetComponent<Animator>();

        GameObject tray = At(room, "Tray", new Vector3(0f, 1f, 5f));
        string[] meals = { "Hotdog", "Burger", "Pizza", "Hotdog_menu", "Burger_menu" };
        GameObject menu = Panel(room, "Panel_Food");
        GameObject frame = Child(menu, "Frame");
        // Meal i gives 10*(i+1) energy and costs 10*(i+2): from Hotdog, 10 for 20, to Burger_menu,
        // 50 for 60. Each meal object hangs under the tray, and each UI row under the menu's
        // frame.
        pizzeria.pizzeria_meals = meals.Select((m, i) => new Pizzeria.Pizzeria_meal
        {
            energy = 10 * (i + 1), cost = 10 * (i + 2), meal = Child(tray, m), UI_sources = MealUi(frame, "Meal_" + m),
        }).ToArray();
        GameObject sure = Panel(menu, "Panel_Sure");
        pizzeria.pizzeria_meals_UI_change = MealUi(sure, "Meal_chosen");
        pizzeria.pizzeria_words = new Pizzeria_words
        {
            text_food = Ui<Text>(frame, "Text_food"), text_are_you_shure = Ui<Text>(sure, "Text_sure"),
            text_yes = Ui<Text>(sure, "Text_yes"), text_no = Ui<Text>(sure, "Text_no"),
            text_meal = new[] { Ui<Text>(frame, "Text_meal") }, text_energy = new Text[0], text_cost = new[] { Ui<Text>(frame, "Text_cost") },
        };
        menu.SetActive(false);
        pizzeria.text_advise = Ui<Text>(room, "Text_advise");
        pizzeria.text_exit = Ui<Text>(room, "Text_exit");

        // The eating camera's AudioListener starts disabled, since Unity expects one active
        // listener and the main camera already has one.
        pizzeria.camera_eat = Child(room, "Camera_eat", typeof(AudioSource), typeof(AudioListener)).transform;
        pizzeria.camera_eat.localPosition = new Vector3(0f, 1.8f, 0f);
        pizzeria.camera_eat.GetComponent<AudioListener>().enabled = false;
        // After eating, the player stands at (0,0,-1) and the food goes to (2,1,1), both local to
        // the room.
        pizzeria.pos_player_after_eating = At(room, "Pos_player_after_eating", new Vector3(0f, 0f, -1f)).transform;
        pizzeria.pos_food_after_eating = At(room, "Pos_food_after_eating", new Vector3(2f, 1f, 1f)).transform;
        pizzeria.camera_manager.cameras = new[] { new Cameras { Name = "Eating", transforms = new Transform[2], speed_camera = 3f, close_dist = 0.5f } };
    }
}
