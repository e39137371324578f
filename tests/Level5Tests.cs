// Level 5 (make-up and dress): the play from the scene back to the Map, and the rules of stickers and slot images.
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives level 5 through the test host. It checks the make-up and dress play, locked stickers, the
/// top and bottom pairing, and the per-slot material handling of DressChangeSlotTexContral on a
/// bare model.
/// </summary>
public class Level5Tests
{
    const string Make = "/GameContent/make/model/", Dress = "/GameContent/dress/model/", Second = "/Canvas/SecondTools/";

    // The play once the level has loaded (entered by pin 5, or by `load Level5` with CurrentLevelId 5).
    public static IEnumerable<string> Play()
    {
        // Make-up steps: teeth, eyeliner, then three rubs of tool3 over the face, which is
        // followed by bubbles.
        string[] make = { "wait 30", "drag /Canvas/ToolsPlate/tool1 " + Make + "teeth", "wait 1",
            "drag /Canvas/ToolsPlate/tool2 " + Make + "eyeLiner", "wait 1",
            "rub /Canvas/ToolsPlate/tool3 " + Make + "face 3", "wait 2" };
        foreach (var line in make) yield return line;
        // Because this is an iterator, the caller runs each yielded rub before the Find is checked
        // again. The loop therefore ends once no bubble is left, or after 40 rubs.
        for (int i = 0; i < 40 && GameObject.Find(Make + "face/L5Bubble(Clone)") != null; i++)   // the shower over each bubble in turn
            yield return "rub /Canvas/showerArea/bubbleShowerPath/toolBubbleShower " + Make + "face/L5Bubble(Clone) 2";
        yield return "wait 2";
        yield return "drag /Canvas/ToolsPlate/tool4 " + Make + "eyeLash";
        yield return "wait 1";
        // Each entry holds three values: the tool name, the target path, and the set name. The set
        // name names both the SecondTools clone and its items. For example, tool5 is dragged onto
        // eyeShadow, then EyeShadows(Clone)/EyeShadows1 is clicked.
        string[][] picks = { new[] { "tool5", Make + "eyeShadow", "EyeShadows" }, new[] { "tool6", Make + "lips", "Lipgross" },
            new[] { "dressTool1", Dress + "hair", "Hair" }, new[] { "dressTool2", Dress + "top", "Tops" },
            new[] { "dressTool3", Dress + "bottom", "Bottom" }, new[] { "dressTool4", Dress + "shoes", "Shoes" },
            new[] { "dressTool5", Dress + "bags", "Bags" } };
        foreach (var p in picks)
        {
            string set = Second + p[2] + "(Clone)/";
            // Tools whose name starts with "dress" sit on DressPlate; the rest sit on ToolsPlate.
            yield return "drag /Canvas/" + (p[0].StartsWith("dress") ? "DressPlate/" : "ToolsPlate/") + p[0] + " " + p[1];
            yield return "wait 1";
            yield return "click " + set + p[2] + "1";
            yield return "wait 1";
            // For the eye shadows only, the play also taps the locked EyeShadows2, presses buy
            // without payment and closes the store before selecting.
            if (p[2] == "EyeShadows")
                foreach (var s in new[] { "click " + set + "EyeShadows2", "wait 1", "click /MiniStore(Clone)/PopUp/BtnBuy", "wait 1",
                    "click /MiniStore(Clone)/PopUp/BtnClose", "wait 1" }) yield return s;
            yield return "click " + set + "selectBtn";
            // The lips tool (tool6) gets four seconds after its select; the others get two.
            yield return p[0] == "tool6" ? "wait 4" : "wait 2";
        }
        yield return "wait 22";
    }

    static List<string> StartLevel()
    {
        // Dress data is reset before each start so that earlier tests' choices do not carry over.
        DressData.Instance.initData(false);
        return TestKit.StartLevel(5, 1);
    }

    static L6MakeDressScene Scene() { return GameObject.Find("/GameContent/scene").GetComponent<L6MakeDressScene>(); }

    /// <summary>
    /// Returns the name of the texture on the slot's material, or null when the slot has no
    /// material.
    /// </summary>
    static string Image(string model, string slot)
    {
        var m = GameObject.Find(model).GetComponent<DressChangeSlotTexContral>().getMaterial(slot);
        return m == null ? null : m.mainTexture.name;
    }

