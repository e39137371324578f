// In-level Home/camera buttons, locked items and the mini store, the rate-us prompt; the unlock and rate-us rules.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Kind = StoreManager.MiniStoreType;

/// <summary>
/// Covers the shared in-level buttons, locked items and the mini store, the rate-us prompt, and the
/// unlock rules, through the host and the managers.
/// </summary>
public class StoreAndButtonsTests
{
    const string Btns = "/Canvas/LevelPublicUIBtn/", Store = "/MiniStore(Clone)/PopUp/", Drops = "/Canvas/ToolsPlate2nd/";

    /// <summary>
    /// Starts the game in the given data folder, waits out the start, then loads the scene with the
    /// host's load command. Levels are refused that way, so this is used for the Map.
    /// </summary>
    static List<string> Start(string dir, string scene)
    {
        var output = TestKit.Start(dir);
        Host.Exec("wait 12");
        Host.Exec("load " + scene);
        Host.Exec("wait 3");
        return output;
    }

    static bool Shown(string path) { return GameObject.Find(path) != null; }

    /// <summary>
    /// Drops are level 4's second-plate colour tools.
    /// </summary>
    static BaseTool Drop(string name) { return GameObject.Find(Drops + name).GetComponent<BaseTool>(); }

    // Taps the store's button with billing answering paid (a test's own setting), then lets it answer.
    static void BuyPaid(string button)
    {
        // The finally block resets the flag even when the click fails, so later tests see billing
        // unpaid again.
        PluginManager.PaidForTests = true;
        try { Host.Exec("click " + Store + button); Host.Exec("wait 0.5"); }
        finally { PluginManager.PaidForTests = false; }
    }

    /// <summary>
    /// Counts how often each unlock hook runs; the other two overrides are left empty.
    /// </summary>
    class UnlockProbe : GamePageManager
    {
        public int levels, contents;
        protected override void Init() { }
        protected override void OnLoadingRemoved() { }
        protected override void OnUnlockLevels() { levels++; }
        protected override void OnUnlockContents() { contents++; }
    }

    [Fact]
    public void HomeAsksNoKeepsTheLevelYesGoesToTheMapCameraOpensTheAlbum()
    {
        var output = TestKit.StartLevel(1, 3);
        Host.Exec("wait 15");
        // The Home button must be at full scale before it is tapped, after the level's opening
        // wait.
        Assert.Equal(Vector3.one, GameObject.Find(Btns + "BtnHome").transform.localScale);
        Host.Exec("click " + Btns + "BtnHome");
        Host.Exec("wait 0.5");
        Host.Exec("click /PopComm(Clone)/PopUp/BtnNo");
        Host.Exec("wait 1");
        Assert.False(Shown("/PopComm(Clone)"));
        Host.Exec("click " + Btns + "BtnCamera");
        Host.Exec("wait 0.5");
        Assert.True(Shown("/PhotoBox(Clone)"));
        Host.Exec("click /PhotoBox(Clone)/PopUp/BtnClose");
        Host.Exec("wait 1");
        Assert.False(Shown("/PhotoBox(Clone)"));
        // Compares whole output lines, so no exact "scene Map" line may exist yet.
        Assert.DoesNotContain("scene Map", output);
        Host.Exec("click " + Btns + "BtnHome");
        Host.Exec("wait 0.5");
        Host.Exec("click /PopComm(Clone)/PopUp/BtnYes");
        Host.Exec("wait 6");
        Assert.Equal("scene Map", output.Last(l => l.StartsWith("scene")));
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
    }

    [Fact]
    public void LockedItemStaysLockedUnpaidUnlocksPaidKeepsItAndAFullUnlockReachesThePages()
    {
        // A fresh folder is used so the second StartLevel with the same folder reads back the
        // purchase saved in the first.
        var dir = TestKit.NewDir();
        var output = TestKit.StartLevel(4, 3, dir);
        Assert.True(Drop("color2").isToolLocked);
        Host.Exec("click " + Drops + "color2");
        Host.Exec("wait 0.2");
        Host.Exec("click " + Store + "BtnBuy");
        // An unpaid buy shows the loading mask only briefly and leaves color2 and its lock icon
        // locked.
        Assert.True(Shown("/LoadingMask(Clone)"));
        Host.Exec("wait 0.5");
        Assert.False(Shown("/LoadingMask(Clone)"));
        Assert.True(Drop("color2").isToolLocked && Drop("color2").GetComponent<LockIcon>().isLocked);

        // A paid buy closes the store, enables color2, removes its lock child and plays the dress
        // particles.
        BuyPaid("BtnBuy");
        Assert.False(Shown("/MiniStore(Clone)"));
        Assert.True(Drop("color2").IsToolEnable());
        Assert.Null(GameObject.Find(Drops + "color2/lock"));
        Assert.True(Shown("/Content/particles_dress1(Clone)"));

        output = TestKit.StartLevel(4, 3, dir);
        // After a restart, color2 has no LockIcon at all, while color4 stays locked, so purchases
        // are kept per item.
        Assert.Null(Drop("color2").GetComponent<LockIcon>());
        Assert.True(Drop("color2").IsToolEnable() && Drop("color4").isToolLocked);
        var probe = new GameObject("probe").AddComponent<UnlockProbe>();
        Host.Exec("click " + Drops + "color4");
        Host.Exec("wait 0.2");
        BuyPaid("BtnFull");
        Assert.True(UnlockManager.instance.isFullUnlocked && Drop("color4").IsToolEnable());
        // A full unlock bought on color4 calls each probe hook exactly once.
        Assert.Equal((1, 1), (probe.levels, probe.contents));
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
    }

