/*
 * Drives the player-side components through engine ticks and checks what each one leaves behind.
 * It covers which rig survives with or without a headset, how mouse look turns the camera, and
 * which events the look ray sends to usable things. It also covers how labels and messages fade,
 * and how sanity, stun, hiding, walking, the note and the candle display respond. Each test builds
 * its scene with the GameTest helpers, sets input or headset state, and advances time with
 * Engine.Tick or Run. Many expected numbers assume a tick of 0.125 s.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Builds a rig at the origin with a camera on an "Eye" child one unit up and a PlayerInstance
    /// flagged for VR or flat play; that flag decides which rig is kept.
    /// </summary>
    GameObject Rig(bool vr)
    {
        var rig = Go(vr ? "VR" : "Flat", Vector3.zero);
        Child(rig, "Eye", Vector3.up, typeof(Camera));
        rig.AddComponent<PlayerInstance>().isVR = vr;
        return rig;
    }

    [Fact]
    public void J8_PlayerRig_KeepsTheRigMatchingTheHeadset()
    {
        GameObject flat = Rig(false), vr = Rig(true);
        Engine.Tick(Dt);
        // A destroyed Unity object converts to false, so without a headset the flat rig stays and
        // the VR rig is removed.
        Assert.True(flat);
        Assert.False(vr);
        Assert.Equal(flat.transform, PlayerInstance.PlayerTransform);
        Assert.Equal(flat.GetComponentInChildren<Camera>(), PlayerInstance.Camera);
        Assert.Equal(PlayerInstance.Camera.transform, PlayerInstance.CameraTransform);

        // With a headset reported, the choice flips: the flat rig goes and the VR rig becomes the
        // static player transform.
        OVRPlugin.hmdPresent = true;
        flat = Rig(false); vr = Rig(true);
        Engine.Tick(Dt);
        Assert.False(flat);
        Assert.Equal(vr.transform, PlayerInstance.PlayerTransform);
    }

    [Fact]
    public void J9_MouseLook_TurnsByTheAxesHidesTheCursorAndIsOffWithAHeadset()
    {
        Cursor.visible = true;
        var look = Go("Camera", Vector3.zero, typeof(MouseCamera)).GetComponent<MouseCamera>();
        // Sensibility scales both axes: Mouse X 10 × 2 yaws 20 degrees, and Mouse Y 5 × 2 pitches
        // −10, which Unity reports as 350.
        look.Sensibility = 2;
        Input.SetAxis("Mouse X", 10);
        Input.SetAxis("Mouse Y", 5);
        Engine.Tick(Dt);
        Assert.False(Cursor.visible);
        Assert.Equal(350f, look.transform.eulerAngles.x, 2);
        Assert.Equal(20f, look.transform.eulerAngles.y, 2);
        Input.SetAxis("Mouse Y", 0);
        // Seventeen more ticks at 20 degrees each bring the yaw to 18 × 20 = 360, so forward has
        // no x left.
        Run(Dt * 17);
        Assert.Equal(0f, look.transform.forward.x, 3);

        // Mouse X is still 10 here, so an unmoved forward shows the component was switched off,
        // not that input was zero.
        OVRPlugin.hmdPresent = true;
        var vr = Go("Camera", Vector3.zero, typeof(MouseCamera));
        Engine.Tick(Dt);
        Assert.False(vr.GetComponent<MouseCamera>().enabled);
        Assert.Equal(Vector3.forward, vr.transform.forward);
    }

    [Fact]
    public void J10_LookingAndUsing_RaycasterSendsNearAndTriggerEventsAndFlagsLookDetectors()
    {
        BuildPlayer();
        var probe = Usable<Probe>(new Vector3(0, 1.5f, 3));
        probe.RaycastDistance = 5;
        Engine.Tick(Dt);
        Engine.Tick(Dt);
        // Both E and the left mouse button give the focused probe Pressed and Down, and letting go
        // gives Released.
        Input.SetKey(KeyCode.E, true);
        Engine.Tick(Dt);
        Input.SetKey(KeyCode.E, false);
        Input.SetMouseButton(0, true);
        Engine.Tick(Dt);
        Input.SetMouseButton(0, false);
        Engine.Tick(Dt);
        Assert.Equal(new[] { "NearBegin", "Near", "Near", "Pressed", "Down", "Near", "Pressed", "Down", "Released", "Near", "Released" }, probe.Calls);

        probe.Calls.Clear();
        // A reach shorter than the probe's 3-unit distance ends focus, which the log shows as
        // NearEnd followed by Released.
        probe.RaycastDistance = 2; // now out of reach
        Engine.Tick(Dt);
        probe.RaycastDistance = 5;
        Engine.Tick(Dt);
        probe.gameObject.SetActive(false); // the look falls on the detector behind it
        // With the probe inactive, the ray reaches the detector one unit further; it takes two
        // more ticks to report a detected look.
        LookDetector detector = Detector(new Vector3(0, 1.5f, 4));
        Engine.Tick(Dt);
        Assert.Equal(new[] { "NearEnd", "Released", "NearEnd", "NearBegin", "NearEnd", "Released" }, probe.Calls);
        Engine.Tick(Dt);
        Engine.Tick(Dt);
        Assert.True(detector.GetIsMoveDetected());
    }

    [Fact]
    public void J11_KeyOnlyTrigger_RoutesEventsByKeyAlone()
    {
        BuildPlayer();
        var probe = Usable<Probe>(new Vector3(0, 0, 3));
        probe.RaycastDistance = 5;
        var triggerer = Go("Eye", Vector3.zero, typeof(ActionTriggerer)).GetComponent<ActionTriggerer>();
        // The triggerer sits at height 0 with every layer in its mask, so its ray meets the probe
        // placed at height 0.
        triggerer.RaycastLayerMask = ~0;
        Engine.Tick(Dt);
        Input.SetMouseButton(0, true);
        Engine.Tick(Dt);
        Input.SetKey(KeyCode.E, true);
        Engine.Tick(Dt);
        Input.SetKey(KeyCode.E, false);
        Engine.Tick(Dt);
        // There is only one Pressed, which comes after E; the mouse button held before it added
        // none.
        Assert.Equal(new[] { "NearBegin", "Near", "Near", "Pressed", "Down", "Near", "Released" }, probe.Calls);
        probe.Calls.Clear();
        triggerer.transform.rotation = Quaternion.Euler(0, 90, 0);
        Engine.Tick(Dt);
        Assert.Equal(new[] { "NearEnd", "Released" }, probe.Calls);

        var candle = Usable<Candle>(new Vector3(0, 0, -3));
        // With the triggerer turned 90 degrees, the wall on +x is what its ray meets instead of
        // the candle.
        Go("Wall", new Vector3(3, 0, 0), typeof(BoxCollider));
        triggerer.transform.rotation = Quaternion.Euler(0, 180, 0);
        Input.SetKey(KeyCode.E, true);
        Run(0.5f);
        triggerer.transform.rotation = Quaternion.Euler(0, 90, 0);
        Engine.Tick(Dt);
        // Looking away after half a second of holding E starts the second label fading, and
        // another 0.75 s back on the candle still leaves it untaken.
        Assert.True(Label(1).color.a < 1);
        triggerer.transform.rotation = Quaternion.Euler(0, 180, 0);
        Run(0.75f);
        Assert.False(candle.Taken);
    }

    [Fact]
    public void J12_Labels_ShowTitleAndDescriptionFadingInAndOutAndWithDistance()
    {
        BuildPlayer();
        var thing = Usable<Actionnable>(new Vector3(0, 1.5f, 2));
        thing.Title = "Door";
        thing.Description = "Hold E";
        thing.TextApparitionDuration = 0.5f;
        Engine.Tick(Dt);
        Text label = Label();
        Assert.Equal("Door\nHold E", label.text);
        // One 0.125 s tick of a 0.5 s apparition gives alpha 0.125 / 0.5 = 0.25.
        Assert.Equal(0.25f, label.color.a, 3);
        Assert.Equal(80, label.fontSize);
        Run(0.5f);
        Assert.Equal(1f, label.color.a);
        CameraObject.transform.rotation = Quaternion.Euler(0, 180, 0);
        Run(0.25f);
        // Facing away fades the label out over the same 0.5 s: it is at half after 0.25 s and
        // disabled after 0.5 s.
        Assert.Equal(0.5f, label.color.a, 3);
        Run(0.25f);
        Assert.False(label.enabled);

        CameraObject.transform.rotation = Quaternion.identity;
        thing.FadeWithDistance = true;
        thing.InnerRadius = 1;
        thing.OutterRadius = 3;
        Run(1f);
        // The thing's 2-unit distance lies halfway between radii 1 and 3, which gives alpha 0.5.
        Assert.Equal(0.5f, label.color.a, 3);
        thing.InnerRadius = 2.5f;
        Engine.Tick(Dt);
        Assert.False(label.enabled);
    }

    [Fact]
    public void J13_Sanity_DrainsClampRecoveryVignettingStunAndHiding()
    {
        BuildPlayer();
        Mind.OpeningTimeAtBeginning = 0.5f;
        Engine.Tick(Dt);
        // The opening vignette runs down over 0.5 s, so one tick leaves 1 − 0.125 / 0.5 = 0.75.
        Assert.Equal(0.75f, Fx.VignettingIntensity, 3);
        Run(0.5f);
        Mind.RemoveMentalHealth(30);
        // Losing 30 of 100 sanity shows as vignetting 0.3 at once, before any tick.
        Assert.Equal(0.3f, Fx.VignettingIntensity, 3);
        Engine.Tick(Dt);
        Assert.Equal(70f, Mind.GetMentalHealth());
        Engine.Tick(Dt);
        // Nothing is recovered on the first tick after the loss; the next tick adds 25 per second
        // times the tick length.
        Assert.Equal(70f + 25 * Dt, Mind.GetMentalHealth());
        Mind.RemoveMentalHealth(500);
        Assert.Equal(0f, Mind.GetMentalHealth());
        Assert.Equal(1f, Fx.VignettingIntensity);
        // Sanity stops at 0 with full vignetting, and six seconds at 25 per second refill it to
        // the ceiling of 100.
        Run(6f);
        Assert.Equal(100f, Mind.GetMentalHealth());

        Mind.SetIsStun(true);
        Player.transform.position = new Vector3(5, 0, 0);
        Engine.Tick(Dt);
        // While stunned, the player is put back at the origin on each tick.
        Assert.Equal(Vector3.zero, Player.transform.position);

        var hide = Go("Wardrobe", new Vector3(0, 0, 10), typeof(BoxCollider), typeof(HiddenPlace));
        hide.GetComponent<BoxCollider>().isTrigger = true;
        Mind.SetIsStun(false);
        Engine.Tick(Dt);
        Player.transform.position = new Vector3(0, 0, 10);
        Engine.Tick(Dt);
        // Standing inside a HiddenPlace trigger marks the player hidden, and leaving it clears the
        // flag on the next tick.
        Assert.True(Mind.GetIsHidden());
        Player.transform.position = Vector3.zero;
        Engine.Tick(Dt);
        Assert.False(Mind.GetIsHidden());
    }

    [Fact]
    public void J14_WalkAnimation_FollowsTheWalkKeysUnlessStunned()
    {
        BuildPlayer();
        var body = Child(Player, "Body", Vector3.zero, typeof(Animator)).GetComponent<Animator>();
        Player.AddComponent<PlayerAnimationController>().WalkingInputs = new[] { KeyCode.W, KeyCode.S };
        Input.SetKey(KeyCode.S, true);
        Engine.Tick(Dt);
        Assert.True(body.GetBool("Walk"));
        Input.SetKey(KeyCode.S, false);
        Engine.Tick(Dt);
        Assert.False(body.GetBool("Walk"));
        Mind.SetIsStun(true);
        Input.SetKey(KeyCode.W, true);
        Engine.Tick(Dt);
        Assert.False(body.GetBool("Walk"));
    }

    [Fact]
    public void J15_NoteGlance_ShowsTheNoteWhileLookingDown()
    {
        BuildPlayer();
        var note = Go("Note", Vector3.zero, typeof(Animator), typeof(PlayerNote));
        note.GetComponent<PlayerNote>().CameraAngleLimit = 30;
        var animator = note.GetComponent<Animator>();
        // The note shows only when looking down past the 30-degree limit: 45 and 89 show it, 20 is
        // within the limit, and −40 looks up.
        foreach (var (pitch, shown) in new[] { (45f, true), (20f, false), (-40f, false), (89f, true) })
        {
            CameraObject.transform.rotation = Quaternion.Euler(pitch, 0, 0);
            Engine.Tick(Dt);
            Assert.Equal(shown, animator.GetBool("PlayerNote"));
        }
    }

    [Fact]
    public void J16_CandleHud_FillsTheImageOfEachCandleTaken()
    {
        var code = Go("Code", Vector3.zero);
        var images = new Image[3];
        for (int i = 0; i < 3; i++) { images[i] = Child(code, "Candle" + i, Vector3.zero, typeof(Image)).GetComponent<Image>(); images[i].fillAmount = 0; }
        var hud = Go("HUD", Vector3.zero, typeof(PlayerCandles)).GetComponent<PlayerCandles>();
        hud.CodeTransform = code.transform;
        hud.Candles = new bool[3];
        Engine.Tick(Dt);
        hud.Candles[1] = true;
        Engine.Tick(Dt);
        Run(0.5f);
        // The flagged image fills at one unit per second, reaching 0.5 after half a second and
        // capped at 1, while the others stay empty.
        Assert.Equal(0.5f, images[1].fillAmount, 3);
        Run(1f);
        Assert.Equal(1f, images[1].fillAmount);
        Assert.Equal(0f, images[0].fillAmount);
        Assert.Equal(0f, images[2].fillAmount);
    }

    [Fact]
    public void J17_Messages_ShowAheadOfTheCameraThenFade()
    {
        BuildPlayer();
        ShowMessage show = Messages();
        Engine.Tick(Dt);
        Text text = MessageText(show);
        Assert.True(text.GetComponent<CameraAlignement>().RealtimeUpdate);
        show.DisplayMessage("Hide", 1f, 0.5f, new Color(0.2f, 0.4f, 0.6f));
        Engine.Tick(Dt);
        Assert.Equal("Hide", text.text);
        // The message sits 30 units ahead of the camera at eye height, in the given color.
        Assert.Equal(new Vector3(0, 1.5f, 30), text.rectTransform.position);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f), text.color);
        Run(1.125f);
        // The arguments read as a hold time and a fade length: after 1 s held plus 0.25 s into a
        // 0.5 s fade, alpha is 0.5.
        Assert.Equal(0.5f, text.color.a, 3);
        Run(0.5f);
        Assert.Equal(0f, text.color.a);
        show.DisplayMessage("Run");
        Run(3f);
        Assert.Equal(Color.white.g, text.color.g);
        Assert.Equal(1f, text.color.a);
        show.DisplayMessage("Go", 0.25f);
        Run(0.75f);
        // With only a 0.25 s hold, 0.75 s gives 0.5, which matches a default 1 s fade; with a 0.25
        // s fade, 0.375 s is halfway, again 0.5.
        Assert.Equal(0.5f, text.color.a, 3);
        show.DisplayMessage("Stop", 0.25f, 0.25f);
        Run(0.375f);
        Assert.Equal(0.5f, text.color.a, 3);

        CameraObject.transform.rotation = Quaternion.Euler(0, 90, 0);
        var slow = Go("Sign", Vector3.zero, typeof(CameraAlignement));
        // Without realtime update, the sign keeps its facing for six ticks and matches the
        // camera's +x facing on the seventh.
        Run(Dt * 6);
        Assert.Equal(Vector3.forward, slow.transform.forward);
        Engine.Tick(Dt);
        Assert.Equal(Vector3.right, slow.transform.forward);
    }
}