    [Fact]
    public void PlaysFromItsSceneBackToTheMapWithLevelFiveCompletedAndTheChoicesKept()
    {
        var output = StartLevel();
        foreach (var line in Play()) Host.Exec(line);
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
        var seen = output.Where(l => l.StartsWith("scene") || l.StartsWith("play")).ToList();
        string[] order = { "scene Level5", "play 1", "play 6", "play fresh", "play Wow", "play You know what I want",
            "play I like this color", "play Will he like my new hair style", "play Yes! That's what I want", "play nice",
            "play beautiful", "play wow, perfect", "play story1", "play levelFinish", "scene Map" };
        int at = 0;
        foreach (var s in order) Assert.True((at = seen.IndexOf(s, at)) >= 0, s);
        Assert.Equal(5, PlayerPrefs.GetInt("MaxCompleteLevel"));
        // Each dress kind is saved as 1, the first item the play picks in every set.
        foreach (var kind in new[] { "hair", "top", "bottom", "shoes", "bags" }) Assert.Equal(1, DressData.Instance.getdata(kind));
    }

    [Fact]
    public void ALockedStickerOpensTheStoreAndDoesNotPaste()
    {
        var output = StartLevel();
        // tool5ONHover opens the EyeShadows set directly, without a drag.
        Scene().tool5ONHover();
        Host.Exec("wait 1");
        Host.Exec("click " + Second + "EyeShadows(Clone)/EyeShadows2");
        Host.Exec("click /MiniStore(Clone)/PopUp/BtnBuy");
        Host.Exec("wait 1");
        // The unpaid buy leaves EyeShadows2 locked and the eye_shadow slot on emptyskin. No
        // selectBtn appears for a locked item.
        Assert.True(GameObject.Find(Second + "EyeShadows(Clone)/EyeShadows2").GetComponent<BaseTool>().isToolLocked);
        Assert.Equal("emptyskin", Image(Make, "eye_shadow"));
        Assert.Null(GameObject.Find(Second + "EyeShadows(Clone)/selectBtn"));
        Host.Exec("click /MiniStore(Clone)/PopUp/BtnClose");
        // Tapping the open EyeShadows1 pastes texture "1" and adds a border_ child to mark it as
        // chosen.
        Host.Exec("click " + Second + "EyeShadows(Clone)/EyeShadows1");
        Host.Exec("wait 1");
        Assert.Equal("1", Image(Make, "eye_shadow"));
        Assert.NotNull(GameObject.Find(Second + "EyeShadows(Clone)/EyeShadows1/border_"));
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
    }

    [Theory]
    [InlineData("Tops", "top", "bottom", "dress/bottoms/0_body6", "body6")]
    [InlineData("Bottom", "bottom", "top", "dress/top/0_body3", "body3")]
    public void ChoosingATopOrABottomFirstAlsoDressesTheOtherInNumberOne(string set, string kind, string other, string slot, string image)
    {
        StartLevel();
        // The product id is built from the set, for example "level5_second_Tops2", so item 2 is
        // open before it is tapped.
        UnlockManager.instance.recordPurchase("level5_second_" + set + "2");   // as the store records a paid item
        if (kind == "top") Scene().dressTool2ONHover(); else Scene().dressTool3ONHover();
        Host.Exec("wait 1");
        Host.Exec("click " + Second + set + "(Clone)/" + set + "2");
        Host.Exec("wait 1");
        Assert.Equal(2, DressData.Instance.getdata(kind));
        Assert.Equal(1, DressData.Instance.getdata(other));
        Assert.Equal(image, Image(Dress, slot));
    }

    [Fact]
    public void SlotTextureSwapsKeepOneMaterialPerSlot()
    {
        TestKit.Start();
        // The model is a bare GameObject with a SkeletonAnimation, so this test exercises only the
        // slot texture code.
        var go = new GameObject("model");
        var ske = go.AddComponent<SkeletonAnimation>();
        var change = go.AddComponent<DressChangeSlotTexContral>();
        change._SkeAniamtion = ske;
        Texture2D a = new Texture2D(4, 4) { name = "a" }, b = new Texture2D(4, 4) { name = "b" }, c = new Texture2D(4, 4) { name = "c" };
        change.changeSlotSkin("hair", a);
        var material = change.getMaterial("hair");
        Assert.Same(a, material.mainTexture);
        // The slot's region attachment draws through an atlas page whose renderer object is this
        // same material.
        Assert.Same(material, ((ske.skeleton.FindSlot("hair").Attachment as Spine.RegionAttachment).RendererObject as Spine.AtlasRegion).page.rendererObject);
        // A second texture for the same slot reuses the material and only swaps its texture. The
        // replaced texture a is destroyed, which Unity equality reports as null.
        change.changeSlotSkin("hair", b);
        Assert.Same(material, change.getMaterial("hair"));
        Assert.Same(b, material.mainTexture);
        Assert.True(a == null);
        // A different slot gets its own material, and the hair material keeps texture b.
        change.changeSlotSkin("bags", c);
        Assert.NotSame(material, change.getMaterial("bags"));
        Assert.Same(b, change.getMaterial("hair").mainTexture);
    }
}