    [Fact]
    public void AFullUnlockOpensEveryPinOnTheMap()
    {
        var output = Start(TestKit.NewDir(), "Map");
        var pins = GameObject.Find("/Canvas").GetComponent<Map>()._levelInfos;
        // A fresh save shows five locked pins.
        Assert.Equal(5, pins.Count(p => p.Locked));
        StoreManager.ShowMiniStore(Kind.LEVEL_SCENE, "Level_6", null);
        Host.Exec("wait 0.2");
        BuyPaid("BtnFull");
        // The pins unlock on the same Map instance, without a reload.
        Assert.DoesNotContain(pins, p => p.Locked);
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
    }

    [Fact]
    public void TheMapShowsRateUsOnceAndItsButtonsCloseIt()
    {
        var dir = TestKit.NewDir();
        var output = Start(dir, "Map");
        Assert.False(Shown("/RateUs(Clone)"));
        // After the first level alone, no prompt appears; after level 2, reloading the Map shows
        // it. BtnRate and BtnLater each close it.
        GameData.Instance.completeLevel(1, 1);
        Host.Exec("load Map");
        Host.Exec("wait 1");
        Assert.False(Shown("/RateUs(Clone)"));      // not after the first level alone
        GameData.Instance.completeLevel(2, 1);
        Host.Exec("load Map");
        Host.Exec("wait 1");
        Host.Exec("click /RateUs(Clone)/PopUp/BtnRate");
        Host.Exec("wait 0.5");
        Assert.False(Shown("/RateUs(Clone)"));
        RateUsManager.Show();
        Host.Exec("wait 0.5");
        Host.Exec("click /RateUs(Clone)/PopUp/BtnLater");
        Host.Exec("wait 0.5");
        Assert.False(Shown("/RateUs(Clone)"));
        // A restart in the same folder shows no prompt, so it appears only once per save.
        Start(dir, "Map");
        Assert.False(Shown("/RateUs(Clone)"));
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
    }

    [Fact]
    public void LevelsOpenByPlayOrPurchaseAndDecorationsOnlyByPurchase()
    {
        TestKit.Start();
        Host.Exec("wait 12");
        var u = UnlockManager.instance;
        var t = UnlockManager.UnLockTime.UnLockInTime;
        bool Level(int id) => u.isLevelLocked(id);
        // A fresh save opens only level 1.
        Assert.Equal(new[] { false, true, true, true, true, true }, Enumerable.Range(1, 6).Select(Level));
        GameData.Instance.completeLevel(2, 1);
        // After completing level 2 and raising the max available id to 5, levels 1 to 5 are open
        // and level 6 stays locked. Decorations stay locked regardless of play progress.
        GameData.Instance.setMaxAvailableId(5);
        Assert.Equal(new[] { false, false, false, false, false, true }, Enumerable.Range(1, 6).Select(Level));
        Assert.True(u.Islocked(t, "Level_6", Kind.LEVEL_SCENE) && u.Islocked(t, "level4_2nd_color2", Kind.DECORATION));
        Assert.False(u.Islocked(t, "Level_3", Kind.LEVEL_SCENE));

        // Purchases open exactly the ids bought: Level_6 and color2 open, while color4 stays
        // locked.
        u.recordPurchase("Level_6");
        u.recordPurchase("level4_2nd_color2");
        Assert.False(Level(6) || u.Islocked(t, "level4_2nd_color2", Kind.DECORATION));
        Assert.True(u.Islocked(t, "level4_2nd_color4", Kind.DECORATION) && !u.isFullUnlocked && !u.isAdsUnlocked);
        // The full product opens any decoration id and sets both the full and ads flags.
        u.recordPurchase(UnlockManager.FullProductId);
        Assert.False(u.Islocked(t, "level5_anything", Kind.DECORATION));
        Assert.True(u.isFullUnlocked && u.isAdsUnlocked);
    }
}
