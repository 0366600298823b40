// The level scene's player-side jobs, L1 to L10 and L19, through the scripts as "testlevel" joins them.
using System;
using System.Linq;
using System.Net;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Base for the level tests: Load brings up testlevel and keeps the HUD, the player controller and
/// the select_control it finds on active objects, so each test starts from those three.
/// </summary>
public abstract class LevelTest : GameTest
{
    protected UI_element ui;
    protected GTA_Controller player;
    protected select_control select;

    /// <summary>
    /// The 30 frames run before the look-ups; Find&lt;T&gt; uses First, so it throws if no active
    /// object holds the component by then.
    /// </summary>
    protected void Load()
    {
        Host.LoadLevel("testlevel");
        Host.Step(30);
        ui = Find<UI_element>();
        player = Find<GTA_Controller>();
        select = Find<select_control>();
    }

    /// <summary>
    /// A tolerance of 1e-3, far looser than the roughly 1e-5 of Vector3 ==; the message uses the
    /// one-decimal ToString, so vectors closer than about 0.05 may print alike.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);
    }

}

public class LevelTests : LevelTest
{
    /// <summary>
    /// Drives forward until the HUD shows USE (StepUntil gives up after 10 real seconds and the
    /// assert fails), lets go and presses USE; the tests that call it expect this to seat the
    /// player in Scenes.Car.
    /// </summary>
    private void WalkToTheCarAndGetIn()
    {
        Host.HoldKey(KeyCode.UpArrow, true);
        Assert.True(StepUntil(() => ui.button_USE.gameObject.activeSelf));
        Host.HoldKey(KeyCode.UpArrow, false);
        ui.button_USE.onClick.Invoke();
        Host.Step();
    }

    [Fact]
    public void L1_HudStartResetsTheRunAndReadsTheSaves()
    {
        // Saves and statics get values other than a fresh run's, so the checks below tell which
        // ones Load resets (the statics) and which it reads back (money and the bought gun).
        PlayerPrefs.SetInt("pl_m", 700);
        PlayerPrefs.SetInt("buy_gun_3", 1);
        UI_element.HP_player = 5;
        UI_element.cop_level = 4;
        UI_element.arrest_level = 0.5f;
        UI_element.ammunition_RIFLE = 9;
        Load();
        Assert.Equal("100 HP", ui.text_HP_Player.text);
        Assert.Equal("700 $", ui.text_money.text);
        Assert.Equal(new[] { 0f, 0f, 0f }, new[] { UI_element.cop_level, UI_element.arrest_level, UI_element.ammunition_RIFLE });
        // Slot 3 is 1 from the buy_gun_3 save; slot 0 is expected to be 1 with no save at all.
        Assert.Equal(new[] { 1, 0, 0, 1 }, ui.buy_gun.Take(4));
        Assert.False(ui.Wasted_Panel.activeSelf);
        Assert.False(ui.button_free_money.gameObject.activeSelf);
        Assert.True(AdmobAd.Instance().BannerShown);
    }

    [Fact]
    public void L2_FreeMoneyShowsOnlineAndPays150()
    {
        PlayerPrefs.SetInt("pl_m", 50);
        // A local listener answers every request with an empty response, and WWW_SERVER points at
        // it before Load so the level's online check finds a server; leaving the using block
        // disposes it, which ends the loop thread through the caught exceptions.
        using (var server = new HttpListener())
        {
            server.Prefixes.Add("http://127.0.0.1:8766/");
            server.Start();
            new Thread(() =>
            {
                try { while (true) server.GetContext().Response.Close(); }
                catch (HttpListenerException) { }
                catch (ObjectDisposedException) { }
            }).Start();
            Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:8766");
            Load();
            Assert.True(StepUntil(() => ui.button_free_money.gameObject.activeSelf));
        }
        // Called after the server is gone, so the payout is expected not to need it: 50 + 150 =
        // 200.
        ui.free_money();
        Assert.Equal(200, PlayerPrefs.GetInt("pl_m"));
        Assert.False(ui.button_free_money.gameObject.activeSelf);
    }

