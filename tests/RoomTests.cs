// The level's bandit and rooms, L18 and L20: through the scripts as "testlevel" joins them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test calls Load first; it reloads "testlevel" and refreshes the three fields below, so they
/// always refer to objects of the scene just loaded.
/// </summary>
public class RoomTests : GameTest
{
    private GameObject player;
    private UI_element ui;
    private Bandit bandit;

    /// <summary>
    /// The weapon and the patrol choice are applied before the first Host.Step, so the 30 start-up
    /// frames already run with them.
    /// </summary>
    private void Load(WeaponSystemSetup.Weapon_Slots weapon = WeaponSystemSetup.Weapon_Slots.HANDGUN, bool patrol = true)
    {
        Host.LoadLevel("testlevel");
        bandit = GameObject.Find("Bandit").GetComponent<Bandit>();
        bandit.cur_weapon = weapon;
        // An empty array rather than null: the bandit keeps its patrol but has no points to visit,
        // which the no-patrol test relies on.
        if (!patrol) bandit.patrol.patrol_points = new Patrol.Patrol_point[0];
        // The player and the UI_element are looked up only after these frames, in the state the
        // level reaches once it has started.
        Host.Step(30);
        player = GameObject.Find("Local_Player");
        ui = Find<UI_element>();
    }

    // Walks the player from 4 units east into the door; returns the room it spawned.
    private GameObject Enter(Warp_Room.State state)
    {
        // The door's name is built from the enum; for example, State.Pizzeria gives
        // "Warp_Pizzeria", the name the door test also looks up.
        Transform door = GameObject.Find("Warp_" + state).transform;
        player.transform.position = door.position + Vector3.right * 4f;
        Host.SetAxis("Horizontal", -1f);
        // A room is placed 1000 units above its door, so a y above 999 shows that the warp has
        // happened. If StepUntil gives up first, the test fails here.
        Assert.True(StepUntil(() => player.transform.position.y > 999f));
        Host.SetAxis("Horizontal", 0f);
        // One more frame passes after the input stops, before the spawned room is read from
        // ui.temp_room.
        Host.Step();
        return ui.temp_room;
    }

    private void FaceBandit(float distance)
    {
        // This puts the player distance units toward -x from the bandit, facing +x at it. At
        // distance 1 the kick test expects the kick to land.
        player.transform.position = bandit.transform.position - Vector3.right * distance;
        player.transform.rotation = Quaternion.LookRotation(Vector3.right);
    }

    /// <summary>
    /// The bandit must reach point 0, stay within 0.6 of it through a 5 s wait, and then walk on to
    /// point 1 holding the handgun's Glock18 model.
    /// </summary>
    [Fact]
    public void L18_BanditPatrolsAndShootsThePlayerWhoKicksIt()
    {
        Load();
        Transform[] points = bandit.patrol.patrol_points.Select(p => p.point).ToArray();
        Assert.True(StepUntil(() => Vector3.Distance(bandit.transform.position, points[0].position) < 0.6f));
        Seconds(5f);
        Assert.True(Vector3.Distance(bandit.transform.position, points[0].position) < 0.6f);
        Assert.True(StepUntil(() => Vector3.Distance(bandit.transform.position, points[1].position) < 0.6f));
        Assert.NotNull(bandit.shooting.weapon_bone.Find("Glock18(Clone)"));

        FaceBandit(1f);
        // The kick goes through the UI button. After one kick the bandit is aggressive, at 50 HP
        // and attacking. Its first hit takes the player from 100 to 95 and leaves a trail object.
        ui.Button_kick();
        Assert.True(bandit.isAgressive);
        Assert.Equal(50, bandit.HP_enemy);
        Assert.Equal(Bandit.Action_States.Attack, bandit.action);
        Assert.True(StepUntil(() => UI_element.HP_player < 100));
        Assert.Equal(95, UI_element.HP_player);
        Assert.NotNull(GameObject.Find("Trail(Clone)"));
    }

