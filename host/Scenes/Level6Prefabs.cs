// Level 6's prefabs: the mix-bottle pop-up "BottleMix" (a world-space canvas, 100 px a unit) and the ice cream stickers.
using Spine.Unity;
using UnityEngine;
using static SceneKit;

public static class Level6Prefabs
{
    public static void Register()
    {
        // Four ice cream sticker sets, each built with the default count of two stickers.
        foreach (var set in new[] { "Rolls", "Candy", "Spoon", "Wrapper" }) Level5Prefabs.Stickers("Ice2ndTools/" + set);
        Engine.Prefab("BottleMix", root =>
        {
            // A scale of 0.01 makes the pixel positions below into world units: the jar's 220×260
            // box is 2.2×2.6 units.
            root.transform.localScale = Vector3.one * 0.01f;
            root.Add<Canvas>();
            // L2MixContral is added first so each bottle's MixbottleTool can reference it.
            var mix = root.Add<L2MixContral>();
            root.Add<BottleMixPopUp>();
            var pop = root.Obj("PopUp");
            pop.Img("mix_bg");
            // The list is created in the setter so that eight target sprites can be added, though
            // only three target slots are built.
            var targets = pop.Obj("targets").At(0, 330).Add<bottleTargetcontral>(t => t._textureSpr = new System.Collections.Generic.List<Sprite>());
            for (int i = 1; i <= 8; i++) targets._textureSpr.Add(Art("target" + i));
            for (int i = 1; i <= 3; i++)
            {
                // The three slots sit at x = -200, 0 and 200.
                var target = targets.gameObject.Obj("target_" + i).At(-200 + 200 * (i - 1), 0);
                target.Img();
                // Each "done" mark starts at zero scale.
                target.Obj("done").Img("done").transform.localScale = Vector3.zero;
            }
            var jar = pop.Obj("jar").At(0, 0);
            jar.Anim();
            jar.Box(220, 260);
            var juice = jar.Obj("juiceGrow/juicegrow");
            juice.Img("juicegrow");
            juice.transform.localScale = Vector3.zero;
            var anims = pop.Obj("pours").Add<BottleAnimContral>();
            var pourOut = pop.Obj("pourOut").At(550, 0);
            pourOut.Add<SkeletonGraphic>();
            // The cup water starts with a height scale of zero.
            pourOut.Obj("cupWater").Img("cupWater").transform.localScale = new Vector3(1, 0, 1);
            pop.Obj("waterFlow").Img("waterFlow").transform.localScale = Vector3.zero;
            var bottles = pop.Obj("bottles");
            for (int i = 1; i <= 8; i++)
            {
                anims.gameObject.Obj("pour" + i).Add<SkeletonGraphic>();
                // x = -525 + 150(i-1) spreads the bottles from -525 to 525, centred under the jar.
                var b = bottles.Obj("bottle" + i).At(-525 + 150 * (i - 1), -330);
                b.Obj("default").Img("bottle" + i);
                b.Add<UGUIDrag>();
                // Art is called once per bottle, so each bottle gets its own empty-bottle sprite.
                b.Add<MixbottleTool>(t => { t._mixContral = mix; t.tool_Change_Img = Art("bottle_empty"); t.collidersContainer = jar.transform; });
            }
            // L2MixContral's references are set after the targets, pours, jar and pour-out exist.
            mix._targetBottle = targets;
            mix._animContral = anims;
            mix._jarBottle = jar.transform;
            mix._pourOut = pourOut.transform;
        });
    }
}
