// The intro story and the map: Story ends on the Map; pins enter levels; the rules the map rests on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Covers the story scene, pin taps on the Map, pin locks following saved progress, the
/// completeLevel arithmetic, and the head's walk between pins.
/// </summary>
public class StoryMapTests
{
    /// <summary>
    /// The optional callback runs after the start wait and before the load, so saved data can be
    /// set before the scene reads it.
    /// </summary>
    static List<string> StartOn(string scene, System.Action saved = null)
    {
        var output = TestKit.Start();
        Host.Exec("wait 12");
        saved?.Invoke();
        Host.Exec("load " + scene);
        return output;
    }

    /// <summary>
    /// Looked up on every access, so after "load Map" it finds the new Map.
    /// </summary>
    static Map TheMap => GameObject.Find("/Canvas").GetComponent<Map>();

    [Fact]
    public void StoryPlaysItsPagesAndEndsOnTheMap()
    {
        var output = StartOn("Story");
        Host.Exec("wait 1");
        var page = (Spine.RegionAttachment)GameObject.Find("/StoryBook").GetComponent<Spine.Unity.SkeletonAnimation>().skeleton.FindSlot("story_1").Attachment;
        Assert.NotEqual(new float[8], page.uvs);   // the loaded page is mapped onto its region
        Host.Exec("click /Canvas/NextStoryBtn");
        Host.Exec("click /Canvas/NextStoryBtn");
        // Two clicks with no wait between them give a single button sound.
        Assert.Single(output, "play button_common");
        Host.Exec("wait 60");
        var seen = output.FindAll(l => l.StartsWith("scene") || l.StartsWith("play"));
        // The sequence must match exactly from "scene Story" on; SkipWhile drops the start-up
        // lines before it.
        Assert.Equal(new[] { "scene Story", "play story", "play 1_1", "play button_common", "play book", "play 1_2",
            "play book", "play 1_3", "play book", "play 1_4", "scene Map", "play map" }, seen.SkipWhile(l => l != "scene Story"));
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
    }

    [Fact]
    public void TapOnAnOpenPinLoadsItsLevelAndOnALockedPinNothing()
    {
        var output = StartOn("Map");
        Host.Exec("wait 1");
        Host.Exec("load Level3");                   // nor does the host's load pass the lock
        Assert.Equal("not from Home: Level3 (a level is entered by its pin on the Map)", output.Last());
        // A locked pin plays button36 and loads no level.
        Host.Exec("click /Canvas/level3");
        Host.Exec("wait 8");
        Assert.Contains("play button36", output);
        Assert.DoesNotContain(output, l => l.StartsWith("scene Level"));
        Host.Exec("click /Canvas/level1");
        Host.Exec("wait 8");
        Assert.Equal("scene Level1", output.Last(l => l.StartsWith("scene")));
        // Opening pin 1 loads Level1 and records it as the current level.
        Assert.Equal(1, GameData.Instance.CurrentLevelId);
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
    }

    [Fact]
    public void PinsFollowProgressAndTheMapCompletesTheFinishedLevel()
    {
        StartOn("Map");
        Host.Exec("wait 1");
        Assert.Equal(new[] { false, true, true, true, true, true }, TheMap._levelInfos.Select(l => l.Locked));
        // Setting the character position to 1 makes the reloaded Map hold ToCompleteId at 1 for a
        // moment. Within the next 1.2 seconds it completes level 1 and clears the id to 0.
        GameData.Instance.setCharacterPosition(1);
        Host.Exec("load Map");
        Host.Exec("wait 1");
        Assert.Equal(1, GameData.Instance.ToCompleteId);
        Host.Exec("wait 1.2");
        Assert.Equal(0, GameData.Instance.ToCompleteId);
        Assert.Equal(1, GameData.Instance.MaxCompleteLevel);
        Host.Exec("load Map");
        Host.Exec("wait 1");
        // After the reload, pin 2 opens and pin 3 stays locked, both on the Map and in
        // UnlockManager.
        Assert.Equal(new[] { false, false, true, true, true, true }, TheMap._levelInfos.Select(l => l.Locked));
        Assert.False(UnlockManager.instance.isLevelLocked(2));
        Assert.True(UnlockManager.instance.isLevelLocked(3));
    }

    [Fact]
    public void CompleteLevelRaisesMaxCompleteAndMayNext()
    {
        TestKit.Start();
        var data = GameData.Instance;
        // MayNext starts at 1 on a fresh save.
        Assert.Equal(1, data.MayNext);
        data.completeLevel(2, 1);
        data.completeLevel(1, 1);
        // Completing level 2 and then level 1 keeps the highest, 2, and MayNext becomes 3.
        // Completing level 6 gives MayNext 6, not 7.
        Assert.Equal(2, data.MaxCompleteLevel);
        Assert.Equal(3, data.MayNext);
        data.completeLevel(6, 1);
        Assert.Equal(6, data.MayNext);
    }

    [Fact]
    public void TheHeadWalksForwardPinByPinAndBackStraight()
    {
        StartOn("Map");
        Host.Exec("wait 1");
        var head = TheMap._head.transform;
        bool done = false;
        var path = new List<Vector3>();
        // Steps frame by frame, up to 200 frames, recording the head's position each frame.
        TheMap._head.moveToLevel(3, () => done = true);
        for (int i = 0; i < 200 && !done; i++) { Engine.Step(); path.Add(head.position); }
        Assert.True(done);
        // _levelInfos is zero-based, so level 3 is index 2. The walk passes exactly over pin 2 and
        // rises above y 2.4, and the head position is saved as 3.
        Assert.Equal(TheMap._levelInfos[2].transform.position, head.position);
        Assert.Contains(path, p => p == TheMap._levelInfos[1].transform.position);
        Assert.True(path.Max(p => p.y) > 2.4f);
        Assert.Equal(3, GameData.Instance.getHeadPos());

        Host.Exec("load Map");
        Host.Exec("wait 1");
        // The reloaded Map places the head on the saved pin 3.
        Assert.Equal(TheMap._levelInfos[2].transform.position, TheMap._head.transform.position);
        done = false;
        path.Clear();
        TheMap._head.moveToLevel(1, () => done = true);
        for (int i = 0; i < 200 && !done; i++) { Engine.Step(); path.Add(TheMap._head.transform.position); }
        Assert.True(done);
        Assert.Equal(TheMap._levelInfos[0].transform.position, TheMap._head.transform.position);
        // The way back keeps y at -2, to three decimals, on every frame, so it goes straight
        // across rather than pin by pin.
        Assert.All(path, p => Assert.Equal(-2f, p.y, 3));
        Assert.Equal(1, GameData.Instance.getHeadPos());
    }
}