    [Fact]
    public void L3_WantedLevelDecaysWithTheRadarFlags()
    {
        Load();
        UI_element.cop_level = 3.5f;
        Host.Step();
        // One frame takes the level down by between 0.0001 and 0.001.
        Assert.InRange(UI_element.cop_level, 3.499f, 3.4999f);
        Assert.Equal(0.504f, ui.image_indicator_cop.fillAmount);
        Assert.True(ui.radar.Cops);
        // No police about to shoot the player meanwhile.
        foreach (string cop in new[] { "Car_police", "Police_walker" }) GameObject.Find(cop).SetActive(false);
        // At the 0.02 s per step that Seconds assumes: from level 1, Cops still shows after 700
        // frames (14 s), has become CopsSearch by 800 (16 s), and all is cleared by 1520 (30.4 s).
        UI_element.cop_level = 1f;
        Host.Step(700);
        Assert.True(ui.radar.Cops);
        Host.Step(100);
        Assert.False(ui.radar.Cops);
        Assert.True(ui.radar.CopsSearch);
        Host.Step(720);
        Assert.Equal(0f, UI_element.cop_level);
        Assert.False(ui.radar.CopsSearch);
        Assert.Equal(0f, ui.image_indicator_cop.fillAmount);
    }

    [Fact]
    public void L4_ASlowPoliceCarNearTheDriverArrestsHim()
    {
        Load();
        WalkToTheCarAndGetIn();
        // A police car built at (6, 0, 8) and handed to the HUD as police_obj by hand.
        GameObject cop = Scenes.Activate(Scenes.BuildCar("Car_police", new Vector3(6f, 0f, 8f)));
        UI_element.police_obj = cop.transform;
        Host.Step(50);
        // Fifty frames (1 s at 0.02 s per step) raise the arrest level from 0 to between 0.03 and
        // 0.045, and the arrest image shows.
        Assert.InRange(UI_element.arrest_level, 0.03f, 0.045f);
        Assert.True(ui.image_Arrest.gameObject.activeSelf);
        // Just under 1, so a single frame is expected to complete the arrest and bring up the
        // Wasted panel.
        UI_element.arrest_level = 0.99f;
        Host.Step();
        Assert.True(ui.Wasted_Panel.activeSelf);
    }

    [Fact]
    public void L4_ArrestFadesAndAFarPoliceCarIsForgotten()
    {
        Load();
        WalkToTheCarAndGetIn();
        // Same setup with the police car at x 30: the level is expected to fall from 0.5 to 0.4 in
        // 50 frames, 0.1 per second, and the far car is dropped from police_obj.
        UI_element.police_obj = Scenes.Activate(Scenes.BuildCar("Car_police", new Vector3(30f, 0f, 8f))).transform;
        UI_element.arrest_level = 0.5f;
        Host.Step(50);
        Assert.Equal(0.4f, UI_element.arrest_level, 3);
        Assert.Null(UI_element.police_obj);
        Assert.False(ui.Wasted_Panel.activeSelf);
    }

