using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// BestCaseScenario.CurrentBCS and ClownFearSystem.ClownInVision are read through their types, so
/// they are static and are not tied to any one test's objects.
/// </summary>
public class ClownTests : GameTest
{
    /// <summary>
    /// Read at each use, so it follows the clown built for the current test and shows whichever
    /// clip was last assigned.
    /// </summary>
    AudioSource Voice => Clown.GetComponent<AudioSource>();

    /// <summary>
    /// Follows one fear run from first sight to death: blocked sight, clear sight, direct look,
    /// area fear, hiding, then the screamer and the reload of the level loaded at the start.
    /// </summary>
    [Fact]
    public void J40_ClownFear_SightLookAndRoomDrainSanityThenScreamerDeathAndReload()
    {
        // One frame passes before BuildWorld so that the level-3 load, which destroys every object
        // when it completes at the end of a frame, happens before the world exists; the final
        // check expects this same level number after the reload.
        Application.LoadLevel(3);
        Engine.Tick(Dt);
        BuildWorld();
        // Fear delays of one second, a one-second death and a half-second rip keep the screamer
        // sequence below within a few seconds of simulated time.
        Fear.DelayMin = Fear.DelayMax = 1;
        Fear.DeathDuration = 1;
        Fear.RippingTime = 0.5f;
        ClownMgr.SetClownPosition(new Vector3(3, 0, 10));
        Music.SetONDelayed(0);
        // The wall box spans x 0.5 to 2.5, y −1 to 3 and z 4.5 to 5.5; the line from the origin to
        // the clown at (3, 0, 10) passes x 1.5 at z 5, inside it, so sight is blocked and sanity
        // stays at 100.
        var wall = Go("Wall", new Vector3(1.5f, 1, 5), typeof(BoxCollider));
        wall.GetComponent<BoxCollider>().size = new Vector3(2, 4, 1);
        Run(0.25f);
        Assert.False(ClownFearSystem.ClownInVision);
        Assert.Equal(100f, Mind.GetMentalHealth());
        // A raycast skips colliders whose object is inactive in the hierarchy, so switching the
        // wall off clears the line of sight without destroying it.
        wall.SetActive(false);
        Run(0.5f);
        Assert.True(ClownFearSystem.ClownInVision);
        // Expected values are written in Dt with four-decimal precision, so they hold for whatever
        // frame length the base class uses.
        Assert.Equal(100 - 4 * 0.75f * Dt, Mind.GetMentalHealth(), 4);
        Assert.Equal("fear", Voice.clip.name);
        Assert.Equal(3 * 0.75f * Dt / 100, Voice.volume, 4);
        // (−3, 0, −10) is the direction from the clown's spot (3, 0, 10) back to the origin, so
        // the clown has turned to face the viewer.
        Assert.Equal(new Vector3(-3, 0, -10).normalized, Clown.transform.forward);

        ClownMgr.SetClownPosition(new Vector3(0, 0, 10));
        Fear.LayerRaycastDetection = 0; // the clown sees nothing: only the direct look counts
        // Sanity and volume are captured here so the next checks measure only the change during
        // the following run.
        float before = Mind.GetMentalHealth(), volume = Voice.volume;
        Run(0.375f);
        Assert.Equal(before - 3 * Dt, Mind.GetMentalHealth(), 4);
        Assert.Equal(volume + 4 * Dt, Voice.volume, 4);
        // ~0 sets all 32 bits, so the raycast mask test passes for a collider on any layer,
        // restoring sight for the rest of the test.
        Fear.LayerRaycastDetection = ~0;

        // A 180° yaw turns the camera toward −z, away from the clown at z 10, so it leaves the
        // view and sanity is expected back at 100 within the second.
        CameraObject.transform.rotation = Quaternion.Euler(0, 180, 0);
        Run(1f);
        Assert.False(ClownFearSystem.ClownInVision);
        Assert.Equal(100f, Mind.GetMentalHealth());
        // With the area fear on and the clown unseen, the expected drain is 3 × Dt × 50 × 0.001 ×
        // Dt, far smaller than the sight drain above.
        Fear.AreaActive = true;
        Run(0.25f);
        Assert.Equal(100 - 3 * Dt * 50 * 0.001f * Dt, Mind.GetMentalHealth(), 4);
        // Hiding the player is expected to put sanity back to 100 even with the area fear still
        // on.
        Mind.SetIsHidden(true);
        Run(0.375f);
        Assert.Equal(100f, Mind.GetMentalHealth());

        // Zero sanity must start the screamer within one frame: the clown is parented to the
        // camera and its box collider turned into a trigger.
        Mind.SetMentalHealth(0, true);
        Engine.Tick(Dt);
        Assert.True(Fear.Screamer);
        Assert.Equal(CameraObject.transform, Clown.transform.parent);
        Assert.True(Clown.GetComponent<BoxCollider>().isTrigger);
        Run(1f);
        Assert.Equal(0f, MusicSource.volume);
        // A local height of 1000 is the same y that MakeClownDisappear uses in the parts test, so
        // the clown is kept out of view under the camera until the next stage.
        Assert.Equal(1000f, Clown.transform.localPosition.y);
        Input.SetKey(KeyCode.W, true);
        Run(0.5f);
        Assert.Equal(new Vector3(0, -2.7f, 0.35f), Clown.transform.localPosition);
        Run(0.75f);
        // The scream clip, then the death clip at a lowered pitch, mark the later stages; stun is
        // expected from the scream on.
        Assert.Equal("scream", Voice.clip.name);
        Assert.True(Mind.GetIsStun());
        Run(1.25f);
        Assert.Equal("death", Voice.clip.name);
        Run(0.75f);
        Assert.True(Voice.pitch < 1);
        Run(1.5f);
        // By the end the music has stopped, the player object is gone and level 3 is loaded again.
        Assert.False(MusicSource.isPlaying);
        Assert.False(Player);
        Assert.Equal(3, Application.loadedLevel);
    }

