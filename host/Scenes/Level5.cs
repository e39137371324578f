// Scene "Level5", make-up and dress (L6PageManager): the dialog model, the make-up model and tray, the bubble shower,
// the dressing model and tray, the sticker tray and the story note. Each tool lies at its target's height, 4+ units left of it.
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using static SceneKit;

public static class Level5Scene
{
    public static void Register()
    {
        // The Level5 prefabs, "L5Bubble" among them, are registered before the scene's Build,
        // which loads "L5Bubble" by name for the bubble tool.
        Level5Prefabs.Register();
        Engine.RegisterScene("Level5", Build);
    }

    /// <summary>
    /// Build makes the UI, the content and the models first, then the trays and the shower. It
    /// hands every reference to the scene component last. The trays read zone transforms already
    /// stored on the scene, so the zones must exist before any tray is built.
    /// </summary>
    static void Build()
    {
        var ui = Obj("/Canvas", typeof(Canvas)).Add<L6MakeDressUi>(u => u.lockSprite = Art("lock"));
        LevelButtons.Add();
        var content = Obj("/GameContent");
        var scene = content.Obj("scene").Add<L6MakeDressScene>();
        // The page manager only receives the scene and UI components built here.
        content.Add<L6PageManager>(p => { p._scene = scene; p._ui = ui; });

        var dialog = content.Obj("dressDialog").At(10, 0).Obj("model");
        // The portrait starts at scale zero, so it is not seen.
        dialog.Obj("head_portrait").At(1.5f, 2).Spr("head_em").transform.localScale = Vector3.zero;

        // the make-up model comes in to x 0.56; its places, at x 0 under it
        var make = content.Obj("make/model").At(10, 0);
        var makeSke = make.Add<SkeletonAnimation>();
        // Zone makes a child of the model at x 0 and height y, with a w by h box (0.2 by 0.2 by
        // default). The tools use the returned transform as their collidersContainer.
        Transform Zone(GameObject model, string name, float y, float w = 0.2f, float h = 0.2f)
        {
            var z = model.Obj(name).At(0, y);
            z.Box(w, h);
            return z.transform;
        }
        var teeth = Zone(make, "teeth", -0.8f);
        var face = Zone(make, "face", 0, 1.8f, 0.9f);
        var skin = Zone(make, "skin", 0, 3.2f, 2.3f);   // the face and the 0.7 a bubble may lie off it
        scene.eyeLinerZone = Zone(make, "eyeLiner", 1.8f);
        scene.eyeLashZone = Zone(make, "eyeLash", 1.2f);
        scene.eyeShadowZone = Zone(make, "eyeShadow", 0.6f);
        scene.lipgrossZone = Zone(make, "lips", -1.4f);
        // The glasses sit at the x 0.56 the make-up model comes in to, one unit up, with a hand
        // 0.6 to their right.
        var glasses = content.Obj("glasses").At(0.56f, 1);
        glasses.Spr("glasses");
        glasses.Obj("hand").At(0.6f, 0).Spr("hand");

        // the dressing model comes in to x 0.8
        var dress = content.Obj("dress/model");
        var dressSke = dress.Add<SkeletonAnimation>();
        // The "dress" parent, not the model, is the object put at x 10.
        dress.transform.parent.localPosition = new Vector3(10, 0, 0);
        scene._hairZone = Zone(dress, "hair", 2);
        scene._topZone = Zone(dress, "top", 0.8f);
        scene._bottomZone = Zone(dress, "bottom", -0.4f);
        scene._bagsZone = Zone(dress, "bags", -1.3f);
        scene._shoesZone = Zone(dress, "shoes", -2.2f);
        scene._storyNote = StoryNote.Build(content, "Level5/story1");
        Tips.AddIndicators();

        // the make-up tray: tools 4-6 carry the Mask the scene shows while they wait
        var plate = Obj("/Canvas/ToolsPlate").At(-4, 0).Add<ToolsPlate>();
        // Tool makes a child of the tray at height y, with a "default" image named like the tool
        // and a drag component. It adds a T aimed at the target, with the tray's click sound.
        T Tool<T>(ToolsPlate tray, string name, float y, Transform target) where T : CollisionTriggerTool
        {
            var go = tray.gameObject.Obj(name).At(0, y);
            go.Obj("default").Img(name);
            go.Add<UGUIDrag>();
            return go.Add<T>(t => { t.collidersContainer = target; t.clickToolSoundPath = "Tools/button36"; });
        }
        void Hover(CollisionTriggerTool t, UnityAction act) { t.onHoverCollisionsEvt.AddListener(act); }
        // Finish registers the tool's own finishTool before the scene's action on the same hover
        // event.
        void Finish(CollisionTriggerTool t, UnityAction act) { Hover(t, t.finishTool); Hover(t, act); }

        // On tool1, a drag start and a drag end each call the scene, and a hover on the teeth
        // finishes it.
        var tool1 = Tool<CollisionTriggerTool>(plate, "tool1", -0.8f, teeth);
        tool1.onDragBegin.AddListener(_ => scene.tool1CatchToothPlates());
        tool1.onDragEnd.AddListener(_ => scene.tool1DragEnd());
        Finish(tool1, scene.tool1DragSuccess);
        // tool2's height is read from the eye liner zone, 1.8, so it lies level with its target.
        Finish(Tool<CollisionTriggerTool>(plate, "tool2", scene.eyeLinerZone.localPosition.y, scene.eyeLinerZone), scene.tool2finish);
        // tool3 adds at most 10 bubbles on the face. Each count change and the completion hand the
        // tool itself to the scene.
        var tool3 = Tool<BubbleTool>(plate, "tool3", 0, face);
        tool3.bubblePrefabs = new[] { Resources.Load<GameObject>("L5Bubble").transform };
        tool3.maxCount = 10;
        tool3.onCountChange.AddListener(() => scene.OnBubbleToolAdd(tool3));
        tool3.onComplete.AddListener(() => scene.OnBubbleToolAddComplete(tool3));
        var tool4 = Tool<CollisionTriggerTool>(plate, "tool4", 1.2f, scene.eyeLashZone);
        Finish(tool4, scene.tool4finish);
        Hover(Tool<CollisionTriggerTool>(plate, "tool5", 0.6f, scene.eyeShadowZone), scene.tool5ONHover);
        Hover(Tool<CollisionTriggerTool>(plate, "tool6", -1.4f, scene.lipgrossZone), scene.tool6ONHover);
        // The loop finds tools 4 to 6 by the names given above; Find returns null for a missing
        // name, and .gameObject then throws.
        for (int i = 4; i <= 6; i++) plate.transform.Find("tool" + i).gameObject.Obj("Mask").Img("tool_mask");

        // the dressing tray: its tools' UIButtonShow start disabled (enabled when the make-up is done)
        var plate2 = Obj("/Canvas/DressPlate").At(-4, 0).Add<ToolsPlate>();
        // zones and hovers pair by index, and shoes come before bags. For i = 3 this makes
        // "dressTool4" at y -2.2, aimed at the shoes, with dressTool4ONHover.
        Transform[] zones = { scene._hairZone, scene._topZone, scene._bottomZone, scene._shoesZone, scene._bagsZone };
        UnityAction[] hovers = { scene.dressTool1ONHover, scene.dressTool2ONHover, scene.dressTool3ONHover, scene.dressTool4ONHover, scene.dressTool5ONHover };
        for (int i = 0; i < zones.Length; i++)
        {
            var t = Tool<CollisionTriggerTool>(plate2, "dressTool" + (i + 1), zones[i].localPosition.y, zones[i]);
            t.gameObject.Add<UIButtonShow>(b => b.enabled = false);
            Hover(t, hovers[i]);
        }

        // the bubble shower (100 px a unit) slides in from x 220 to -120 once the bubbles are full
        var area = Obj("/Canvas/showerArea").At(3.56f, 1.3f);
        // With the 0.01 scale, 100 local units make one unit: the path's x 220 lies 2.2 units
        // right of the area.
        area.transform.localScale = Vector3.one * 0.01f;
        var shower = area.Obj("bubbleShowerPath").At(220, 0).Obj("toolBubbleShower").At(30, -270);
        shower.Obj("default").Img("shower");
        shower.Add<UGUIDrag>();
        var particle = shower.Obj("particle").Add<ParticleSystem>();
        // The shower removes bubbles over the skin zone, the one that is larger than the face. Its
        // own transform is the one trigger point, and it starts with an empty bubble list.
        var remove = shower.Add<BubbleRemoveTool>(t =>
        {
            t.collidersContainer = skin;
            t.dragingParticle = particle;
            t.TriggerPos = new List<Transform> { shower.transform };
            t._bubble = new List<Transform>();
        });
        remove.onDragBegin.AddListener(_ => scene.BubbleShowerDraged());
        remove.onComplete.AddListener(() => scene.OnBubbleRemoveComplete(remove));

        // The second-tools tray sits at x 4, opposite the two trays at x -4.
        var second = Obj("/Canvas/SecondTools").At(4, 0).Add<SecondTools>();
        ui.toolsPlate = plate;
        ui.toolsPlate2 = plate2;
        scene._l6UI = ui;
        scene._makeToolsPlate = plate;
        scene._makeModel = makeSke;
        // Each slot-texture changer gets the skeleton of the model it is added to; the dress
        // model's is added the same way below.
        scene._makeSkeChange = make.Add<DressChangeSlotTexContral>(d => d._SkeAniamtion = makeSke);
        scene._dressDialogModel = dialog.Add<SkeletonAnimation>();
        scene.secondTools = second;
        scene._glasses = glasses.transform;
        // The scene gets the path, not the shower, so moving the path carries the shower inside
        // it.
        scene._bubbleShowerPath = area.transform.Find("bubbleShowerPath");
        scene._dressToolPlate = plate2;
        scene._dressModel = dressSke;
        scene._dressSkeChange = dress.Add<DressChangeSlotTexContral>(d => d._SkeAniamtion = dressSke);
    }
}
