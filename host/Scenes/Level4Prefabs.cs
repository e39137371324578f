// Level 4's pop-up prefabs (kettle, stir machine, glasses maker, score panel), Brian's model and the story note.
// Each pop-up: root and "PopUp" start at scale 0, "Mask" clear; its script scales them in.
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class Level4Prefabs
{
    public static void Register()
    {
        // Three pieces in a row below their places, each straight under its own.
        Engine.Prefab("L4prefab/makeKettle", root =>
        {
            // Pieces and places go under the zero-scaled PopUp.
            var popUp = Pop(root, "kettleBg");
            var make = root.Add<MakeKettle>();
            for (int i = 1; i <= 3; i++)
            {
                // x = 3i - 6 gives -3, 0 and 3; with places at y 1.5 and pieces at y -2.5, each
                // drag runs straight up 4 units.
                var place = popUp.Obj("place" + i).At(3 * i - 6, 1.5f);
                // A place shows its piece's art at zero alpha; its 0.6 box is what the piece's
                // collidersContainer points to.
                place.Img("kettle" + i).color = new Color(1, 1, 1, 0);
                place.Box(0.6f, 0.6f);
                var piece = popUp.Obj("piece" + i).At(3 * i - 6, -2.5f);
                piece.Obj("default").Img("kettle" + i);
                piece.Add<UGUIDrag>();
                piece.Add<DragKettle>(d => { d._makeKettle = make; d.collidersContainer = place.transform; });
            }
        });
        Engine.Prefab("L4prefab/stirMachine", root =>
        {
            var popUp = Pop(root, "stirBg");
            var sw = popUp.Obj("Switch").At(3, -2);
            sw.Img("stir_switch");
            sw.Add<UIButtonDown>();
            // The lit switch art starts inactive.
            sw.Obj("on").Off().Img("stir_switch_on");
            var finger = FingerTipsPrefab.Build(sw.Obj("finger"));
            var bot = popUp.Obj("dragBot").At(-3, -2);
            bot.Obj("default").Img("stir_bot");
            bot.Add<UGUIDrag>();
            var shine = popUp.Obj("shine").Img("stir_shine");
            shine.color = new Color(1, 1, 1, 0);
            var machine = popUp.Obj("machine");
            machine.Box(2, 2);
            var stir = root.Add<stirContral>(s =>
            {
                s._instr2 = popUp.Obj("instr2").Off();
                s._instr2.Img("instrument2");
                s._panelAnimator = machine.Anim();
                // The bottle's hits are tested against the machine's 2x2 box.
                s._dragBot = bot.Add<CollisionTriggerTool>(t => t.collidersContainer = machine.transform);
                s._fingerTip = finger;
                s._shine = shine;
            });
            // The hover event is wired to stir's method named "dragBotHover" once the component
            // exists.
            stir._dragBot.onHoverCollisionsEvt.AddPersistentListener(stir, "dragBotHover");
        });
        // Two glasses to tap (the second locked by GlassesMake), the zone they are put on, the water bottle to tap.
        Engine.Prefab("L4prefab/glassesMake", root =>
        {
            var popUp = Pop(root, "glassesBg");
            var choose = popUp.Obj("ChoosePanel").At(0, -3);
            choose.Obj("selectBtn").At(5, 0).Img("btn_ok");
            choose.Obj("selectBtn").Add<UIButtonDown>();
            for (int i = 1; i <= 2; i++)
            {
                // x = 3i - 4.5 puts the two glasses at -1.5 and 1.5.
                var glass = choose.Obj("glass" + i).At(3 * i - 4.5f, 0);
                glass.Obj("default").Img("glass" + i);
                glass.Add<CollisionClickTool>();
            }
            choose.Add<ToolsImageLoader>();
            var zone = popUp.Obj("panelZone").At(0, 1);
            zone.Box(2, 2);
            var water = popUp.Obj("Waterbot").At(4, 1);
            water.Img("waterbot");
            root.Add<GlassesMake>(g =>
            {
                g._ChoosePanel = choose.transform;
                g._panelZone = zone.transform;
                // Both glass images sit at (0, 1), the centre of panelZone, and have no sprite.
                g._glassN = popUp.Obj("glassN").At(0, 1).Img();
                g._glassN_5 = popUp.Obj("glassN_5").At(0, 1).Img();
                g._Waterbot = water.transform;
                water.Add<EventTriggerListener>();
                g._MainPanelAnim = popUp.Obj("panel").Anim();
                // The hint hand is placed just beside the water bottle at (4, 1).
                g._fingerTip = FingerTipsPrefab.Build(popUp.Obj("finger").At(4.2f, 0.7f));
            });
        });
        // The ranking: seven heads in a column (the first one just above Em's), Em's head at the bottom.
        Engine.Prefab("L4prefab/ScorePanel", root =>
        {
            var popUp = Pop(root, "scoreBg");
            root.Add<ScoreContral>(s =>
            {
                s._scoreEm = popUp.Obj("scoreEm").At(3, -4).Add<Text>(t => t.text = "6");
                s._otherHeads = new Transform[7];
                for (int i = 0; i < s._otherHeads.Length; i++)
                {
                    // y = i - 3 stacks heads 1 to 7 from -3 up to 3, so Em's head at -4 sits one
                    // unit below head 1.
                    var head = popUp.Obj("head" + (i + 1)).At(0, i - 3);
                    head.Img("head" + (i + 1));
                    s._otherHeads[i] = head.transform;
                }
                var em = popUp.Obj("headEm").At(0, -4);
                em.Img("head_em");
                s._headEm = em.transform;
            });
        });
        Engine.Prefab("L4prefab/model_Br", root => root.Add<SkeletonAnimation>());
        StoryNote.Prefab("noteBookPath", "Level4/story1");
    }

    static GameObject Pop(GameObject root, string bg)
    {
        // Root and PopUp start at zero scale and the black Mask at zero alpha; PopUp is returned
        // so content added to it scales with it.
        root.transform.localScale = Vector3.zero;
        root.Obj("Mask").Img().color = new Color(0, 0, 0, 0);
        var popUp = root.Obj("PopUp");
        popUp.transform.localScale = Vector3.zero;
        popUp.Img(bg);
        return popUp;
    }
}