    // The level's loot prefabs, as the police and pedestrians drop them.
    private static GameObject Loot(bool money, Vector3 at)
    {
        // Instantiates the Money or Ammo prefab under Prefabs/Loot at the given point with no
        // rotation.
        return (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Loot/" + (money ? "Money" : "Ammo")), at, Quaternion.identity);
    }

    [Fact]
    public void L5_MoneyLootShowsTheNoticeAndTheCounterEases()
    {
        PlayerPrefs.SetInt("pl_m", 100);
        Load();
        // The money lies at z 2; walking forward until the loot reads false, as a destroyed Unity
        // object does, means it was picked up.
        GameObject loot = Loot(true, new Vector3(0f, 0f, 2f));
        Host.HoldKey(KeyCode.UpArrow, true);
        Assert.True(StepUntil(() => !loot));
        Host.HoldKey(KeyCode.UpArrow, false);
        int pl_m = PlayerPrefs.GetInt("pl_m");
        // The pickup is worth 10 to 29; e.g. 117 saved gives the notice "Money 17$" one frame
        // later.
        Assert.InRange(pl_m, 110, 129);
        Host.Step();
        Assert.Equal("Money " + (pl_m - 100) + "$", ui.text_loot_info.text);
        Assert.True(ui.text_loot_info.gameObject.activeSelf);
        Host.Step();
        // One more frame: the shown counter sits between the old 100 and one below the new total,
        // so it counts up rather than jumping; the next wait ends when it reads e.g. "117 $".
        Assert.InRange(int.Parse(ui.text_money.text.TrimEnd(' ', '$')), 100, pl_m - 1);
        Assert.True(StepUntil(() => ui.text_money.text == pl_m + " $"));
        // 150 frames, 3 s at 0.02 s per step, are enough for the notice to hide.
        Host.Step(150);
        Assert.False(ui.text_loot_info.gameObject.activeSelf);
    }

    [Fact]
    public void L5_AmmoLootReachesTheWeaponSlotAndIsSaved()
    {
        Load();
        // Dropped on the player, the ammo is expected to be taken within 3 frames, with a notice
        // of the form "+N <name> ammo".
        Loot(false, player.transform.position);
        Host.Step(3);
        var m = System.Text.RegularExpressions.Regex.Match(ui.text_loot_info.text, @"^\+(\d+) .+ ammo$");
        Assert.True(m.Success, ui.text_loot_info.text);
        int n = int.Parse(m.Groups[1].Value);
        // Single throws unless exactly one of slots 1 to 7 holds ammo; that slot and its
        // ammunition_GUN_<slot> save must both hold N, while the seven static counters stay 0.
        int slot = Enumerable.Range(1, 7).Single(i => player.weapons.slots[i].HAS_AMMO > 0);
        Assert.Equal(n, player.weapons.slots[slot].HAS_AMMO);
        Assert.Equal(n, PlayerPrefs.GetInt("ammunition_GUN_" + slot));
        Assert.Equal(0, UI_element.ammunition_HANDGUN + UI_element.ammunition_SUBMACHINEGUN + UI_element.ammunition_SHOTGUN
            + UI_element.ammunition_DAO_12 + UI_element.ammunition_RIFLE + UI_element.ammunition_M16 + UI_element.ammunition_HEAVY);
    }

    // Into the weapon shop (the first story mission done, it shows), whose goods buttons the
    // player taps before the HUD's BUY.
    private void LoadShop()
    {
        // new_Mission 1 is saved before Load so the shop shows; the player is moved onto its warp
        // point and the wait ends once Goods_Uzi exists.
        PlayerPrefs.SetInt("new_Mission", 1);
        Load();
        player.transform.position = GameObject.Find("Warp_Weapon_Shop").transform.position;
        Assert.True(StepUntil(() => GameObject.Find("Goods_Uzi")));
    }

    /// <summary>
    /// Runs the named button's listeners, then one frame so the result shows on the HUD.
    /// </summary>
    private static void Click(string button)
    {
        GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
        Host.Step();
    }

    private void Buy(string goods)
    {
        // Spaces become underscores: "Ammo Uzi" clicks Goods_Ammo_Uzi, then BUY.
        Click("Goods_" + goods.Replace(' ', '_'));
        Click("button_BUY");
    }

    [Fact]
    public void L6_ShopSellsGunsAmmoAndColaAtTheShownPrice()
    {
        PlayerPrefs.SetInt("pl_m", 1000);
        LoadShop();
        Click("Goods_Uzi");
        Assert.Equal("750 $", ui.text_price.text);
        // Money runs 1000 − 750 = 250, then 250 − 60 = 190 for 30 Uzi rounds in slot 2, then 190 −
        // 25 = 165 for the cola, which heals 50 to 75 HP.
        Click("button_BUY");
        Assert.Equal(250, PlayerPrefs.GetInt("pl_m"));
        Assert.Equal(1, PlayerPrefs.GetInt("buy_gun_2"));
        Assert.Equal(1, ui.buy_gun[2]);
        Buy("Ammo Uzi");
        Assert.Equal(190, PlayerPrefs.GetInt("pl_m"));
        Assert.Equal(30, player.weapons.slots[2].HAS_AMMO);
        Assert.Equal(30, PlayerPrefs.GetInt("ammunition_GUN_2"));
        UI_element.HP_player = 50;
        Buy("Cactus Cola");
        Assert.Equal("75 HP", ui.text_HP_Player.text);
        Assert.Equal(165, PlayerPrefs.GetInt("pl_m"));
    }

    [Fact]
    public void L6_ShopRefusesWhenTheMoneyIsShort()
    {
        // 1999 is one short of the AK-47's 2000: the price is still shown, but money, the gun flag
        // and slot 5 stay as they were.
        PlayerPrefs.SetInt("pl_m", 1999);
        LoadShop();
        Buy("AK-47");
        Assert.Equal("2000 $", ui.text_price.text);
        Assert.Equal(1999, PlayerPrefs.GetInt("pl_m"));
        Assert.Equal(0, PlayerPrefs.GetInt("buy_gun_5"));
        Assert.Equal(0, player.weapons.slots[5].HAS_AMMO);
    }

    [Fact]
    public void L7_DamageBleedsAndDeathRunsTheWastedSequence()
    {
        Load();
        // A drop from 100 to 70 HP: after one frame the text, the HP-lost animator state and a
        // blood overlay at 0.5 to 0.61 alpha are expected.
        UI_element.HP_player = 70;
        Host.Step();
        Assert.Equal("70 HP", ui.text_HP_Player.text);
        Assert.Equal("UI_HP_Lost", ui.text_HP_Player.GetComponent<Animator>().state);
        Assert.InRange(ui.image_blood.canvasAlpha, 0.5f, 0.61f);
        // The first Rigidbody under body_renderer is kinematic while alive and is expected to go
        // non-kinematic at death, while the player's own Rigidbody turns kinematic.
        Rigidbody hips = player.body_renderer.GetComponentInChildren<Rigidbody>();
        Assert.True(hips.isKinematic);
        // Cleared here so the empty check after the sequence covers only errors logged from the
        // death onwards.
        Debug.errors.Clear();
        UI_element.HP_player = 0;
        Host.Step();
        Wasted wasted = ui.Wasted_Panel.GetComponent<Wasted>();
        Assert.True(ui.Wasted_Panel.activeSelf);
        Assert.Equal("Wasted", wasted.Text_Wasted.text);
        Assert.False(ui.Gameplay_Panel.activeSelf);
        Assert.False(player.enabled);
        Assert.False(player.a.enabled);
        Assert.False(hips.isKinematic);
        Assert.True(player.rigidbody.isKinematic);
        // The panel's clip slows time twice and greys the screen; its Check ends only a mission fail.
        Assert.True(StepUntil(() => Time.timeScale == 0.3f));
        Assert.False(ui.radar.gameObject.activeSelf);
        Assert.True(StepUntil(() => Time.timeScale == 0.1f));
        Assert.True(Camera.main.GetComponent<GrayscaleEffect>().enabled);
        // Three seconds (150 steps) later the panel is still up; switching it off by hand is
        // expected to undo the slow time, the grey screen and the hidden radar.
        Seconds(3f);
        Assert.True(ui.Wasted_Panel.activeSelf);
        ui.Wasted_Panel.SetActive(false);
        Assert.Empty(Debug.errors);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Camera.main.GetComponent<GrayscaleEffect>().enabled);
        Assert.True(ui.radar.gameObject.activeSelf);
    }