    /// <summary>
    /// An apparition placed behind the viewer waits unseen until the camera turns toward it, then
    /// leaps at the camera and vanishes.
    /// </summary>
    [Fact]
    public void J41_ScreamyApparition_WaitsToBeSeenThenLeapsAtTheCameraAndVanishes()
    {
        BuildWorld();
        // Area fear is switched on first so the test can see the apparition suspend it and restore
        // it afterwards.
        Fear.AreaActive = true;
        var audio = Actions.GetComponent<AudioSource>();
        Engine.Tick(Dt);
        // The spawn point at z −10 lies behind the camera's starting heading, which looks toward
        // +z as in the sight test, so a full second passes with no sound.
        Actions.ScreamySpawn(new Vector3(0, 0, -10), 0.5f);
        Run(1f);
        Assert.Equal(new Vector3(0, 0, -10), ClownMgr.GetClownPosition());
        Assert.False(Fear.AreaActive);
        Assert.Null(audio.clip);
        // Turning the camera by 180° brings the apparition into view: sound13 follows within a
        // quarter second and sound4, with the leap, half a second later.
        CameraObject.transform.rotation = Quaternion.Euler(0, 180, 0);
        Run(0.25f);
        Assert.Equal("sound13", audio.clip.name);
        Run(0.5f);
        Assert.Equal("sound4", audio.clip.name);
        Assert.Equal(CameraObject.transform, Clown.transform.parent);
        // Three-decimal tolerance, since the leap is still in motion at this point.
        Run(0.125f);
        Assert.Equal(-2.6f, Clown.transform.localPosition.y, 3);
        Assert.Equal(0.4f, Clown.transform.localPosition.z, 3);
        Run(1f);
        // After the leap the clown is back at height 1000 and unparented, with the smoke burst of
        // 250 that the spawn actions also show when the clown goes.
        Assert.Equal(1000f, ClownMgr.GetClownPosition().y);
        Assert.Null(Clown.transform.parent);
        Assert.Equal(250f, Clown.GetComponentInChildren<ParticleSystem>().emissionRate);
        Assert.True(Fear.AreaActive);
    }

