using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>The rules and edge cases the jobs rest on.</summary>
public class RulesTests : GameTest
{
    [Fact]
    public void Raycaster_MovesFocusBetweenThingsAndReleasesWhenLookingAtNothing()
    {
        BuildPlayer();
        Probe left = Usable<Probe>(new Vector3(-1, 1.5f, 3)), right = Usable<Probe>(new Vector3(1, 1.5f, 3));
        LookAt(left);
        Engine.Tick(Dt);
        LookAt(right);
        Engine.Tick(Dt);
        Assert.Equal(new[] { "NearBegin", "NearEnd" }, left.Calls);
        Assert.Equal(new[] { "NearBegin" }, right.Calls);
        CameraObject.transform.rotation = Quaternion.Euler(-90, 0, 0);
        Engine.Tick(Dt);
        Assert.Equal(new[] { "NearBegin", "NearEnd", "Released" }, right.Calls);
    }

    [Fact]
    public void Story_UnknownStartRunsNothingTheFirstOfTwoNamesWinsAndMovesPastTheEndsAreIgnored()
    {
        int runs = 0;
        var idle = Story("Nowhere", Phase("A", "B", () => runs++, () => runs++));
        var phases = new[] { Phase("A", "B", () => runs += 10), Phase("A", "B", () => runs += 100), Phase("B", "A") };
        var story = Story("A", (StoryManager.StoryPhase[])phases.Clone());
        story.StoryPhases[0].EditorControl.Up = true;
        story.StoryPhases[2].EditorControl.Down = true;
        Run(0.25f);
        Assert.Equal("NULL", idle.DebugInfo.CurrentPhaseName);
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
    public void Scenario_IsClaimedButNotPlayedWhileTheClownScreamsAndDoesNothingWithoutAClown()
    {
        BuildWorld();
        LookDetector detector = Detector(new Vector3(0, 1.5f, 4));
        BestCaseScenario scenario = Scenario(detector);
        int played = 0;
        scenario.OnTriggerActivation.AddListener(() => played++);
        var pacing = Pacing(new eBCS_LVL { BCS_Frequence = 1, BCS_List = new[] { scenario } });
        pacing.launchAtStart = true;
        ClownMgr.SetIsScreaming(true);
        Run(0.5f);
        Assert.Equal(scenario, BestCaseScenario.CurrentBCS);
        Assert.Equal(0, played);
        Assert.True(detector.GetComponent<BoxCollider>().enabled);

        BestCaseScenario.CurrentBCS = null;
        Object.Destroy(Clown);
        Run(3f);
        Assert.Null(BestCaseScenario.CurrentBCS);
        Assert.Equal(0, played);
    }

    [Fact]
    public void Music_AChangeStartedMidFadePeaksAtTheVolumeItStartedFrom()
    {
        BuildWorld();
        Music.FadeOut = Music.FadeIn = 0.5f;
        Music.SetONDelayed(0);
        Engine.Tick(Dt);
        Music.ChangeClip(1);
        Run(0.25f);
        Assert.Equal(0.5f, MusicSource.volume, 3);
        Music.ChangeClip(0);
        Run(1f);
        Assert.Equal("room0", MusicSource.clip.name);
        Assert.Equal(0.5f, MusicSource.volume, 3);
    }
}