    [Fact]
    public void L8_ThePlayerWalksRunsJumpsAndCrouches()
    {
        Load();
        // Full forward axis, 50 frames per phase: walking covers about 2 units, running (button 2)
        // 5 more with bSpeed 2, crouching (button 3) 1 more, each checked to one decimal.
        Host.SetAxis("Vertical", 1f);
        Host.Step(50);
        Assert.Equal(2f, player.transform.position.z, 1);
        ui.button_control(2);
        Host.Step(50);
        Assert.Equal(7f, player.transform.position.z, 1);
        Assert.Equal(2f, player.a.GetFloat("bSpeed"));
        ui.button_control(3);
        Host.Step(50);
        Assert.Equal(8f, player.transform.position.z, 1);
        Assert.True(player.a.GetBool("crouch"));
        ui.button_control(3);
        Host.SetAxis("Vertical", 0f);
        // Jumps on open ground, off the car that the walk reached.
        player.transform.position = Vector3.zero;
        // Button 1 jumps: 15 frames later the height is 0.7 to 0.81; after pressing it again and
        // 30 more frames the player is back at y 0 with jump off.
        ui.button_control(1);
        Host.Step(15);
        Assert.InRange(player.transform.position.y, 0.7f, 0.81f);
        ui.button_control(1);
        Host.Step(30);
        Assert.Equal(0f, player.transform.position.y, 3);
        Assert.False(player.a.GetBool("jump"));
    }

