// TEMPORARY until the missions branch is merged: a bare mission object for the story's runs.
using UnityEngine;

public static partial class Scenes
{
    public static Mission_Controller Missions;

    static partial void AddMissions()
    {
        GameObject go = Inactive("Missions", typeof(Mission_Controller), typeof(Mission_Training), typeof(Mission_Pizza_infin),
            typeof(Mission_Medic_infin), typeof(Mission_Taxi_infin), typeof(Missions_TorveVel));
        Missions = go.GetComponent<Mission_Controller>();
        string[] names = { "Warp_WeaponShop", "Warp_Home", "Car_Taxi", "Car_Medic", "Car_Pizza", "Crazy_Joe", "Mike" };
        var rts = new RadarTarget[names.Length];
        for (int i = 0; i < names.Length; i++) rts[i] = Child(go, names[i], typeof(RadarTarget)).GetComponent<RadarTarget>();
        Missions.Warp_WeaponShop_RT = rts[0]; Missions.Warp_Home_RT = rts[1]; Missions.Car_Taxi_RT = rts[2]; Missions.Car_Medic_RT = rts[3];
        Missions.Car_Pizza_RT = rts[4]; Missions.Crazy_Joe_Mission_RT = rts[5]; Missions.Mike_Missions = rts[6];
        var joe = rts[5].gameObject;
        joe.transform.position = new Vector3(-20f, 0f, 0f);
        var box = joe.AddComponent<BoxCollider>(); box.isTrigger = true; box.size = new Vector3(3f, 2f, 3f);
        joe.AddComponent<Mission_AddTimer>().CurState = Mission_AddTimer.State.Career;
        Missions.radar_targets = new RadarTarget[] { Child(go, "Gym_RT", typeof(RadarTarget)).GetComponent<RadarTarget>() };
        MainCamera_UI().scr_Mission_Controller = Missions;
        Activate(go);
        Missions.temp_pick_obj = go.GetComponent<Missions_TorveVel>().temp_pick_obj = null;
        Missions.mission_pick_up_taker = null;
    }

    static UI_element MainCamera_UI() { return MainCamera.GetComponent<UI_element>(); }
}
