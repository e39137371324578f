// Level 3 (the library): the play from its scene back to the Map, and the rule of the find-books game.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives level 3 through the test host. Each test starts the level, sends text commands with
/// Host.Exec, and then checks the host's output lines, the live scene objects and the saved
/// PlayerPrefs values.
/// </summary>
public class Level3Tests
{
    const string Game = "/Canvas/FindBooks/";

    static List<string> StartLevel() { return TestKit.StartLevel(3, 4); }

    /// <summary>
    /// Book i belongs on shelf place i, so this is always a correct drop. The second test drags
    /// book1 onto place2 to make a wrong one.
    /// </summary>
    static void Find(int i) { Host.Exec($"drag {Game}book{i} {Game}shelf/place{i}"); }

    static BaseTool Book(int i) { return GameObject.Find(Game + "book" + i).GetComponent<DragBook>(); }

    [Fact]
    public void PlaysFromItsSceneBackToTheMapWithLevelThreeCompleted()
    {
        var output = StartLevel();
        // Finds all three books in order, then waits long enough for the level to hand back to the
        // Map.
        for (int i = 1; i <= 3; i++) Find(i);
        Host.Exec("wait 70");
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
        var seen = output.Where(l => l.StartsWith("scene") || l.StartsWith("play")).ToList();
        var order = new List<string> { "scene Level3", "play Level_3", "play Please help me to find all the books I need!",
            "play That's it! Thank you" };
        for (int p = 1; p <= 13; p++) order.Add("play " + p);
        order.AddRange(new[] { "play story1", "play levelFinish", "scene Map" });
        // Each search starts at the index of the previous match, so the listed lines must appear
        // in this order, with any other lines allowed between them. For example, if "play 1" is
        // found at index 5, "play 2" is only looked for from index 5 onward.
        int at = 0;
        foreach (var s in order) Assert.True((at = seen.IndexOf(s, at)) >= 0, s);
        // The thank-you line must appear exactly once; zero or two occurrences both fail.
        Assert.Single(seen, "play That's it! Thank you");
        Assert.Equal(3, PlayerPrefs.GetInt("MaxCompleteLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("ToCompleteId"));
    }

    [Fact]
    public void TheBookGameFinishesOnlyWhenEveryBookIsFound()
    {
        var output = StartLevel();
        var game = GameObject.Find(Game.TrimEnd('/'));
        // Finished needs both conditions: the game shrunk to zero scale and a DialogPop clone
        // present at the root.
        bool Finished() { return game.transform.localScale == Vector3.zero && GameObject.Find("/DialogPop(Clone)") != null; }

        game.GetComponent<FinfBookContral>().onOneDragSuccess();
        Host.Exec($"drag {Game}book1 {Game}shelf/place2");
        Host.Exec("wait 2");
        Assert.False(Book(1).toolFinished);
        // After the wrong drop, the target place's image keeps alpha 0, so nothing is shown there.
        Assert.Equal(0, GameObject.Find(Game + "shelf/place2").GetComponent<UnityEngine.UI.Image>().color.a);
        Find(1);
        Find(2);
        Host.Exec("wait 2");
        Assert.True(Book(1).toolFinished && Book(2).toolFinished);
        Assert.False(Finished());
        Find(3);
        Host.Exec("wait 3");
        Assert.True(Finished());
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
    }
}