    /// <summary>
    /// Calls the clown manager's one-shot operations and checks their effects, mostly after a
    /// single frame, plus the smoke burst timing and the animator flags for each state.
    /// </summary>
    [Fact]
    public void J42_ClownParts_ManagerAnimationAndSmoke()
    {
        BuildWorld();
        var smoke = Clown.GetComponentInChildren<ClownSmoke>();
        // A quarter-second burst, so the emission rate is back at its base 25 well within the
        // two-second run.
        smoke.burstTime = 0.25f;
        var animator = Clown.GetComponent<Animator>();
        var anim = Clown.GetComponent<ClownAnimationManager>();
        // A light one unit above the clown, expected to be off after the first frame until
        // SetSpotLightState turns it on.
        var spot = Child(Clown, "Spot", Vector3.up, typeof(Light)).GetComponent<Light>();
        Engine.Tick(Dt);
        Assert.Equal(25f, smoke.ParticleSystems[0].emissionRate);
        Assert.False(spot.enabled);
        ClownMgr.SetSpotLightState(true);
        Assert.True(spot.enabled);
        // At (0, 0, 5) the clown is reported in room 0; MakeClownDisappear later moves it to (0,
        // 1000, 0) and the room becomes −1.
        ClownMgr.SetClownPosition(new Vector3(0, 0, 5));
        Engine.Tick(Dt);
        Assert.Equal(0, Rooms.ClownActualRoom);
        // These four calls are made in one frame and checked after a single tick.
        ClownMgr.DisableCollider();
        ClownMgr.PlayWalkSound();
        smoke.MakeBurst(300);
        anim.ClownState = eCLOWNANIMSTATE.eCRAWLING;
        Engine.Tick(Dt);
        Assert.False(Clown.GetComponent<BoxCollider>().enabled);
        Assert.True(ClownMgr.walkSound.isPlaying && ClownMgr.walkSound.loop);
        Assert.True(animator.GetBool("Crawl"));
        Assert.False(animator.GetBool("Walking"));
        Assert.Equal(300f, smoke.ParticleSystems[0].emissionRate);
        Run(2f);
        Assert.True(ClownMgr.walkSound.isPlaying);
        Assert.Equal(25f, smoke.ParticleSystems[0].emissionRate);
        anim.ClownState = eCLOWNANIMSTATE.eWALKING;
        Engine.Tick(Dt);
        // The screamer state clears the crawl and walking flags and the idle state clears
        // screamer, so only one of these flags is set at a time.
        anim.ClownState = eCLOWNANIMSTATE.eSCREAMER;
        Engine.Tick(Dt);
        Assert.True(animator.GetBool("Screamer"));
        Assert.False(animator.GetBool("Crawl") || animator.GetBool("Walking"));
        anim.ClownState = eCLOWNANIMSTATE.eIDLE;
        Engine.Tick(Dt);
        Assert.False(animator.GetBool("Screamer"));
        ClownMgr.StopWalkSound();
        ClownMgr.EnableCollider();
        ClownMgr.MakeClownDisappear();
        smoke.StopParticles();
        Assert.False(ClownMgr.walkSound.isPlaying);
        Assert.True(Clown.GetComponent<BoxCollider>().enabled);
        Assert.Equal(new Vector3(0, 1000, 0), ClownMgr.GetClownPosition());
        Assert.Equal(-1, Rooms.ClownActualRoom);
        Assert.False(smoke.ParticleSystems[0].isPlaying);
        smoke.PlayParticles();
        Assert.True(smoke.ParticleSystems[0].isPlaying);
    }

