// Level 6 (the date): the play from the scene back to the Map, the mix-bottle pop-up alone, the dressed model.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives level 6 through the test host. It checks the full play, the BottleMix pop-up called on
/// its own, and the model dressed from DressData.
/// </summary>
public class Level6Tests
{
    const string Mix = "/BottleMix(Clone)/PopUp/", Second = "/Canvas/SecondTools/", Table = "/Content/table/";

    static List<string> StartLevel() { return TestKit.StartLevel(6); }

    static void Run(params string[] lines) { foreach (var l in lines) Host.Exec(l); }

    // The pop-up's three targets, read from their pictures ("target6" → 6).
    static int[] Targets()
    {
        // Only the last character of each sprite name is read, as a digit: '6' - '0' is 6. Bottles
        // here are numbered 1 to 8.
        return Enumerable.Range(1, 3).Select(i => GameObject.Find(Mix + "targets/target_" + i).GetComponent<Image>().sprite.name)
            .Select(n => n[n.Length - 1] - '0').ToArray();
    }

    static void DragBottles(IEnumerable<int> bottles, float wait)
    {
        // Each bottle is dragged onto the jar, followed by the given wait before the next one.
        foreach (int b in bottles) Run("drag " + Mix + "bottles/bottle" + b + " " + Mix + "jar", "wait " + wait);
    }

    static void Sticker(string tool, string place, string set)
    {
        // A sticker step drags a tool onto a place, picks item 1 of the opened set, and presses
        // selectBtn.
        Run("drag /Canvas/ToolsPlate/" + tool + " " + Table + place, "wait 1", "click " + Second + set + "(Clone)/" + set + "1", "wait 1",
            "click " + Second + set + "(Clone)/selectBtn", "wait 2");
    }

    [Fact]
    public void PlaysFromItsSceneBackToTheMapWithLevelSixCompleted()
    {
        var output = StartLevel();
        Run("wait 38");
        // After the 38-second opening, the background is expected to show park_bg.
        Assert.Equal("park_bg", GameObject.Find("/background").GetComponent<SpriteRenderer>().sprite.name);
        Sticker("tool1", "tabHoverBox/place1", "Rolls");
        Sticker("tool1", "tabHoverBox/place2", "Rolls");
        // After two Rolls stickers, the roll on cone2 is active.
        Assert.True(GameObject.Find(Table + "cone2/roll").activeSelf);
        var last = new List<int>();   // each ice cream takes the colour of the last bottle poured for it
        foreach (var place in new[] { "place1", "place2" })
        {
            Run("drag /Canvas/ToolsPlate/tool2 " + Table + "tabHoverBox/" + place, "wait 1");
            // OrderByDescending is stable, so bottles already used as a last bottle move to the
            // front and the rest keep their target order. For example, with last = [1] and targets
            // [4, 1, 7], the order becomes [1, 4, 7] and 7 is poured last.
            var bottles = Targets().OrderByDescending(b => last.Contains(b)).ToArray();
            DragBottles(bottles, 5);
            last.Add(bottles[2]);
            Run("wait 20");
            Assert.Null(GameObject.Find("/BottleMix(Clone)"));
        }
        // BotHsv_H is indexed by bottle number minus one. Each cone's iceWithJuice must carry the
        // hue of the last bottle poured for it.
        for (int i = 1; i <= 2; i++)
            Assert.Equal(L2MixContral.BotHsv_H[last[i - 1] - 1], GameObject.Find(Table + "cone" + i + "/roll/ice_cream/iceWithJuice")
                .GetComponent<SpriteRenderer>().sharedMaterial.GetInt("_Hue"));
        // Each entry is split into a tool and a place base. tool3 and tool4 both go on the candy
        // places, with the Candy and Spoon sets; tool5 goes on the wrappers.
        foreach (var p in new[] { "tool3 candy", "tool4 candy", "tool5 wrapper" })
        {
            var a = p.Split(' ');
            string set = a[0] == "tool3" ? "Candy" : a[0] == "tool4" ? "Spoon" : "Wrapper";
            Sticker(a[0], a[1] + "HoverBox/" + a[1] + "1", set);
            Sticker(a[0], a[1] + "HoverBox/" + a[1] + "2", set);
        }
        Assert.Equal("1", GameObject.Find(Table + "cone2/roll/wrapper").GetComponent<SpriteRenderer>().sprite.name);
        Run("wait 20");
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
        var seen = output.Where(l => l.StartsWith("scene") || l.StartsWith("play")).ToList();
        string[] order = { "scene Level6", "play 1", "play 7", "play nice", "play choose your favourite", "play water_pour",
            "play wow", "play I like this color", "play beautiful", "play story1", "play levelFinish", "scene Map" };
        int at = 0;
        // Walks the seen lines once, stepping to the next expected line on each match. Reaching
        // order.Length means every expected line appeared in order.
        foreach (var l in seen) if (at < order.Length && l == order[at]) at++;
        Assert.Equal(order.Length, at);
        Assert.Equal(6, PlayerPrefs.GetInt("MaxCompleteLevel"));
    }

