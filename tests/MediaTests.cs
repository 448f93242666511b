/*
 * Drives the game's audio, light, material, culling, switching and performance scripts through
 * fixed engine ticks, checking the values they write frame by frame. Each test builds its own
 * objects with the GameTest helpers and sets the script's public fields. It then advances time
 * with Engine.Tick or Run and asserts on audio sources, lights, materials, renderers or static
 * levels. Several tests switch Application.platform to Android partway through. They build fresh
 * objects after the switch, so one test sees the same script on both platforms.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MediaTests : GameTest
{
    /// <summary>
    /// Each source gets a 60-second clip, longer than any test here runs. isPlaying therefore
    /// reflects the script's control rather than the clip ending.
    /// </summary>
    static AudioSource Source(string name, params System.Type[] components)
    {
        var go = Go(name, Vector3.zero, typeof(AudioSource));
        foreach (var t in components) go.AddComponent(t);
        go.GetComponent<AudioSource>().clip = Clip(60);
        return go.GetComponent<AudioSource>();
    }

    [Fact]
    public void J50_MusicByRoom_FadesToTheTrackOfTheNewRoom()
    {
        BuildWorld();
        // Room 2 at z -40 has no entry in TrackList. Entering it is expected to leave room0
        // playing at full volume.
        Rooms.ChunkList = new[] { Rooms.ChunkList[0], Rooms.ChunkList[1], Room(2, new Vector3(0, 0, -40)) };
        Music.FadeOut = Music.FadeIn = 0.5f;
        // The delay is 0.25 s. The two ticks of Run(0.25f) pass in silence, and the source plays
        // on the third tick.
        Music.SetONDelayed(0.25f);
        Run(0.25f);
        Assert.False(MusicSource.isPlaying);
        Engine.Tick(Dt);
        Assert.True(MusicSource.isPlaying);
        Assert.Equal("room0", MusicSource.clip.name);

        Player.transform.position = new Vector3(0, 0, -40);
        Run(0.5f);
        Assert.Equal(1f, MusicSource.volume);
        // With FadeOut 0.5, two ticks in room 1 bring room0 down to 1 - 0.25/0.5 = 0.5. Two more
        // ticks reach silence and swap in room1. Two further ticks of FadeIn 0.5 bring it back up
        // to 0.5, and half a second later it is at full volume.
        Player.transform.position = new Vector3(0, 0, 40);
        Run(0.25f);
        Assert.Equal(0.5f, MusicSource.volume, 3);
        Assert.Equal("room0", MusicSource.clip.name);
        Run(0.5f);
        Assert.Equal("room1", MusicSource.clip.name);
        Assert.Equal(0.5f, MusicSource.volume, 3);
        Run(0.5f);
        Assert.Equal(1f, MusicSource.volume, 3);

        Music.ChangeClip(0);
        Run(1.125f);
        Assert.Equal("room0", MusicSource.clip.name);
        Music.StopMusic();
        // The volume is read straight after StopMusic, with no tick in between, and expected to be
        // 1 - Dt = 0.875.
        Assert.Equal(1 - Dt, MusicSource.volume, 3);
        Music.SetOFFDelayed(0.25f);
        // SetOFFDelayed's 0.25 s delay has passed within these three ticks, and the source is
        // expected to be stopped.
        Run(0.375f);
        Assert.False(MusicSource.isPlaying);
    }

    [Fact]
    public void J51_SoundFader_FadesWhenPlayFlipsAndAfterDelays()
    {
        AudioSource source = Source("Radio");
        source.volume = 0.8f;
        var fader = source.gameObject.AddComponent<SoundControl>();
        Run(0.5f);
        Assert.True(source.isPlaying);
        // The added fader is expected to bring the source up from silence to its starting 0.8 over
        // one second. It reads 0.4 after 0.5 s and stays at 0.8 once it gets there.
        Assert.Equal(0.4f, source.volume, 3);
        Run(1f);
        Assert.Equal(0.8f, source.volume, 3);
        fader.SetOFFDelayed(0.25f);
        Run(0.25f);
        // After two ticks the 0.25 s delay has not yet flipped Play. Four ticks later it has, and
        // the fade-out is halfway, at 0.4.
        Assert.True(fader.Play);
        Run(0.5f);
        Assert.False(fader.Play);
        Assert.Equal(0.4f, source.volume, 3);
        Run(1f);
        Assert.Equal(0f, source.volume, 3);
        fader.SetONDelayed(0);
        Run(0.25f);
        Assert.True(fader.Play);
        // With no delay, Play flips at once, and two ticks of fading in from 0 give 0.25 × 0.8 =
        // 0.2.
        Assert.Equal(0.2f, source.volume, 3);
    }

    [Fact]
    public void J52_OneShotSound_PlaysAfterItsDelayThenRemovesItself()
    {
        AudioSource source = Source("OneShot", typeof(SoundOneShot));
        var shot = source.GetComponent<SoundOneShot>();
        shot.Clip = Clip(0.5f);
        shot.Delay = 0.5f;
        // Four ticks reach exactly the 0.5 s delay without playing; the fifth tick starts the
        // clip.
        Run(0.5f);
        Assert.False(source.isPlaying);
        Assert.True(shot);
        Engine.Tick(Dt);
        Assert.True(source.isPlaying);
        Run(0.5f);
        // Unity's bool conversion on a component turns false once it is destroyed. The 0.5 s clip
        // keeps the component alive through four ticks of playback, and it is gone after the
        // fifth.
        Assert.True(shot);
        Engine.Tick(Dt);
        Assert.False(shot);
    }

    [Fact]
    public void J53_Heartbeat_MapsStressThroughTheCurves()
    {
        AudioSource source = Source("Heart", typeof(HeartbeatController));
        var heart = source.GetComponent<HeartbeatController>();
        heart.Stress = 50;
        Engine.Tick(Dt);
        Assert.True(source.isPlaying);
        // The expected volumes fit 0.1 + 0.35 × the volume curve at Stress / 100. For 0.275, the
        // curve must give 0.5 at 50; at 25 the expected curve value is 0.15625.
        Assert.Equal(0.275f, source.volume, 4);
        Assert.Equal(1.15f, source.pitch, 4);
        heart.Stress = 25;
        // A flat pitch curve of 1 is expected to give pitch 1.6 whatever the stress, where the
        // default curve gave 1.15 at stress 50.
        heart.CurvePitch = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        Engine.Tick(Dt);
        Assert.Equal(0.1f + 0.35f * 0.15625f, source.volume, 4);
        Assert.Equal(1.6f, source.pitch, 4);
    }

    [Fact]
    public void J54_LightAnimation_VariesIntensityAndRotationAndSwitchesLights()
    {
        var rig = Go("Lights", Vector3.zero, typeof(LightsControl));
        var control = rig.GetComponent<LightsControl>();
        Light a = Child(rig, "A", Vector3.zero, typeof(Light)).GetComponent<Light>(), b = Child(rig, "B", Vector3.zero, typeof(Light)).GetComponent<Light>();
        control.VaryingIntensity = control.VaryingRotation = true;
        control.Intensity0 = 2;
        control.IntensityAmplitude = 1;
        control.VaryingSpeed = control.RotationSpeed = (float)System.Math.PI;
        control.RotationF = new Vector3(0, 90, 0);
        control.RotationOffset = (float)System.Math.PI;
        // At speed π, half a second is a quarter turn of the sine. Light A is expected at its
        // peaks: intensity Intensity0 + IntensityAmplitude = 3, and the full 90° of RotationF.
        Run(0.5f);
        Assert.Equal(3f, a.intensity, 3);
        Assert.Equal(90f, a.transform.eulerAngles.y, 2);
        Assert.Equal(Vector3.forward, b.transform.forward);
        control.EnableLights(false);
        Assert.False(b.gameObject.activeSelf);
        control.VaryingRotation = false;
        // VaryingRotation is turned off first, so the 45° set here is not overwritten by the
        // animation during the next half second.
        control.SetLightsRotation(Quaternion.Euler(0, 45, 0));
        Run(0.5f);
        Assert.Equal(45f, b.transform.eulerAngles.y, 2);
        Assert.Equal(2f, b.intensity, 3);
    }

    [Fact]
    public void J55_LightmapIntensity_SteadySineAndOwnedBlinking()
    {
        var li = Go("LI", Vector3.zero, typeof(LIController)).GetComponent<LIController>();
        var wall = new Material((Shader)null);
        var lamp = new Material((Shader)null);
        lamp.SetColor("_EmissionColor", new Color(1, 0.5f, 0, 1));
        li.Materials = new[] { wall };
        li.LightMaterials = new[] { lamp };
        li.Intensity = 0.5f;
        Engine.Tick(Dt);
        // The lamp's stored emission green of 0.5 is scaled by Intensity 0.5, giving 0.25. The
        // wall receives the intensity itself.
        Assert.Equal(0.5f, wall.GetFloat("_LightmapIntensity"));
        Assert.Equal(0.25f, lamp.GetColor("_EmissionColor").g, 4);
        li.UsesSin = true;
        li.Min = 0.2f;
        li.Speed = (float)System.Math.PI;
        // After these three ticks Time.time is 0.5, where a sine at speed π peaks, so the wall
        // reads the maximum of 1.
        Run(0.375f);
        Assert.Equal(1f, wall.GetFloat("_LightmapIntensity"), 3);
        li.UsesSin = false;
        li.Blinking = li.Owned = true;
        // While Owned, SetBlinkingState alone picks the level: false gives Min, 0.2, and true
        // gives full light, restoring the lamp's green to 0.5.
        li.SetBlinkingState(false);
        Engine.Tick(Dt);
        Assert.Equal(0.2f, wall.GetFloat("_LightmapIntensity"));
        li.SetBlinkingState(true);
        Engine.Tick(Dt);
        Assert.Equal(1f, wall.GetFloat("_LightmapIntensity"));
        Assert.Equal(0.5f, lamp.GetColor("_EmissionColor").g, 4);
        // Once no longer Owned, the controller blinks by itself. Over sixteen ticks both Min and 1
        // are expected to appear, and no other value.
        li.Owned = false;
        var seen = new System.Collections.Generic.HashSet<float>();
        for (int i = 0; i < 16; i++) { Engine.Tick(Dt); seen.Add(wall.GetFloat("_LightmapIntensity")); }
        Assert.Equal(new System.Collections.Generic.HashSet<float> { 0.2f, 1f }, seen);
    }

    [Fact]
    public void J56_TvScreen_CyclesTexturesJittersAndDrivesTheBlinking()
    {
        var tv = Go("TV", Vector3.zero, typeof(MeshRenderer), typeof(TVMaterial)).GetComponent<TVMaterial>();
        var li = Go("LI", Vector3.zero, typeof(LIController)).GetComponent<LIController>();
        li.Materials = new[] { new Material((Shader)null) };
        li.LightMaterials = new Material[0];
        li.Blinking = li.Owned = true;
        tv.material = new Material((Shader)null);
        tv.textures = new[] { new Texture2D(2, 2), new Texture2D(2, 2) };
        tv.textureDuration = 0.25f;
        tv.positionDuration = 0.125f;
        tv.randomPositionIntensity = 0.5f;
        tv.LightmapController = li;
        Material asset = tv.material;
        // The first tick puts a copy of the assigned material on the renderer, so the asset is
        // never written. That tick shows texture 0; the second tick, at 0.25 s, shows texture 1.
        Engine.Tick(Dt);
        Material screen = tv.GetComponent<MeshRenderer>().sharedMaterial;
        Assert.NotSame(asset, screen);
        Assert.Same(tv.textures[0], screen.GetTexture("_MainTex"));
        Engine.Tick(Dt);
        Assert.Same(tv.textures[1], screen.GetTexture("_MainTex"));
        // On every frame, _Timer follows Time.time and the x offset stays within
        // ±randomPositionIntensity. The blinking controller is at full light exactly when the
        // noise intensity is at most 0.5.
        for (int i = 0; i < 12; i++)
        {
            Engine.Tick(Dt);
            Assert.Equal(Time.time, screen.GetFloat("_Timer"));
            Vector4 offset = screen.GetVector("_RandomOffset");
            Assert.InRange(offset.x, -0.5f, 0.5f);
            float noise = screen.GetFloat("_SecondaryTexIntensity");
            Assert.Equal(noise <= 0.5f ? 1f : 0f, li.Materials[0].GetFloat("_LightmapIntensity"));
        }
        Assert.NotEqual(0f, screen.GetVector("_RandomOffset").y);
    }

    [Fact]
    public void J57_MaterialCycling_SwitchesMaterialEachDuration()
    {
        var switcher = Go("Sign", Vector3.zero, typeof(MeshRenderer), typeof(MaterialSwitcher)).GetComponent<MaterialSwitcher>();
        switcher.Materials = new[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) };
        switcher.MaterialDuration = 0.25f;
        var renderer = switcher.GetComponent<MeshRenderer>();
        Engine.Tick(Dt);
        Assert.Same(switcher.Materials[0], renderer.sharedMaterial);
        Engine.Tick(Dt);
        Assert.Same(switcher.Materials[1], renderer.sharedMaterial);
        // A single 0.5 s tick moves time to 0.75, three durations of 0.25. This is expected to
        // wrap the three materials back to index 0.
        Engine.Tick(0.5f);
        Assert.Same(switcher.Materials[0], renderer.sharedMaterial);
    }

    [Fact]
    public void J58_PostEffects_WriteTheirValuesAndTheLuminanceOnAndroidOnly()
    {
        var fx = Go("Camera", Vector3.zero, typeof(Camera), typeof(PostProcessFXs)).GetComponent<PostProcessFXs>();
        fx.AmbientColor = Color.red;
        fx.AmbientIntensity = 0.3f;
        fx.VignettingIntensity = 0.4f;
        fx.BrightnessLevel = -3;
        LuminosityController.LuminosityLevel = 5;
        Engine.Tick(Dt);
        Material m = Graphics.LastBlitMaterial;
        Assert.Equal(1f, m.GetColor("_AmbientColor").r);
        Assert.Equal(0.3f, m.GetFloat("_AmbientIntensity"));
        Assert.Equal(0.4f, m.GetFloat("_VignettingIntensity"));
        // BrightnessLevel is scaled by 0.01, so -3 gives -0.03. The luminance adjustment stays 0
        // off Android, even with LuminosityLevel 5.
        Assert.Equal(-0.03f, m.GetFloat("_Brightness"), 5);
        Assert.Equal(0f, m.GetFloat("_LuminanceAdjustment"));

        Application.platform = RuntimePlatform.Android;
        var android = Go("Camera", Vector3.zero, typeof(Camera), typeof(PostProcessFXs)).GetComponent<PostProcessFXs>();
        // The first camera is deactivated, so the last blit comes from the Android camera. There,
        // LuminosityLevel 5 gives 0.0025.
        fx.gameObject.SetActive(false);
        Engine.Tick(Dt);
        Assert.Equal(0.0025f, Graphics.LastBlitMaterial.GetFloat("_LuminanceAdjustment"));
    }

    [Fact]
    public void J59_LightShafts_TakeThePlayerCamerasAndAreOffOnAndroid()
    {
        BuildPlayer();
        var shafts = Go("Shafts", Vector3.zero, typeof(LightShafts), typeof(LightshaftsForce)).GetComponent<LightShafts>();
        Engine.Tick(Dt);
        // The player camera built by BuildPlayer is expected to be the only camera handed to the
        // shafts.
        Assert.Equal(new[] { Cam }, shafts.m_Cameras);
        Assert.True(shafts.enabled);
        Application.platform = RuntimePlatform.Android;
        var android = Go("Shafts", Vector3.zero, typeof(LightShafts), typeof(LightshaftsForce)).GetComponent<LightShafts>();
        Engine.Tick(Dt);
        Assert.False(android.enabled);
    }

    [Fact]
    public void J60_MeshCombining_MergesChildrenIntoTheRoot()
    {
        var root = Go("Room", new Vector3(1, 0, 0), typeof(MeshFilter), typeof(MeshRenderer), typeof(AutoCombine));
        root.transform.localScale = new Vector3(2, 2, 2);
        root.transform.rotation = Quaternion.Euler(0, 90, 0);
        root.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.up } }; // the room's own mesh
        var wood = new Material((Shader)null);
        var parts = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            parts[i] = Child(root, "Part" + i, new Vector3(0, i, 0), typeof(MeshFilter), typeof(MeshRenderer));
            parts[i].GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right } };
            parts[i].GetComponent<MeshRenderer>().sharedMaterial = i == 0 ? wood : new Material((Shader)null);
        }
        // Maps each vertex of an object's mesh through that object's own local-to-world matrix,
        // giving where it is drawn in the world.
        System.Func<GameObject, System.Collections.Generic.IEnumerable<Vector3>> drawn = go =>
            go.GetComponent<MeshFilter>().sharedMesh.vertices.Select(v => go.transform.localToWorldMatrix.MultiplyPoint(v)).ToArray();
        Vector3[] before = new[] { root, parts[0], parts[1] }.SelectMany(drawn).ToArray();
        Engine.Tick(Dt);
        Assert.Equal(new[] { new Vector3(1, 2, 0), new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(1, 2, 0), new Vector3(2, 2, 0) }, before);
        // After the tick, the root alone must draw the same world points. The parts are
        // deactivated, the root keeps the first part's material, and its scale is reset to one.
        Assert.Equal(before, drawn(root));
        Assert.False(parts[0].activeSelf || parts[1].activeSelf);
        Assert.True(root.activeSelf);
        Assert.Same(wood, root.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Equal(Vector3.one, root.transform.localScale);
    }

    [Fact]
    public void J61_RoomCulling_HidesEverythingThenShowsTheRoomsAroundThePlayer()
    {
        BuildWorld();
        var lamp = Child(Rooms.ChunkList[1], "Lamp", Vector3.zero, typeof(MeshRenderer), typeof(Light));
        var dust = Child(Rooms.ChunkList[1], "Dust", Vector3.zero, typeof(ParticleSystem));
        var shafts = Child(Rooms.ChunkList[0], "Shafts", Vector3.zero, typeof(LightShafts)).GetComponent<LightShafts>();
        Rooms.ChunkList[1].GetComponent<OcclusionVolumeAgent>().ChunksToShow = new[] { 0, 1 };
        Engine.Tick(Dt);
        // Room 0 shows only chunk 0, so the lamp, light and dust in room 1 are hidden. The shafts
        // in room 0 stay on.
        Assert.False(lamp.GetComponent<MeshRenderer>().enabled || lamp.GetComponent<Light>().enabled || dust.activeSelf);
        Assert.True(shafts.enabled);
        Assert.Equal(0, Rooms.PlayerActualRoom);
        Player.transform.position = new Vector3(0, 0, 40);
        Engine.Tick(Dt);
        Assert.Equal(1, Rooms.PlayerActualRoom);
        // Room 1 lists chunks 0 and 1, so standing in it shows both rooms' contents.
        Assert.True(lamp.GetComponent<MeshRenderer>().enabled && lamp.GetComponent<Light>().enabled && dust.activeSelf && shafts.enabled);
        Player.transform.position = Vector3.zero;
        Engine.Tick(Dt);
        Assert.False(lamp.GetComponent<Light>().enabled);
        Assert.True(shafts.enabled);
        // The clown's parking spot at y 1000 is in no room, which reads as -1. Moving it into room
        // 1 changes only the clown's room.
        Assert.Equal(-1, Rooms.ClownActualRoom);
        ClownMgr.SetClownPosition(new Vector3(0, 0, 40));
        Engine.Tick(Dt);
        Assert.Equal(1, Rooms.ClownActualRoom);
        Assert.Equal(0, Rooms.PlayerActualRoom);
    }

    [Fact]
    public void J62_ZoneHiding_HidesWhileOccupiedAndRestoresOnlyWhatWasShown()
    {
        var zone = Go("Zone", Vector3.zero, typeof(BoxCollider), typeof(DisableInZone));
        zone.GetComponent<BoxCollider>().isTrigger = true;
        GameObject shown = Go("Shown", Vector3.zero), hidden = Go("Hidden", Vector3.zero);
        hidden.SetActive(false);
        zone.GetComponent<DisableInZone>().gameObjects = new[] { shown, hidden };
        Engine.Tick(Dt);
        var visitor = Go("Visitor", new Vector3(0, 0, 0.5f), typeof(BoxCollider), typeof(Rigidbody));
        Engine.Tick(Dt);
        // Entering the zone hides both objects, including one that was already inactive.
        Assert.False(shown.activeSelf || hidden.activeSelf);
        var second = Go("Second", new Vector3(0, 0, -0.5f), typeof(BoxCollider), typeof(Rigidbody));
        Engine.Tick(Dt);
        visitor.transform.position = new Vector3(0, 0, 5);
        Engine.Tick(Dt);
        // The second body is still inside, so one visitor leaving does not restore anything.
        Assert.False(shown.activeSelf);
        second.transform.position = new Vector3(0, 0, -5);
        Engine.Tick(Dt);
        Assert.True(shown.activeSelf);
        // When the last body leaves, only the object that was active beforehand comes back.
        Assert.False(hidden.activeSelf);
    }

    [Fact]
    public void J63_Switches_DisableOnAndroidAndTheGameObjectController()
    {
        GameObject a = Go("A", Vector3.zero, typeof(DisableOnAndroid)), b = Go("B", Vector3.zero, typeof(DisableOnAndroid));
        Engine.Tick(Dt);
        Assert.True(a.activeSelf && b.activeSelf);
        Application.platform = RuntimePlatform.Android;
        GameObject c = Go("C", Vector3.zero, typeof(DisableOnAndroid)), d = Go("D", Vector3.zero, typeof(DisableOnAndroid));
        Engine.Tick(Dt);
        Assert.False(c.activeSelf || d.activeSelf);

        DisableOnAndroid.GlobalDisable = false;
        Application.platform = RuntimePlatform.LinuxPlayer;
        GameObject e = Go("E", Vector3.zero, typeof(DisableOnAndroid)), f = Go("F", Vector3.zero, typeof(DisableOnAndroid));
        f.GetComponent<DisableOnAndroid>().ForceDisable = true;
        Engine.Tick(Dt);
        // F alone has ForceDisable, yet E goes inactive too, even though the platform is not
        // Android and GlobalDisable was cleared.
        Assert.False(e.activeSelf || f.activeSelf);

        var controller = Go("Switch", Vector3.zero, typeof(GameObjectController)).GetComponent<GameObjectController>();
        controller.DoSetActive(false);
        Assert.False(controller.gameObject.activeSelf);
        controller.DoSetActive(true);
        controller.DoDestroy();
        Engine.Tick(Dt);
        // DoDestroy takes effect by the next tick, after which Unity's bool conversion reads
        // false.
        Assert.False(controller);
    }

    [Fact]
    public void J64_FrameRate_ShowsTheAverageEachRefresh()
    {
        var text = Go("FPS", Vector3.zero, typeof(Text), typeof(FrameCounter)).GetComponent<Text>();
        Engine.Tick(0.25f);
        Engine.Tick(Dt);
        Run(Dt, Dt / 2);
        // The expected texts fit a refresh once more than half a second has gathered, showing
        // frames over elapsed time without the fraction. Five ticks over 0.5625 s give 8.9, shown
        // as "8".
        Assert.Equal("", text.text);
        Engine.Tick(Dt / 2);
        Assert.Equal("8", text.text);
        Run(0.5f, 0.03125f);
        Assert.Equal("8", text.text);
        Engine.Tick(0.03125f);
        // Sixteen ticks of 1/32 s fill exactly half a second without a refresh. The seventeenth
        // shows 32.
        Assert.Equal("32", text.text);
    }

    [Fact]
    public void J65_PowerLevels_StepWithTheFrameRateOnAndroidOnly()
    {
        var off = Go("Power", Vector3.zero, typeof(PowerManagement)).GetComponent<PowerManagement>();
        Engine.Tick(Dt);
        Assert.False(off.enabled);
        // Off Android the component is disabled and keeps -1 as its CPU level.
        Assert.Equal(-1, off.CpuLevel);

        Application.platform = RuntimePlatform.Android;
        var power = Go("Power", Vector3.zero, typeof(PowerManagement)).GetComponent<PowerManagement>();
        power.Matrices = new[] { new PowerManagement.CpuGpuMatrix { cpu = 1, gpu = 0 }, new PowerManagement.CpuGpuMatrix { cpu = 2, gpu = 1 }, new PowerManagement.CpuGpuMatrix { cpu = 3, gpu = 3 } };
        power.RefreshTime = 1;
        var label = Go("Levels", Vector3.zero, typeof(Text), typeof(CpuGpuLevels));
        label.GetComponent<CpuGpuLevels>().PowerManagementRef = power;
        Engine.Tick(Dt);
        Assert.Equal(1, OVRPlugin.cpuLevel);
        // Level 0 applies the first matrix, so cpu 1 and gpu 0, which the label shows as "1 0".
        Assert.Equal("1 0", label.GetComponent<Text>().text);
        Run(1f);
        Assert.Equal(2, OVRPlugin.cpuLevel);
        Assert.Equal(1, OVRPlugin.gpuLevel);
        Run(3f);
        // At eight ticks a second the level climbs one step per RefreshTime second and stops at
        // the last matrix, index 2.
        Assert.Equal(2, power.CurrentLevel);
        Assert.Equal("3 3", label.GetComponent<Text>().text);
        Run(0.75f, 1f / 128);
        Engine.Tick(Dt);
        // A spell of 128 ticks per second, then one refresh, is expected to lower the level by one
        // step.
        Assert.Equal(1, power.CurrentLevel);
    }
}