    [Fact]
    public void L18_ShotsComeInBurstsOfThreeOrFourAndAReloadEveryTwelve()
    {
        Load();
        // A 10-point hit provokes the bandit without a kick, so it starts shooting.
        bandit.SendMessage("ApplyDamage", 10f);
        var shots = new List<float>();
        var reloaded = new List<float>();
        int ammo = bandit.shooting.cur_ammo;
        // HP is reset before each of the 2600 frames so the player never dies. A drop in cur_ammo
        // marks a shot and a rise marks a reload, each stamped with Time.time.
        for (int i = 0; i < 2600; i++)
        {
            UI_element.HP_player = 100;
            Host.Step();
            if (bandit.shooting.cur_ammo < ammo) shots.Add(Time.time);
            if (bandit.shooting.cur_ammo > ammo) reloaded.Add(Time.time);
            ammo = bandit.shooting.cur_ammo;
        }
        // A gap of more than 2.5 s starts a new burst. For example, shots at 0, 0.3, 0.6, 4 and
        // 4.3 give bursts {3, 2}.
        var bursts = new List<int> { 1 };
        for (int i = 1; i < shots.Count; i++)
            if (shots[i] - shots[i - 1] > 2.5f) bursts.Add(1);
            else bursts[bursts.Count - 1]++;
        Assert.True(bursts.Count >= 6);
        // The last burst is left out because the loop may have ended partway through it.
        Assert.All(bursts.Take(bursts.Count - 1), n => Assert.InRange(n, 3, 4));
        Assert.True(reloaded.Count >= 2);
        // A clip holds 12 shots: twelve come before the first reload, which follows the twelfth
        // shot by about 1.5 s (checked to one decimal), and twelve more fall between the two
        // reloads.
        Assert.Equal(12, shots.Count(t => t < reloaded[0]));
        Assert.Equal(1.5f, reloaded[0] - shots[11], 1);
        Assert.Equal(12, shots.Count(t => t > reloaded[0] && t < reloaded[1]));
    }

    [Fact]
    public void L18_UnarmedBanditPursuesAndPunchesThenDiesWithLoot()
    {
        Load(WeaponSystemSetup.Weapon_Slots.UNARMED);
        FaceBandit(4f);
        bandit.SendMessage("ApplyDamage", 10f);
        // Starting 4 units away, the unarmed bandit must close to within 1.5 units before its
        // first punch lands. Each punch takes 10, and the second comes within 1.1 s.
        Assert.True(StepUntil(() => UI_element.HP_player < 100));
        Assert.True(Vector3.Distance(bandit.transform.position, player.transform.position) <= 1.5f);
        Assert.Equal(90, UI_element.HP_player);
        Seconds(1.1f);
        Assert.Equal(80, UI_element.HP_player);

        // 100 more damage kills the bandit. A further hit on the dead bandit keeps it "dead" and
        // drops no second loot.
        bandit.SendMessage("ApplyDamage", 100f);
        Assert.Equal("dead", bandit.animator.state);
        bandit.SendMessage("ApplyDamage", 99f);
        Assert.Equal("dead", bandit.animator.state);
        Assert.Single(Host.Objects, g => g.name == "Loot_Money(Clone)");
        GameObject loot = GameObject.Find("Loot_Money(Clone)");
        player.transform.position = loot.transform.position;
        // Two frames on the loot pick it up: the loot is destroyed and pl_m ends between 10 and
        // 29.
        Host.Step(2);
        Assert.False(loot);
        Assert.InRange(PlayerPrefs.GetInt("pl_m"), 10, 29);
        // A dead bandit no longer hurts the player, and about 10 s after death its object is
        // deactivated.
        Seconds(2f);
        Assert.Equal(80, UI_element.HP_player);
        Seconds(8f);
        Assert.False(bandit.gameObject.activeSelf);
    }

    [Fact]
    public void L18_ABanditWithoutPatrolGoesBackToWhereItBegan()
    {
        Load(WeaponSystemSetup.Weapon_Slots.UNARMED, false);
        Vector3 start = bandit.transform.position;
        FaceBandit(4f);
        bandit.SendMessage("ApplyDamage", 10f);
        Assert.True(StepUntil(() => UI_element.HP_player < 100));
        // Moving the player 20 units away makes the bandit drop the chase. With no patrol points,
        // it goes Idle back within 0.6 of its start.
        player.transform.position = start + Vector3.right * 20f;
        Assert.True(StepUntil(() => bandit.action == Bandit.Action_States.Idle));
        Assert.True(Vector3.Distance(bandit.transform.position, start) < 0.6f);
    }