    [Fact]
    public void MixPopUpRefusesAWrongBottleAndHandsOnTheLastTargetsColour()
    {
        StartLevel();
        var got = new List<(bool, int)>();
        BottleMixPopUp.Show((ok, hsv) => got.Add((ok, hsv)));
        Run("wait 1");
        var targets = Targets();
        // The wrong bottle is the lowest-numbered of bottles 1 to 8 that is not a target.
        int wrong = Enumerable.Range(1, 8).First(b => !targets.Contains(b));
        var bottle = GameObject.Find(Mix + "bottles/bottle" + wrong).transform;
        var start = bottle.position;
        DragBottles(new[] { wrong }, 1);
        // A refused bottle returns to its start position, and no target's done marker grows.
        Assert.Equal(start, bottle.position);
        Assert.All(targets, (t, i) => Assert.Equal(0f, GameObject.Find(Mix + "targets/target_" + (i + 1) + "/done").transform.localScale.x));

        // After all three targets are poured, each done marker is at full scale. The callback
        // still waits until the pop-up has closed.
        DragBottles(targets, 5);
        for (int i = 1; i <= 3; i++) Assert.Equal(1f, GameObject.Find(Mix + "targets/target_" + i + "/done").transform.localScale.x);
        Assert.Empty(got);
        Run("wait 20");
        // The callback runs once, with true and the number of the last target poured.
        Assert.Equal(new[] { (true, targets[2]) }, got);
        Assert.Null(GameObject.Find("/BottleMix(Clone)"));

        var chosen = new HashSet<int>();   // the last of the eight bottles may be a target too
        // A fixed seed makes the ten shows repeatable.
        Random.InitState(1);
        for (int i = 0; i < 10; i++)
        {
            BottleMixPopUp.Show((ok, hsv) => { });
            Run("wait 0.5");
            chosen.UnionWith(Targets());
            // Destroy takes effect at the end of the frame, so the short wait lets the pop-up go
            // before the next Show.
            Object.Destroy(GameObject.Find("/BottleMix(Clone)"));
            Run("wait 0.1");
        }
        Assert.Contains(8, chosen);
    }

    [Fact]
    public void TheModelWearsDressDataChoices()
    {
        try
        {
            // Every part is set to item 2 before the level starts, so the model is dressed from
            // these values when the scene loads.
            foreach (var part in new[] { "hair", "top", "bottom", "shoes", "bags" }) DressData.Instance.setData(part, 2);
            var output = StartLevel();
            Run("wait 1");
            var dress = GameObject.Find("/Content/modelEm").GetComponent<DressChangeSlotTexContral>();
            foreach (var slot in new[] { "dress/hair/0", "dress/shoes/right/11", "dress/shoes/left/11", "bags" })
                Assert.Equal("2", dress.getMaterial(slot).mainTexture.name);
            // The top and bottom slots carry per-slot images (body3 and body11) rather than the
            // item number.
            Assert.Equal("body3", dress.getMaterial("dress/top/0_body3").mainTexture.name);
            Assert.Equal("body11", dress.getMaterial("dress/bottoms/0_body11").mainTexture.name);
            Assert.DoesNotContain(output, l => l.StartsWith("error"));
        }
        finally
        {
            // Runs even when an assertion fails, so later tests start from the default dress data.
            DressData.Instance.initData();
        }
    }
}