    /// <summary>
    /// Pacing counts time only after LaunchBCSManager: each level unlocks its scenarios once its
    /// spawn time has passed, and after each launch the next is held back for the current level's
    /// BCS_Frequence seconds.
    /// </summary>
    [Fact]
    public void J43_ScenarioPacing_UnlocksLevelsByTimeOnceLaunchedAndSpacesLaunches()
    {
        BestCaseScenario first = Scenario(), second = Scenario();
        // Level 0 unlocks at 0.5 s with 1 s spacing, level 1 at 2.5 s with 2 s spacing.
        var pacing = Pacing(
            new eBCS_LVL { BCS_SpawnTime = 0.5f, BCS_Frequence = 1, BCS_List = new[] { first } },
            new eBCS_LVL { BCS_SpawnTime = 2.5f, BCS_Frequence = 2, BCS_List = new[] { second } });
        // Two seconds before launching unlock nothing, so the clock does not run until
        // LaunchBCSManager.
        Run(2f);
        Assert.False(first.enabled);
        Assert.False(pacing.BCS_Levels[0].isActive);
        pacing.LaunchBCSManager();
        // Exactly 0.5 s after launch is not yet enough; one more frame past it enables the first
        // scenario.
        Run(0.5f);
        Assert.False(first.enabled);
        Engine.Tick(Dt);
        Assert.True(first.enabled);
        Assert.False(second.enabled);
        // Level 0's spacing of 1 s: still blocked after one second, playable on the next frame.
        pacing.BCSLaunched();
        Run(1f);
        Assert.False(pacing.GetIsBCSPlayable());
        Engine.Tick(Dt);
        Assert.True(pacing.GetIsBCSPlayable());
        // About 1.5 s plus two frames have passed since launch, short of level 1's 2.5 s; the next
        // 1.5 s run passes it and level 1 becomes current.
        Assert.False(second.enabled);
        Run(1.5f);
        Assert.True(second.enabled);
        Assert.Equal(1, pacing.actualLevel);
        // Spacing now follows level 1's 2 s.
        pacing.BCSLaunched();
        Run(2f);
        Assert.False(pacing.GetIsBCSPlayable());
        Engine.Tick(Dt);
        Assert.True(pacing.GetIsBCSPlayable());
        // There is no level 7, so the current level stays at 1.
        pacing.ActivateLevel(7);
        Assert.Equal(1, pacing.actualLevel);
    }

