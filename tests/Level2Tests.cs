// Level 2 (the spa) through the host's scene, and the rules it rests on: the dialog table and pages, the bubble tools.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

/// <summary>
/// Each test runs the engine through Host.Exec script lines (click, wait, drag, rub) and reads
/// scene objects by path; Talk returns the dialog pop-up's current text. Bench registers and loads
/// a small scene that holds only the tool under test, so the bubble rules are checked apart from
/// the level's art.
/// </summary>
public class Level2Tests
{
    static string Talk() { return GameObject.Find("/DialogPop(Clone)/pushOut/TalkText").GetComponent<Text>().text; }

    [Fact]
    public void SpaLevelPlaysFromItsSceneToTheMap()
    {
        var output = TestKit.StartLevel(2, 2);
        // The first page appears as soon as the level starts, and a click shows the next page
        // after 1.5 seconds.
        Assert.Equal("Oh no! The volcano made a big mess of me!", Talk());
        Host.Exec("click /DialogPop(Clone)/pushOut");
        Host.Exec("wait 1.5");
        Assert.Equal("Ha ha! Em, your face is all red!", Talk());
        Host.Exec("wait 30");
        Assert.Null(GameObject.Find("/DialogPop(Clone)"));
        Assert.True(GameObject.Find("/Scene/Em/redDirt").activeSelf);

        Host.Exec("rub /Canvas/ToolsPlate/tool1 /Scene/Em/faceBobble/bubbleZone 6");
        Assert.Equal(10, GameObject.Find("/Scene/Em/faceBobble/bubbleZone").transform.childCount);
        Host.Exec("wait 2");
        // Each pass rubs the first bubble clone found. The cap of 40 passes stops the test from
        // hanging if a bubble never goes away.
        for (int i = 0; i < 40 && GameObject.Find("/Scene/Em/faceBobble/bubbleZone/bubble(Clone)") != null; i++)
            Host.Exec("rub /Canvas/ToolsPlate/tool1_1 /Scene/Em/faceBobble/bubbleZone/bubble(Clone) 3");   // over each bubble in turn
        Host.Exec("wait 2");
        Assert.Equal(0, GameObject.Find("/Scene/Em/faceBobble/bubbleZone").transform.childCount);
        Host.Exec("rub /Canvas/ToolsPlate/tool2 /Scene/Em/redDirt 2");   // held on past the drag being switched off
        Host.Exec("wait 1");
        Assert.Equal(1f, GameObject.Find("/Scene").transform.localScale.x);
        foreach (var (tool, dirt) in new[] { ("tool3", "debris"), ("tool4", "hair"), ("tool5", "paint") })
        {
            Host.Exec($"drag /Canvas/ToolsPlate/{tool} /Scene/Em/{dirt}");
            Host.Exec("wait 1");
        }
        // ToCompleteId is read after these 12 seconds, before the final 3 seconds that end in the
        // Map scene.
        Host.Exec("wait 12");
        Assert.Equal(2, PlayerPrefs.GetInt("ToCompleteId"));
        Host.Exec("wait 3");

        for (int i = 1; i <= 10; i++) Assert.Contains("play " + i, output);
        var keys = new[] { "play fresh", "play ouch", "play t4Ok, much better", "play story1", "play levelFinish", "scene Map" };
        // Where keeps only the key lines, so each key must appear exactly once and in this order.
        Assert.Equal(keys, output.Where(keys.Contains));
        Assert.Equal(2, PlayerPrefs.GetInt("MaxCompleteLevel"));
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
    }

    [Fact]
    public void DialogReadsItsTableAndStepsThroughPages()
    {
        var output = TestKit.Start();
        Host.Exec("wait 12");
        var pop = Resources.Load<GameObject>("DialogPop").GetComponent<DialogPopManager>();
        // '@' splits fields and "\r\n" splits rows. A quoted field keeps its '@', and "" inside it
        // becomes one quote, so the row gives a, b@"c". The trailing '@' adds an empty third
        // field.
        var table = pop.MyDecode("a@\"b@\"\"c\"\"\"@\r\nd@e");
        Assert.Equal(new[] { "a", "b@\"c\"", "" }, table[0]);
        Assert.Equal(new[] { "d", "e" }, table[1]);

        // pages out of order, a quoted words field with '@', an empty voTime (skipped, not parsed)
        Engine.RegisterAsset("DialogTest", new TextAsset("page@words@voPath@voTime@leftOrRight\r\n"
            + "2@\"Frank @ home\"@DialogVO/Level_2/2@@-1\r\n1@Em first@DialogVO/Level_2/1@2@1\r\n"));
        var played = new List<int>();
        var stopped = new List<int>();
        int ended = 0;
        // The table lists page 2 first, yet page 1 is shown first. The play and stop callbacks get
        // 1 and then 2 as the pages go by.
        DialogPopManager.Show("DialogTest", () => ended++, played.Add, stopped.Add);
        Engine.Run(1);
        Assert.Equal("Em first", Talk());
        Assert.Equal(new[] { 1 }, played);
        Host.Exec("click /DialogPop(Clone)/pushOut");
        Assert.Equal(new[] { 1 }, stopped);
        Engine.Run(1.5f);
        Assert.Equal("Frank @ home", Talk());
        // The leftOrRight value of -1 on page 2 mirrors the text background.
        Assert.Equal(-1, GameObject.Find("/DialogPop(Clone)/pushOut/TextBg").transform.localScale.x);
        Assert.Equal(0, ended);
        // With no click, the dialog ends by itself: page 2's voice is stopped, the end callback
        // runs once and the pop-up is destroyed.
        Engine.Run(5);
        Assert.Equal(new[] { 1, 2 }, played);
        Assert.Equal(new[] { 1, 2 }, stopped);
        Assert.Equal(1, ended);
        Assert.Null(GameObject.Find("/DialogPop(Clone)"));
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
    }