    /// <summary>
    /// Each case pairs a weapon slot with the model name expected under the weapon bone, and the
    /// bandit must still hurt the player from 3 units.
    /// </summary>
    [Theory]
    [InlineData(WeaponSystemSetup.Weapon_Slots.SUBMACHINEGUN, "Glock18(Clone)")]
    [InlineData(WeaponSystemSetup.Weapon_Slots.SHOTGUN, "AK47(Clone)")]
    public void L18_ABanditWithAnotherGunHoldsOneOfItsKindAndShoots(WeaponSystemSetup.Weapon_Slots weapon, string gun)
    {
        Load(weapon);
        Assert.NotNull(bandit.shooting.weapon_bone.Find(gun));
        FaceBandit(3f);
        bandit.SendMessage("ApplyDamage", 10f);
        Assert.True(StepUntil(() => UI_element.HP_player < 100));
    }

    [Fact]
    public void L18_RunAwayGoesThroughItsPointsInOrder()
    {
        Load();
        bandit.Run_Away(0, 0);
        var order = new List<int>();
        // The closure appends cur_away_point only when it changes; the -1 default makes sure the
        // first value is taken. The result 0, 1, 2, 0, 1 shows the run wraps to point 0 after
        // point 2.
        Assert.True(StepUntil(() =>
        {
            if (order.LastOrDefault(-1) != bandit.cur_away_point) order.Add(bandit.cur_away_point);
            return order.Count == 5;
        }));
        Assert.Equal(new[] { 0, 1, 2, 0, 1 }, order);
    }

    [Fact]
    public void L20_DoorTakesThePlayerIntoItsRoomAndItsRoomDoorBackOut()
    {
        Load();
        GameObject room = Enter(Warp_Room.State.Pizzeria);
        Transform door = GameObject.Find("Warp_Pizzeria").transform;
        Assert.Equal("Pizzeria(Clone)", room.name);
        // The room clone sits at its door plus 1000 up, and the player stands on the room's
        // WarpPoint.
        Assert.Equal(door.position + Vector3.up * 1000f, room.transform.position);
        Assert.Equal(room.transform.Find("WarpPoint").position, player.transform.position);
        // Walking +x for 1.5 s and then -x leads into the room's own door, which returns the
        // player exactly onto the outside door. One frame later the room clone is gone.
        Host.SetAxis("Horizontal", 1f);
        Seconds(1.5f);
        Host.SetAxis("Horizontal", -1f);
        Assert.True(StepUntil(() => player.transform.position.y < 1f));
        Host.SetAxis("Horizontal", 0f);
        Assert.Equal(door.position, player.transform.position);
        Host.Step();
        Assert.False(room);
        Assert.Null(GameObject.Find("Pizzeria(Clone)"));
    }

    [Fact]
    public void L20_PizzeriaSellsAMealAndStartsThePizzaJob()
    {
        // Money is set before Load so that the level starts with 100.
        PlayerPrefs.SetInt("pl_m", 100);
        Load();
        Pizzeria pizzeria = Enter(Warp_Room.State.Pizzeria).GetComponent<Pizzeria>();
        player.transform.position = pizzeria.pointers[0].position;
        Host.Step(2);
        GameObject menu = pizzeria.pizzeria_words.text_food.transform.parent.parent.gameObject;
        Assert.True(menu.activeInHierarchy);
        Assert.False(player.GetComponent<GTA_Controller>().enabled);
        // Button_message(1) picks meal 1, and the waiter's IK target becomes that meal's parent.
        // Then -2 confirms, taking 30 (100 to 70) and closing the menu.
        pizzeria.Button_message(1);
        Seconds(1f);
        Assert.Equal(pizzeria.pizzeria_meals[1].meal.transform.parent.gameObject, pizzeria.anim_officiant.GetComponent<IK_Manager_AI>().t_obj);
        Assert.True(pizzeria.pizzeria_words.text_are_you_shure.gameObject.activeInHierarchy);
        pizzeria.Button_message(-2);
        Assert.Equal(70, PlayerPrefs.GetInt("pl_m"));
        Assert.False(menu.activeSelf);
        Host.Step(5);
        Assert.True(ui.gameObject.activeInHierarchy);
        // Control returns only after the meal. The player is put at pos_player_after_eating and
        // the waiter's IK target is cleared.
        Assert.True(StepUntil(() => player.GetComponent<GTA_Controller>().enabled));
        Assert.Equal(pizzeria.pos_player_after_eating.position, player.transform.position);
        Assert.Null(pizzeria.anim_officiant.GetComponent<IK_Manager_AI>().t_obj);

        // pointers[1] spawns the pizza mission and hides pointers[2].
        player.transform.position = pizzeria.pointers[1].position;
        Host.Step(2);
        Assert.NotNull(GameObject.Find("Pizza_mission(Clone)"));
        Assert.False(pizzeria.pointers[2].gameObject.activeSelf);
    }

