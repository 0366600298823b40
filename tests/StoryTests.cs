// The story and steal missions, X7 and X8, through Mission_manager and Missions_TorveVel as the
// "testlevel" scene and the prefabs built in code join them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests : GameTest
{
    // Loads the level at the given story mission; below 1 the manager starts it at once.
    private static void Load(int mission)
    {
        PlayerPrefs.SetInt("new_Mission", mission);
        Host.LoadLevel("testlevel");
        Host.Step(2);
    }

    private static void Walk(Vector3 to)
    {
        Scenes.Player.transform.position = to;
        Host.Step(2);
    }

    private static void Walk(GameObject to) { Walk(to.transform.position); }

    private static string WastedText { get { return Scenes.MainCamera.GetComponent<UI_element>().Wasted_Panel.GetComponent<Wasted>().Text_Wasted.text; } }

    [Fact]
    public void X8_Mission2RunsFromTheZoneToItsWinAndPays()
    {
        Load(0);
        var m = Find<Mission_2>();
        Assert.Equal(-2, m.step_Mission);
        Assert.True(Scenes.Story.isMission);
        Find<Mission_Controller>().Button_Briefing_Stop();
        Host.Step(2);
        Assert.Equal(-1, m.step_Mission);
        Walk(m.poiners[0]);
        Assert.Equal(0, m.step_Mission);
        // The player kicks the dealer until he gives up.
        Face(m.sniper_target.transform.position);
        for (int i = 0; i < 11; i++) { Host.Step(31); Find<UI_element>().Button_kick(); }
        Assert.True(StepUntil(() => m.step_Mission == 2));
        Assert.True(StepUntil(() => m.step_Mission == 3));
        Walk(m.poiners[1]);
        Assert.Equal(4, m.step_Mission);
        Assert.True(StepUntil(() => m.step_Mission == 6));
        Walk(m.poiners[2]);
        Assert.False(m);
        Assert.Equal(500, PlayerPrefs.GetInt("pl_m"));
        Assert.Equal(1, PlayerPrefs.GetInt("new_Mission"));
    }

    private static void Kill(Bandit[] enemies, int from, int to)
    {
        Host.Step(2);
        for (int i = from; i <= to; i++) enemies[i].SendMessage("ApplyDamage", 1000);
    }

    // Mike runs to the end of his route; the player follows him there.
    private static void Follow(Bandit mike, int route)
    {
        mike.transform.position = mike.run_away_points[route].points[1].position;
        Walk(mike.transform.position + new Vector3(2f, 0f, 0f));
    }

    [Fact]
    public void X8_Mission3RunsTheFightsAndThePursuitToItsWin()
    {
        Load(2);
        Walk(Scenes.Story.gameObject);
        var m = Find<Mission_3>();
        // The talk hides the player's panel, and the kick button with it.
        Assert.True(StepUntil(() => m.step_Mission == 5));
        Assert.False(Scenes.MainCamera.GetComponent<UI_element>().button_kick.gameObject.activeInHierarchy);
        Assert.True(StepUntil(() => m.step_Mission == -3));
        Assert.Equal(0f, Time.timeScale);
        Scenes.MainCamera.GetComponent<UI_element>().button_kick.GetComponent<UI_Messager>().OnPointerDown(null);
        Kill(m.enemys, 0, 1);
        Assert.True(StepUntil(() => System.Math.Abs(m.step_Mission) == 8));
        Vector3 at = Scenes.Player.transform.position;
        Host.HoldKey(KeyCode.UpArrow, true);
        Host.Step(10);
        Host.HoldKey(KeyCode.UpArrow, false);
        Assert.True(Vector3.Distance(at, Scenes.Player.transform.position) > 0.3f);
        Follow(m.dealer, 0);
        Assert.True(StepUntil(() => m.step_Mission == 10));
        Kill(m.enemys, 2, 6);
        Assert.True(StepUntil(() => System.Math.Abs(m.step_Mission) == 12));
        Follow(m.dealer, 1);
        Assert.Equal(14, m.step_Mission);
        Assert.True(StepUntil(() => m.step_Mission == 15));
        Kill(m.enemys, 7, 10);
        // The sniper's car clip starts his shots at the four that are left.
        Assert.True(StepUntil(() => m.step_Mission == 19));
        Walk(m.poiners[2]);
        Assert.True(StepUntil(() => m.step_Mission == 21));
        // The camera turns to the enemy car; a tap on it aims at it and holding the shoot button fires.
        Assert.True(StepUntil(() => m.car_Enemys[0].gameObject.activeSelf));
        Host.Step(25);
        Input.mousePosition = Camera.main.WorldToScreenPoint(m.car_Enemys[0].transform.position);
        Host.PressKey(KeyCode.Mouse0);
        Host.Step();
        m.button_fire_mission.GetComponent<OnPointer>().OnPointerDown(null);
        Assert.True(m.falsh_player.shooting.isShooting);
        Assert.True(StepUntil(() => m.car_Enemys[0].HP <= 0));
        // Another car picked in the tap tutorial before the camera's return stays the camera's target.
        GameObject other = Scenes.BuildCar("Car_enemy_1", m.car_Enemys[0].transform.position + new Vector3(8f, 0f, 0f));
        Placeholders.Fill(other);
        other.SetActive(true);
        Host.Step();
        m.SendMessage("Take_message", "active_hand");
        Input.mousePosition = Camera.main.WorldToScreenPoint(other.transform.position);
        Host.PressKey(KeyCode.Mouse0);
        Host.Step();
        m.button_fire_mission.GetComponent<OnPointer>().OnPointerDown(null);
        Assert.Equal(21, m.step_Mission);
        Debug.errors.Clear();
        Seconds(2f);
        Assert.Empty(Debug.errors);
        Assert.True(StepUntil(() => m.step_Mission == 26, 20));
        Assert.True(StepUntil(() => !m));
        Assert.Equal(700, PlayerPrefs.GetInt("pl_m"));
        Assert.Equal(3, PlayerPrefs.GetInt("new_Mission"));
    }

    [Fact]
    public void X8_Mission3FailsWhenMikeDies()
    {
        Load(2);
        Walk(Scenes.Story.gameObject);
        var m = Find<Mission_3>();
        for (int i = 0; i < 200; i++) m.dealer.SendMessage("ApplyDamage", 1f);
        Host.Step(150);
        Assert.Equal("Mission fail", WastedText);
        Assert.Equal(2, PlayerPrefs.GetInt("new_Mission"));
    }

    // Picks the locks as their zones cross the targets.
    private static void PickLocks(Mission_Hacking hacking)
    {
        foreach (Locks l in hacking.locks)
        {
            Assert.True(StepUntil(() => System.Math.Abs(l.lock_zone.anchoredPosition.x) < 10f));
            Scenes.MainCamera.GetComponent<UI_element>().Button_unlock();
        }
        Host.Step(2);
    }

    private static void Load(GameObject[] boxes, GameObject car)
    {
        foreach (GameObject box in boxes)
        {
            Face(box.transform.position);
            Press(KeyCode.E);
            Face(car.transform.position - new Vector3(0f, 0f, 3f));
            Press(KeyCode.E);
            Assert.False(box.activeSelf);
        }
    }

    [Fact]
    public void X8_MikeBreaksTheGaragesAndCarriesTheBoxesIntoHisCar()
    {
        Load(3);
        Walk(Scenes.Story.gameObject);
        var m = Find<Mission_Mike_breaking_steal>();
        // While Mike talks (his fly-through gives input back), the player stays where he stands.
        Vector3 at = Scenes.Player.transform.position;
        Host.SetAxis("Vertical", 1f);
        Host.Step(50);
        Host.SetAxis("Vertical", 0f);
        Assert.Equal(at, Scenes.Player.transform.position);
        for (int i = 0; i < 3; i++) { Find<Mission_Controller>().Button_Briefing_Stop(); Host.Step(2); }
        Assert.Equal(1, m.step_Mission);
        GameObject car = Scenes.Story.car_Mike.gameObject;
        Walk(m.pointers[0]);
        Assert.Equal(2, m.step_Mission);
        Use();
        Assert.Equal(3, m.step_Mission);
        car.transform.position = m.pointers[1].transform.position;
        Host.Step(10);
        Assert.Equal(4, m.step_Mission);
        Walk(m.pointers[2]);
        PickLocks(m.hacking_manager);
        Assert.Equal(6, m.step_Mission);
        Load(m.Steal_Boxes.Take(3).ToArray(), car);
        Assert.Equal(7, m.step_Mission);
        Walk(m.pointers[3]);
        PickLocks(m.hacking_manager);
        Load(m.Steal_Boxes.Skip(3).ToArray(), car);
        Assert.Equal(10, m.step_Mission);
        Assert.True(car.GetComponent<Steal_obj>().steal_box.All(b => b.activeSelf));
        Walk(car.transform.position + new Vector3(-1.8f, 0f, 0f));
        Use();
        car.transform.position = m.pointers[4].transform.position;
        Host.Step(10);
        Assert.False(m);
        Assert.Equal(800, PlayerPrefs.GetInt("pl_m"));
        Assert.Equal(4, PlayerPrefs.GetInt("new_Mission"));
    }

    // Mike walks onto a training place in the gym; the player trains there until the set is done.
    [Fact]
    public void X8_Mission4TrainsTwoSetsInTheGym()
    {
        Load(4);
        Walk(Scenes.Story.gameObject);
        var m = Find<Mission_4>();
        Assert.True(StepUntil(() => m.step_Mission == 3));
        Walk(GameObject.Find("Warp_Gym"));
        Assert.True(StepUntil(() => m.step_Mission == 5));
        Gym gym = Find<Gym>();
        foreach (int place in new[] { 1, 5 })
        {
            Assert.True(StepUntil(() => m.step_Mission == (place == 1 ? 6 : 10)));
            Walk(gym.gym_places[place].enter_pointer);
            Assert.True(gym.isTraining);
            Assert.True(StepUntil(() => gym.power <= 0f));
            Host.Step(2);
            gym.button_gym.transform.Find("Button_GYM_exit").GetComponent<Button>().onClick.Invoke();
        }
        Assert.True(StepUntil(() => !m));
        Assert.Equal(400, PlayerPrefs.GetInt("pl_m"));
        Assert.Equal(5, PlayerPrefs.GetInt("new_Mission"));
        Assert.InRange(PlayerPrefs.GetFloat("Muscles"), 0.1f, 0.2f);
    }

    // Level 4: the career zone starts it, the car is entered and driven to its finish point.
    [Fact]
    public void X7_StealLevel4RunsFromTheCareerZoneToItsPay()
    {
        PlayerPrefs.SetInt("Miss_State", 4);
        Load(1);
        var steal = Find<Missions_TorveVel>();
        Walk(Scenes.CareerZone);
        Host.Step(20);
        Assert.True(steal.isMission);
        Find<Mission_Controller>().Button_Briefing_Stop();
        Host.Step(2);
        GameObject car = GameObject.Find("Car_player_6");
        Walk(car.transform.position + new Vector3(-1.8f, 0f, 0f));
        Scenes.MainCamera.GetComponent<UI_element>().button_USE.onClick.Invoke();
        Host.Step(2);
        GameObject finish = GameObject.Find("EnterPoint");
        Assert.True(finish.activeSelf);
        car.transform.position = finish.transform.position;
        Host.Step(30);
        Assert.False(steal.isMission);
        Assert.Equal(150, PlayerPrefs.GetInt("pl_m"));
        Assert.Equal(5, PlayerPrefs.GetInt("Miss_State"));
        Assert.Null(Scenes.Player.transform.parent);
    }

    [Fact]
    public void X8_MissionRewardRunsItsDialogToThePickup()
    {
        Load(1);
        Walk(Scenes.Story.gameObject);
        var m = Find<Mission_Reward>();
        Assert.Equal(0, m.step_Mission);
        Assert.True(Scenes.Story.Rewards[0].activeSelf);
        Assert.True(StepUntil(() => m.step_Mission == 2));
        Walk(Scenes.Story.Rewards[0]);
        Host.Step(2);
        Assert.False(m);
        // The pickup's 500 and the win's 300; the win shows the pickup again under the player, who
        // enters it anew for another 500.
        Assert.Equal(1300, PlayerPrefs.GetInt("pl_m"));
        Assert.Equal(2, PlayerPrefs.GetInt("new_Mission"));
        Assert.True(Scenes.Story.Rewards[1].activeSelf);
    }

    private static void Press(KeyCode key)
    {
        Host.PressKey(key);
        Host.Step(2);
    }

    private static void Use()
    {
        Scenes.MainCamera.GetComponent<UI_element>().button_USE.onClick.Invoke();
        Host.Step(2);
    }

    // Starts the steal level from the career zone and skips its briefing.
    private static Missions_TorveVel Steal(int level)
    {
        PlayerPrefs.SetInt("Miss_State", level);
        Load(1);
        return Steal();
    }

    private static Missions_TorveVel Steal()
    {
        Walk(Scenes.CareerZone);
        Host.Step(20);
        Find<Mission_Controller>().Button_Briefing_Stop();
        Host.Step(2);
        return Find<Missions_TorveVel>();
    }

    // Stands 0.8 m before the point, facing +z, so the player's forward rays meet what lies there.
    private static void Face(Vector3 at)
    {
        Scenes.Player.transform.rotation = Quaternion.identity;
        Walk(at - new Vector3(0f, at.y, 0.8f));
    }

    // Enters the steal car, drives it onto the point and, at a box site, carries every box in.
    private static void DriveTo(Missions_TorveVel steal, GameObject car, Transform point)
    {
        Walk(car.transform.position + new Vector3(-1.8f, 0f, 0f));
        Use();
        Assert.True(point.gameObject.activeSelf);
        car.transform.position = point.position;
        Host.Step(30);
        Assert.Null(Scenes.Player.transform.parent);
        foreach (GameObject box in GameObject.FindGameObjectsWithTag("Steal"))
        {
            Face(box.transform.position);
            Press(KeyCode.E);
            Assert.Same(box, steal.temp_pick_obj);
            Face(car.transform.position - new Vector3(0f, 0f, 3f));
            Press(KeyCode.E);
            Assert.False(box.activeSelf);
        }
        Host.Step(2);
    }

    // Level 6: a second box set replaces the first once it is in the car.
    [Fact]
    public void X7_StealLevel6CarriesTwoBoxSetsThenPays()
    {
        var steal = Steal(6);
        GameObject car = GameObject.Find("Car_player_6");
        DriveTo(steal, car, GameObject.Find("Steal_Balloons_1(Clone)").transform.Find("EnterPoint"));
        DriveTo(steal, car, GameObject.Find("Steal_Balloons_2(Clone)").transform.Find("EnterPoint"));
        Assert.Equal(4, car.GetComponent<Thief_Car_Count>().Count);
        DriveTo(steal, car, car.transform.parent.Find("EnterPoint"));
        Assert.Equal(250, PlayerPrefs.GetInt("pl_m"));
        Assert.Equal(7, PlayerPrefs.GetInt("Miss_State"));
    }

    // Level 7: the bank's waypoints; the police raised at the last one pause the mission, which
    // resumes with its finish point once the police level is back to zero.
    [Fact]
    public void X7_StealLevel7PausesForThePoliceThenPays()
    {
        PlayerPrefs.SetInt("buy_gun_5", 1);
        PlayerPrefs.SetInt("ammunition_GUN_5", 30);
        var steal = Steal(7);
        GameObject[] points = GameObject.FindGameObjectsWithTag("Waypoint");
        Walk(points[0]);
        Walk(points[1]);
        Host.Step(2);
        Assert.InRange(UI_element.cop_level, 3f, 3.5f);
        Assert.False(points[2].activeSelf);
        Walk(points[2]);
        Walk(Vector3.zero);
        Assert.True(steal.isMission);
        UI_element.cop_level = 0f;
        Host.Step(2);
        Assert.True(points[2].activeSelf);
        Walk(points[2]);
        Assert.False(steal.isMission);
        Assert.Equal(650, PlayerPrefs.GetInt("pl_m"));
    }

    // A steal car wrecked in the police pause fails the level: "Mission fail", no pay, the same
    // level next time, which pauses for the police again.
    [Fact]
    public void X7_AWreckedCarFailsTheStealLevel()
    {
        var steal = Steal(4);
        UI_element.cop_level = 1f;
        Host.Step();
        GameObject.Find("Car_player_6").GetComponent<HP_obj>().HP = 0;
        Host.Step(2);
        Assert.False(steal.isMission);
        Assert.Equal("Mission fail", WastedText);
        Assert.Equal(0, PlayerPrefs.GetInt("pl_m"));
        Assert.Equal(4, PlayerPrefs.GetInt("Miss_State"));
        // The panel's clip ends the slow motion by its Check; the police gone and the wreck cleared,
        // the player tries again.
        Assert.True(StepUntil(() => !Scenes.MainCamera.GetComponent<UI_element>().Wasted_Panel.activeSelf));
        Assert.Equal(1f, Time.timeScale);
        UI_element.cop_level = 0f;
        Walk(Vector3.zero);
        Seconds(2.1f);
        Steal();
        Assert.True(steal.isMission);
        Walk(GameObject.Find("Car_player_6").transform.position + new Vector3(-1.8f, 0f, 0f));
        Use();
        GameObject finish = GameObject.Find("EnterPoint");
        UI_element.cop_level = 1f;
        Host.Step(2);
        Assert.False(finish.activeSelf);
    }

    // A lost story mission shows "Mission fail", pays nothing, keeps new_Mission and opens the zone
    // again; the empty Mission_5 wins only when told to.
    [Fact]
    public void X8_AFailedStoryMissionShowsMissionFailAndOpensTheZone()
    {
        Load(5);
        Walk(Scenes.Story.gameObject);
        var m = Find<Mission_5>();
        Assert.False(Scenes.Story.GetComponent<Collider>().enabled);
        Walk(Vector3.zero);
        m.Finish_mission(false);
        Host.Step(150);
        Assert.Equal("Mission fail", WastedText);
        Assert.Equal(5, PlayerPrefs.GetInt("new_Mission"));
        Assert.True(Scenes.Story.GetComponent<Collider>().enabled);
        Assert.Equal(0, PlayerPrefs.GetInt("pl_m"));
        Host.Step(300);
        Walk(Scenes.Story.gameObject);
        Find<Mission_5>().Finish_mission(true);
        Host.Step(2);
        Assert.Equal(1000, PlayerPrefs.GetInt("pl_m"));
        Assert.Equal(6, PlayerPrefs.GetInt("new_Mission"));
    }

    // Mike's car wrecked during his job fails it, as a lost fight does the other story missions.
    [Fact]
    public void X8_WreckingMikesCarFailsHisJob()
    {
        Load(3);
        Walk(Scenes.Story.gameObject);
        var m = Find<Mission_Mike_breaking_steal>();
        Scenes.Story.car_Mike.GetComponent<HP_obj>().HP = 0;
        Host.Step(150);
        Assert.Equal("Mission fail", WastedText);
        // The fail runs once: its panel, once hidden by its clip, stays hidden.
        GameObject panel = Scenes.MainCamera.GetComponent<UI_element>().Wasted_Panel;
        Assert.True(StepUntil(() => !panel.activeSelf));
        Host.Step(5);
        Assert.False(panel.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("new_Mission"));
        Assert.Equal(0, PlayerPrefs.GetInt("pl_m"));
        Assert.True(Scenes.Story.GetComponent<Collider>().enabled);
        Assert.True(StepUntil(() => !m));
        Seconds(10f);
        Walk(Vector3.zero);
        Walk(Scenes.Story.gameObject);
        Assert.True(Find<Mission_Mike_breaking_steal>());
        Assert.Equal(100, Scenes.Story.car_Mike.GetComponent<HP_obj>().HP);
    }
}
