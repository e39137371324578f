// Scene "Level2" (the spa: the dialog, bubbles on and off the face, four more tools, the story note).
// Layout (world units): tray at x=-8; each tool's row y is its target's y, so every drag runs straight right to x=0.5
// and crosses no other target; targets sit near (0,7.5), the fixed point of the scene's 1.2x zoom while a tool is dragged.
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using static SceneKit;

public static class Level2Scene
{
    public static void Register()
    {
        Engine.RegisterScene("Level2", Build);
        Engine.Prefab("L2/bubble", root => root.Spr("bubble"));
    }

    static void Build()
    {
        Obj("/Canvas", typeof(Canvas));
        LevelButtons.Add();
        var plate = Obj("/Canvas/ToolsPlate").At(-8, 0).Add<ToolsPlate>();
        var ui = Obj("/Canvas").Add<L2SpaEtcUIManager>(u => { u.toolsPlate = plate; u.lockSprite = Art("lock"); });
        var note = StoryNote.Build(Obj("/Content"), "Level2/story1");
        Tips.AddIndicators();

        var root = Obj("/Scene");
        root.transform.localPosition = new Vector3(0, 0, 50);
        var em = root.Obj("Em").At(0.5f, 7.5f);
        var face = em.Obj("faceDirt").At(0, 1.1f).Spr("face_dirt");
        var bobble = em.Obj("faceBobble").At(0, 1.1f);
        var bubbleZone = Zone(bobble, "bubbleZone", 0, 0, 2, 1.4f);
        // 3.4 x 2.8 is bubbleZone's 2 x 1.4 plus 0.7 on each side.
        var rinseZone = Zone(bobble, "rinseZone", 0, 0, 3.4f, 2.8f);   // the bubbles' zone and the 0.7 a bubble may lie off it
        var hair = Zone(em, "hair", 0, 2.9f, 2, 1.2f);
        var debris = Zone(em, "debris", 0, -0.2f, 1.4f, 1);
        var red = Zone(em, "redDirt", 0, -1.5f, 1.4f, 1.2f);
        var paint = Zone(em, "paint", 0, -2.9f, 1.4f, 1.2f);
        var scene = root.Add<L2SpaEtcScene>(s =>
        {
            s._UICanver = ui; s.toolsPlate = plate;
            s._skeEm = em.Add<SkeletonAnimation>();
            s._skeFk = root.Obj("Frank").At(-3, 7.5f).Add<SkeletonAnimation>();
            s._desk = root.Obj("desk").At(0.5f, 5).transform;
            s._faceDirt = face.gameObject;
            s._faceBobble = bobble.transform; s._redDirt = red; s._debris = debris; s._hair = hair;
            s._notebook = note;
        });
        Obj("/L2Page").Add<L2PageManager>(p => { p._scene = scene; p._ui = ui; });

        // This is the same name as the prefab registered in Register.
        var bubble = Resources.Load<GameObject>("L2/bubble").transform;
        // Row 8.6 is Em's 7.5 plus the bubble zones' 1.1. Likewise 6 = 7.5 - 1.5 (redDirt), 7.3 =
        // 7.5 - 0.2 (debris), 10.4 = 7.5 + 2.9 (hair) and 4.6 = 7.5 - 2.9 (paint).
        var tool1 = Tool<BubbleTool>("tool1", 8.6f, bubbleZone, t => { t.bubblePrefabs = new[] { bubble }; t.maxCount = 10; });
        tool1.onCountChange.AddListener(() => scene.OnBubbleToolAdd(tool1));
        tool1.onComplete.AddListener(() => scene.OnBubbleToolAddComplete(tool1));
        var tool1_1 = Tool<BubbleRemoveTool>("tool1_1", 8.6f, rinseZone, t =>
        {
            t._bubble = new List<Transform>();
            // The trigger point is a child at the tool's own origin.
            t.TriggerPos = new List<Transform> { t.gameObject.Obj("trigger").transform };
            t.transform.localScale = Vector3.zero;
        });
        tool1_1.onComplete.AddListener(() => scene.OnBubbleRemoveComplete(tool1_1));
        var tool2 = Tool<CollisionTriggerTool>("tool2", 6, red);
        Hover(tool2, () => scene.onClothDirtCleanfinish(tool2));
        var tool3 = Tool<CollisionTriggerTool>("tool3", 7.3f, debris);
        // catchOneEvent fires on every hover, before onCatchFinish.
        Hover(tool3, scene.catchOneEvent, () => scene.onCatchFinish(tool3));
        var tool4 = Tool<CollisionTriggerTool>("tool4", 10.4f, hair);
        Hover(tool4, () => scene.onCombFinish(tool4));
        var tool5 = Tool<CollisionTriggerTool>("tool5", 4.6f, paint);
        Hover(tool5, () => scene.onPaintFinish(tool5));
        // All six tools report drag start and end to the scene.
        foreach (var t in new BaseTool[] { tool1, tool1_1, tool2, tool3, tool4, tool5 })
        {
            t.onDragBegin.AddListener(scene.onToolStarted);
            t.onDragEnd.AddListener(scene.onToolEnded);
        }
    }

    // A drop zone: a dirt placeholder with a box collider (its parent may be hidden until the dirt shows).
    static Transform Zone(GameObject parent, string name, float x, float y, float w, float h)
    {
        var go = parent.Obj(name).At(x, y);
        go.Spr(name);
        go.Box(w, h);
        return go.transform;
    }

    // A tray tool in the row y of its target; its colliders are read again at each drag (the targets start hidden).
    static T Tool<T>(string name, float y, Transform container, System.Action<T> set = null) where T : CollisionTriggerTool
    {
        var go = Obj("/Canvas/ToolsPlate/" + name).At(0, y);
        go.Add<UGUIDrag>();
        go.Obj("default").Img(name);
        // set runs last, so a tool's own settings can override these defaults.
        return go.Add<T>(t => { t.collidersContainer = container; t.UpdateColsStartDrag = true; set?.Invoke(t); });
    }

    // The inspector's hover wiring: the tool's own finishTool, then the scene's methods.
    static void Hover(CollisionTriggerTool tool, params UnityEngine.Events.UnityAction[] calls)
    {
        // Runtime UnityEvent listeners run in the order added, so finishTool must be added before
        // the scene's calls.
        tool.onHoverCollisionsEvt.AddListener(tool.finishTool);
        foreach (var c in calls) tool.onHoverCollisionsEvt.AddListener(c);
    }
}