    /// <summary>
    /// Two look detectors feed two scenarios in one level; only one runs at a time, and a's events
    /// fire in listener order with the values held by the former objects.
    /// </summary>
    [Fact]
    public void J44_Scenarios_ATriggerLooksLaunchesOneScenarioAtATimeWithItsEvents()
    {
        BuildWorld();
        LookDetector near = Detector(new Vector3(0, 1.5f, 4)), far = Detector(new Vector3(0, 1.5f, 6));
        BestCaseScenario a = Scenario(near), b = Scenario(far);
        // b may replay; a keeps its default and is expected to fire only once.
        b.PlayOnce = false;
        int bRuns = 0;
        var calls = new List<string>();
        a.OnTriggerActivation.AddListener(() => calls.Add("atomic"));
        b.OnTriggerActivation.AddListener(() => bRuns++);
        b.OnTriggerActivation.AddListener(() => Actions.PlaySound("3"));
        // Moving far's zone to (3, 0, 0) keeps it away from the viewer, so at first only the near
        // detector can set off a scenario.
        far.GetComponentInChildren<MoveDetectorChild>().transform.position = new Vector3(3, 0, 0);
        // The crawl goes from x 0 to x 4 over 2 s and stays at the end; it runs through
        // CrawlFromOriginToDestination, which is why the animation state becomes crawling.
        var crawl = new MovingEventFormer { origin = new Vector3(0, 0, 20), destination = new Vector3(4, 0, 20), time = 2, stayAfterMove = true };
        crawl.myEvent.AddListener(Actions.CrawlFromOriginToDestination);
        var spawn = new SpawningEventFormer { spawnPosition = Vector3.one, timeToStay = 3, delayBeforeSpawn = 4 };
        spawn.myEvent.AddListener((p, stay, delay) => calls.Add($"spawn {p.x} {stay} {delay}"));
        var scream = new ScreamySpawnEventFormer { myEvent = new ScreamySpawnEvent(), spawnPosition = Vector3.up, delayBeforeScream = 5 };
        scream.myEvent.AddListener((p, delay) => calls.Add($"scream {p.y} {delay}"));
        a.OnTriggerMovingEvent = new[] { crawl };
        a.OnTriggerSpawningEvent = new[] { spawn };
        a.OnTriggerScreamySpawnEvent = new[] { scream };
        var pacing = Pacing(new eBCS_LVL { BCS_SpawnTime = 0, BCS_Frequence = 1, BCS_List = new[] { a, b } });
        pacing.launchAtStart = true;
        Run(0.5f);
        Assert.Equal(a, BestCaseScenario.CurrentBCS);
        // Vector3.one gives the spawn line p.x 1 with stay 3 and delay 4; Vector3.up gives the
        // scream line p.y 1 with delay 5.
        Assert.Equal(new[] { "atomic", "spawn 1 3 4", "scream 1 5" }, calls);
        // While a scenario is current both detectors' boxes are off, so neither can trigger
        // another.
        Assert.False(near.GetComponent<BoxCollider>().enabled || far.GetComponent<BoxCollider>().enabled);
        Assert.Equal(eCLOWNANIMSTATE.eCRAWLING, ClownMgr.GetAnimManager().ClownState);
        // Far's zone is brought back so b can trigger once a ends.
        far.GetComponentInChildren<MoveDetectorChild>().transform.position = Vector3.zero;
        // 1.75 s after the start the 2 s crawl is still running, so b has not run; by 2.5 s the
        // clown sits at the destination, a has ended and b has fired once.
        Run(1.25f);
        Assert.Equal(0, bRuns);
        Run(0.75f);
        Assert.Equal(new Vector3(4, 0, 20), ClownMgr.GetClownPosition());
        Assert.Equal(1, bRuns);
        Assert.Null(BestCaseScenario.CurrentBCS);
        // b's replay comes more than 14.5 s but less than 15.25 s after this point.
        Run(14.5f);
        Assert.Equal(1, bRuns);
        Run(0.75f);
        Assert.Equal(2, bRuns);
        Run(2f);
        // a's listeners have not run again.
        Assert.Equal(new[] { "atomic", "spawn 1 3 4", "scream 1 5" }, calls);
    }

