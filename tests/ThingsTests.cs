/*
 * Exercises the game's usable objects (doors, lockers, the heartbeat card, phone, candle and key
 * pickups, chest, piano, flying candles, memory game and music game) by building each one in a
 * scene, driving input and time, then asserting states, sounds, lights, labels and transforms.
 * Each test starts from BuildPlayer or BuildWorld and puts its object at Ahead or a nearby point.
 * Input goes through Hold, Press and Input.SetKey, and time through Run and Engine.Tick(Dt). Many
 * assertions are timed to exact seconds, so changing a duration field means retiming the Run calls
 * that follow it.
 */
using UnityEngine;
using Xunit;

public class ThingsTests : GameTest
{
    static readonly Vector3 Ahead = new Vector3(0, 1.5f, 2);

    /// <summary>
    /// Builds a door ahead of the player with one clip per door event, each named so tests can tell
    /// which one played by the clip name. TentativeNumber 2 is what makes the second failed try on
    /// a locked door play the egg clip.
    /// </summary>
    Door MakeDoor()
    {
        var door = Usable<Door>(Ahead, typeof(AudioSource), typeof(OcclusionPortal));
        door.OpenRotation = new Vector3(0, 90, 0);
        door.SoundOpen = Clip(1, "open"); door.SoundClose = Clip(1, "close"); door.SoundSmash = Clip(1, "smash");
        door.SoundLock = Clip(1, "lock"); door.SoundUnlock = Clip(1, "unlock"); door.SoundFailOpen = Clip(1, "fail");
        door.SoundEasterEgg = Clip(1, "egg");
        door.TentativeNumber = 2;
        // The one-shot object carries a Spawned component, so the lock sound the door spawns later
        // is read from Spawned.All at index 1, not 0.
        door.SoundOneShotTransform = Go("OneShot", Vector3.zero, typeof(AudioSource), typeof(SoundOneShot), typeof(Spawned)).transform;
        return door;
    }

    [Fact]
    public void J18_Doors_HoldOpensAndClosesLockedDoorsFailAndLockingSpawnsTheLockSound()
    {
        BuildPlayer();
        Door door = MakeDoor();
        var sound = door.GetComponent<AudioSource>();
        // A half-second hold leaves the door closed; only the one-second hold that follows opens
        // it.
        Hold(KeyCode.E, 0.5f);
        Assert.Equal(eDOORSTATE.CLOSED, door.State);
        Input.SetKey(KeyCode.E, true);
        Run(1f);
        Input.SetKey(KeyCode.E, false);
        Assert.Equal(eDOORSTATE.OPENING, door.State);
        // While the door swings, its collider is off and the occlusion portal is open; the
        // collider is back on once the door is fully opened.
        Assert.False(door.GetComponent<BoxCollider>().enabled);
        Assert.True(door.GetComponent<OcclusionPortal>().open);
        Assert.Equal("open", sound.clip.name);
        Run(1f);
        Assert.Equal(eDOORSTATE.OPENED, door.State);
        // Compared to two decimal places, because the rotation is eased toward OpenRotation rather
        // than set exactly.
        Assert.Equal(90f, door.transform.eulerAngles.y, 2);
        Assert.True(door.GetComponent<BoxCollider>().enabled);

        Hold(KeyCode.E, 1f);
        Assert.Equal("close", sound.clip.name);
        Run(1f);
        Assert.Equal(eDOORSTATE.CLOSED, door.State);
        Assert.False(door.GetComponent<OcclusionPortal>().open);
        // Closing with true locks the door. The lock sound is spawned as a separate one-shot
        // object, with a Delay of 1, instead of being played on the door's own source.
        door.CloseDoor(true);
        Engine.Tick(Dt);
        Assert.True(door.Locked);
        Engine.Tick(Dt);
        GameObject lockSound = Spawned.All[1];
        Assert.Equal("lock", lockSound.GetComponent<SoundOneShot>().Clip.name);
        Assert.Equal(1f, lockSound.GetComponent<SoundOneShot>().Delay);

        // With the door locked, tries play fail, then egg on the second try, then fail again. The
        // door stays closed throughout.
        Hold(KeyCode.E, 1f);
        Assert.Equal("fail", sound.clip.name);
        Hold(KeyCode.E, 1f);
        Assert.Equal("egg", sound.clip.name);
        Hold(KeyCode.E, 1f);
        Assert.Equal("fail", sound.clip.name);
        Assert.Equal(eDOORSTATE.CLOSED, door.State);
        // Unity's overloaded bool check: by now the spawned lock one-shot has been destroyed.
        Assert.False(lockSound);
    }

