/*
 * Pins down the edge rules the larger tests depend on. These are focus moving between usable
 * things, phase lookup and editor reordering in a story, chest wheel input while a wheel turns,
 * pacing that waits on the clown, and music fades cut short by another change.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>The rules and edge cases the jobs rest on.</summary>
public class RulesTests : GameTest
{
    [Fact]
    public void Raycaster_MovesFocusBetweenThingsReleasingTheOldOneAndReleasesWhenLookingAtNothing()
    {
        BuildPlayer();
        Probe left = Usable<Probe>(new Vector3(-1, 1.5f, 3)), right = Usable<Probe>(new Vector3(1, 1.5f, 3));
        LookAt(left);
        Input.SetKey(KeyCode.E, true);
        Engine.Tick(Dt);
        LookAt(right);
        Engine.Tick(Dt);
        Input.SetKey(KeyCode.E, false);
        Assert.Equal(new[] { "NearBegin", "Pressed", "Down", "NearEnd", "Released" }, left.Calls);
        // E was held down before focus moved, so the new target gets Down without Pressed, while
        // the old one is ended and released.
        Assert.Equal(new[] { "NearBegin", "Down" }, right.Calls);
        // Looking straight up hits nothing, which ends and releases the last target.
        CameraObject.transform.rotation = Quaternion.Euler(-90, 0, 0);
        Engine.Tick(Dt);
        Assert.Equal(new[] { "NearBegin", "Down", "NearEnd", "Released" }, right.Calls);
    }

    [Fact]
    public void Story_UnknownStartRunsNothingTheFirstOfTwoNamesWinsAndMovesPastTheEndsAreIgnored()
    {
        int runs = 0;
        var idle = Story("Nowhere", Phase("A", "B", () => runs++, () => runs++));
        var phases = new[] { Phase("A", "B", () => runs += 10), Phase("A", "B", () => runs += 100), Phase("B", "A") };
        // The story gets a clone, so the check compares against the untouched order: moving the
        // first phase up or the last down is ignored.
        var story = Story("A", (StoryManager.StoryPhase[])phases.Clone());
        story.StoryPhases[0].EditorControl.Up = true;
        story.StoryPhases[2].EditorControl.Down = true;
        Run(0.25f);
        Assert.Equal("NULL", idle.DebugInfo.CurrentPhaseName);
        // The count of 10 means only the first of the two phases named "A" was entered, and the
        // story with an unknown start ran nothing.
        Assert.Equal(10, runs);
        Assert.Equal(phases, story.StoryPhases);
        Assert.False(story.StoryPhases[2].EditorControl.Down);
    }

    [Fact]
    public void Chest_ReadsDigitsInOrderTurnsForwardStepsAndIgnoresATurningWheel()
    {
        Assert.Equal(123, Chest.ConcatNumbers(new[] { 1, 2, 3 }));
        Chest chest = BuildChest();
        Transform wheel = chest.RoulettesTransforms[2];
        Engine.Tick(Dt);
        chest.SetNumber(2, 8);
        chest.SetNumber(2, 1);
        // Calls made while the wheel still turns toward 8 are ignored. From 6, digit 8 is two
        // 36-degree steps (72 degrees); going on to 2 turns forward through 8, 9, 0, 1, 2, four
        // more steps, for 216.
        chest.ChangeNumber(2, 1);
        Run(0.5f);
        Assert.Equal("66866666", Code(chest));
        Assert.Equal((float)System.Math.Cos(72 * System.Math.PI / 180), wheel.forward.z, 3);
        chest.SetNumber(2, 2);
        Run(0.5f);
        Assert.Equal("66266666", Code(chest));
        Assert.Equal((float)System.Math.Cos(216 * System.Math.PI / 180), wheel.forward.z, 3);
    }

    [Fact]
    public void Scenario_WaitsWhileTheClownScreamsAndDoesNothingWithoutAClown()
    {
        BuildWorld();
        LookDetector detector = Detector(new Vector3(0, 1.5f, 4));
        BestCaseScenario scenario = Scenario(detector);
        scenario.PlayOnce = false;
        int played = 0;
        scenario.OnTriggerActivation.AddListener(() => played++);
        var pacing = Pacing(new eBCS_LVL { BCS_Frequence = 1, BCS_List = new[] { scenario } });
        pacing.launchAtStart = true;
        ClownMgr.SetIsScreaming(true);
        Run(0.5f);
        // While the clown screams, no scenario starts and the detector's collider stays on.
        Assert.Null(BestCaseScenario.CurrentBCS);
        Assert.Equal(0, played);
        Assert.True(detector.GetComponent<BoxCollider>().enabled);
        ClownMgr.SetIsScreaming(false);
        Run(1.25f);
        Assert.Equal(1, played);

        Object.Destroy(Clown);
        Engine.Tick(Dt);
        BestCaseScenario.CurrentBCS = null;
        // With the clown gone, no scenario is launched even after the current one is cleared.
        Run(16f);
        Assert.Null(BestCaseScenario.CurrentBCS);
        Assert.Equal(1, played);
    }

    [Fact]
    public void Music_AChangeDuringAFadeLoadsItsTrackAndComesBackAtTheVolumeBeforeTheFade()
    {
        BuildWorld();
        Music.FadeOut = Music.FadeIn = 0.5f;
        Music.SetONDelayed(0);
        Engine.Tick(Dt);
        Player.transform.position = new Vector3(0, 0, 40);
        Run(0.75f);
        Assert.Equal("room1", MusicSource.clip.name);
        Player.transform.position = Vector3.zero; // back while room 1 fades in
        Run(1f);
        Assert.Equal("room0", MusicSource.clip.name);
        Assert.Equal(1f, MusicSource.volume, 3);
        Music.ChangeClip(1);
        Run(0.25f);
        // Asking for room 0 halfway through the fade toward room 1 brings the volume back to 1.
        Music.ChangeClip(0); // halfway through the fade-out
        Run(1f);
        Assert.Equal(1f, MusicSource.volume, 3);
    }
}