    // A bench scene: /Canvas with a tool at (-6,0) dropped on /zone (3x2 at the origin).
    static T Bench<T>(string scene, System.Action<T> set) where T : CollisionTriggerTool
    {
        // tool is assigned inside the scene's build callback, which is why it is returned only
        // after LoadScene and the 0.1 second wait. The Add callback points collidersContainer at
        // /zone before the test's own settings run.
        T tool = null;
        Engine.RegisterScene(scene, () =>
        {
            Obj("/Canvas", typeof(Canvas));
            Tips.AddIndicators();
            Obj("/zone").Box(3, 2);
            var go = Obj("/Canvas/tool").At(-6, 0);
            go.Add<UGUIDrag>();
            tool = go.Add<T>(t => { t.collidersContainer = GameObject.Find("/zone").transform; set(t); });
        });
        SceneManager.LoadScene(scene);
        Host.Exec("wait 0.1");
        return tool;
    }

    [Fact]
    public void BubbleToolStopsAtItsCountAndKeepsBubblesApart()
    {
        var output = TestKit.Start();
        Host.Exec("wait 12");
        int completed = 0;
        var drops = new List<Vector3>();
        var tool = Bench<BubbleTool>("BubbleBench", t =>
        {
            t.bubblePrefabs = new[] { Resources.Load<GameObject>("L2/bubble").transform };
            t.maxCount = 6;
            t.minDistance = 0.3f;
        });
        tool.onCountChange.AddListener(() => drops.Add(tool.transform.position));
        tool.onComplete.AddListener(() => completed++);
        Host.Exec("rub /Canvas/tool /zone 8");
        var bubbles = tool.bubbles;
        Assert.Equal(6, bubbles.Count);
        Assert.Equal(6, drops.Count);
        Assert.Equal(1, completed);
        Assert.True(tool.toolFinished);
        // Once the tool is finished, the zone's collider is switched off.
        Assert.False(GameObject.Find("/zone").GetComponent<Collider2D>().enabled);
        for (int i = 0; i < bubbles.Count; i++)
        {
            // set off its drop point by 0.3 to 0.7 each way, a step nearer than the last; dropped off the bubbles before it
            Assert.InRange(System.Math.Abs(bubbles[i].position.x - drops[i].x), 0.3f, 0.7f);
            Assert.InRange(System.Math.Abs(bubbles[i].position.y - drops[i].y), 0.3f, 0.7f);
            // Each bubble sits 0.001 lower in local z than the one before it, so bubble 3 is at
            // -0.003 relative to bubble 0, compared to 4 decimals.
            Assert.Equal(-0.001f * i, bubbles[i].localPosition.z - bubbles[0].localPosition.z, 4);
            for (int j = 0; j < i; j++)
                Assert.True(Vector2.Distance(bubbles[j].position, drops[i]) > 0.3f);
        }
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
    }

    [Fact]
    public void BubbleRemoveToolRemovesOnlyBubblesWithinReach()
    {
        var output = TestKit.Start();
        Host.Exec("wait 12");
        int completed = 0;
        Transform Bubble(float x) { return Obj("/zone/bubble" + x).At(x, 0).transform; }
        var tool = Bench<BubbleRemoveTool>("RemoveBench", t => t.TriggerPos = new List<Transform> { t.gameObject.Obj("trigger").transform });
        // With the trigger at the tool, only the bubbles at x 0 and 0.4 are within reach when it
        // rubs over the zone; the one at x 4 is not.
        Transform near = Bubble(0), near2 = Bubble(0.4f), far = Bubble(4);
        tool._bubble = new List<Transform> { near, near2, far };
        tool.onComplete.AddListener(() => completed++);
        Host.Exec("rub /Canvas/tool /zone 4");
        // The removed bubbles are destroyed, so they compare equal to null.
        Assert.True(near == null && near2 == null);
        Assert.Equal(new[] { far }, tool._bubble);
        Assert.Equal(1f, far.localScale.x);
        Assert.Equal(0, completed);
        Assert.False(tool.toolFinished);

        // Moving the far bubble to x 0.2 brings it within reach; removing it empties the list, so
        // the tool completes exactly once.
        far.localPosition = new Vector3(0.2f, 0, 0);
        Host.Exec("wait 1");
        Host.Exec("rub /Canvas/tool /zone 4");
        Assert.Empty(tool._bubble);
        Assert.Equal(1, completed);
        Assert.True(tool.toolFinished);
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
    }
}