    [Fact]
    public void L8_AimingPicksTheCloseCameraAndTheGunFiresAtTheCar()
    {
        // The handgun in slot 1 is bought and saved with 20 rounds before Load, so select_weapon
        // has a gun to pick.
        PlayerPrefs.SetInt("buy_gun_1", 1);
        PlayerPrefs.SetInt("ammunition_GUN_1", 20);
        Load();
        GTA_CameraOrbit orbit = Camera.main.GetComponent<GTA_CameraOrbit>();
        Assert.Equal(player.transform, orbit.target);
        // The camera is expected at (0.4, 1.6, −3.5) before aiming and at (0.7, 1.6, −1.8) once
        // button 0 has aimed for 50 frames.
        Near(new Vector3(0.4f, 1.6f, -3.5f), Camera.main.transform.position);
        ui.select_weapon();
        Assert.Equal(WeaponSystemSetup.Weapon_Slots.HANDGUN, player.weapons.currentSlot);
        ui.button_control(0);
        Host.Step(50);
        Assert.True(orbit.isCameraOrbit);
        Near(new Vector3(0.7f, 1.6f, -1.8f), Camera.main.transform.position);
        Assert.True(ui.button_fire.gameObject.activeSelf);
        // One shot while aiming takes the car to 80 HP and leaves 11 in the clip, shown as "11/8"
        // and saved as CLIP_GUN_1.
        ui.button_fire.onClick.Invoke();
        Assert.Equal(80, Scenes.Car.GetComponent<HP_obj>().HP);
        Assert.Equal("11/8", ui.text_ammunition.text);
        Assert.Equal(11, PlayerPrefs.GetInt("CLIP_GUN_1"));
        ui.button_control(0);
        Host.Step();
        Assert.False(ui.button_fire.gameObject.activeSelf);
        // With aiming off, running the hidden fire button's listeners is expected to do no damage.
        ui.button_fire.onClick.Invoke();
        Assert.Equal(80, Scenes.Car.GetComponent<HP_obj>().HP);
        // A second select_weapon goes back to unarmed and clears the ammo text.
        ui.select_weapon();
        Assert.Equal(WeaponSystemSetup.Weapon_Slots.UNARMED, player.weapons.currentSlot);
        Assert.Equal("", ui.text_ammunition.text);
    }

    [Fact]
    public void L8_AKickHurtsWhatIsInReachOnceUntilTheKickIsOver()
    {
        Load();
        // A target with a collider 1 ahead and 1 up, in kick reach, at 200 HP.
        GameObject dummy = new GameObject("Dummy", typeof(BoxCollider), typeof(HP_Targets));
        dummy.transform.position = new Vector3(0f, 1f, 1f);
        dummy.GetComponent<HP_Targets>().HP = 200;
        // Two kicks in the same frame hurt once (200 to 150); after 31 frames, 0.62 s, a new kick
        // hurts again (150 to 100).
        ui.Button_kick();
        ui.Button_kick();
        Assert.Equal("Kick", player.a.state);
        Assert.Equal(150, dummy.GetComponent<HP_Targets>().HP);
        Host.Step(31);
        ui.Button_kick();
        Assert.Equal(100, dummy.GetComponent<HP_Targets>().HP);
    }

    [Fact]
    public void L8_AMissionTargetIsKickedUntilItIsGoneAndACutSceneEndsTheKick()
    {
        Load();
        Fighting fight = player.a.GetComponent<Fighting>();
        // The target is set by hand and the coroutines are started by name; with zeroing run
        // between them, two kicks take it from 200 to 100, and once it is switched off one frame
        // clears the target.
        fight.target = new GameObject("Enemy", typeof(HP_Targets));
        fight.target.GetComponent<HP_Targets>().HP = 200;
        fight.target.transform.position = new Vector3(1f, 0f, 0f);
        fight.StartCoroutine("clean_target");
        ui.Button_kick();
        fight.StartCoroutine("zeroing", 0);
        Host.Step(2);
        ui.Button_kick();
        Assert.Equal(100, fight.target.GetComponent<HP_Targets>().HP);
        fight.target.SetActive(false);
        Host.Step();
        Assert.Null(fight.target);
    }

    [Fact]
    public void L9_PauseBankAndQuitToTheMenu()
    {
        Load();
        // Index 0 toggles pause, 2 toggles the bank (time stopped, radar and banner hidden), 1
        // leaves for the menu.
        ui.Paused_button(0);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(ui.Paused_panel.activeSelf);
        ui.Paused_button(0);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(ui.Paused_panel.activeSelf || ui.text_resume.gameObject.activeInHierarchy);
        ui.Paused_button(2);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(ui.Bank_Panel.activeSelf);
        Assert.False(ui.radar.gameObject.activeSelf);
        Assert.False(AdmobAd.Instance().BannerShown);
        // A frame runs before the price text is read; buying the first pack is expected to add no
        // money here.
        Host.Step();
        Assert.Equal("1.99 $", ui.Bank_Panel.GetComponent<Bank>().Text_money_cost[1].text);
        ui.Bank_Panel.GetComponent<Billing>().buy_button(0);
        Assert.Equal(0, PlayerPrefs.GetInt("pl_m"));
        ui.Paused_button(2);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(ui.radar.gameObject.activeSelf);
        ui.Paused_button(1);
        Host.Step();
        // One frame after quitting, the menu scene is loaded and _GameManager is gone.
        Assert.Equal("menu", Application.loadedLevelName);
        Assert.Null(GameObject.Find("_GameManager"));
    }

