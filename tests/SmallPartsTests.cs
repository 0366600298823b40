// The level's small parts (L21): IK, look-at helpers, noise, pick-up, debug and editor tools.
using UnityEngine;
using Xunit;

public class SmallPartsTests : LevelTest
{
    /// <summary>
    /// buy_gun_1 puts a weapon in slot 1. Its left-hand goal is moved to (1, 2, 3) so the IK
    /// position can be told apart from elsewhere.
    /// </summary>
    [Fact]
    public void L21_IK_ManagerHoldsTheGunWhileAimingAndPromptsTheSteal()
    {
        PlayerPrefs.SetInt("buy_gun_1", 1);
        Load();
        IK_Manager ik = player.a.GetComponent<IK_Manager>();
        WeaponSystemSetup.Slot slot = player.weapons.slots[1];
        slot.WEAPON_OBJECT.IK_Goal_LeftHand.localPosition = new Vector3(1f, 2f, 3f);
        ui.select_weapon();
        Host.Step();
        Assert.True(slot.WEAPON_OBJECT.MODEL.activeSelf);
        // Selecting the weapon shows its model with a left-hand IK weight of 0. After
        // button_control(0), the hand is pinned to the weapon's goal at weight 1.
        Assert.Equal(0f, ik.IKWeight_LH_current);
        ui.button_control(0);
        Host.Step();
        Near(slot.WEAPON_OBJECT.IK_Goal_LeftHand.position, player.a.ikPositions[AvatarIKGoal.LeftHand]);
        Assert.Equal(1f, ik.IKWeight_LH_current);

        // ActiveSteal(true) shows the pick button in "Hide". A "Steal"-tagged collider 0.9 ahead
        // sets isPick, moving it to 3 sets isHide, and ActiveSteal(false) hides the button.
        ik.ActiveSteal(true);
        Animator pick = ui.button_PickUpDown.GetComponent<Animator>();
        Assert.True(ui.button_PickUpDown.gameObject.activeSelf);
        Assert.Equal("Hide", pick.state);
        var bag = new GameObject("Bag", typeof(BoxCollider)) { tag = "Steal" };
        bag.transform.position = new Vector3(0f, 0.5f, 0.9f);
        Host.Step();
        Assert.True(pick.GetBool("isPick"));
        bag.transform.position = new Vector3(0f, 0.5f, 3f);
        Host.Step();
        Assert.True(pick.GetBool("isHide"));
        ik.ActiveSteal(false);
        Assert.False(ui.button_PickUpDown.gameObject.activeSelf);
    }

    [Fact]
    public void L21_IK_SitPinsHandsAndFeetToTheSeat()
    {
        // The expected targets are offsets from the seat at z 10: right hand (0.26, 1.38, 0.34)
        // and left foot (-0.14, 0.7, 0.6), with the foot at full weight.
        var seat = new GameObject("Seat", typeof(Animator));
        seat.transform.position = new Vector3(0f, 0f, 10f);
        var sit = seat.AddComponent<IK_Sit>();
        sit.a = seat.GetComponent<Animator>();
        sit.use_IK_Sit = true;
        Host.Step(2);
        Near(new Vector3(0.26f, 1.38f, 10.34f), sit.a.ikPositions[AvatarIKGoal.RightHand]);
        Near(new Vector3(-0.14f, 0.7f, 10.6f), sit.a.ikPositions[AvatarIKGoal.LeftFoot]);
        Assert.Equal(1f, sit.a.ikPositionWeights[AvatarIKGoal.LeftFoot]);
    }

    [Fact]
    public void L21_LookTurnsTheBoneToTheTargetAndAims()
    {
        var body = new GameObject("Body", typeof(Animator));
        var l = body.AddComponent<look>();
        l.a = body.GetComponent<Animator>();
        l.target = new GameObject("Target").transform;
        l.target.position = new Vector3(10f, 0f, 0f);
        Transform spine = new GameObject("Spine").transform;
        // The target lies at +x, 90° of yaw from the bone. At weight 0.5 the spine turns halfway,
        // to 45°, and the animator's "aiming" bool is set.
        l.bs = new[] { new BodySegment_test { bone_target = spine, bone_original = new GameObject("Pose").transform, weight = 0.5f } };
        l.use = true;
        Host.Step();
        Assert.True(l.a.GetBool("aiming"));
        Assert.Equal(45f, spine.eulerAngles.y, 2);
    }

