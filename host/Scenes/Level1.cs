// Scene "Level1" (the lab volcano: five tools, bottles, big bang) and the prefab "VolcanoPop" it loads.
// Layout (world units): tray at x=-8, tools at y=4,2,0,-2,-4; each drag runs to a target in no other tool's path.
using Spine.Unity;
using UnityEngine;
using static SceneKit;

public static class Level1Scene
{
    public static void Register()
    {
        Engine.RegisterScene("Level1", Build);
        // Five pieces (x=-5.5) dragged straight right onto their zones (x=-2.5), one row each.
        Engine.Prefab("VolcanoPop", root =>
        {
            // The VolcanoPop is added first so each piece's VolcanoPopTool in the loop can point
            // at it.
            var pop = root.Add<VolcanoPop>();
            root.Obj("PopUp").Img("volcanoPopBg");
            for (int i = 1; i <= 5; i++)
            {
                // i=1 gives y=4 and i=5 gives y=-4, so the rows sit at 4, 2, 0, -2, -4, matching
                // the tray tools.
                float y = 6 - 2 * i;
                var zone = root.Obj("PopUp/Zones/zone" + i).At(-2.5f, y);
                // The zone image is fully transparent; only its 1.5×1.5 box, 3 units right of the
                // piece, receives the drop.
                zone.Img("zone" + i).color = new Color(1, 1, 1, 0);
                zone.Box(1.5f, 1.5f);
                var piece = root.Obj("PopUp/Pieces/piece" + i).At(-5.5f, y);
                piece.Add<UGUIDrag>();
                piece.Obj("default").Img("piece" + i);
                piece.Add<VolcanoPopTool>(t => { t._vocPop = pop; t.collidersContainer = zone.transform; });
            }
        });
    }

    /// <summary>
    /// This builds a Spine model at a root path; when it is a drop target it gets a 1.5×1.5 box and
    /// a "Path" child 1.5 units above it.
    /// </summary>
    static SkeletonAnimation Model(string path, float x, float y, bool target = true)
    {
        var go = Obj(path).At(x, y);
        if (target)
        {
            go.Box(1.5f, 1.5f);
            go.Obj("Path").At(0, 1.5f);
        }
        return go.Add<SkeletonAnimation>();
    }

    static void Build()
    {
        Obj("/Canvas", typeof(Canvas));
        LevelButtons.Add();
        var plate = Obj("/Canvas/ToolsPlate").At(-8, 0).Add<ToolsPlate>();
        // L1LabUI goes on /Canvas here and is fetched again from /Canvas inside L1LabContent's
        // setter, so this line must run first.
        Obj("/Canvas").Add<L1LabUI>(u => { u.toolsPlate = plate; u.lockSprite = Art("lock"); });

        var place = Obj("/Content/volcanoPlace").At(0, 4);
        place.Box(1.5f, 1.5f);
        var volcano = Model("/Content/bottleVolcano", 2, 2);
        var b1 = Model("/Content/bottle1", 2, 0);
        var b2 = Model("/Content/bottles23/bottle2", 2, -2);
        var b3 = Model("/Content/bottles23/bottle3", 0, -6);
        var b4 = Model("/Content/bottle4", 4, -4);
        // The dirty desk starts fully transparent.
        var desk = Obj("/Content/deskDirty").At(3, -7).Spr("desk_dirty");
        desk.color = new Color(1, 1, 1, 0);
        var lab = Obj("/Content").Add<L1LabContent>(c =>
        {
            c._UICanver = Obj("/Canvas").GetComponent<L1LabUI>();
            c.toolsPlate = plate;
            c._skeBottleVolcano = volcano;
            c._skeBottle1 = b1; c._skeBottle2 = b2; c._skeBottle3 = b3; c._skeBottle4 = b4;
            // bigBang and spaModel pass false: they get no box and no Path child.
            c._skeBigBang = Model("/Content/bigBang", 2, 2, false);
            c._skeSpaModel = Model("/Content/spaModel", 7, 3, false);
            c._pointer = Obj("/Content/pointer").At(2, 3).transform;
            c._deskDirty = desk;
        });
        Obj("/Page").Add<L1Page>(p => p._scene = lab);
        Tips.AddIndicators();

        // Tools 2 to 5 share one "tool_used" sprite.
        var change = Art("tool_used");
        Tool<L1Tool1Drag>(1, place.transform, t => t._L1scene = lab);
        Tool<T2PourWater>(2, volcano.transform, t => { t._levelScene = lab; t.tool_Change_Img = change; t.UpdateColsStartDrag = true; });
        Tool<T3PourWater>(3, b1.transform, t => { t._levelScene = lab; t.tool_Change_Img = change; });
        // Tool 4's container is bottles23, the parent of bottle2 and bottle3, rather than a single
        // bottle.
        Tool<T4PourWater>(4, b2.transform.parent, t => { t._levelScene = lab; t.tool_Change_Img = change; });
        Tool<T5PourWater>(5, b4.transform, t => { t._levelScene = lab; t.tool_Change_Img = change; });
    }

    // A tray tool: its drag, its "default" image (tool2 also its "Mask") and the colliders it is dropped on.
    static void Tool<T>(int n, Transform container, System.Action<T> set) where T : CollisionTriggerTool
    {
        // y = 6 - 2n places tool1 at 4 down to tool5 at -4, the same rows as the targets.
        var go = Obj("/Canvas/ToolsPlate/tool" + n).At(0, 6 - 2 * n);
        go.Add<UGUIDrag>();
        go.Obj("default").Img("tool" + n);
        if (n == 2) go.Obj("Mask").Img("mask");
        // collidersContainer is set before the caller's setter runs, so the setter sees it and can
        // still overwrite it.
        go.Add<T>(t => { t.collidersContainer = container; set(t); });
    }
}