    [Fact]
    public void L10_GetInDriveWithTheRadarAndGetOut()
    {
        // Right after LoadLevel, before any frame, USE must already be hidden; Load then loads the
        // level again for the rest.
        Host.LoadLevel("testlevel");
        Assert.False(Find<UI_element>().button_USE.gameObject.activeSelf);
        Load();
        WalkToTheCarAndGetIn();
        GameObject car = Scenes.Car;
        // Seated: status_player set and parented to the car, which the radar, vehicle controls and
        // camera now follow.
        Assert.True(UI_element.status_player);
        Assert.Equal(car.transform, player.transform.parent);
        Assert.Equal(car, ui.radar.mainTarget);
        Assert.True(select.button_control_Vehicle.activeSelf);
        Assert.False(select.button_control_player.activeSelf);
        Assert.Equal(car.transform, Camera.main.GetComponent<GTA_CameraOrbit>().target);
        Host.HoldKey(KeyCode.UpArrow, true);
        Host.Step(60);
        Host.HoldKey(KeyCode.UpArrow, false);
        // 60 frames of throttle: the car passes z 9, the camera 5.5 to 6.1 behind it on z and the
        // radar at its z.
        Assert.True(car.transform.position.z > 9f);
        Assert.InRange(car.transform.position.z - Camera.main.transform.position.z, 5.5f, 6.1f);
        Assert.Equal(car.transform.position.z, ui.radar.transform.position.z, 3);
        // renderSize 60 to 100 and radarDistance 45 to 75 move in step: renderSize 80 gives (80 −
        // 60) / 40 = 0.5, so radarDistance must be 45 + 0.5 × 30 = 60.
        Assert.InRange(ui.radar.renderSize, 61f, 100f);
        Assert.Equal((ui.radar.renderSize - 60f) / 40f, (ui.radar.radarDistance - 45f) / 30f, 4);
        // The car is stopped so USE makes a calm exit: the player is unparented at car-local
        // (−1.5, 0.5, 0), not dropped, and 30 frames later stands at y 0.
        car.rigidbody.velocity = Vector3.zero;
        Host.Step();
        select.button_USE();
        Assert.False(UI_element.status_player);
        Assert.Null(player.transform.parent);
        Near(car.transform.TransformPoint(new Vector3(-1.5f, 0.5f, 0f)), player.transform.position);
        Assert.Equal(player.gameObject, ui.radar.mainTarget);
        Assert.False(player.Drop);
        Assert.True(player.enabled);
        Host.Step(30);
        Assert.Equal(0f, player.transform.position.y, 3);
    }

    [Fact]
    public void L10_LeavingAFastCarDropsThePlayerForASecond()
    {
        Load();
        WalkToTheCarAndGetIn();
        // Speed 30 at exit sets Drop and makes the player's collider a trigger; 55 frames, 1.1 s,
        // later both are off and the Rigidbody is not kinematic.
        Scenes.Car.GetComponent<CarControl>().Speed = 30f;
        select.button_USE();
        Assert.True(player.Drop);
        Assert.True(player.c.isTrigger);
        Host.Step(55);
        Assert.False(player.Drop);
        Assert.False(player.c.isTrigger);
        Assert.False(player.rigidbody.isKinematic);
    }

    [Fact]
    public void L10_AWreckedCarThrowsTheDriverOutDead()
    {
        Load();
        WalkToTheCarAndGetIn();
        Debug.errors.Clear();
        // A wrecked car is expected to eject the driver within two frames, set HP to 0 and show
        // Wasted, with no errors logged.
        Scenes.Car.GetComponent<HP_obj>().HP = 0;
        Host.Step(2);
        Assert.False(UI_element.status_player);
        Assert.Null(player.transform.parent);
        Assert.Equal(0, UI_element.HP_player);
        Assert.True(ui.Wasted_Panel.activeSelf);
        Assert.Empty(Debug.errors);
        // USE by another car later gets in, not out.
        select.control_object = GameObject.Find("Car_taxi");
        select.button_USE();
        Assert.Equal(select.control_object.transform, player.transform.parent);
    }