    [Fact]
    public void L20_PizzeriaRefusesAMealThePlayerCannotPay()
    {
        PlayerPrefs.SetInt("pl_m", 30);
        Load();
        Pizzeria pizzeria = Enter(Warp_Room.State.Pizzeria).GetComponent<Pizzeria>();
        // Take_Message("eating") opens the menu here in place of walking onto its pointer.
        pizzeria.Take_Message("eating");
        pizzeria.Button_message(2);
        Seconds(1f);
        // With 30 money, confirming meal 2 takes nothing, leaves the camera unable to lerp and
        // keeps the prompt open. Then -3 closes the menu and gives control back.
        pizzeria.Button_message(-2);
        Host.Step();
        Assert.Equal(30, PlayerPrefs.GetInt("pl_m"));
        Assert.False(pizzeria.camera_manager.cameras[0].isCanLerp);
        Assert.True(pizzeria.pizzeria_words.text_are_you_shure.gameObject.activeInHierarchy);
        pizzeria.Button_message(-3);
        Host.Step();
        Assert.False(pizzeria.pizzeria_words.text_food.gameObject.activeInHierarchy);
        Assert.True(player.GetComponent<GTA_Controller>().enabled);
    }

    [Fact]
    public void L20_GymSetRaisesItsStatAndShowsIt()
    {
        Load();
        Gym gym = Enter(Warp_Room.State.Gym).GetComponent<Gym>();
        Gym.Gym_place bench = gym.gym_places[0];
        // Standing on the bench's enter_pointer starts training, shows the gym button, hides the
        // pointer and locks movement.
        player.transform.position = bench.enter_pointer.transform.position;
        Host.Step();
        Assert.True(gym.isTraining);
        Assert.True(gym.button_gym.activeSelf);
        Assert.False(bench.enter_pointer.activeSelf);
        Assert.False(player.GetComponent<GTA_Controller>().isCanMove);
        // At 5 s, power is about 0.5 and Muscles is still 0. About 5 s later the set ends: Muscles
        // becomes 0.1 and the popup's new line is filled to 0.1.
        Seconds(5f);
        Assert.Equal(0f, PlayerPrefs.GetFloat("Muscles"));
        Assert.Equal(0.5f, gym.power, 1);
        Seconds(5.1f);
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("Muscles"), 3);
        Characteristic popup = ui.show_characteristic;
        Assert.True(popup.disable_obj.activeSelf);
        Assert.Equal(0.1f, popup.line_new.fillAmount, 3);
        // The exit button ends training and unlocks movement.
        gym.button_gym.transform.Find("Button_GYM_exit").GetComponent<Button>().onClick.Invoke();
        Assert.False(gym.isTraining);
        Assert.True(player.GetComponent<GTA_Controller>().isCanMove);
    }

    [Fact]
    public void L20_CharacteristicLetsTheGymStatsDecayAndShowsThePopup()
    {
        PlayerPrefs.SetFloat("Muscles", 0.5f);
        Load();
        Characteristic popup = ui.show_characteristic;
        Assert.False(popup.disable_obj.activeSelf);
        // Starting from 0.5, Muscles first drops at about 30 s of game time, to 0.45. MoveSpeed
        // stays 0.
        Assert.True(StepUntil(() => PlayerPrefs.GetFloat("Muscles") < 0.5f));
        Assert.Equal(30f, Time.time, 1);
        Assert.Equal(0.45f, PlayerPrefs.GetFloat("Muscles"), 3);
        Assert.Equal(0f, PlayerPrefs.GetFloat("MoveSpeed"));
        // The drop shows a red "Muscles" popup, and the body's first blend shape follows the new
        // value. The popup is hidden again about 8 s later.
        Assert.True(popup.disable_obj.activeSelf);
        Assert.Equal("Muscles", popup.text_name.text);
        Assert.Equal(Color.red, popup.line_new.color);
        Assert.Equal(0.45f, player.GetComponent<GTA_Controller>().body_renderer.GetComponent<SkinnedMeshRenderer>().blendShapes[0], 3);
        Seconds(8.1f);
        Assert.False(popup.disable_obj.activeSelf);
    }
}
