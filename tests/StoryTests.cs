/*
 * Runs the story machinery and each scripted phase against a built player or world. A story is a
 * list of named phases, each with optional enter, update and exit callbacks and the name of the
 * phase that follows. The tests plug the phase scripts' methods into those slots, then take
 * candles, keys or the phone. They check what each exit and enter changed: active objects, clown
 * position, messages, chest code, pacing level and music. The name "NULL" marks a story with no
 * current phase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class StoryTests : GameTest
{
    /// <summary>
    /// An eye-level point two units in front of the player, where things to take are placed.
    /// </summary>
    static readonly Vector3 Ahead = new Vector3(0, 1.5f, 2);

    [Fact]
    public void J29_StoryPhases_EnterUpdateExitInOrderAndStopOnAnUnknownName()
    {
        var log = new List<string>();
        var story = Story("A",
            Phase("A", "B", () => log.Add("enter A"), () => log.Add("update A"), () => log.Add("exit A")),
            Phase("B", "Missing", () => log.Add("enter B"), null, () => log.Add("exit B")),
            Phase("C", "A"));
        // Two 0.125 s ticks run enter once and update twice.
        Run(0.25f);
        Assert.Equal("A", story.DebugInfo.CurrentPhaseName);
        Assert.Equal(0.25f, story.DebugInfo.CurrentPhaseTime);
        // NextPhase acts on the next tick, which runs exit A and then enter B; the phase timer
        // restarts while the total keeps counting.
        story.NextPhase();
        Engine.Tick(Dt);
        Assert.Equal(new[] { "enter A", "update A", "update A", "exit A", "enter B" }, log);
        Assert.Equal("B", story.DebugInfo.CurrentPhaseName);
        Assert.Equal(0.125f, story.DebugInfo.CurrentPhaseTime);
        Assert.Equal(0.375f, story.DebugInfo.TotalStoryTime);

        // Up on the third phase moves it above the second, giving A, C, B; Up on the first has
        // nowhere to go.
        story.StoryPhases[2].EditorControl.Up = true;
        story.StoryPhases[0].EditorControl.Up = true;
        Engine.Tick(Dt);
        Assert.Equal(new[] { "A", "C", "B" }, System.Array.ConvertAll(story.StoryPhases, p => p.Name));
        Assert.False(story.StoryPhases[1].EditorControl.Up);

        // B names a phase that does not exist, so advancing exits B and leaves no current phase.
        story.NextPhase();
        Run(0.5f);
        Assert.Equal("exit B", log[log.Count - 1]);
        Assert.Equal("NULL", story.DebugInfo.CurrentPhaseName);
    }

    [Fact]
    public void J30_Prologue_AwakensUntilTheCardThenRingsUntilTheCallEndsThenMovesOn()
    {
        BuildPlayer();
        var prologue = Go("Prologue", Vector3.zero, typeof(Prologue)).GetComponent<Prologue>();
        prologue.NathanAwakeningPosition = Vector3.zero;
        var hb = Child(prologue.gameObject, "HB", Vector3.zero, typeof(AudioSource));
        hb.GetComponent<AudioSource>().clip = Clip(30);
        Child(hb, "Nose", Vector3.zero, typeof(Light));
        Usable<ActionnableHBCard>(Ahead).transform.SetParent(hb.transform);
        var line = Child(prologue.gameObject, "Line", Vector3.zero, typeof(AudioSource));
        line.GetComponent<AudioSource>().loop = true;
        var phone = Usable<ActionnablePhone>(new Vector3(0, 1.5f, 3));
        phone.transform.SetParent(line.transform);
        phone.Ringing = Clip(2, "ring");
        phone.ClownSpeech = Clip(1, "speech");
        var wake = Go("Wake", Vector3.zero, typeof(Awakening)).GetComponent<Awakening>();
        wake.InitialPlayerPosition = new Vector3(2, 0, 2);
        var story = Story("Awakening",
            Phase("Awakening", "Phone", prologue.AwakeningSetActive, prologue.AwakeningCheckEnd, prologue.AwakeningSetInactive),
            Phase("Phone", "PostIt", prologue.PhoneRingingSetActive, prologue.PhoneRingingCheckEnd, prologue.PhoneRingingSetinactive),
            Phase("PostIt", "Wake", prologue.PostItSetActive, prologue.PostItCheckEnd, prologue.PostItSetInactive),
            Phase("Wake", "End", wake.EnterAwakening, wake.UpdateAwakening, wake.ExitAwakening));
        // Awakening sets the vignette to 0.6 and holds the player at NathanAwakeningPosition,
        // undoing any move on the next tick.
        Run(1f);
        Assert.Equal(0.6f, CameraObject.GetComponent<VignetteAndChromaticAberration>().intensity, 3);
        Player.transform.position = new Vector3(3, 0, 0);
        Engine.Tick(Dt);
        Assert.Equal(Vector3.zero, Player.transform.position);
        Run(2f);
        Assert.Equal("Awakening", story.DebugInfo.CurrentPhaseName);

        // Holding E on the card under the HB object for 1 s ends the awakening, hides the HB
        // object and starts the phone line.
        Hold(KeyCode.E, 1f);
        Assert.False(hb.activeSelf);
        Assert.Equal("Phone", story.DebugInfo.CurrentPhaseName);
        Assert.True(line.GetComponent<AudioSource>().isPlaying);
        Take(phone);
        // With a 2 s ring and a 1 s speech, the phase is still Phone at 2.5 s. By 3.25 s the phone
        // is disabled, the remaining phases are done, and the player stands at
        // InitialPlayerPosition.
        Run(2.5f);
        Assert.Equal("Phone", story.DebugInfo.CurrentPhaseName);
        Run(0.75f);
        Assert.False(phone.enabled);
        Assert.Equal("NULL", story.DebugInfo.CurrentPhaseName);
        Assert.Equal(new Vector3(2, 0, 2), Player.transform.position);
    }

    /// <summary>
    /// Places the singing holder ten units ahead at eye height, with a 60 s song on a child source,
    /// and ties it to the given candle.
    /// </summary>
    CandleOne MakeCandleOne(Candle candle)
    {
        var one = Go("CandleOne", new Vector3(0, 1.5f, 10), typeof(CandleOne)).GetComponent<CandleOne>();
        Child(one.gameObject, "Song", Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>().clip = Clip(60);
        one.CandleOneObject = candle.gameObject;
        return one;
    }

    [Fact]
    public void J31_FirstCandle_BobsSingsByDistanceAndWhenTakenStartsTheHunt()
    {
        BuildWorld();
        ShowMessage show = Messages();
        Chest chest = BuildChest();
        BCSManager pacing = Pacing(new eBCS_LVL { BCS_SpawnTime = 0.25f, BCS_Frequence = 1, BCS_List = new BestCaseScenario[0] });
        var candle = Usable<Candle>(Ahead);
        CandleOne one = MakeCandleOne(candle);
        one.FlyingAmplitude = 0.5f;
        one.FlyingFrequence = (float)System.Math.PI;
        var story = Story("One", Phase("One", "Done", one.EnterCandleOne, one.UpdateCandleOne, one.ExitCandleOne));
        // With amplitude 0.5 and frequency π, 0.5 s gives a height of 1.5 + 0.5 × sin(π × 0.5) =
        // 2.
        Run(0.5f);
        Assert.Equal(2f, one.transform.position.y, 3);
        one.FlyingAmplitude = 0;
        Run(0.25f);
        // √102.25 ≈ 10.11 is the distance from the player at the origin to the singer at (0, 1.5,
        // 10); it weighs 0.7 over a 70-unit range, plus a 0.3-weighted term.
        float expected = 0.7f * (1 - (float)System.Math.Sqrt(102.25) / 70) + 0.3f * (1 - 1.5f * 0.4f);
        Assert.Equal(expected, one.GetComponentInChildren<AudioSource>().volume, 4);
        Assert.True(one.GetComponentInChildren<AudioSource>().isPlaying);
        Assert.False(pacing.BCS_Levels[0].isActive);

        // Taking the candle ends the story, sets the first two chest digits to 1 and 2, hides the
        // candle and shows a message.
        Take(candle);
        Assert.Equal("NULL", story.DebugInfo.CurrentPhaseName);
        Assert.Equal("12666666", Code(chest));
        Assert.False(candle.gameObject.activeSelf);
        Assert.Equal("I need to find the other candles", MessageText(show).text);
        // Pacing becomes active shortly after the 0.25 s spawn time, and the music starts only
        // after a further delay.
        Run(0.375f);
        Assert.True(pacing.BCS_Levels[0].isActive);
        Assert.False(MusicSource.isPlaying);
        Run(1.25f);
        Assert.True(MusicSource.isPlaying);
    }

    [Fact]
    public void J32_CandlesTwoToFour_StoryRunsTheCandlePhasesInOrderAndOpensTheChest()
    {
        BuildWorld();
        ShowMessage show = Messages();
        Chest chest = BuildChest();
        Music.FadeIn = Music.FadeOut = 0.25f;
        // A 1000 s spawn time means no scenario ever spawns, so only the pacing level itself is
        // checked.
        var never = new eBCS_LVL { BCS_SpawnTime = 1000, BCS_List = new BestCaseScenario[0] };
        BCSManager pacing = Pacing(never, never, never);
        var candles = new Candle[4];
        for (int i = 0; i < 4; i++) candles[i] = Usable<Candle>(Ahead);
        CandleOne one = MakeCandleOne(candles[0]);
        var two = Go("Two", new Vector3(3, 1, 3), typeof(CandleTwo)).GetComponent<CandleTwo>();
        var three = Go("Three", Vector3.zero, typeof(CandleThree)).GetComponent<CandleThree>();
        var four = Go("Four", Vector3.zero, typeof(CandleFour)).GetComponent<CandleFour>();
        two.CandleObject = candles[1].gameObject;
        three.CandleObject = candles[2].gameObject;
        four.CandleObject = candles[3].gameObject;
        Story("One",
            Phase("One", "Two", one.EnterCandleOne, one.UpdateCandleOne, one.ExitCandleOne),
            Phase("Two", "Three", two.EnterCandleTwo, two.UpdateCandleTwo, two.ExitCandleTwo),
            Phase("Three", "Four", three.EnterCandleThree, three.UpdateCandleThree, three.ExitCandleThree),
            Phase("Four", "End", four.EnterCandleFour, four.UpdateCandleFour, four.ExitCandleFour));
        Engine.Tick(Dt);
        // After the first tick, later candles stay hidden until their phase comes.
        Assert.False(candles[1].gameObject.activeSelf);
        Assert.False(candles[3].gameObject.activeSelf);
        Run(0.5f);
        // The second candle's holder moves in height within 0 to 2, away from its start at 1.
        Assert.InRange(two.transform.position.y, 0f, 2f);
        Assert.NotEqual(1f, two.transform.position.y);

        for (int i = 0; i < 3; i++)
        {
            // Each take hides the taken candle, shows the next one, and sets the pacing level to
            // the taken candle's index.
            Take(candles[i]);
            Assert.False(candles[i].gameObject.activeSelf);
            Assert.True(candles[i + 1].gameObject.activeSelf);
            Assert.Equal(i, pacing.actualLevel);
            Assert.True(pacing.BCS_Levels[i].isActive);
        }
        Run(0.5f);
        Assert.Equal("room1", MusicSource.clip.name);
        // The fourth candle brings the strong box message and the full code 12102006, and 1.5 s
        // later the chest door faces up.
        Take(candles[3]);
        Assert.False(candles[3].gameObject.activeSelf);
        Assert.Equal("Find the Strong Box", MessageText(show).text);
        Assert.Equal("12102006", Code(chest));
        Run(1.5f);
        Assert.Equal(Vector3.up, chest.DoorTransform.forward);
    }

    [Fact]
    public void J33_CandlesTogether_CountTakenCandlesRaiseThePaceSwitchMusicAndSetTheCode()
    {
        BuildWorld();
        Chest chest = BuildChest();
        Music.FadeIn = Music.FadeOut = 0.25f;
        // Adds a room 2 track, which the music is expected to load after the second and third
        // candles.
        Music.TrackList = new[] { Music.TrackList[0], Music.TrackList[1], new sBGMMANAGER { clip = Clip(60, "room2"), RoomID = 2 } };
        var never = new eBCS_LVL { BCS_SpawnTime = 1000, BCS_List = new BestCaseScenario[0] };
        BCSManager pacing = Pacing(never, never, never, never, never);
        var phase = Go("Candles", Vector3.zero, typeof(AudioSource), typeof(Candles)).GetComponent<Candles>();
        var feedback = phase.GetComponent<AudioSource>();
        feedback.clip = Clip(0.5f);
        phase.CandleObjects = new GameObject[4];
        phase.CandleGraphics = new GameObject[0];
        for (int i = 0; i < 4; i++) phase.CandleObjects[i] = Usable<Candle>(new Vector3(i - 1.5f, 1.5f, 3)).gameObject;
        var story = Story("Candles", Phase("Candles", "End", phase.EnterCandles, phase.UpdateCandles, phase.ExitCandles));
        Run(1.25f);
        Assert.True(MusicSource.isPlaying);
        // The clip expected after each take; after the third, the room 2 track is loaded but not
        // playing.
        string[] clips = { "room0", "room2", "room2", "room1" };
        for (int i = 0; i < 4; i++)
        {
            // Each take plays the feedback sound and raises the pacing level by one, from 1 up to
            // 4.
            Take(phase.CandleObjects[i].GetComponent<Candle>());
            Assert.False(phase.CandleObjects[i].activeSelf);
            Assert.True(feedback.isPlaying);
            Assert.Equal(i + 1, pacing.actualLevel);
            Run(1.25f);
            Assert.Equal(clips[i], MusicSource.clip.name);
            Assert.Equal(i != 2, MusicSource.isPlaying);
        }
        Assert.Equal("NULL", story.DebugInfo.CurrentPhaseName);
        Assert.Equal("12102006", Code(chest));
    }

    [Fact]
    public void J34_Candle2Phases_CandleThenTheClownCrossesWithBlinkingLightsThenTheNote()
    {
        BuildWorld();
        ShowMessage show = Messages();
        var lamps = Go("Lamps", Vector3.zero, typeof(LightsControl));
        var lights = new[] { Child(lamps, "L1", Vector3.zero, typeof(Light)).GetComponent<Light>(), Child(lamps, "L2", Vector3.zero, typeof(Light)).GetComponent<Light>() };
        lamps.GetComponent<LightsControl>().VaryingIntensity = true;
        lamps.GetComponent<LightsControl>().Intensity0 = 1;
        var c2 = Go("Candle2", Vector3.zero, typeof(AudioSource), typeof(Candle2)).GetComponent<Candle2>();
        var candle = Usable<Candle>(Ahead);
        c2.Candle2Object = candle.gameObject;
        c2.Lights = lights;
        c2.ClownSound = Clip(5, "laugh");
        c2.MusicToPlayOnEntrance = Clip(30, "chase");
        c2.TimeOfWait = 0.25f;
        c2.LightsBlinkingFrequence = 0.1f;
        c2.ClownPopPosition = new Vector3(0, 0, 30);
        c2.ClownDoorPosition = new Vector3(4, 0, 30);
        c2.ClownDeskPosition = new Vector3(4, 0, 34);
        c2.ClownEndPosition = new Vector3(0, 0, 34);
        c2.ClownPopToDoorTime = c2.ClownDoorToDeskTime = c2.ClownDeskToWashroomTime = 0.5f;
        c2.ClownDoorRestTime = c2.ClownDeskRestTime = 0.25f;
        var music = c2.GetComponent<AudioSource>();
        var story = Story("Take",
            Phase("Take", "Clown", c2.TakeCandle2SetActive, c2.TakeCandle2CheckEnd, c2.TakeCandle2SetInactive),
            Phase("Clown", "Postit", c2.ClownApparitionSetActive, c2.ClownApparitionCheckEnd, c2.ClownApparitionSetInactive),
            Phase("Postit", "End", c2.PostitSetActive, c2.PostitCheckEnd, c2.PostitSetInactive));
        // On entering the take phase, the candle is shown along with the note message.
        Engine.Tick(Dt);
        Assert.True(candle.gameObject.activeSelf);
        Assert.Equal("La note disait d'aller au garage", MessageText(show).text);
        // Taking the candle pops the clown at ClownPopPosition, plays the laugh and turns on the
        // fear area; the chase music replaces the laugh a tick later.
        Take(candle);
        Assert.False(candle.gameObject.activeSelf);
        Assert.Equal("Je dois me cacher", MessageText(show).text);
        Assert.Equal(new Vector3(0, 0, 30), ClownMgr.GetClownPosition());
        Assert.Equal("laugh", music.clip.name);
        Assert.True(Fear.AreaActive);
        Engine.Tick(Dt);
        Assert.Equal("chase", music.clip.name);
        // The blinking stops the lamps' varying intensity and sets the lights to 0, then back to 1
        // a tick later, while the clown walks toward the door at (4, 0, 30).
        Engine.Tick(Dt);
        Assert.False(lamps.GetComponent<LightsControl>().VaryingIntensity);
        Assert.Equal(0f, lights[0].intensity);
        Engine.Tick(Dt);
        Assert.Equal(1f, lights[0].intensity);
        Assert.Equal(new Vector3(2, 0, 30), ClownMgr.GetClownPosition());
        Assert.Equal(eCLOWNANIMSTATE.eWALKING, Clown.GetComponent<ClownAnimationManager>().ClownState);
        // The clown idles at the door after the walk, and 1.625 s later it has reached the end
        // position.
        Run(0.5f);
        Assert.Equal(eCLOWNANIMSTATE.eIDLE, Clown.GetComponent<ClownAnimationManager>().ClownState);
        Run(1.625f);
        Assert.Equal(new Vector3(0, 0, 34), ClownMgr.GetClownPosition());
        // Ending the crossing parks the clown at (0, 100, 0), stops the music, relights, turns off
        // the fear area and shows the dining-room message; the story then has no phase.
        Run(0.25f);
        Assert.Equal(new Vector3(0, 100, 0), ClownMgr.GetClownPosition());
        Assert.False(music.isPlaying);
        Assert.Equal(1f, lights[1].intensity);
        Assert.False(Fear.AreaActive);
        Assert.Equal("Le message me dit d'aller dans la salle à manger", MessageText(show).text);
        Assert.Equal("NULL", story.DebugInfo.CurrentPhaseName);
    }

    [Fact]
    public void J35_Candle3Phases_ShowTheCandleThenFreezeTheClownBehindThePlayer()
    {
        BuildWorld();
        Player.transform.position = new Vector3(0, 1, 0);
        Player.transform.rotation = Quaternion.Euler(0, 90, 0);
        // The player stands at height 1 facing +x, so the candle at (3, 2.5, 0) is straight ahead
        // at eye level.
        var candle = Usable<Candle>(new Vector3(3, 2.5f, 0));
        var c3 = Go("Candle3", Vector3.zero, typeof(Candle3)).GetComponent<Candle3>();
        c3.myCandle = candle.gameObject;
        var story = Story("Take",
            Phase("Take", "Freeze", c3.TakeCandleIsActive, c3.TakeCandleCheckEnd, c3.TakeCandleIsInactive),
            Phase("Freeze", "End", c3.ClownFreezingIsActive, c3.ClownFreezingCheckEnd, c3.ClownFreezingIsInactive));
        Engine.Tick(Dt);
        Assert.True(candle.gameObject.activeSelf);
        // Taking the candle enters the freeze phase, which puts the clown at (−2, 0, 0), two units
        // behind the player.
        Take(candle);
        Assert.False(candle.gameObject.activeSelf);
        Assert.Equal("Freeze", story.DebugInfo.CurrentPhaseName);
        Assert.Equal(new Vector3(-2, 0, 0), ClownMgr.GetClownPosition());
    }

    [Fact]
    public void J36_KeyPhases_TakeTheKeyThenTheStrongBoxKey()
    {
        BuildPlayer();
        ShowMessage show = Messages();
        // A Candle serves as the first key, and the strong box key stays hidden until that one is
        // taken.
        var key = Usable<Candle>(Ahead);
        var boxKey = Usable<Key>(Ahead);
        boxKey.keyGraphism = Child(boxKey.gameObject, "Graphism", Vector3.zero);
        var keyPhase = Go("KeyPhase", Vector3.zero, typeof(KeyPhase)).GetComponent<KeyPhase>();
        keyPhase.KeyObject = key.gameObject;
        var strongBox = Go("StrongBox", Vector3.zero, typeof(StrongBox)).GetComponent<StrongBox>();
        strongBox.KeyObject = boxKey.gameObject;
        var story = Story("Key",
            Phase("Key", "Box", keyPhase.EnterKeyPhase, keyPhase.UpdateKeyPhase, keyPhase.ExitKeyPhase),
            Phase("Box", "End", strongBox.EnterStrongBox, strongBox.UpdateStrongBox, strongBox.ExitStrongBox));
        Engine.Tick(Dt);
        Assert.True(key.gameObject.activeSelf);
        Assert.False(boxKey.gameObject.activeSelf);
        Take(key);
        Assert.False(key.gameObject.activeSelf);
        Assert.Equal("Now I can get out of here", MessageText(show).text);
        Assert.True(boxKey.gameObject.activeSelf);
        Take(boxKey);
        Assert.False(boxKey.gameObject.activeSelf);
        Assert.Equal("NULL", story.DebugInfo.CurrentPhaseName);
    }

    [Fact]
    public void J37_Ending_LocksTheDoorsAndTheNoseComesForThePlayerUntilTheCredits()
    {
        BuildWorld();
        // The camera faces −z, toward the nose at z = −6 and the exit detector at z = −12.
        CameraObject.transform.rotation = Quaternion.Euler(0, 180, 0);
        var door = Usable<Door>(new Vector3(5, 1.5f, 0), typeof(AudioSource), typeof(OcclusionPortal));
        door.SoundOneShotTransform = Go("OneShot", Vector3.zero, typeof(AudioSource), typeof(SoundOneShot)).transform;
        var exit = Go("Exit", new Vector3(0, 1.5f, -12), typeof(BoxCollider), typeof(LookDetector)).GetComponent<LookDetector>();
        // The zone starts 20 units to the side, away from the player, so the chase does not begin
        // yet.
        var zone = Child(exit.gameObject, "Zone", new Vector3(20, 0, 0), typeof(BoxCollider), typeof(MoveDetectorChild));
        zone.GetComponent<BoxCollider>().isTrigger = true;
        var ending = Go("Ending", Vector3.zero, typeof(AudioSource), typeof(Ending)).GetComponent<Ending>();
        var heartbeat = ending.GetComponent<AudioSource>();
        heartbeat.clip = Clip(30);
        heartbeat.playOnAwake = false;
        ending.DoorsToLock = new[] { door };
        ending.triggerExit = exit;
        Story("Ending", Phase("Ending", "End", ending.EnterEnding, ending.UpdateEnding, ending.ExitEnding));
        var nose = Go("Nose", new Vector3(0.8f, 1.5f, -6), typeof(BoxCollider), typeof(MeshRenderer), typeof(TrailRenderer), typeof(NoseTrick));
        nose.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        nose.GetComponent<TrailRenderer>().sharedMaterial = new Material((Shader)null);
        var trick = nose.GetComponent<NoseTrick>();
        trick.NoseSpeed = 4;
        trick.LayerRaycastDetection = ~0;
        ending.Nose = nose;
        // Until the player is in the zone, the nose is active but hidden and still, the door is
        // locked and the heartbeat is silent.
        Run(0.5f);
        Assert.True(nose.activeSelf);
        Assert.True(door.Locked);
        Assert.False(heartbeat.isPlaying);
        Assert.False(nose.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(-6f, nose.transform.position.z);

        // Moving the zone onto the player starts the heartbeat and makes the nose visible and move
        // forward.
        zone.transform.position = Vector3.zero;
        Run(0.5f);
        Assert.True(heartbeat.time > Dt);
        Assert.True(nose.GetComponent<MeshRenderer>().enabled);
        Assert.True(nose.transform.position.z > -6f);
        float gap = -nose.transform.position.z;
        // The nose's alpha equals its z distance from the player divided by 3.
        Assert.Equal(gap / 3, nose.GetComponent<MeshRenderer>().material.color.a, 3);
        // The player is held at the origin during the chase.
        Player.transform.position = new Vector3(0, 0, 0.25f);
        Engine.Tick(Dt);
        Assert.Equal(Vector3.zero, Player.transform.position);
        // Within 1.5 s the nose is destroyed and the screamer fires; 2.5 s later the credits load.
        Run(1.5f);
        Assert.False(nose);
        Assert.True(Fear.Screamer);
        Run(2.5f);
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J38_PhaseTrigger_AdvancesOnceSomethingEntered()
    {
        var gate = Go("Gate", new Vector3(0, 0, 10), typeof(BoxCollider), typeof(PhaseTest));
        gate.GetComponent<BoxCollider>().isTrigger = true;
        var test = gate.GetComponent<PhaseTest>();
        // The gate's CheckPhaseEnd is the Walk phase's only callback, so the phase ends only when
        // that check does.
        var story = Story("Walk", Phase("Walk", "After", null, test.CheckPhaseEnd), Phase("After", "End"));
        Run(0.5f);
        Assert.Equal("Walk", story.DebugInfo.CurrentPhaseName);
        // The crate overlaps the gate trigger: one tick records the entry and the next lets the
        // story advance.
        Go("Crate", new Vector3(0, 0, 10.5f), typeof(BoxCollider), typeof(Rigidbody));
        Engine.Tick(Dt);
        Engine.Tick(Dt);
        Assert.Equal("After", story.DebugInfo.CurrentPhaseName);
    }

    /// <summary>
    /// Builds a trigger checkpoint at depth z with one dependency object and a flag for whether it
    /// starts awake.
    /// </summary>
    CheckPointTest Checkpoint(float z, bool startAwake, GameObject dependency)
    {
        var cp = Go("Checkpoint", new Vector3(0, 0, z), typeof(BoxCollider), typeof(CheckPointTest)).GetComponent<CheckPointTest>();
        cp.GetComponent<BoxCollider>().isTrigger = true;
        cp.StartAwake = startAwake;
        cp.Dependencies = new[] { dependency };
        return cp;
    }

    [Fact]
    public void J39_Checkpoints_ActivateInTurnAsThePlayerReachesThem()
    {
        BuildPlayer();
        GameObject first = Go("Lamp", Vector3.zero), second = Go("Ghost", Vector3.zero);
        var manager = Go("Checkpoints", Vector3.zero, typeof(CheckPointManager)).GetComponent<CheckPointManager>();
        manager.CheckpointList = new Checkpoint[] { Checkpoint(5, true, first), Checkpoint(10, false, second) };
        Engine.Tick(Dt);
        // At the start, only the awake checkpoint has its dependency shown.
        Assert.True(first.activeSelf);
        Assert.False(second.activeSelf);
        // Reaching the first trigger hides its dependency, marks it over and activates the next
        // checkpoint, which shows its own dependency.
        Player.transform.position = new Vector3(0, 0, 5);
        Engine.Tick(Dt);
        Engine.Tick(Dt);
        Assert.False(first.activeSelf);
        Assert.True(second.activeSelf);
        Assert.True(manager.CheckpointList[0].GetIsOver());
        Player.transform.position = new Vector3(0, 0, 10);
        Run(0.5f);
        Assert.False(second.activeSelf);
        Assert.True(manager.CheckpointList[1].GetIsOver());

        // Indexes 0 and 1 fit the two-entry list; index 2 logs "out of limits".
        manager.LoadCheckpoint(0);
        manager.LoadCheckpoint(1);
        Assert.DoesNotContain("out of limits", Logged);
        manager.LoadCheckpoint(2);
        Assert.Contains("out of limits", Logged);

        var plain = new CountingCheckpoint[3];
        var shown = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            shown[i] = Go("Dependency" + i, Vector3.zero);
            plain[i] = Go("Plain" + i, Vector3.zero, typeof(CountingCheckpoint)).GetComponent<CountingCheckpoint>();
            plain[i].StartAwake = i == 0;
            plain[i].Dependencies = new[] { shown[i] };
        }
        Go("Checkpoints", Vector3.zero, typeof(CheckPointManager)).GetComponent<CheckPointManager>().CheckpointList = plain;
        Engine.Tick(Dt);
        // Only the awake checkpoint's per-tick hook runs.
        Assert.Equal(1, plain[0].Updates);
        Assert.False(shown[1].activeSelf);
        // Deactivating it by hand passes activation on to the next checkpoint only, not beyond.
        plain[0].DeactivateCheckpoint();
        Run(0.5f);
        Assert.True(shown[1].activeSelf);
        Assert.False(shown[2].activeSelf);

        // A manager with an empty list logs "no checkpoint" and its object is destroyed.
        var empty = Go("Checkpoints", Vector3.zero, typeof(CheckPointManager));
        empty.GetComponent<CheckPointManager>().CheckpointList = new Checkpoint[0];
        Engine.Tick(Dt);
        Assert.False(empty);
        Assert.Contains("no checkpoint", Logged);
    }
}

/// <summary>A checkpoint whose per-frame hook counts its calls.</summary>
public class CountingCheckpoint : Checkpoint
{
    /// <summary>
    /// Counts OnCheckpointUpdate calls, so the test can see which checkpoint gets the per-tick
    /// hook.
    /// </summary>
    public int Updates;
    public override void OnCheckpointUpdate() => Updates++;
}