    [Fact]
    public void L10_NoCarNoUseButtonAndAStartedLevelIsOnFoot()
    {
        // Quitting from the car and reloading must start on foot: status_player cleared, USE
        // hidden and no control_object.
        Load();
        WalkToTheCarAndGetIn();
        ui.Paused_button(1);
        Host.Step();
        Host.LoadLevel("testlevel");
        Host.Step(30);
        Assert.False(UI_element.status_player);
        Assert.False(Find<UI_element>().button_USE.gameObject.activeSelf);
        Assert.Null(Find<select_control>().control_object);
    }

    [Fact]
    public void L19_RadarMarkersArrowsBordersAndPoliceFlashing()
    {
        Load();
        Radar radar = ui.radar;
        Assert.Equal(player.gameObject, radar.mainTarget);
        // marker is a radar target 10 along x; cop is one flagged as police at the origin.
        var marker = new GameObject("Marker", typeof(RadarTarget));
        marker.transform.position = new Vector3(10f, 0f, 0f);
        var cop = new GameObject("Cop");
        cop.AddComponent<RadarTarget>().Cops = true;
        Host.Step();
        // An index in enemyTargets also indexes target and borders, so one index reads the icon
        // and the edge arrow of the same object.
        int i = radar.enemyTargets.IndexOf(marker), j = radar.enemyTargets.IndexOf(cop);
        // Icons sit at the object's position raised to y 1.
        Near(new Vector3(10f, 1f, 0f), radar.target[i].transform.position);
        Assert.Equal(LayerMask.NameToLayer("Radar"), radar.target[i].layer);
        // At 100 units the marker is out of view: its icon moves to the Invisible layer and its
        // border arrow shows on Radar, 45 units from the radar centre.
        marker.transform.position = new Vector3(100f, 0f, 0f);
        Host.Step();
        Assert.Equal(LayerMask.NameToLayer("Invisible"), radar.target[i].layer);
        Assert.Equal(LayerMask.NameToLayer("Radar"), radar.borders[i].layer);
        Assert.Equal(45f, Vector3.Distance(radar.borders[i].transform.position, radar.transform.position), 3);
        // With no wanted level the police icon is transparent; at level 3 it is red after 10
        // frames and blue 50 frames later.
        Assert.Equal(0f, radar.target[j].GetComponent<SpriteRenderer>().material.color.a);
        Assert.NotEqual(0f, radar.target[i].GetComponent<SpriteRenderer>().material.color.a);
        UI_element.cop_level = 3f;
        Host.Step(10);
        Assert.Equal(Color.red, radar.target[j].GetComponent<SpriteRenderer>().material.color);
        Host.Step(50);
        Assert.Equal(Color.blue, radar.target[j].GetComponent<SpriteRenderer>().material.color);
        // Removal must keep the three lists the same length.
        marker.GetComponent<RadarTarget>().RemoveTarget();
        Assert.DoesNotContain(marker, radar.enemyTargets);
        Assert.Equal(radar.enemyTargets.Count, radar.target.Count);
        Assert.Equal(radar.enemyTargets.Count, radar.borders.Count);
    }

    [Fact]
    public void L19_ATargetWithoutRadarTargetIsShownAndTheRadarFollows()
    {
        // A plain object with no RadarTarget is added straight to enemyTargets before the level's
        // 30 frames run, and is expected to show red at (10, 1, 0).
        Host.LoadLevel("testlevel");
        var plain = new GameObject("Plain");
        plain.transform.position = new Vector3(10f, 0f, 0f);
        Radar radar = Find<UI_element>().radar;
        radar.enemyTargets.Add(plain);
        Host.Step(30);
        player = Find<GTA_Controller>();
        // Moving the player to x 3 is expected to bring the radar to x 3 within two frames.
        player.transform.position = new Vector3(3f, 0f, 5f);
        Host.Step(2);
        Near(new Vector3(10f, 1f, 0f), radar.target[0].transform.position);
        Assert.Equal(Color.red, radar.target[0].GetComponent<SpriteRenderer>().material.color);
        Assert.Equal(3f, radar.transform.position.x, 3);
    }
}
