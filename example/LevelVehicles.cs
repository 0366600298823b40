// The level's vehicles and people: a traffic car, a police car with its sensors, lights and officer,
// a walking police officer, a pedestrian, the ground, the loot they drop, and the helicopter's
// spawner with its prefab.
using System;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds the shared pieces first: the trail object and the loot prefabs are used by the
    /// officers and the pedestrian built further down, and the helicopter prefab exists before its
    /// controller object is created.
    /// </summary>
    static partial void AddVehicles()
    {
        // A 2000 by 1 by 2000 box centred half a unit down, so its top face lies at y = 0, the
        // height every car and person below is placed at.
        var ground = new GameObject("Ground").AddComponent<BoxCollider>();
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        ground.size = new Vector3(2000f, 1f, 2000f);
        GameObject trail = Host.Prefab("Prefabs/Effects/Trail", "Trail", typeof(TrailInstance));
        // Each loot prefab sets one flag, money or ammunition, and is built under "Prefabs/Loot/"
        // plus its name, the same paths Officer and the pedestrian load.
        Loot("Money").money = true;
        Loot("Ammo").ammunition = true;
        BuildHelicopter(trail);
        new GameObject("Helicopter_Controll", typeof(Helicopter_Controll));

        GameObject traffic = TrafficCar("Car_traffic", new Vector3(-8f, 0f, 0f));
        // The anti-roll bar links the front pair of wheels; Wheel_0 and Wheel_1 must already be
        // children of the car, since Find returns null otherwise and the chained call then throws.
        var rollBar = traffic.AddComponent<TSAntiRollBar>();
        rollBar.wheel1 = traffic.transform.Find("Wheel_0").gameObject.AddComponent<TSSimpleCar_Wheel>();
        rollBar.wheel2 = traffic.transform.Find("Wheel_1").gameObject.AddComponent<TSSimpleCar_Wheel>();
        Activate(traffic);

        GameObject police = TrafficCar("Car_police", new Vector3(0f, 0f, 40f));
        // The police car is built like a traffic car and then switched to police through this
        // CarControl, which must already be on the car.
        var control = police.GetComponent<CarControl>();
        control.police = true;
        GameObject lights = Child(police, "Flashers", typeof(AudioSource), typeof(flashers));
        // The siren source gets an empty clip object, so its clip reference is set.
        lights.GetComponent<AudioSource>().clip = new AudioClip();
        var flash = lights.GetComponent<flashers>();
        flash.CarControl_scr = control;
        flash.flashers_White = new[] { Child(lights, "Flasher_white_0") };
        flash.flashers_red = new[] { Child(lights, "Flasher_red_0") };
        // Each flasher list holds one light, and both lights start switched off.
        flash.flashers_White[0].SetActive(false);
        flash.flashers_red[0].SetActive(false);
        // The officer is a child of the police car, so the position on the next line is local: two
        // units to the car's left.
        GameObject officer = Officer("Police_officer", police, trail);
        officer.transform.localPosition = new Vector3(-2f, 0f, 0f);
        officer.GetComponent<AI_police>().cop_car = true;
        // The car keeps the officer's transform, and the officer is flagged as belonging to a car.
        control.Police_Human_Pref = officer.transform;
        // The chase target stays unset: the scripts find the player themselves.
        Placeholders.Fill(police);
        // Added after Fill, so this script's unset fields are left as they are.
        police.AddComponent<car_sensor_AI>();
        police.SetActive(true);

        // With a null parent, Person skips the parenting, so this position is in world space.
        GameObject walker = Officer("Police_walker", null, trail);
        walker.transform.position = new Vector3(-10f, 0f, -10f);
        walker.AddComponent<TSTrafficAI>().cruiseSpeed = 1.5f;
        walker.AddComponent<TSNavigation>();
        Activate(walker);

        GameObject pedestrian = Person("Pedestrian", null, typeof(Animator), typeof(TSTrafficAI), typeof(PedestrianController));
        pedestrian.transform.position = new Vector3(6f, 0f, 0f);
        pedestrian.GetComponent<TSTrafficAI>().cruiseSpeed = 1.5f;
        // The pedestrian drops the ammunition loot, while officers drop money.
        pedestrian.GetComponent<PedestrianController>().loot = (GameObject)Resources.Load("Prefabs/Loot/Ammo");
        Activate(pedestrian);
    }

    // A pick-up that pays the player who walks over it.
    private static add_loot Loot(string name)
    {
        GameObject loot = Host.Prefab("Prefabs/Loot/" + name, "Loot_" + name, typeof(BoxCollider), typeof(add_loot));
        // A trigger, so the player passes through the pick-up instead of colliding with it.
        loot.GetComponent<BoxCollider>().isTrigger = true;
        return loot.GetComponent<add_loot>();
    }

    // A car of the city's traffic, driven by the traffic system's AI.
    private static GameObject TrafficCar(string name, Vector3 position)
    {
        GameObject car = BuildCar(name, position);
        // The tag is set on the traffic car and the police car alike.
        car.tag = "TrafficCar";
        car.AddComponent<TSTrafficAI>();
        car.AddComponent<TSNavigation>();
        return car;
    }

    private static GameObject Person(string name, GameObject parent, params Type[] scripts)
    {
        GameObject person = Inactive(name);
        // worldPositionStays false keeps local values, so a person placed later is positioned
        // relative to its car.
        if (parent) person.transform.SetParent(parent.transform, false);
        // Every person gets the AI_enemy tag, the pedestrian included.
        person.tag = "AI_enemy";
        person.AddComponent<Rigidbody>();
        // The capsule centre is raised one unit so the body stands on the ground rather than
        // sinking halfway into it.
        person.AddComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
        // Scripts are added in the order given, after the body and collider.
        foreach (Type t in scripts) person.AddComponent(t);
        return person;
    }

    private static GameObject Officer(string name, GameObject car, GameObject trail)
    {
        GameObject officer = Person(name, car, typeof(IISoldie), typeof(AI_police), typeof(Animator));
        var cop = officer.GetComponent<AI_police>();
        cop.anim = officer.GetComponent<Animator>();
        cop.speed_move = 2f;
        cop.speed_rotate = 5f;
        cop.lineRenderer = trail;
        cop.loot = (GameObject)Resources.Load("Prefabs/Loot/Money");
        // The look target sits 1.5 units up, at head height.
        cop.Look_target = Child(officer, "Look_target").transform;
        cop.Look_target.localPosition = new Vector3(0f, 1.5f, 0f);
        cop.start_point_ray = Child(officer, "Gun").transform;
        // The gun point is 1.5 up and 0.6 forward of the officer, so it starts in front of the
        // body.
        cop.start_point_ray.localPosition = new Vector3(0f, 1.5f, 0.6f);
        return officer;
    }

    // The police helicopter that Helicopter_Controll loads: flight controller, AI, hit points,
    // radar mark and two rotors.
    private static void BuildHelicopter(GameObject trail)
    {
        GameObject heli = Host.Prefab("Prefabs/Mashines/Helicopter", "Helicopter", typeof(Rigidbody), typeof(MeshRenderer),
            typeof(HelicopterController), typeof(HelicopterAIControl), typeof(HP_Helicopter), typeof(RadarTarget));
        // A box 3 wide, 2 high and 8 long.
        heli.AddComponent<BoxCollider>().size = new Vector3(3f, 2f, 8f);
        heli.GetComponent<RadarTarget>().Cops = true;
        var ai = heli.GetComponent<HelicopterAIControl>();
        ai.lineRenderer = trail;
        ai.attack_dist = 2500f;
        var hp = heli.GetComponent<HP_Helicopter>();
        hp.Rotor_Main = Child(heli, "Rotor_Main");
        hp.Rotor_Tail = Child(heli, "Rotor_Tail");
        hp.AudioRotor = heli.AddComponent<AudioSource>();
        hp.AudioRotor.clip = new AudioClip();
        // Fill runs after the rotors and the rotor sound are assigned, so only the fields still
        // unset get new objects.
        Placeholders.Fill(heli);
    }
}
