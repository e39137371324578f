// Level 4 (the competition): the play from its scene back to the Map, and the rules it rests on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives level 4 through the test host. It checks the whole play, the kettle and switch rules, the
/// hue of each colour pour, and the score panel on its own.
/// </summary>
public class Level4Tests
{
    /// <summary>
    /// Pop-ups are created as clones under popUpPath, so their inner paths are built from that root
    /// plus the clone name.
    /// </summary>
    const string Tools = "/Canvas/ToolsPlate/", Pops = "/Canvas/popUpPath/";
    const string Kettle = Pops + "makeKettle(Clone)/PopUp/", Glasses = Pops + "glassesMake(Clone)/PopUp/";

    /// <summary>
    /// This is the full play as host commands, in the order the level needs: kettle pieces, switch,
    /// water, switch again, colour, stir, glasses. The colour step taps the locked color2, presses
    /// buy without payment, closes the store and then uses color3. Level 4 is public so other code
    /// can reuse it.
    /// </summary>
    public static readonly string[] Play =
    {
        "wait 16",
        "drag " + Tools + "tool1 /Content/kettleZone", "wait 2",
        "drag " + Kettle + "piece1 " + Kettle + "place1",
        "drag " + Kettle + "piece2 " + Kettle + "place2",
        "drag " + Kettle + "piece3 " + Kettle + "place3", "wait 3",
        "click /Content/mainPanel/switch",
        "drag " + Tools + "tool2 /Content/waterZone", "wait 2",
        "click /Content/mainPanel/switch", "wait 2",
        "drag " + Tools + "tool3 /Content/colourZone", "wait 2",
        "click /Canvas/ToolsPlate2nd/color2", "wait 1", "click /MiniStore(Clone)/PopUp/BtnBuy", "wait 2",
        "click /MiniStore(Clone)/PopUp/BtnClose", "wait 1",
        "drag /Canvas/ToolsPlate2nd/color3 /Content/colourZone", "wait 2",
        "drag " + Tools + "tool4 /Content/stirZone", "wait 2",
        "click " + Pops + "stirMachine(Clone)/PopUp/Switch", "wait 9",
        "drag " + Tools + "tool5 /Content/glassZone", "wait 2",
        "click " + Glasses + "ChoosePanel/glass1", "wait 1",
        "click " + Glasses + "Waterbot", "wait 0.5", "click " + Glasses + "Waterbot", "wait 120",   // a second tap while it pours
    };

    static List<string> StartLevel() { return TestKit.StartLevel(4, 0.5f); }

    /// <summary>
    /// Looked up on every access, so it always finds the current scene's Content object.
    /// </summary>
    static L4CompeteContent Scene => GameObject.Find("/Content").GetComponent<L4CompeteContent>();

    /// <summary>
    /// Tools are fetched by name through L4CompeteUI.getTool rather than by scene path.
    /// </summary>
    static BaseTool Tool(string name) { return GameObject.Find("/Canvas").GetComponent<L4CompeteUI>().getTool(name); }

