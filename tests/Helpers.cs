/*
 * Provides a base class for the game's xUnit tests, plus two small components the tests attach to
 * objects. The constructor resets the engine and the static flags the scripts share, and it sends
 * console output to a per-test log. Dispose fails the test when that log holds a line naming an
 * exception. Tests build objects through Go and Child. The larger builders give those objects
 * clips, layers and empty event lists. Run, Press and Hold then advance Engine.Tick in fixed
 * steps. The assembly attribute turns off parallel runs, because the statics and Console.Out are
 * shared by every test.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds objects as a scene holds them and runs frames; every test starts from a clean engine.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Captured once per process, so that Dispose can put back the real console after a test has
    /// redirected it.
    /// </summary>
    static readonly System.IO.TextWriter Stdout = Console.Out;
    /// <summary>
    /// Each test gets its own log, so a message written during one test cannot fail a later one.
    /// </summary>
    readonly System.IO.StringWriter log = new System.IO.StringWriter();
    protected string Logged => log.ToString();

    /// <summary>
    /// 0.125 is exactly 1/8 in binary, so eight ticks add up to exactly 1 second and sums of ticks
    /// do not drift.
    /// </summary>
    protected const float Dt = 0.125f;
    protected GameObject Player, CameraObject, Canvas;
    protected Camera Cam;
    protected PlayerMentalHealth Mind;
    protected PostProcessFXs Fx;

    /// <summary>
    /// The engine and the static flags are reset before anything else runs. Otherwise a player
    /// room, a scenario or a platform switch left over from the previous test could change this
    /// test's first frame.
    /// </summary>
    protected GameTest()
    {
        Engine.Reset();
        OVRPlugin.hmdPresent = false;
        LuminosityController.LuminosityLevel = 0;
        BestCaseScenario.CurrentBCS = null;
        ClownFearSystem.ClownInVision = false;
        DisableOnAndroid.GlobalDisable = false;
        Spawned.All.Clear();
        Console.SetOut(log);
    }

    /// <summary>A script's exception, logged by the engine as it goes on, fails the test.</summary>
    public void Dispose()
    {
        Console.SetOut(Stdout);
        // (?m) makes ^ match at the start of each line. Any line beginning with a dotted name that
        // ends in Exception, such as System.NullReferenceException, fails the test even if the
        // script went on running.
        Assert.DoesNotMatch(@"(?m)^[\w.]+Exception\b", Logged);
    }

    /// <summary>
    /// Creates a root object holding the given components in order, placed at a world position.
    /// </summary>
    protected static GameObject Go(string name, Vector3 position, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// The parent is set before the local position, so the offset is relative to the parent. For
    /// example, a child at (0, 1.5, 0) under an unrotated, unscaled parent at (0, 0, 10) ends up at
    /// (0, 1.5, 10).
    /// </summary>
    protected static GameObject Child(GameObject parent, string name, Vector3 localPosition, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// The clip is mono at 1000 samples per second, so the sample count is seconds × 1000.
    /// Clip(0.5f) holds 500 samples; any fraction of a millisecond is truncated.
    /// </summary>
    protected static AudioClip Clip(float seconds, string name = "clip") => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    /// <summary>
    /// The tick count is seconds / dt, rounded. Run(0.25f) is 2 ticks of 0.125, and Run(0.1f) is 1
    /// tick. Anything under half a step runs no tick at all.
    /// </summary>
    protected static void Run(float seconds, float dt = Dt)
    {
        for (int i = 0, n = (int)Math.Round(seconds / dt); i < n; i++) Engine.Tick(dt);
    }

    /// <summary>
    /// The key is down for one tick and up for the next, so scripts see the press and the release
    /// in separate frames. Each Press advances time by 0.25 s.
    /// </summary>
    protected static void Press(KeyCode key) { Input.SetKey(key, true); Engine.Tick(Dt); Input.SetKey(key, false); Engine.Tick(Dt); }

    /// <summary>Holds a key for the given time, then releases it.</summary>
    protected static void Hold(KeyCode key, float seconds) { Input.SetKey(key, true); Run(seconds); Input.SetKey(key, false); Engine.Tick(Dt); }

    /// <summary>The flat player rig: body tagged Player, camera looking along +z at eye height.</summary>
    protected void BuildPlayer(Vector3 at = default)
    {
        // A kinematic rigidbody does not fall or react to forces, but it still lets the player's
        // collider register trigger contacts with rooms and zones.
        Player = Go("Player", at, typeof(BoxCollider), typeof(Rigidbody), typeof(PlayerInstance));
        Player.GetComponent<Rigidbody>().isKinematic = true;
        Player.tag = "Player";
        // A 1×2×1 box centred one unit up spans y 0 to 2, so the transform origin sits at the
        // player's feet.
        Player.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        Player.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
        // The camera and every camera-side script share one child at eye height 1.5. Turning this
        // child with LookAt therefore aims the raycaster and the effects together.
        CameraObject = Child(Player, "Camera", new Vector3(0, 1.5f, 0), typeof(Camera), typeof(PlayerRaycaster), typeof(PostProcessFXs),
            typeof(PlayerMentalHealth), typeof(UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration));
        // ~0 sets every bit, so the raycaster's mask accepts every layer.
        CameraObject.GetComponent<PlayerRaycaster>().RaycastLayerMask = ~0;
        Cam = CameraObject.GetComponent<Camera>();
        Mind = CameraObject.GetComponent<PlayerMentalHealth>();
        Fx = CameraObject.GetComponent<PostProcessFXs>();
        // Created here so that Usable reuses it as the parent for label copies.
        Canvas = Go("Canvas", Vector3.zero);
    }

    protected GameObject Clown;
    protected ClownFearSystem Fear;
    protected ClownManager ClownMgr;
    protected OcclusionCullingByChunk Rooms;
    protected BGMManager Music;
    protected AudioSource MusicSource;
    protected BCSActions Actions;

    /// <summary>
    /// The player, room 0 around the origin and room 1 at z 40, music by room, the clown parked far
    /// above with its fear system, animation, smoke and steps, and the scenario actions.
    /// </summary>
    protected void BuildWorld()
    {
        BuildPlayer();
        Rooms = Go("Rooms", Vector3.zero, typeof(OcclusionCullingByChunk)).GetComponent<OcclusionCullingByChunk>();
        // Each room is a 20×20 trigger. Room 0 spans x and z from -10 to 10, and room 1 spans the
        // same square around z 40. Teleporting the player between z 0 and z 40 therefore moves it
        // from one room to the other.
        Rooms.ChunkList = new[] { Room(0, Vector3.zero), Room(1, new Vector3(0, 0, 40)) };
        var bgm = Go("Music", Vector3.zero, typeof(AudioSource), typeof(BGMManager));
        Music = bgm.GetComponent<BGMManager>();
        MusicSource = bgm.GetComponent<AudioSource>();
        Music.PlayerInitialRoom = 0;
        // Each track is keyed by RoomID. A room with no entry here has no track of its own.
        Music.TrackList = new[] { new sBGMMANAGER { clip = Clip(60, "room0"), RoomID = 0 }, new sBGMMANAGER { clip = Clip(60, "room1"), RoomID = 1 } };
        // Parked at y 1000, which is above the 10-unit height of both rooms, so the clown starts
        // in no room until a test moves it.
        Clown = Go("Clown", new Vector3(0, 1000, 0), typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource), typeof(Animator),
            typeof(ClownManager), typeof(ClownFearSystem), typeof(ClownAnimationManager));
        Clown.tag = "Clown";
        Clown.GetComponent<Rigidbody>().isKinematic = true;
        // Same 1×2×1 shape as the player, spanning y 0 to 2 above the clown's origin.
        Clown.GetComponent<BoxCollider>().center = Vector3.up;
        Clown.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        ClownMgr = Clown.GetComponent<ClownManager>();
        ClownMgr.walkSound = Child(Clown, "Steps", Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
        ClownMgr.walkSound.clip = Clip(1, "steps");
        var smoke = Child(Clown, "Smoke", Vector3.zero, typeof(ClownSmoke), typeof(ParticleSystem));
        smoke.GetComponent<ClownSmoke>().ParticleSystems = new[] { smoke.GetComponent<ParticleSystem>() };
        Fear = Clown.GetComponent<ClownFearSystem>();
        // All layers, so the fear system's raycasts are not filtered.
        Fear.LayerRaycastDetection = ~0;
        Fear.FxSoundOnLooking = Clip(10, "fear");
        Fear.ScreamerAudio = Clip(2, "scream");
        Fear.AudioDeath = Clip(5, "death");
        Actions = Go("BCS", Vector3.zero, typeof(AudioSource), typeof(BCSActions)).GetComponent<BCSActions>();
        // Fourteen one-second clips, indices 0 to 13, so any sound index the actions use below 14
        // has a clip.
        Actions.Sounds = new AudioClip[14];
        for (int i = 0; i < 14; i++) Actions.Sounds[i] = Clip(1, "sound" + i);
    }

    /// <summary>
    /// The box is raised by 5 so its floor lies at the room's own y. Each room shows only its own
    /// chunk id unless a test widens ChunksToShow.
    /// </summary>
    protected static GameObject Room(int id, Vector3 at)
    {
        var room = Go("Room" + id, at, typeof(BoxCollider), typeof(OcclusionVolumeAgent));
        room.GetComponent<BoxCollider>().isTrigger = true;
        room.GetComponent<BoxCollider>().center = new Vector3(0, 5, 0);
        room.GetComponent<BoxCollider>().size = new Vector3(20, 10, 20);
        room.GetComponent<OcclusionVolumeAgent>().ChunksToShow = new[] { id };
        return room;
    }

    /// <summary>The combination chest: a lid and eight wheels with their sound.</summary>
    protected static Chest BuildChest()
    {
        // Placed at z -10, behind the camera, which faces +z.
        var chest = Go("Chest", new Vector3(0, 0, -10), typeof(Chest)).GetComponent<Chest>();
        chest.DoorTransform = Child(chest.gameObject, "Lid", Vector3.zero).transform;
        chest.OpenRotation = new Vector3(-90, 0, 0);
        chest.RouletteDuration = 0.5f;
        // Eight wheels, each carrying a 5-second clip on its own AudioSource.
        chest.RoulettesTransforms = new Transform[8];
        for (int i = 0; i < 8; i++)
        {
            var wheel = Child(chest.gameObject, "Wheel" + i, Vector3.zero, typeof(AudioSource));
            wheel.GetComponent<AudioSource>().clip = Clip(5, "wheel");
            chest.RoulettesTransforms[i] = wheel.transform;
        }
        return chest;
    }

    /// <summary>
    /// Joins the current code's elements with no separator, so 0, 4, 2 reads "042".
    /// </summary>
    protected static string Code(Chest chest) => string.Concat(chest.currentCode);

    /// <summary>
    /// Every event collection starts empty, so a test only adds the triggers it checks.
    /// </summary>
    protected static BestCaseScenario Scenario(params LookDetector[] triggers)
    {
        var bcs = Go("Scenario", Vector3.zero, typeof(BestCaseScenario)).GetComponent<BestCaseScenario>();
        bcs.Triggers = triggers;
        bcs.OnTriggerActivation = new UnityEvent();
        bcs.OnTriggerMovingEvent = new MovingEventFormer[0];
        bcs.OnTriggerSpawningEvent = new SpawningEventFormer[0];
        bcs.OnTriggerScreamySpawnEvent = new ScreamySpawnEventFormer[0];
        return bcs;
    }

    /// <summary>A look detector at the given spot whose zone holds the player.</summary>
    protected static LookDetector Detector(Vector3 at)
    {
        var detector = Go("Detector", at, typeof(BoxCollider), typeof(LookDetector));
        // The zone is moved to the world origin after parenting. Wherever the detector stands, its
        // unit-size zone therefore overlaps a player built at the origin.
        var zone = Child(detector, "Zone", Vector3.zero, typeof(BoxCollider), typeof(MoveDetectorChild));
        zone.GetComponent<BoxCollider>().isTrigger = true;
        zone.transform.position = Vector3.zero;
        return detector.GetComponent<LookDetector>();
    }

    protected static Text TextPrefab() => Go("TextPrefab", Vector3.zero, typeof(Text)).GetComponent<Text>();
    protected static Image NewImage(string name = "Image") => Go(name, Vector3.zero, typeof(Image)).GetComponent<Image>();

    /// <summary>An Actionnable with its collider, label prefab and (where it has one) loading image.</summary>
    protected T Usable<T>(Vector3 position, params Type[] extra) where T : Actionnable
    {
        var go = Go(typeof(T).Name, position, typeof(BoxCollider));
        foreach (Type t in extra) go.AddComponent(t);
        T a = (T)go.AddComponent(typeof(T));
        a.TextPrefab = TextPrefab();
        // ??= reuses the canvas from BuildPlayer, or makes one if the test built no player. Label
        // searches this canvas.
        a.Parent = (Canvas ??= Go("Canvas", Vector3.zero)).transform;
        a.MeshTransform = go.transform;
        // GetField finds only public fields. When T declares no LoadingImage or activation field
        // it returns null, and ?. skips the assignment.
        typeof(T).GetField("LoadingImage")?.SetValue(a, NewImage("Loading"));
        typeof(T).GetField("activation")?.SetValue(a, new CANDLE_CHEST_ACTIVATION[0]);
        return a;
    }

    /// <summary>The label copy that an Actionnable made under its Parent.</summary>
    protected Text Label(int index = 0) => Canvas.GetComponentsInChildren<Text>(true)[index];

    /// <summary>
    /// Only the camera child turns; the player body keeps its rotation.
    /// </summary>
    protected void LookAt(Component target) => CameraObject.transform.LookAt(target.transform.position);

    /// <summary>Looks at something and holds the use key on it for a second.</summary>
    protected void Take(Component target) { LookAt(target); Hold(KeyCode.E, 1f); }

    /// <summary>A story phase whose events the editor wired to these calls.</summary>
    protected static StoryManager.StoryPhase Phase(string name, string next, UnityAction enter = null, UnityAction update = null, UnityAction exit = null)
    {
        // All three events exist even when no action is given. Listeners are added only for the
        // actions passed in.
        var events = new StoryManager.StoryPhaseEvents { OnEnter = new UnityEvent(), OnUpdate = new UnityEvent(), OnExit = new UnityEvent() };
        if (enter != null) events.OnEnter.AddListener(enter);
        if (update != null) events.OnUpdate.AddListener(update);
        if (exit != null) events.OnExit.AddListener(exit);
        return new StoryManager.StoryPhase { Name = name, NextPhaseName = next, Events = events, EditorControl = new StoryManager.StoryPhaseEditorControl() };
    }

    /// <summary>
    /// FirstPhaseName selects by name, so it has to match the Name of one of the phases passed in.
    /// </summary>
    protected static StoryManager Story(string first, params StoryManager.StoryPhase[] phases)
    {
        var story = Go("Story", Vector3.zero, typeof(StoryManager)).GetComponent<StoryManager>();
        story.StoryPhases = phases;
        story.FirstPhaseName = first;
        story.DebugInfo = new StoryManager.StoryManagerDebugInfo();
        return story;
    }

    protected static BCSManager Pacing(params eBCS_LVL[] levels)
    {
        var manager = Go("BCSManager", Vector3.zero, typeof(BCSManager)).GetComponent<BCSManager>();
        manager.BCS_Levels = levels;
        return manager;
    }

    /// <summary>
    /// The prefab carries CameraAlignement, so each message copied from it does too. The copies go
    /// under the HUD object.
    /// </summary>
    protected static ShowMessage Messages()
    {
        var prefab = Go("MessagePrefab", Vector3.zero, typeof(Text), typeof(CameraAlignement)).GetComponent<Text>();
        var show = Go("Messages", Vector3.zero, typeof(ShowMessage)).GetComponent<ShowMessage>();
        show.TextPrefab = prefab;
        show.Parent = Go("HUD", Vector3.zero).transform;
        return show;
    }

    /// <summary>
    /// Returns the first Text under HUD. Unity returns null when none exists, for example before
    /// any message has been shown.
    /// </summary>
    protected static Text MessageText(ShowMessage show) => show.Parent.GetComponentInChildren<Text>();
}

/// <summary>Records the calls an Actionnable receives.</summary>
public class Probe : Actionnable
{
    /// <summary>
    /// Callbacks are recorded in the order they arrive, so tests can assert on the sequence as well
    /// as the presence of a call.
    /// </summary>
    public readonly System.Collections.Generic.List<string> Calls = new System.Collections.Generic.List<string>();
    /// <summary>
    /// Begin and End also call the base implementation, so its behaviour runs alongside the
    /// recording. The other four callbacks only record.
    /// </summary>
    public override void OnActionnableNearBegin() { base.OnActionnableNearBegin(); Calls.Add("NearBegin"); }
    public override void OnActionnableNear() => Calls.Add("Near");
    public override void OnActionnableNearEnd() { base.OnActionnableNearEnd(); Calls.Add("NearEnd"); }
    public override void OnActionnableTriggerPressed() => Calls.Add("Pressed");
    public override void OnActionnableTriggerDown() => Calls.Add("Down");
    public override void OnActionnableTriggerReleased() => Calls.Add("Released");
}

/// <summary>Lists the objects copied from a prefab that carries it.</summary>
public class Spawned : MonoBehaviour
{
    /// <summary>
    /// Static and shared across tests, which is why the GameTest constructor clears it.
    /// </summary>
    public static readonly System.Collections.Generic.List<GameObject> All = new System.Collections.Generic.List<GameObject>();
    void Awake() => All.Add(gameObject);
}