    /// <summary>
    /// Checks PlaySound, the three spawn poses and a timed move, each of which is expected to clear
    /// the current scenario when it ends.
    /// </summary>
    [Fact]
    public void J45_ClownActions_PlaySpawnInEachPoseAndMove()
    {
        BuildWorld();
        var audio = Actions.GetComponent<AudioSource>();
        var animator = Clown.GetComponent<Animator>();
        Engine.Tick(Dt);
        // PlaySound plays the clip named sound plus the given id and clears the current scenario,
        // which is why one is set again before each action.
        BestCaseScenario.CurrentBCS = Scenario();
        Actions.PlaySound("7");
        Assert.Equal("sound7", audio.clip.name);
        Assert.True(audio.isPlaying);
        Assert.Null(BestCaseScenario.CurrentBCS);
        BestCaseScenario.CurrentBCS = Scenario();

        // Spawn, SpawnCrouched and SpawnIdle run in turn; the idle pose has no animator flag to
        // check.
        foreach (var (spawn, flag) in new (UnityAction<Vector3, float, float>, string)[] { (Actions.Spawn, "Look"), (Actions.SpawnCrouched, "Crouch"), (Actions.SpawnIdle, null) })
        {
            // The clown stays at height 1000 through the 0.25 s run, appears one frame later, and
            // 0.5 s after that is gone again with the 250 smoke burst and the scenario cleared.
            spawn(new Vector3(0, 0, 20), 0.5f, 0.25f);
            Run(0.25f);
            Assert.Equal(1000f, ClownMgr.GetClownPosition().y);
            Engine.Tick(Dt);
            Assert.Equal(new Vector3(0, 0, 20), ClownMgr.GetClownPosition());
            if (flag != null) Assert.True(animator.GetBool(flag));
            Run(0.5f);
            Assert.Equal(250f, Clown.GetComponentInChildren<ParticleSystem>().emissionRate);
            Assert.Null(BestCaseScenario.CurrentBCS);
            Assert.Equal(1000f, ClownMgr.GetClownPosition().y);
            BestCaseScenario.CurrentBCS = Scenario();
        }

        // Over 1 s from x 0 to x 4, the halfway check at 0.5 s expects x 2, a linear path.
        Actions.MoveFromOriginToDestination(new Vector3(0, 0, 20), new Vector3(4, 0, 20), new Vector3(0, 90, 0), 1);
        Assert.True(ClownMgr.walkSound.isPlaying);
        Assert.False(Clown.GetComponent<BoxCollider>().enabled);
        Run(0.5f);
        Assert.Equal(new Vector3(2, 0, 20), ClownMgr.GetClownPosition());
        Assert.True(Actions.GetIsActive());
        Assert.True(animator.GetBool("Walking"));
        Run(0.5f);
        // At the end the action is inactive, the clown hidden at 1000, its collider back on and
        // the walk sound stopped.
        Assert.False(Actions.GetIsActive());
        Assert.Equal(1000f, ClownMgr.GetClownPosition().y);
        Assert.True(Clown.GetComponent<BoxCollider>().enabled);
        Assert.False(ClownMgr.walkSound.isPlaying);
        Assert.Null(BestCaseScenario.CurrentBCS);
    }

    /// <summary>
    /// A look detector reacts only while its zone is occupied and can be put to sleep; a move
    /// detector reports only when asked while the player stands in its zone.
    /// </summary>
    [Fact]
    public void J46_LookDetection_NeedsTheZoneOccupiedAndAHitAndCanSleep()
    {
        BuildPlayer();
        LookDetector look = Detector(new Vector3(0, 1.5f, 4));
        var box = look.GetComponent<BoxCollider>();
        var zone = look.GetComponentInChildren<MoveDetectorChild>();
        // The zone 20 units away is unoccupied, so the look box stays off and nothing is detected.
        zone.transform.position = new Vector3(0, 0, 20);
        Run(0.5f);
        Assert.False(box.enabled);
        Assert.False(look.GetIsMoveDetected());
        // With the zone back at the origin the box comes on after two frames and detection follows
        // on the third.
        zone.transform.position = Vector3.zero;
        Engine.Tick(Dt);
        Engine.Tick(Dt);
        Assert.True(box.enabled);
        Engine.Tick(Dt);
        Assert.True(look.GetIsMoveDetected());
        // Sleep switches the zone off at once and within half a second the box and detection are
        // off; waking restores detection in one frame.
        look.GoToSleep();
        Assert.False(zone.enabled);
        Run(0.5f);
        Assert.False(box.enabled);
        Assert.False(look.GetIsMoveDetected());
        look.WakeUpNow();
        Engine.Tick(Dt);
        Assert.True(look.GetIsMoveDetected());

        var move = Go("Move", new Vector3(0, 0, 30), typeof(MoveDetector)).GetComponent<MoveDetector>();
        var moveZone = Child(move.gameObject, "Zone", Vector3.zero, typeof(BoxCollider), typeof(MoveDetectorChild));
        // The physics step pairs colliders only when at least one is a trigger, so the zone must
        // be one to notice the player.
        moveZone.GetComponent<BoxCollider>().isTrigger = true;
        Engine.Tick(Dt);
        // A request made while the player is 30 units away gives no detection; the same request
        // with the player moved onto the zone does, and the result clears on the following frame.
        move.SetRaycastTargetToTrue();
        Engine.Tick(Dt);
        Assert.False(move.GetIsMoveDetected());
        Player.transform.position = new Vector3(0, 0, 30);
        Engine.Tick(Dt);
        move.SetRaycastTargetToTrue();
        Engine.Tick(Dt);
        Assert.True(move.GetIsMoveDetected());
        Engine.Tick(Dt);
        Assert.False(move.GetIsMoveDetected());
    }

