// The level's vehicle and street jobs, L11 to L17: driving, traffic, police, car damage, police on
// foot, the helicopter and pedestrians, through the scripts as the "testlevel" scene joins them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class VehicleTests : GameTest
{
    /// <summary>
    /// Returns null when no active object has that name, so calls such as
    /// Obj("Loot_Money(Clone)").transform throw instead of failing an assert.
    /// </summary>
    private static GameObject Obj(string name) { return GameObject.Find(name); }

    /// <summary>
    /// Assumes the named object exists and carries a CarControl; a missing object throws on
    /// GetComponent.
    /// </summary>
    private static CarControl Car(string name) { return Obj(name).GetComponent<CarControl>(); }

    private static void Load()
    {
        // These UI_element fields are static and survive a scene load, so they are cleared first;
        // otherwise a player state or police target from an earlier test would carry into this
        // one.
        UI_element.status_player = false;
        UI_element.police_obj = null;
        // The two steps let the freshly loaded scene's scripts run their first frames before a
        // test reads or moves anything.
        Host.LoadLevel("testlevel");
        Host.Step(2);
    }

    // The player walks up to the car and taps USE.
    private static void GetIn(GameObject car)
    {
        // The player is teleported onto the car and given two frames so the selection can pick up
        // the car before USE is pressed.
        Scenes.Player.transform.position = car.transform.position;
        Host.Step(2);
        Find<select_control>().button_USE();
    }

    private static void Wanted(float level)
    {
        // The level is written straight into the static and one frame is stepped so the scripts
        // that poll it react before the next assert.
        UI_element.cop_level = level;
        Host.Step();
    }

    [Fact]
    public void L11_ArrowKeysDriveTheCarUpAtMaxRpmAndDownAtMinRpm()
    {
        Load();
        GetIn(Scenes.Car);
        CarControl car = Scenes.Car.GetComponent<CarControl>();
        Host.HoldKey(KeyCode.UpArrow, true);
        // After 100 frames of throttle the car is still in gear 0, with a speed between 40 and 70.
        Host.Step(100);
        Assert.InRange(car.Speed, 40f, 70f);
        Assert.Equal(0, car.CurrentGear);
        Assert.True(StepUntil(() => car.CurrentGear == 1));
        // At the moment of the upshift, wheel rpm times the first ratio sits at 3000 to 3100,
        // which brackets the shift point.
        Assert.InRange(car.Wheel_coll[0].rpm * car.GearRatio[0], 3000f, 3100f);
        Host.HoldKey(KeyCode.UpArrow, false);
        Host.HoldKey(KeyCode.DownArrow, true);
        // With the down arrow held, the car drops back to gear 0 with the engine near idle (900 to
        // 1000) while the wheel-based figure is still 1000 to 1700.
        Assert.True(StepUntil(() => car.CurrentGear == 0));
        Assert.InRange(car.EngineRPM, 900f, 1000f);
        Assert.InRange(car.Wheel_coll[0].rpm * car.GearRatio[0], 1000f, 1700f);
    }

    [Fact]
    public void L12_TrafficCarCruisesOnItsAIAndTheRollBarPushesBack()
    {
        Load();
        CarControl car = Car("Car_traffic");
        // With no input, 200 frames of its own AI bring the traffic car to a cruise of 27 to 30,
        // somewhere between z 20 and z 40.
        Host.Step(200);
        Assert.InRange(car.Speed, 27f, 30f);
        Assert.InRange(car.transform.position.z, 20f, 40f);
        var bar = car.GetComponent<TSAntiRollBar>();
        // A compression difference of 0.2 between the paired wheels must give 1200 on one wheel
        // and exactly -1200 on the other: equal and opposite forces.
        bar.wheel1.compression = 0.3f;
        bar.wheel2.compression = 0.1f;
        Host.Step();
        Assert.Equal(1200f, bar.wheel1.AntiRollBarForce, 1);
        Assert.Equal(-1200f, bar.wheel2.AntiRollBarForce, 1);
        GetIn(car.gameObject);
        Host.Step();
        // Getting in hands the car to the player by switching its traffic AI off; pressing USE
        // again gets out and switches it back on.
        Assert.False(car.GetComponent<TSTrafficAI>().enabled);
        Find<select_control>().button_USE();
        Host.Step();
        Assert.True(car.GetComponent<TSTrafficAI>().enabled);
    }

    [Fact]
    public void L13_RammedPoliceCarGivesChaseWithLightsAndSiren()
    {
        Load();
        CarControl police = Car("Car_police");
        GetIn(Scenes.Car);
        // The player's car is driven straight ahead into the police car; the ram sets
        // search_target, damages the police car and makes it the UI's police target.
        Host.HoldKey(KeyCode.UpArrow, true);
        Assert.True(StepUntil(() => police.search_target));
        // One ram lifts the wanted level into the 1.09 to 1.2 window.
        Assert.InRange(UI_element.cop_level, 1.09f, 1.2f);
        Assert.True(police.GetComponent<HP_obj>().HP < 100);
        Assert.Equal(police.transform, UI_element.police_obj);
        Assert.False(police.GetComponent<TSTrafficAI>().enabled);
        var lights = police.GetComponentInChildren<flashers>();
        // The two StepUntil calls require the flashers to alternate: white on with red off, then
        // red on with white off.
        Assert.True(StepUntil(() => lights.flashers_White[0].activeSelf && !lights.flashers_red[0].activeSelf));
        Assert.True(StepUntil(() => lights.flashers_red[0].activeSelf && !lights.flashers_White[0].activeSelf));
        Assert.True(lights.GetComponent<AudioSource>().isPlaying);
        // After 200 more frames the chase must be fast (over 80) and close (under 40 m).
        Host.Step(200);
        Assert.True(police.Speed > 80f);
        Assert.True(Vector3.Distance(police.transform.position, Scenes.Car.transform.position) < 40f);
        // Wrecked on the frame after a swap, it puts its lights out.
        Assert.True(StepUntil(() => lights.flashers_White[0].activeSelf));
        Assert.True(StepUntil(() => lights.flashers_red[0].activeSelf));
        // 100 damage is enough to wreck the police car.
        police.SendMessage("ApplyDamage", 100f);
        Host.Step(2);
        Assert.False(lights.flashers_red[0].activeSelf);
    }

    [Fact]
    public void PoliceCarSetsOffPastAnObstacleTenMetresAhead()
    {
        Load();
        CarControl police = Car("Car_police");
        // The wall stands 12 m ahead of the police car and slightly to one side, so its start of
        // the chase runs past an obstacle.
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        wall.transform.position = police.transform.position + new Vector3(1.5f, 0.5f, 12f);
        // The player is placed on foot at z 75, away from the cars, before being made wanted.
        Scenes.Player.transform.position = new Vector3(0f, 0f, 75f);
        Wanted(2f);
        Host.Step(30);
        Assert.True(police.search_target && police.Speed > 10f);
    }

    [Fact]
    public void L13_PoliceCarStopsByThePlayerOnFootAndItsOfficerShoots()
    {
        Load();
        CarControl police = Car("Car_police");
        Scenes.Player.transform.position = new Vector3(0f, 0f, 75f);
        Wanted(2f);
        // The officer object is activated only once the car has reached the player; by then
        // search_target is off and the car is 3 to 20 m away.
        Assert.True(StepUntil(() => police.Police_Human_Pref.gameObject.activeSelf));
        Assert.False(police.search_target);
        Assert.InRange(Vector3.Distance(police.transform.position, Scenes.Player.transform.position), 3f, 20f);
        Assert.True(StepUntil(() => UI_element.HP_player < 100));
        // The officer is detached from the car on getting out, so its parent is null.
        Assert.Null(police.Police_Human_Pref.parent);
        // Passing true includes inactive children, so every white flasher is checked, including
        // ones already switched off.
        Assert.True(police.GetComponentsInChildren<flashers>(true)[0].flashers_White.All(f => !f.activeSelf));
        // Unwanted again, it takes its AI back.
        Wanted(0f);
        Host.Step();
        Assert.True(police.GetComponent<TSTrafficAI>().enabled);
        // In the police car, the officer's shots hit its body, which hands them to the car.
        GetIn(police.gameObject);
        Assert.True(StepUntil(() => police.GetComponent<HP_obj>().HP < 100));
        // The shots taken inside the car, and everything before them, must log no errors.
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void L14_CarSmokesBurnsExplodesAndRespawnsAfterTenSeconds()
    {
        Load();
        CarControl car = Car("Car_traffic");
        var hp = car.GetComponent<HP_obj>();
        // Damage of 60 leaves HP 40: smoke only. A further 35 leaves 5: fire. The last 5 reach 0:
        // destroyed and crashed.
        car.SendMessage("ApplyDamage", 60f);
        Host.Step();
        Assert.True(hp.smoke.emit);
        Assert.False(hp.fire.emit);
        car.SendMessage("ApplyDamage", 35f);
        Host.Step();
        Assert.True(hp.fire.emit);
        car.SendMessage("ApplyDamage", 5f);
        Host.Step();
        Assert.True(hp.dest && car.crashed);
        // Destruction spawns an explosion clone, clears the body's first material and throws the
        // car upward; its AI is switched off.
        Assert.NotNull(Obj("explosion(Clone)"));
        Assert.Null(hp.body_car.GetComponent<Renderer>().materials[0]);
        Assert.True(car.GetComponent<Rigidbody>().velocity.y > 0f);
        Assert.False(car.GetComponent<TSTrafficAI>().enabled);
        // Flipped by the blast, the wreck lands and stands still.
        Host.Step(100);
        // The velocity must be exactly zero, not merely small, once the wreck has settled.
        Assert.Equal(0f, car.GetComponent<Rigidbody>().velocity.magnitude);
        // The respawn puts the car at (0, 0, -40) with HP back at 100 and its AI on.
        Assert.True(StepUntil(() => !car.crashed));
        Assert.Equal(new Vector3(0f, 0f, -40f), car.transform.position);
        Assert.Equal(100, hp.HP);
        Assert.True(car.GetComponent<TSTrafficAI>().enabled);
        // dest and smoke are cleared one frame after the respawn, not on the same frame.
        Host.Step();
        Assert.False(hp.dest);
        Assert.False(hp.smoke.emit);
        // Put back on its roof, half in the ground, it is pushed up onto it.
        Host.Step(100);
        Assert.InRange(car.transform.position.y, 0f, 2f);
    }

    [Fact]
    public void ACarWithoutAIIsRemovedTenSecondsAfterItsCrash()
    {
        Load();
        CarControl mine = Scenes.Car.GetComponent<CarControl>();
        // The player's own car has no traffic AI, so instead of respawning it is destroyed once
        // its crash timer ends.
        mine.SendMessage("ApplyDamage", 100f);
        // Ten seconds fall between frame 498 and frame 501: still crashed at 498, gone at 501.
        Host.Step(498);
        Assert.True(mine.crashed);
        Host.Step(3);
        // Unity's bool conversion makes a destroyed object false, so this passes once the car has
        // been removed.
        Assert.False(mine);
    }

    [Fact]
    public void L14_DrivingIntoThingsHurtsTheCarsAndThePlayer()
    {
        Load();
        GetIn(Scenes.Car);
        var hp = Scenes.Car.GetComponent<HP_obj>();
        Host.HoldKey(KeyCode.UpArrow, true);
        Host.Step(50);
        // Waiting for police_obj means waiting for the collision with the police car.
        Assert.True(StepUntil(() => UI_element.police_obj != null));
        // That crash costs the player 5 HP (100 to 95) and the car 3 (100 to 97).
        Assert.Equal(95, UI_element.HP_player);
        // The police car hits back at half its speed.
        Assert.Equal(97, hp.HP);
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        // A wall 10 m ahead is hit within 30 frames and takes the car from 97 to 95, a loss of 2.
        wall.transform.position = Scenes.Car.transform.position + Vector3.forward * 10f;
        Host.Step(30);
        Assert.Equal(95, hp.HP);
    }

    [Fact]
    public void L15_WalkingOfficerChasesShootsDiesAndRespawns()
    {
        Load();
        GameObject cop = Obj("Police_walker");
        var ai = cop.GetComponent<AI_police>();
        Host.Step(100);
        // On its own the officer patrols forward past z -8 within 100 frames.
        Assert.True(cop.transform.position.z > -8f);
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        // A 3 m cube is set halfway between the officer and the world origin, raised 1 m, so the
        // chase has to get around it.
        wall.transform.position = cop.transform.position / 2f + Vector3.up;
        wall.size = new Vector3(3f, 3f, 3f);
        Wanted(2f);
        Assert.True(StepUntil(() => cop.GetComponent<IISoldie>().enabled));
        float far = Vector3.Distance(cop.transform.position, Scenes.Player.transform.position);
        Host.Step(25);
        // In 25 frames the officer must close the gap by more than half a metre despite the wall.
        Assert.True(Vector3.Distance(cop.transform.position, Scenes.Player.transform.position) < far - 0.5f);
        Assert.True(StepUntil(() => UI_element.HP_player < 100));
        // In the attack state the chase component is off, the body is kinematic and the Animator's
        // Attack parameter is 1.
        Assert.False(cop.GetComponent<IISoldie>().enabled);
        Assert.True(cop.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(1, ai.anim.parameters["Attack"]);
        cop.SendMessage("ApplyDamage", 100f);
        Host.Step();
        // Once the officer is dead, 100 frames pass with the player's HP unchanged, so the
        // shooting has stopped.
        Assert.True(ai.anim.GetBool("Dead"));
        int hp = UI_element.HP_player;
        Host.Step(100);
        Assert.Equal(hp, UI_element.HP_player);
        // The officer respawns at full HP at (0, 0, -40) and leaves a money drop.
        Assert.True(StepUntil(() => ai.HP_enemy == 100f));
        Assert.Equal(new Vector3(0f, 0f, -40f), cop.transform.position);
        // Walking onto the money loot must add between 10 and 29 to the stored pl_m.
        Scenes.Player.transform.position = Obj("Loot_Money(Clone)").transform.position;
        Host.Step(2);
        Assert.InRange(PlayerPrefs.GetInt("pl_m"), 10, 29);
    }

    [Fact]
    public void L16_HelicopterComesAtWantedFourAndFires()
    {
        // The prefs are set before Load so the scene starts with gun 7 owned and one round loaded.
        PlayerPrefs.SetInt("buy_gun_7", 1);
        PlayerPrefs.SetInt("ammunition_GUN_7", 1);
        Load();
        Host.Step(60);
        Wanted(4f);
        // At wanted level 4 a helicopter clone appears, hovering 18 to 22 m up with its main rotor
        // shown.
        GameObject heli = Obj("Helicopter(Clone)");
        Assert.NotNull(heli);
        Assert.InRange(heli.transform.position.y, 18f, 22f);
        Assert.True(heli.GetComponent<HP_Helicopter>().Rotor_Main.activeSelf);
        Assert.True(StepUntil(() => UI_element.HP_player < 100));
        Assert.NotNull(Obj("Trail(Clone)"));
        // The player's heavy gun, 25 m off, aimed 38 degrees up.
        var ui = Find<UI_element>();
        Scenes.Player.transform.position = new Vector3(0f, 0f, -25f);
        // The weapon is selected, button 0 is pressed, the camera is tilted to -38, and after 30
        // frames for the aim to settle the shot is fired.
        ui.select_weapon();
        ui.button_control(0);
        Camera.main.GetComponent<GTA_CameraOrbit>().y = -38f;
        Host.Step(30);
        ui.button_fire.onClick.Invoke();
        Host.Step();
        // One shot downs it: the controller is off, the rotor is hidden and the wanted level jumps
        // to about 5.2.
        Assert.False(heli.GetComponent<HelicopterController>().enabled);
        Assert.False(heli.GetComponent<HP_Helicopter>().Rotor_Main.activeSelf);
        Assert.InRange(UI_element.cop_level, 5.1f, 5.3f);
        // Damage to a downed helicopter must not raise the level a second time.
        heli.SendMessage("ApplyDamage", 10f);
        Assert.InRange(UI_element.cop_level, 5.1f, 5.3f);
        Host.Step(200);
        Assert.False(heli.activeSelf);
        // It is inactive after 200 frames and must come back within 30 more with HP 100 and its AI
        // on.
        Assert.True(StepUntil(() => heli.activeSelf, 30));
        Assert.Equal(100, heli.GetComponent<HP_Helicopter>().HP);
        Assert.True(heli.GetComponent<HelicopterAIControl>().enabled);
        // Shot down again, with the level under 4 when its wait ends, it comes back at 4.
        heli.SendMessage("ApplyDamage", 100f);
        // The level is below 4 when its wait ends; raising it to 4 afterwards has to bring the
        // helicopter back.
        Wanted(2f);
        Seconds(25f);
        Wanted(4f);
        Assert.True(heli.activeSelf);
    }

    [Fact]
    public void HelicopterKeepsOneFireLoopAndStopsWithoutATarget()
    {
        Load();
        Host.Step(60);
        Wanted(4f);
        Host.Step(100);
        // Out of range and back within a wait between shots.
        Scenes.Player.transform.position += Vector3.forward * 100f;
        Host.Step();
        Scenes.Player.transform.position -= Vector3.forward * 100f;
        var shots = new List<float>();
        var seen = new HashSet<GameObject>();
        // Only trails above 10 m count, which are the helicopter's shots; the HashSet records each
        // trail's time only on the first frame it is seen.
        for (int i = 0; i < 150; i++)
        {
            Host.Step();
            foreach (GameObject t in Host.Objects.Where(g => g.name == "Trail(Clone)" && g.transform.position.y > 10f).ToArray())
                if (seen.Add(t)) shots.Add(Time.time);
        }
        // Every gap between consecutive shots must exceed 0.29 s, so the out-of-range jump did not
        // start a second firing loop.
        Assert.All(shots.Zip(shots.Skip(1), (a, b) => b - a), gap => Assert.True(gap > 0.29f));
        // With its target removed, 300 frames must pass with no errors logged.
        Obj("Helicopter(Clone)").GetComponent<HelicopterAIControl>().target = null;
        Host.Step(300);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void L16_HelicopterHitsReachTheCarThePlayerSitsIn()
    {
        Load();
        GetIn(Scenes.Car);
        Host.Step(60);
        Wanted(4f);
        // Its steep shots land on the car's body, which hands them to the car.
        Host.Step(150);
        // In 150 frames the helicopter's fire must take the car below 90 HP.
        Assert.True(Scenes.Car.GetComponent<HP_obj>().HP < 90);
        Host.Step(200);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void HelicopterLeavesWhenTheWantedLevelFallsToZero()
    {
        Load();
        Host.Step(60);
        Wanted(4f);
        GameObject heli = Obj("Helicopter(Clone)");
        Host.Step(100);
        Wanted(0f);
        // The single frame stepped by Wanted is enough to switch its AI off.
        Assert.False(heli.GetComponent<HelicopterAIControl>().enabled);
        Host.Step(300);
        // It climbs above 30 m, is then destroyed, and drops off the radar's enemy targets.
        Assert.True(heli.transform.position.y > 30f);
        Assert.True(StepUntil(() => !heli));
        Assert.DoesNotContain(Find<Radar>().enemyTargets, t => t.name == "Helicopter(Clone)");
        Wanted(4f);
        // A new helicopter clone is spawned for level 4.
        heli = Obj("Helicopter(Clone)");
        // Shot down and then left with level 0, it must stay inactive rather than come back.
        heli.SendMessage("ApplyDamage", 100f);
        Wanted(0f);
        Assert.False(heli.activeSelf);
    }

    [Fact]
    public void L17_PedestrianWalksIsHurtDiesDropsLootAndRespawns()
    {
        Load();
        GameObject man = Obj("Pedestrian");
        var walker = man.GetComponent<PedestrianController>();
        Host.Step(100);
        // The pedestrian walks along +z at 1.4 to 1.8 and passes z 2 within 100 frames.
        Assert.InRange(man.GetComponent<Rigidbody>().velocity.z, 1.4f, 1.8f);
        Assert.True(man.transform.position.z > 2f);
        man.SendMessage("ApplyDamage", 30f);
        Host.Step();
        Assert.Equal(70f, walker.HP_enemy);
        // After the 30 damage its HP is 70 and bSpeed is 1.
        Assert.Equal(1f, man.GetComponent<Animator>().GetFloat("bSpeed"));
        // SendMessage delivers the damage at once, so the death is checked with no step: the dead
        // state is set and the collider is off.
        man.SendMessage("ApplyDamage", 70f);
        Assert.Equal("dead", man.GetComponent<Animator>().state);
        Assert.False(man.GetComponent<CapsuleCollider>().enabled);
        // The respawn restores HP 100 at (0, 0, -40), turns the collider back on and leaves an
        // ammunition loot drop.
        Assert.True(StepUntil(() => walker.HP_enemy == 100f));
        Assert.True(Obj("Loot_Ammo(Clone)").GetComponent<add_loot>().ammunition);
        Assert.Equal(new Vector3(0f, 0f, -40f), man.transform.position);
        Assert.True(man.GetComponent<CapsuleCollider>().enabled);
    }

    [Fact]
    public void Damage99KnocksDownAndOtherHitsOnlyHurt()
    {
        Load();
        GameObject man = Obj("Pedestrian"), cop = Obj("Police_walker");
        // Exactly 99 is treated as a knockdown: both the pedestrian and the officer lose 15, not
        // 99 (100 to 85), and their colliders become triggers.
        man.SendMessage("ApplyDamage", 99f);
        cop.SendMessage("ApplyDamage", 99f);
        Assert.Equal(85f, man.GetComponent<PedestrianController>().HP_enemy);
        Assert.Equal(85f, cop.GetComponent<AI_police>().HP_enemy);
        Assert.Equal("Drop", man.GetComponent<Animator>().state);
        Assert.True(man.GetComponent<Rigidbody>().isKinematic);
        Assert.True(man.GetComponent<CapsuleCollider>().isTrigger && cop.GetComponent<CapsuleCollider>().isTrigger);
        Vector3 lying = man.transform.position;
        // The knocked-down body stays put for 150 frames and gets back up by frame 180.
        Host.Step(150);
        Assert.Equal(lying, man.transform.position);
        Host.Step(30);
        Assert.False(man.GetComponent<Rigidbody>().isKinematic);
        Assert.False(man.GetComponent<CapsuleCollider>().isTrigger || cop.GetComponent<CapsuleCollider>().isTrigger);
        Host.Step(20);
        Assert.NotEqual(lying, man.transform.position);
        // An ordinary 20 is a plain hit: 85 to 65, with no new knockdown.
        man.SendMessage("ApplyDamage", 20f);
        Assert.False(man.GetComponent<CapsuleCollider>().isTrigger);
        Assert.Equal(65f, man.GetComponent<PedestrianController>().HP_enemy);
        // Killed while down, the body keeps still past the knockdown's end.
        man.SendMessage("ApplyDamage", 99f);
        // A second 99 costs 15 (65 to 50), and the next 50 kills; the body stays kinematic even
        // after 200 frames.
        man.SendMessage("ApplyDamage", 50f);
        Host.Step(200);
        Assert.True(man.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void WantedLevelRisesFromHitsAndKills()
    {
        Load();
        GameObject police = Obj("Car_police"), traffic = Obj("Car_traffic"), cop = Obj("Police_walker");
        // A 10 hit on the police car sets the level to exactly 1.1 and marks that car as an active
        // cop.
        police.SendMessage("ApplyDamage", 10f);
        Assert.Equal(1.1f, UI_element.cop_level);
        Assert.True(police.GetComponent<CarControl>().active_cop);
        Host.Step();
        traffic.SendMessage("ApplyDamage", 10f);
        cop.SendMessage("ApplyDamage", 10f);
        // Two more 10 hits, on the traffic car and the officer, bring the level to 1.2.
        Assert.Equal(1.2f, UI_element.cop_level, 2);
        // Destroying the traffic car moves the level from 1.2 to 1.55, and destroying the police
        // car moves it from 1.55 to 2.1.
        traffic.SendMessage("ApplyDamage", 90f);
        Host.Step();
        Assert.Equal(1.55f, UI_element.cop_level, 2);
        police.SendMessage("ApplyDamage", 90f);
        Host.Step();
        Assert.Equal(2.1f, UI_element.cop_level, 2);
        // Each Load starts the level afresh: a hit on the officer alone gives 1.1.
        Load();
        cop = Obj("Police_walker");
        cop.SendMessage("ApplyDamage", 10f);
        Assert.Equal(1.1f, UI_element.cop_level);
        Load();
        // Taking the police car gives 1.05; after getting out, 1600 frames let the level fall back
        // to 0.
        GetIn(Obj("Car_police"));
        Host.Step();
        Assert.Equal(1.05f, UI_element.cop_level, 2);
        Find<select_control>().button_USE();
        Host.Step(1600);
        Assert.Equal(0f, UI_element.cop_level);
    }
}