    [Fact]
    public void Door_SlamsFasterAutoSlamsWhenLeftOpenOpensDelayedAndObeysTheDebugKeys()
    {
        // The player starts 20 units behind the door, so only direct calls and debug keys move the
        // door here.
        BuildPlayer(new Vector3(0, 0, -20));
        Door door = MakeDoor();
        door.SmashFactor = 4;
        door.SmashCooldown = 1;
        door.SmashCheckDistance = 0.25f;
        Engine.Tick(Dt);
        door.OpenDoorDelayed(0.5f);
        // After the 0.5 s delay the door has not moved yet; it is fully open 1.25 s later.
        Run(0.5f);
        Assert.Equal(eDOORSTATE.CLOSED, door.State);
        Run(1.25f);
        Assert.Equal(eDOORSTATE.OPENED, door.State);
        // Left open, the door slams by itself. SmashFactor 4 lets the slam finish within 0.25 s, a
        // quarter of the second a normal opening takes in the first test.
        Run(1f);
        Assert.Equal(eDOORSTATE.SMASHING, door.State);
        Assert.Equal("smash", door.GetComponent<AudioSource>().clip.name);
        Run(0.25f);
        Assert.Equal(eDOORSTATE.CLOSED, door.State);
        Assert.False(door.Locked);

        door.OpenDoor();
        Run(1.125f);
        // L locks and U unlocks as debug keys, and unlocking plays the unlock clip on the door's
        // own source.
        Press(KeyCode.L);
        Run(0.25f);
        Assert.True(door.Locked);
        Press(KeyCode.U);
        Assert.False(door.Locked);
        Assert.Equal("unlock", door.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void J19_Lockers_HoldTogglesOpenAndClosedTurningTheMesh()
    {
        BuildPlayer();
        var locker = Usable<ActionnableLocker>(Ahead, typeof(AudioSource));
        locker.OpenRotation = new Vector3(0, 90, 0);
        locker.RotationDuration = 0.5f;
        locker.SoundOpen = Clip(5, "open");
        locker.SoundClose = Clip(5, "close");
        locker.FadeWithDistance = true;
        locker.TextSize = 50;
        locker.MeshTransform = Child(locker.gameObject, "Door", Vector3.zero).transform;
        var sound = locker.GetComponent<AudioSource>();
        // The short hold only shows the label, sized from TextSize, without toggling the locker.
        Hold(KeyCode.E, 0.5f);
        Assert.Equal(50, Label().fontSize);
        Assert.False(locker.isOpen);
        Hold(KeyCode.E, 1f);
        Assert.True(locker.isOpen);
        // The 5 s open clip stops when the 0.5 s RotationDuration ends, not when the clip ends.
        Assert.True(sound.isPlaying);
        Run(0.5f);
        Assert.Equal(90f, locker.MeshTransform.eulerAngles.y, 2);
        Assert.False(sound.isPlaying);
        Hold(KeyCode.E, 1f);
        Assert.Equal("close", sound.clip.name);
        // Only MeshTransform rotates; the locker's own transform keeps facing forward.
        Assert.Equal(Vector3.forward, locker.transform.forward); // only the door turns
        Run(0.5f);
        Assert.Equal(Vector3.forward, locker.MeshTransform.forward);
        Assert.False(sound.isPlaying);
    }

    [Fact]
    public void J20_HeartbeatCard_PlaysMusicBlinksTheNoseAndStopsWhenActivated()
    {
        BuildPlayer();
        var root = Go("HB", Vector3.zero, typeof(AudioSource));
        var music = root.GetComponent<AudioSource>();
        music.clip = Clip(30);
        var nose = Child(root, "Nose", Vector3.zero, typeof(Light)).GetComponent<Light>();
        // The card is parented under the object holding the music source and the Nose light, and
        // it drives both of them.
        var card = Usable<ActionnableHBCard>(Ahead);
        card.transform.SetParent(root.transform);
        Hold(KeyCode.E, 0.5f);
        Assert.True(music.isPlaying);
        Assert.False(card.GetActivation());
        Assert.False(nose.enabled);
        // The nose starts off and is lit 0.625 s later, which is the blinking.
        Run(0.625f);
        Assert.True(nose.enabled);
        // Activating the card stops the music, turns off the nose and hides the label. The nose
        // stays off a second later, so the blinking does not resume.
        Hold(KeyCode.E, 1f);
        Assert.True(card.GetActivation());
        Assert.False(music.isPlaying);
        Assert.False(nose.enabled);
        Assert.False(Label().enabled);
        Run(1f);
        Assert.False(nose.enabled);
    }

    [Fact]
    public void J21_Phone_RingsUntilAnsweredThenPlaysTheSpeechOnceAndEnds()
    {
        BuildPlayer();
        var root = Go("Phone", Vector3.zero, typeof(AudioSource));
        var line = root.GetComponent<AudioSource>();
        // Looping is set on the source so the ringing keeps repeating until the call is answered.
        line.loop = true;
        var phone = Usable<ActionnablePhone>(Ahead);
        phone.transform.SetParent(root.transform);
        phone.Ringing = Clip(2, "ring");
        phone.ClownSpeech = Clip(1.5f, "speech");
        Engine.Tick(Dt);
        // Nothing rings before LaunchCall.
        Assert.False(line.isPlaying);
        phone.LaunchCall();
        Hold(KeyCode.E, 0.5f);
        Assert.Equal("ring", line.clip.name);
        Assert.True(line.isPlaying);
        Input.SetKey(KeyCode.E, true);
        // A one-second hold answers the call and stops the ring at once. The speech starts only
        // after about 0.875 s plus one more tick.
        Run(1f);
        Input.SetKey(KeyCode.E, false);
        Assert.False(line.isPlaying);
        Run(0.875f);
        Assert.False(line.isPlaying);
        Engine.Tick(Dt);
        Assert.Equal("speech", line.clip.name);
        Assert.True(line.isPlaying);
        Run(1.5f);
        Assert.False(line.isPlaying);
        // The 1.5 s speech has ended but the call is not over yet; GetIsOver turns true 0.5 s
        // later.
        Assert.False(phone.GetIsOver());
        Run(0.5f);
        Assert.True(phone.GetIsOver());
        Assert.False(Label().enabled);
    }

    [Fact]
    public void J22_CandlePickup_TakesTheCandleAndTurnsItsChestWheels()
    {
        BuildPlayer();
        Chest chest = BuildChest();
        var candle = Usable<Candle>(Ahead);
        // Each activation entry sets one chest wheel: wheel 0 to 1 and wheel 1 to 2.
        candle.activation = new[] { new CANDLE_CHEST_ACTIVATION { chestID = 0, value = 1 }, new CANDLE_CHEST_ACTIVATION { chestID = 1, value = 2 } };
        Hold(KeyCode.E, 0.5f);
        Assert.False(candle.GetTaken());
        Input.SetKey(KeyCode.E, true);
        Run(1f);
        Assert.True(candle.Taken);
        // Untouched wheels read 6, so the two entries give "12666666". Wheel 1's turning sound
        // plays while it moves and has stopped 2 s later, when the label has faded to alpha 0.
        Assert.Equal("12666666", Code(chest));
        Assert.True(chest.RoulettesTransforms[1].GetComponent<AudioSource>().isPlaying);
        Run(2f);
        Assert.False(chest.RoulettesTransforms[1].GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0f, Label().color.a);
    }

    [Fact]
    public void J23_KeyPickup_BobsAndWhenTakenSetsItsChestEntries()
    {
        BuildPlayer();
        Chest chest = BuildChest();
        var key = Usable<Key>(Ahead);
        key.keyGraphism = Child(key.gameObject, "Graphism", Vector3.zero);
        key.Amplitude = 0.5f;
        // With frequency π and amplitude 0.5, the graphic bobs around height 1.5. At 0.5 s,
        // sin(π·0.5)=1 gives 2. After 1 s more, at 1.5 s, sin(1.5π)=−1 gives 1.
        key.Frequence = (float)System.Math.PI;
        // Wheel 7 set to 0 gives "66666660".
        key.activation = new[] { new CANDLE_CHEST_ACTIVATION { chestID = 7, value = 0 } };
        Run(0.5f);
        Assert.Equal(2f, key.keyGraphism.transform.position.y, 3);
        Input.SetKey(KeyCode.E, true);
        Run(1f);
        Assert.Equal(1f, key.keyGraphism.transform.position.y, 3);
        Assert.True(key.GetTaken());
        Assert.Equal("66666660", Code(chest));
        Run(key.TextApparitionDuration);
        Assert.Equal(0f, Label().color.a);
    }

    [Fact]
    public void J24_Chest_ButtonsTurnWheelsAndTheRightCodeOpensTheLid()
    {
        BuildPlayer();
        Chest chest = BuildChest();
        var button = Usable<ChestButton>(Ahead);
        button.Number = 3;
        // Button 3 with direction −1 turns wheel 3 down by one, from 6 to 5.
        button.Direction = -1;
        Engine.Tick(Dt);
        Assert.Equal("66666666", Code(chest));
        Press(KeyCode.E);
        Assert.True(chest.RoulettesTransforms[3].GetComponent<AudioSource>().isPlaying);
        // The second press falls inside the turn and is dropped, so wheel 3 ends at 5, not 4.
        Press(KeyCode.E); // ignored: the wheel is still turning
        chest.SetNumber(4, 5);
        Run(0.5f);
        Assert.Equal("66655666", Code(chest));
        // Wheels 3 and 4 both show 5, so their transforms face the same way.
        Assert.Equal(chest.RoulettesTransforms[4].forward, chest.RoulettesTransforms[3].forward);

        chest.SetNumber(0, 9);
        Run(0.5f);
        // ChangeNumber(0, 1) on a wheel at 9 wraps it to 0.
        chest.ChangeNumber(0, 1);
        Run(0.5f);
        Assert.Equal("06655666", Code(chest));
        Run(1f);
        // A wrong code leaves the lid closed.
        Assert.Equal(Vector3.forward, chest.DoorTransform.forward);

        int[] code = { 1, 2, 1, 0, 2, 0, 0, 6 };
        // Setting the eight wheels to 1,2,1,0,2,0,0,6 opens the lid.
        for (int i = 0; i < 8; i++) chest.SetNumber(i, code[i]);
        Engine.Tick(Dt);
        Run(0.5f);
        // Halfway through, the lid's forward has turned 0.625 of a quarter turn, about 56°, so its
        // y is sin(56.25°), about 0.83. It is fully up 0.5 s later.
        Assert.Equal(Mathf.Sin(0.625f * (float)System.Math.PI / 2), chest.DoorTransform.forward.y, 3);
        Run(0.5f);
        Assert.Equal(Vector3.up, chest.DoorTransform.forward);
    }

    [Fact]
    public void J25_Piano_PlaysTryTwiceThenTheSong()
    {
        BuildPlayer();
        var piano = Usable<Piano>(Ahead, typeof(AudioSource));
        piano.Try = Clip(1, "try");
        piano.Song = Clip(1, "song");
        var sound = piano.GetComponent<AudioSource>();
        // The first two presses play the try clip and every later press plays the song.
        foreach (string expected in new[] { "try", "try", "song", "song" })
        {
            Press(KeyCode.E);
            Assert.Equal(expected, sound.clip.name);
            Assert.True(sound.isPlaying);
        }
    }

    /// <summary>
    /// Builds a flying candle with a Rigidbody and a Light child, the flame that is switched off
    /// when the candle drops.
    /// </summary>
    FlyingCandle Flying(Vector3 at)
    {
        var candle = Go("Flying", at, typeof(Rigidbody), typeof(FlyingCandle));
        Child(candle, "Flame", Vector3.zero, typeof(Light));
        candle.GetComponent<FlyingCandle>().Amplitude = 0.5f;
        candle.GetComponent<FlyingCandle>().Speed = 1;
        return candle.GetComponent<FlyingCandle>();
    }

    [Fact]
    public void J26_CentralCandle_DropsEveryFlyingCandleAndDisappears()
    {
        BuildPlayer();
        FlyingCandle a = Flying(new Vector3(5, 3, 0)), b = Flying(new Vector3(-5, 3, 0));
        var central = Usable<CentralCandle>(Ahead);
        central.Candles = new[] { a, b };
        Run(1f);
        // Floating candles bob within the 0.5 amplitude around their start height of 3, kinematic,
        // so physics does not move them.
        Assert.InRange(a.transform.position.y, 2.5f, 3.5f);
        Assert.NotEqual(3f, a.transform.position.y);
        Assert.True(a.GetComponent<Rigidbody>().isKinematic);
        Input.SetKey(KeyCode.E, true);
        Engine.Tick(Dt);
        Input.SetKey(KeyCode.E, false);
        // Using the central candle destroys it. Every listed candle then gets gravity, stops being
        // kinematic, loses its flame light and starts spinning.
        Assert.False(central);
        foreach (FlyingCandle c in new[] { a, b })
        {
            Assert.True(c.GetComponent<Rigidbody>().useGravity);
            Assert.False(c.GetComponent<Rigidbody>().isKinematic);
            Assert.False(c.GetComponentInChildren<Light>().enabled);
            Assert.NotEqual(Vector3.zero, c.GetComponent<Rigidbody>().angularVelocity);
        }
        Vector3 at = a.transform.position;
        Run(1f);
        Assert.Equal(at, a.transform.position);

        FlyingCandle d = Flying(Vector3.zero);
        Engine.Tick(Dt);
        // The A debug key drops a candle created after the central candle is gone.
        Press(KeyCode.A);
        Assert.True(d.GetComponent<Rigidbody>().useGravity);
    }

    ActionnableSimonTouch Touch(GameObject game, eSIMONTOUCHBUTTON type, float x)
    {
        var touch = Usable<ActionnableSimonTouch>(new Vector3(x, 1.5f, 3), typeof(MeshRenderer));
        touch.transform.SetParent(game.transform);
        touch.ButtonType = type;
        // A material with a null shader gives the renderer a material whose _LightmapIntensity can
        // be read back.
        touch.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        touch.InternLight = Child(touch.gameObject, "Light", Vector3.zero, typeof(Light)).GetComponent<Light>();
        touch.SoundToPlay = Child(touch.gameObject, "Sound", Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
        touch.SoundToPlay.clip = Clip(0.3f, type.ToString());
        return touch;
    }

    [Fact]
    public void J27_MemoryGame_GrowsTheSequenceReplaysAfterAMistakeAndEndsWithTheScreamer()
    {
        BuildWorld();
        var game = Go("Simon", Vector3.zero, typeof(SimonGame));
        var simon = game.GetComponent<SimonGame>();
        simon.TouchRed = Touch(game, eSIMONTOUCHBUTTON.eRED, -1.5f);
        simon.TouchBlue = Touch(game, eSIMONTOUCHBUTTON.eBLUE, -0.5f);
        simon.TouchYellow = Touch(game, eSIMONTOUCHBUTTON.eYELLOW, 0.5f);
        simon.TouchGreen = Touch(game, eSIMONTOUCHBUTTON.eGREEN, 1.5f);
        // The memory game plays red then green. TimeBetweenSounds sets the 0.25 s gap between
        // replayed notes.
        simon.Sequence = new[] { eSIMONTOUCHBUTTON.eRED, eSIMONTOUCHBUTTON.eGREEN };
        simon.TimeBetweenSounds = 0.25f;
        simon.winDelayScreamer = 0.5f;
        Engine.Tick(Dt);
        LookAt(simon.TouchRed);
        Input.SetKey(KeyCode.E, true);
        Engine.Tick(Dt);
        Input.SetKey(KeyCode.E, false);
        // A pressed touch is shown lit: its light intensity goes to 5, lightmap intensity to 1.5,
        // and its sound plays.
        Assert.Equal(5f, simon.TouchRed.InternLight.intensity);
        Assert.Equal(1.5f, simon.TouchRed.GetComponent<MeshRenderer>().material.GetFloat("_LightmapIntensity"));
        Assert.True(simon.TouchRed.SoundToPlay.isPlaying);
        LookAt(simon.TouchBlue);
        Press(KeyCode.E); // a press in the pause after a right answer does not lose the round
        // After the 1.5 s pause the sequence is replayed: red first, then green 0.25 s later.
        Run(1.5f);
        Assert.True(simon.TouchRed.SoundToPlay.isPlaying);
        Run(0.25f);
        Assert.True(simon.TouchGreen.SoundToPlay.isPlaying);

        LookAt(simon.TouchYellow);
        // Yellow is the wrong answer. The test expects the blue touch's sound to play, and the
        // sequence is replayed before the next try.
        Press(KeyCode.E);
        Assert.True(simon.TouchBlue.SoundToPlay.isPlaying);
        Run(2f);
        foreach (ActionnableSimonTouch touch in new[] { simon.TouchRed, simon.TouchGreen })
        {
            LookAt(touch);
            Press(KeyCode.E);
        }
        // After red and green are answered right, the screamer is not shown at 1.5 s but is at
        // 1.875 s, when the yellow touch's sound also plays.
        Run(1.5f);
        Assert.False(Fear.Screamer);
        Run(0.375f);
        Assert.True(simon.TouchYellow.SoundToPlay.isPlaying);
        Assert.True(Fear.Screamer);
    }

    [Fact]
    public void J28_MusicStatues_FreezesPunishesMovingTellsTheRoomAndStopsWhenHeld()
    {
        BuildWorld();
        ShowMessage show = Messages();
        var game = Usable<MusicGame>(new Vector3(0, 1.5f, 3), typeof(AudioSource));
        game.Clip = Clip(30, "tune");
        // With every play and frozen time set to 1, the music alternates 1 s playing and 1 s
        // frozen.
        game.minPlayTime = game.maxPlayTime = game.minFrozenTime = game.maxFrozenTime = 1;
        game.reactionTime = 0.25f;
        game.FadeWithDistance = true;
        var music = game.GetComponent<AudioSource>();
        Engine.Tick(Dt);
        Assert.Equal(80, Label().fontSize);
        Assert.True(music.isPlaying);
        // sqrt(11.25) ≈ 3.35 is the distance from the origin to the game at (0, 1.5, 3). The
        // expected volume is 0.5·(1−3.35/70) + 0.5·(1−0.6) ≈ 0.676.
        Assert.Equal(0.5f * (1 - (float)System.Math.Sqrt(11.25) / 70) + 0.5f * (1 - 1.5f * 0.4f), music.volume, 4);
        Run(0.875f);
        Assert.False(music.isPlaying);
        // Moving within the 0.25 s reactionTime after the freeze is not punished; moving again
        // after it triggers the screamer.
        Input.SetKey(KeyCode.W, true);
        Run(0.25f);
        Input.SetKey(KeyCode.W, false);
        Engine.Tick(Dt);
        Assert.False(Fear.Screamer);
        Input.SetKey(KeyCode.W, true);
        Engine.Tick(Dt);
        Input.SetKey(KeyCode.W, false);
        Assert.True(Fear.Screamer);

        // Far from a game with no RoomID, the player is told the sound is not from here. Once
        // RoomID is 1 and the player has been back near it, the far spot gets the other message.
        Player.transform.position = new Vector3(0, 0, 40);
        Run(0.25f);
        Assert.Equal("Le son ne semble pas venir d'ici", MessageText(show).text);
        game.RoomID = 1;
        Player.transform.position = Vector3.zero;
        Run(0.25f);
        Player.transform.position = new Vector3(0, 0, 40);
        Run(0.25f);
        Assert.Equal("Le son semble venir d'ici", MessageText(show).text);
        Player.transform.position = Vector3.zero;
        // Holding use on the game stops its music and disables the component.
        Hold(KeyCode.E, 1f);
        Assert.False(music.isPlaying);
        Assert.False(game.enabled);
    }
}