    [Fact]
    public void L21_Look_atFloatsAboveItsPostFacingTheCamera()
    {
        Load();
        var sign = new GameObject("Sign").AddComponent<Look_at>();
        sign.Pos_target = new GameObject("Post");
        sign.Pos_target.transform.position = new Vector3(5f, 0f, 5f);
        // The sign is placed on its post raised by Height_offset, so (5, 0, 5) plus 2 gives (5, 2,
        // 5). It turns its yaw toward the camera with zero pitch.
        sign.Height_offset = 2f;
        Host.Step(3);
        Near(new Vector3(5f, 2f, 5f), sign.transform.position);
        Vector3 toCamera = Camera.main.transform.position - sign.transform.position;
        Assert.Equal(Quaternion.LookRotation(toCamera).eulerAngles.y, sign.transform.eulerAngles.y, 2);
        Assert.Equal(0f, sign.transform.eulerAngles.x, 3);
    }

    [Fact]
    public void L21_LookAtTargetControllerSnapsOrEases()
    {
        var eye = new GameObject("Eye").AddComponent<LookAtTargetController>();
        eye.Target = new GameObject("Target").transform;
        eye.Target.position = new Vector3(0f, 0f, -5f);
        // Without smoothing, the eye snaps to a target at -z, giving yaw 180. With smoothing, one
        // frame covers 12% of the 90° gap to a target at +x: 180 - 10.8 = 169.2.
        eye.smooth = false;
        Host.Step();
        Assert.Equal(180f, eye.transform.eulerAngles.y, 2);
        eye.Target.position = new Vector3(5f, 0f, 0f);
        eye.smooth = true;
        Host.Step();
        Assert.Equal(180f - 0.12f * 90f, eye.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void L21_LookAt_RotationTurnsOnlyTheYaw()
    {
        Transform me = new GameObject("Me").transform;
        me.rotation = Quaternion.Euler(10f, 0f, 0f);
        Transform target = new GameObject("Target").transform;
        // The target is 3 units up, yet only the yaw turns (to 90°), and the existing 10° pitch is
        // kept.
        target.position = new Vector3(5f, 3f, 0f);
        LookAt_Rotation.Rotation(me, target);
        Assert.Equal(90f, me.eulerAngles.y, 2);
        Assert.Equal(10f, me.eulerAngles.x, 2);
    }

    [Fact]
    public void L21_CheckDistanceMeasuresEachFrame()
    {
        var check = new GameObject("A").AddComponent<CheckDistance>();
        check.target = new GameObject("B").transform;
        // This is a 3-4-5 triangle, so distance is 5 after one frame.
        check.target.position = new Vector3(3f, 4f, 0f);
        Host.Step();
        Assert.Equal(5f, check.distance, 4);
    }

    [Fact]
    public void L21_Noise_managerRaisesDrainsAndShowsTheBar()
    {
        Load();
        // The manager is created with new and its Update is called directly, not by Host.Step.
        var noise = new Noise_manager();
        noise.Enable(true);
        GameObject bar = ui.image_noise_line.transform.parent.gameObject;
        Assert.True(bar.activeSelf);
        noise.add_Noise(0.5f);
        Assert.Equal("Enter_State", bar.GetComponent<Animator>().state);
        // One update drops 0.5 to 0.4959, and the bar shows a tenth of that. At this rate about
        // 121 updates reach zero, so 130 show the level stops at 0.
        noise.Update();
        Assert.Equal(0.4959f, noise.noise_lvl, 4);
        Assert.Equal(0.04959f, ui.image_noise_line.fillAmount, 4);
        for (int i = 0; i < 130; i++) noise.Update();
        Assert.Equal(0f, noise.noise_lvl);
        noise.Enable(false);
        Assert.False(bar.activeSelf);
    }

    [Fact]
    public void L21_Pick_up_objectSitsInTheHand()
    {
        Transform hand = new GameObject("Hand").transform;
        hand.position = new Vector3(1f, 1f, 1f);
        var box = new GameObject("Box").AddComponent<Pick_up_object>();
        // The local offset (0, 0.5, 0) and yaw 90 are applied under the hand at (1, 1, 1), giving
        // a world position of (1, 1.5, 1).
        box.transform.SetParent(hand);
        box.position = new Vector3(0f, 0.5f, 0f);
        box.rotation = new Vector3(0f, 90f, 0f);
        box.transform_object();
        Near(new Vector3(1f, 1.5f, 1f), box.transform.position);
        Assert.Equal(90f, box.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void L21_Dest_objGoesAfterFiveSeconds()
    {
        var debris = new GameObject("Debris", typeof(dest_obj));
        // The object still exists after 245 frames and is destroyed within 10 more.
        Host.Step(245);
        Assert.True(debris);
        Host.Step(10);
        Assert.False(debris);
    }

    [Fact]
    public void L21_Test_trafficKeysParkAndRestoreTheTraffic()
    {
        Load();
        TSTrafficSpawner spawner = ui.TSTrafficSpawner_scr;
        GameObject car = GameObject.Find("Car_traffic");
        // L parks the traffic: amount becomes 0 and the car moves to unusedCarsPosition. O
        // restores amount to 40.
        Host.PressKey(KeyCode.L);
        Host.Step();
        Assert.Equal(0, spawner.amount);
        Near(spawner.unusedCarsPosition, car.transform.position);
        Host.PressKey(KeyCode.O);
        Host.Step();
        Assert.Equal(40, spawner.amount);
    }

    [Fact]
    public void L21_Test_trakingPinsTheLabelToTheScreenPoint()
    {
        Load();
        var tracked = new GameObject("Tracked", typeof(test_traking));
        tracked.transform.position = new Vector3(2f, 1f, 10f);
        var label = new GameObject("Label", typeof(RectTransform));
        tracked.GetComponent<test_traking>().obj = (RectTransform)label.transform;
        // The label takes the tracked object's screen x and y, with z set to 0.
        Host.Step();
        Vector3 screen = Camera.main.WorldToScreenPoint(tracked.transform.position);
        Near(new Vector3(screen.x, screen.y, 0f), label.transform.position);
    }

    [Fact]
    public void L21_VisualizerDrawsEachElementInItsColor()
    {
        var path = new GameObject("Path").AddComponent<Visualizer>();
        path.visualElements = new[] { new VisualElement { segment = path.transform }, new VisualElement { segment = path.transform, color = Color.red } };
        // Each element sets Gizmos.color in turn, so after drawing it holds the last element's
        // color, red.
        path.SendMessage("OnDrawGizmos");
        Assert.Equal(Color.red, Gizmos.color);
    }

    [Fact]
    public void L21_ReNamerNamesTheWaypointsAndFillsTheCarRoute()
    {
        var route = new GameObject("Route");
        route.transform.position = new Vector3(0f, 3f, 0f);
        // Three child points get motorSpeed 10, 20 and 30.
        for (int i = 0; i < 3; i++)
            Scenes.Child(route, "Point", typeof(Car_waypoint)).GetComponent<Car_waypoint>().motorSpeed = 10 * (i + 1);
        var renamer = route.AddComponent<ReNamer>();
        renamer.object_name = "wp";
        renamer.scr_Car_AI_Missions = Scenes.Inactive("Car", typeof(Car_AI_Missions)).GetComponent<Car_AI_Missions>();
        // A second call still leaves three waypoints, named object_name plus "_" plus index, with
        // their speeds copied.
        renamer.Add_Waypoints();
        renamer.Add_Waypoints();
        Assert.Equal(3, renamer.scr_Car_AI_Missions.waypoints.Count);
        Assert.Equal("wp_2", renamer.scr_Car_AI_Missions.waypoints[2].point.name);
        Assert.Equal(30f, renamer.scr_Car_AI_Missions.waypoints[2].motorSpeed);

        var road = new GameObject("Road", typeof(BoxCollider)) { tag = "track" };
        road.transform.position = new Vector3(0f, -1f, 0f);
        Car_waypoint point = route.transform.GetChild(0).GetComponent<Car_waypoint>();
        // Tranform_to_flor moves the point down onto a "track" collider below it, ending at y 0.
        // Once the collider is untagged, the point stays at y 3.
        point.Tranform_to_flor();
        Assert.Equal(0f, point.transform.position.y, 4);
        road.tag = "Untagged";
        point.transform.position = new Vector3(0f, 3f, 0f);
        point.Tranform_to_flor();
        Assert.Equal(3f, point.transform.position.y);
    }
}