    /// <summary>
    /// Hatches stay put until Launch, then swing out and back while the rampage clip plays, and the
    /// taunt ends the scenario.
    /// </summary>
    [Fact]
    public void J47_KitchenRampage_SwingsTheHatchesOutAndBackThenTaunts()
    {
        BuildWorld();
        var kitchen = Go("Kitchen", Vector3.zero, typeof(AudioSource), typeof(KitchenRampage)).GetComponent<KitchenRampage>();
        var audio = kitchen.GetComponent<AudioSource>();
        kitchen.SoundToPlay = Clip(5, "rampage");
        kitchen.ClownTaunt = Clip(5, "taunt");
        kitchen.TimeToPlay = 1;
        // Both hatches start unrotated at the origin, so the plain one faces +z until Launch.
        Transform plain = Go("Hatch", Vector3.zero).transform, custom = Go("Hatch", Vector3.zero).transform;
        kitchen.Hatches = new[]
        {
            new KitchenHatches { MeshTransform = plain, Axis = eAXIS.eAXEY },
            new KitchenHatches { MeshTransform = custom, Axis = eAXIS.eAXEZ, isCustom = true, CustomRotation = new CustomHatchRotation { FinalAngle = 40 } },
        };
        Run(1f);
        Assert.Equal(Vector3.forward, plain.forward);
        BestCaseScenario.CurrentBCS = Scenario();
        kitchen.Launch();
        // Launch moves the clown to (10, 0, 1) and plays the rampage clip.
        Assert.Equal(new Vector3(10, 0, 1), ClownMgr.GetClownPosition());
        Assert.Equal("rampage", audio.clip.name);
        Run(0.5f);
        // The angles fit a linear swing over TimeToPlay 1 to 90° on y for the plain hatch and to
        // FinalAngle 40° on z for the custom one, then back: 45 and 20 at 0.5 s, and at 1.25 s a
        // quarter of the way back, 90 − 22.5 = 67.5 and 40 − 10 = 30.
        Assert.Equal(45f, plain.eulerAngles.y, 2);
        Assert.Equal(20f, custom.eulerAngles.z, 2);
        Run(0.75f);
        Assert.Equal(67.5f, plain.eulerAngles.y, 2);
        Assert.Equal(30f, custom.eulerAngles.z, 2);
        // The scenario stays current until the taunt plays.
        Assert.NotNull(BestCaseScenario.CurrentBCS);
        Run(2f, 0.1f);
        Assert.Equal("taunt", audio.clip.name);
        Assert.Null(BestCaseScenario.CurrentBCS);
    }

