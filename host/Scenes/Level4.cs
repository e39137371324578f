// Scene "Level4" (the competition): the desk on /Content, the trays on /Canvas, the corridor dialog, the story note.
// Layout (world units, /Content back at x=3.8 after Frank's walk): tools in a row at y=-4, each straight under its
// small drop zone at y=0 (tool3's at (0,2)); the colour drops in a row at y=4.5 above that zone: no path crosses another zone.
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class Level4Scene
{
    public static void Register()
    {
        // The FingerTips prefab and Level4's prefabs are registered here, ahead of the scene;
        // Registry lists neither of them.
        FingerTipsPrefab.Register();
        Level4Prefabs.Register();
        Engine.RegisterScene("Level4", Build);
    }

    static void Build()
    {
        var canvas = Obj("/Canvas", typeof(Canvas));
        LevelButtons.Add();
        Tips.AddIndicators();
        var content = Obj("/Content").At(3.8f, 0);
        // Local x is shifted by -3.8 so that callers give positions relative to a /Content at 3.8:
        // At("em", -6, -1) gives local x -9.8.
        GameObject At(string path, float x, float y) => content.Obj(path).At(x - 3.8f, y);

        var main = At("mainPanel", 0, 0).Add<SkeletonAnimation>();
        // The switch is a child of mainPanel, placed at (1, -1.5) relative to the panel, with a
        // box that a SpriteTouch can hit.
        var sw = main.gameObject.Obj("switch").At(1, -1.5f);
        sw.Spr("switch");
        sw.Box();
        sw.Add<SpriteTouch>();
        sw.Obj("switchOn").Spr("switch_on");
        var left = At("leftBottle", -2, 1.5f).Add<SkeletonAnimation>();
        left.gameObject.Obj("Path").At(0, 1);
        // Unlike leftBottle, rightBot is driven by Animators, one on itself and one on its
        // "clipNode" child.
        var right = At("rightBot", 2, 1.5f).Anim();
        right.gameObject.Obj("clipNode").Anim();
        right.gameObject.Obj("clipNode/right1_3").Spr("right1_3");
        right.gameObject.Obj("shine").Img("shine").color = new Color(1, 1, 1, 0);
        // The display glass starts inactive; its SpriteRenderer and Animator are added later,
        // inside the scene setter.
        var glass = At("showGlass", 4, 1.5f).Off();
        var em = At("em", -6, -1).Add<SkeletonAnimation>();
        var fk = At("frank", 6, -1).Add<SkeletonAnimation>();
        var dialog = Obj("/Dialog");
        // The dialog mask starts inactive and is transparent black.
        var mask = dialog.Obj("mask").Off().Img();
        mask.color = new Color(0, 0, 0, 0);
        var scene = content.Add<L4CompeteContent>(c =>
        {
            // popUpPath is created under the canvas, not under /Content, so it does not follow the
            // desk offset.
            c._popUpPath = canvas.Obj("popUpPath").transform;
            c._skeMainPanel = main;
            c._skeLeftBottle = left;
            c._rightBot = right;
            c._sprRightDrop = At("rightDrop", 0, 3).Spr("right_drop");
            c._switchContral = sw.Add<SwitchContral>();
            c._showGlassContral = glass.Add<ShowGlassContral>(g => { g._glass = glass.Spr(); g._anim = glass.Anim(); });
            c._FkDirty = fk.gameObject.Obj("dirty");
            c._FkDirty.Spr("frank_dirty");
            c._DeskLeft = At("deskLeft", -4, -2).transform;
            c._DeskLeft.gameObject.Spr("desk");
            c._modelEm = em;
            c._modelFk = fk;
            c._notePath = At("notePath", 0, 0).transform;
            c._diaContral = dialog.Add<DialogContral>(d =>
            {
                d._DialogMask = mask;
                d._modelEm = em;
                d._modelFk = fk;
                d._bgDia = dialog.Obj("bg").transform;
                d._bgDia.gameObject.Spr();
                d._coverB = dialog.Obj("cover").transform;
                d._coverB.gameObject.Spr();
                d._modelPath = dialog.Obj("modelPath").transform;
            });
        });
        var plate = canvas.Obj("ToolsPlate").At(0, -4).Add<ToolsPlate>();
        var plate2 = canvas.Obj("ToolsPlate2nd").At(0, 4.5f).Add<ToolsPlate>();
        // The plates are made after L4CompeteContent was added, so they are assigned here rather
        // than in its setter.
        scene.toolsPlate = plate;
        scene._2ndToolsPlate = plate2;
        scene._UICanver = canvas.Add<L4CompeteUI>(u => { u.toolsPlate = plate; u.toolsPlate2nd = plate2; u.lockSprite = Art("lock"); });
        Obj("/L4Page").Add<L4PageManger>(p => p._scene = scene);

        var t1 = Tool(plate, "tool1", -4, Zone(At("kettleZone", -4, 0)));
        t1.onHoverCollisionsEvt.AddListener(scene.ShowTool1MiniGame);
        var t2 = Tool(plate, "tool2", -2, Zone(At("waterZone", -2, 0)));
        t2.onHoverCollisionsEvt.AddListener(scene.T2playPourWater);
        // Tool 2 has three listeners, run in the order they were added: the pour, the tool's own
        // finish, then the scene's tool2finish.
        t2.onHoverCollisionsEvt.AddListener(t2.finishTool);
        t2.onHoverCollisionsEvt.AddListener(scene.tool2finish);
        // One colour zone serves tool3 and all five colour drops.
        var colour = Zone(At("colourZone", 0, 2));
        Tool(plate, "tool3", 0, colour).onHoverCollisionsEvt.AddListener(scene.Show2ndTools);
        Tool(plate, "tool4", 2, Zone(At("stirZone", 2, 0))).onHoverCollisionsEvt.AddListener(scene.T4HoverHover);
        Tool(plate, "tool5", 4, Zone(At("glassZone", 4, 0))).onHoverCollisionsEvt.AddListener(scene.T5HoverHover);
        for (int i = 1; i <= 5; i++)
        {
            // x = 2i - 6 places color1 to color5 at -4, -2, 0, 2, 4.
            var drop = Tool(plate2, "color" + i, 2 * i - 6, colour);
            // drop is declared inside the loop body, so each lambda captures its own drop.
            drop.onHoverCollisionsEvt.AddListener(() => scene.T3playPourWater(drop));
            drop.onHoverCollisionsEvt.AddListener(scene.tool3finish);
        }
    }

    // A drop zone small enough that a straight drag lands in it on one frame only (T5HoverHover has no guard).
    static Transform Zone(GameObject go)
    {
        // A 0.3×0.3 box.
        go.Box(0.3f, 0.3f);
        return go.transform;
    }

    static CollisionTriggerTool Tool(ToolsPlate plate, string name, float x, Transform zone)
    {
        var go = plate.gameObject.Obj(name).At(x, 0);
        go.Obj("default").Img(name);
        // Each tool has an inactive "Mask" child over its image.
        go.Obj("Mask").Off().Img("tool_mask");
        go.Add<UGUIDrag>();
        // The tool is returned so the caller can add onHoverCollisionsEvt listeners.
        return go.Add<CollisionTriggerTool>(t => t.collidersContainer = zone);
    }
}
