// Level 1 (the lab volcano): the play from the Map's pin 1 back to the Map, and the rules it rests on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class Level1Tests
{
    const string Pop = "/VolcanoPop(Clone)/PopUp/";
    const string Tools = "/Canvas/ToolsPlate/";

    /// <summary>
    /// The piece drags act on the VolcanoPop clone, so they follow the tool1 drop. tool4 is dropped
    /// on both bottle2 and bottle3, because the second test shows it needs both.
    /// </summary>
    public static readonly string[] Play =
    {
        "wait 12", "load Map", "wait 3", "click /Canvas/level1", "wait 12",
        "drag " + Tools + "tool1 /Content/volcanoPlace", "wait 1",
        "drag " + Pop + "Pieces/piece1 " + Pop + "Zones/zone1", "wait 1",
        "drag " + Pop + "Pieces/piece2 " + Pop + "Zones/zone2", "wait 1",
        "drag " + Pop + "Pieces/piece3 " + Pop + "Zones/zone3", "wait 1",
        "drag " + Pop + "Pieces/piece4 " + Pop + "Zones/zone4", "wait 1",
        "drag " + Pop + "Pieces/piece5 " + Pop + "Zones/zone5", "wait 2",
        "drag " + Tools + "tool2 /Content/bottleVolcano", "wait 5",
        "drag " + Tools + "tool3 /Content/bottle1", "wait 7",
        "drag " + Tools + "tool4 /Content/bottles23/bottle2", "wait 7",
        "drag " + Tools + "tool4 /Content/bottles23/bottle3", "wait 7",
        "drag " + Tools + "tool5 /Content/bottle4", "wait 20",
    };

    static List<string> StartLevel() { return TestKit.StartLevel(1, 3); }

    static BaseTool Tool(string name) { return GameObject.Find("/Canvas").GetComponent<L1LabUI>().getTool(name); }

    [Fact]
    public void PlaysFromPinOneBackToTheMapWithLevelOneCompleted()
    {
        var output = TestKit.Start();
        foreach (var line in Play) Host.Exec(line);
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
        var seen = output.Where(l => l.StartsWith("scene") || l.StartsWith("play")).ToList();
        // Each key is searched from the index of the key before it, so the keys must appear in
        // this order with other lines allowed between them. The failure message names the first
        // key that is missing.
        string[] order = { "scene Level1", "play Level_1", "play t1make them into one piece", "play shiny", "play water_pour",
            "play wow", "play eyebrow_use", "play boom", "play Oh,no", "play levelFinish", "scene Map" };
        int at = 0;
        foreach (var s in order) Assert.True((at = seen.IndexOf(s, at)) >= 0, s);
        // There is one finishOne log for each of the five pieces.
        Assert.Equal(5, output.Count(l => l.StartsWith("log finishOne")));
        Assert.Equal(1, PlayerPrefs.GetInt("MaxCompleteLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("ToCompleteId"));
    }

    [Fact]
    public void ToolsAreFoundByNameIgnoreForeignTargetsAndToolFourNeedsTwoBottles()
    {
        var output = StartLevel();
        // getTool finds a tool by its object name and gives null for a name that has no tool.
        Assert.Equal("tool4", Tool("tool4").name);
        Assert.Null(Tool("tool6"));

        // tool3 dropped on bottle4, the target of tool5, has no effect: the tool stays unfinished,
        // bottle4 keeps its collider and no pour sound plays.
        Host.Exec("drag " + Tools + "tool3 /Content/bottle4");
        Host.Exec("wait 7");
        Assert.False(Tool("tool3").toolFinished);
        Assert.True(GameObject.Find("/Content/bottle4").GetComponent<Collider2D>().enabled);
        Assert.DoesNotContain("play water_pour", output);

        Host.Exec("drag " + Tools + "tool4 /Content/bottles23/bottle2");
        Host.Exec("wait 7");
        Assert.False(Tool("tool4").toolFinished);
        Host.Exec("drag " + Tools + "tool4 /Content/bottles23/bottle3");
        Host.Exec("wait 7");
        Assert.True(Tool("tool4").toolFinished);
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
    }

    [Fact]
    public void VolcanoPopTakesEachPieceByItsNameAndFinishesAfterAllFive()
    {
        var output = StartLevel();
        var results = new List<bool>();
        VolcanoPop.Show(results.Add);
        var pop = GameObject.Find("/VolcanoPop(Clone)").GetComponent<VolcanoPop>();
        var piece1 = GameObject.Find(Pop + "Pieces/piece1").GetComponent<VolcanoPopTool>();
        // Five calls with the same piece count as one, so nothing finishes.
        for (int i = 0; i < 5; i++) pop.vocFinishOne(piece1);
        Host.Exec("wait 1");
        Assert.Empty(results);

        // piece5 on zone4 is refused, so zone4 keeps its collider and stays open for piece4.
        Host.Exec("drag " + Pop + "Pieces/piece5 " + Pop + "Zones/zone4");
        Assert.True(GameObject.Find(Pop + "Zones/zone4").GetComponent<Collider2D>().enabled);
        for (int i = 2; i <= 4; i++) Host.Exec($"drag {Pop}Pieces/piece{i} {Pop}Zones/zone{i}");
        Host.Exec("wait 1");
        Assert.Empty(results);
        Host.Exec("drag " + Pop + "Pieces/piece5 " + Pop + "Zones/zone5");
        Host.Exec("wait 1");
        Assert.Equal(new[] { true }, results);
        Assert.Null(GameObject.Find("/VolcanoPop(Clone)"));
        Assert.Equal(0, GameObject.Find("/Indicators").transform.childCount);     // each stopped drag ended for its piece
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
    }
}