    /// <summary>
    /// A flash screamer waits for a visitor, then shows each colour for its time and destroys
    /// itself; one with no colours is removed without a visitor.
    /// </summary>
    [Fact]
    public void J48_FlashScreamer_ShowsEachColourInTurnThenGoes()
    {
        var image = NewImage();
        var flash = Go("Flash", Vector3.zero, typeof(BoxCollider), typeof(AudioSource), typeof(Screamer_Flash)).GetComponent<Screamer_Flash>();
        flash.GetComponent<BoxCollider>().isTrigger = true;
        flash.GetComponent<AudioSource>().clip = Clip(2);
        flash.GetComponent<AudioSource>().playOnAwake = false;
        flash.img_Screamer = image;
        flash.f_SoundDuration = 1;
        // Red shows after a 0.25 s delay for 0.25 s, then white straight after for 0.25 s.
        flash.Repetitions = new[]
        {
            new ShockImage { f_Delay = 0.25f, f_Duration = 0.25f, color_Image = Color.red },
            new ShockImage { f_Delay = 0, f_Duration = 0.25f, color_Image = Color.white },
        };
        // A flash with no repetitions is expected to destroy itself within half a second.
        var none = Go("Empty", Vector3.zero, typeof(Screamer_Flash));
        none.GetComponent<Screamer_Flash>().Repetitions = new ShockImage[0];
        Run(0.5f);
        Assert.False(none);
        Assert.False(flash.GetComponent<AudioSource>().isPlaying);
        // A visitor with a Rigidbody overlapping the trigger box is what the physics step needs
        // before it sends OnTriggerEnter and starts the flash.
        Go("Visitor", Vector3.zero, typeof(BoxCollider), typeof(Rigidbody));
        Engine.Tick(Dt);
        Assert.True(flash.GetComponent<AudioSource>().isPlaying);
        // On the trigger frame only the sound starts; the red image shows, fully opaque, on the
        // next frame.
        Assert.Equal(0f, image.color.a);
        Engine.Tick(Dt);
        Assert.Equal(Color.red.g, image.color.g);
        Assert.Equal(1f, image.color.a);
        // Half a second later the image is white (green 1) and the flash still exists; a quarter
        // second more and the image is clear and the flash is gone.
        Run(0.5f);
        Assert.Equal(1f, image.color.g);
        Assert.True(flash);
        Run(0.25f);
        Assert.Equal(0f, image.color.a);
        Assert.False(flash);
    }

    /// <summary>
    /// A thrown screamer waits for a visitor, moves and scales its image along a curve, hides it
    /// when the throw ends and goes once its sound time is over.
    /// </summary>
    [Fact]
    public void J49_ThrownScreamer_FliesAlongItsCurveThenHidesAndGoes()
    {
        var image = NewImage();
        image.color = new Color(0, 0, 0, 0);
        var thrower = Go("Throw", Vector3.zero, typeof(BoxCollider), typeof(AudioSource), typeof(Screamer_Throw)).GetComponent<Screamer_Throw>();
        thrower.GetComponent<BoxCollider>().isTrigger = true;
        thrower.GetComponent<AudioSource>().clip = Clip(2);
        thrower.GetComponent<AudioSource>().playOnAwake = false;
        thrower.img_Screamer = image;
        thrower.v_BeginPosAndScale = new Vector3(0, 0, 1);
        thrower.v_EndPosAndScale = new Vector3(100, 50, 2);
        // The 1 s throw is paced by a curve that reaches 0.2 at its midpoint and 1 at the end.
        thrower.ac_ProgressionCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.2f), new Keyframe(1, 1));
        thrower.f_DurationThrow = 1;
        thrower.f_SoundDuration = 1.5f;
        // Without a visitor the image stays transparent.
        Run(0.5f);
        Assert.Equal(0f, image.color.a);
        Go("Visitor", Vector3.zero, typeof(BoxCollider), typeof(Rigidbody));
        Engine.Tick(Dt);
        Assert.True(image.color.a > 0);
        Assert.True(thrower.GetComponent<AudioSource>().isPlaying);
        Run(0.375f);
        // Position and scale are checked to three decimals mid-throw.
        Assert.Equal(20f, image.rectTransform.anchoredPosition.x, 3);
        Assert.Equal(1.4f, image.rectTransform.localScale.x, 3);
        Run(0.75f);
        // Dt + 0.375 + 0.75 s after the trigger the 1 s throw is over and the image hidden, but
        // the 1.5 s sound time has not run out, so the thrower remains; the next 0.5 s passes it
        // and the thrower is destroyed.
        Assert.Equal(0f, image.color.a);
        Assert.True(thrower);
        Run(0.5f);
        Assert.False(thrower);
    }
}