    [Fact]
    public void PlaysFromItsSceneBackToTheMapWithLevelFourCompleted()
    {
        var output = StartLevel();
        foreach (var line in Play) Host.Exec(line);
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
        var seen = output.Where(l => l.StartsWith("scene") || l.StartsWith("play")).ToList();
        // These lines are checked as an ordered subsequence by the IndexOf loop below.
        string[] order = { "scene Level4", "play Level_4_1", "play shiny", "play water_pour", "play 2ndTchoose your favourite color",
            "play t4Wow! Sparkling!", "play lv.4frankLookForTrouble (2)", "play 1", "play 10", "play story1", "play levelFinish", "scene Map" };
        int at = 0;
        foreach (var s in order) Assert.True((at = seen.IndexOf(s, at)) >= 0, s);
        Assert.Single(output, "scene Map");   // the glasses finish once, however often the bottle is tapped
        Assert.Equal(4, PlayerPrefs.GetInt("MaxCompleteLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("ToCompleteId"));
    }

    [Fact]
    public void KettleFinishesOnlyAfterEveryPieceAndTheSwitchWaitsForToolsOneAndTwo()
    {
        StartLevel();
        // Clicking the switch before any tool is done should leave it off. ShowTool1MiniGame then
        // opens the kettle pop-up directly, without the tool drag.
        Host.Exec("click /Content/mainPanel/switch");
        Scene.ShowTool1MiniGame();
        Host.Exec("wait 2");
        // piece1 goes onto place2, a wrong place. So even with piece2 and piece3 placed, the
        // kettle must stay unfinished and piece1 must still exist.
        Host.Exec("drag " + Kettle + "piece1 " + Kettle + "place2");
        Host.Exec("drag " + Kettle + "piece2 " + Kettle + "place2");
        Host.Exec("drag " + Kettle + "piece3 " + Kettle + "place3");
        Host.Exec("wait 2");
        Assert.False(Tool("tool1").toolFinished);
        Assert.NotNull(GameObject.Find(Kettle + "piece1"));
        // Once piece1 is on its own place, tool1 finishes and the makeKettle pop-up is removed.
        Host.Exec("drag " + Kettle + "piece1 " + Kettle + "place1");
        Host.Exec("wait 3");
        Assert.True(Tool("tool1").toolFinished);
        Assert.Null(GameObject.Find(Pops + "makeKettle(Clone)"));

        // The switch counts as on only while its switchOn child is active.
        var on = GameObject.Find("/Content/mainPanel/switch").transform.Find("switchOn").gameObject;
        Assert.False(on.activeSelf);
        // Enabling touch with only tool1 done is not enough: the click leaves the switch off.
        Scene._switchContral.setSwitchTouchEnable();
        Host.Exec("click /Content/mainPanel/switch");
        Assert.False(on.activeSelf);
        // After tool2 finishes, a click without a fresh setSwitchTouchEnable still does nothing,
        // so the test expects the enable call to be repeated after a refused click.
        Tool("tool2").finishTool();
        Host.Exec("click /Content/mainPanel/switch");
        Assert.False(on.activeSelf);
        Scene._switchContral.setSwitchTouchEnable();
        Host.Exec("click /Content/mainPanel/switch");
        Assert.True(on.activeSelf);
    }

    [Fact]
    public void PourTakesTheHueOfTheDropNamedByItsLastDigit()
    {
        StartLevel();
        Scene.Show2ndTools();
        // hues[i - 1] is the hue expected for color i. For example, i = 5 reads hues[4] = 27.
        int[] hues = { 309, 262, 78, 0, 27 };
        var clip = GameObject.Find("/Content/rightBot/clipNode/right1_3").GetComponent<SpriteRenderer>();
        // Pouring from color5 down to color1 overwrites the hue each time. Every step checks both
        // the drop sprite and the clip sprite of right1_3.
        for (int i = hues.Length; i >= 1; i--)
        {
            Scene.T3playPourWater(Tool("color" + i));
            Assert.Equal(hues[i - 1], Scene._sprRightDrop.sharedMaterial.GetInt("_Hue"));
            Assert.Equal(hues[i - 1], clip.sharedMaterial.GetInt("_Hue"));
        }
        // After the pours, the right bottle's state machine is expected in RightPlayDrop.
        Assert.Equal("RightPlayDrop", Scene._rightBot.CurrentState);
    }

    [Fact]
    public void ScoreReachesNinetyNineAndCallsItsFinishOnce()
    {
        StartLevel();
        // The score panel prefab is loaded from Resources and run on its own, outside the level
        // flow.
        var go = Object.Instantiate(Resources.Load<GameObject>("L4prefab/ScorePanel"));
        var score = go.GetComponent<ScoreContral>();
        var at = new List<string>();
        // Records the shown score text each time the finish action runs. Expecting exactly { "99"
        // } proves it ran once and only at 99.
        score._actionFinish = () => at.Add(score._scoreEm.text);
        score.StartUpScore();
        Host.Exec("wait 40");
        Assert.Equal(new[] { "99" }, at);
        // Comparing with == uses Unity's object equality, which is true once the panel has been
        // destroyed.
        Assert.True(go == null);
    }
}
