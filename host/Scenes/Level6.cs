// Scene "Level6", the date: the dressed model, the ice cream stand and its table with two places, the tool tray.
// Layout (world units): tray at y=4 (tools x=-4..4), places at y=-1 (x=-3, 3): a straight drag crosses no other place.
using Spine.Unity;
using UnityEngine;
using static SceneKit;

public static class Level6Scene
{
    public static void Register()
    {
        Level6Prefabs.Register();
        // The scene is built when "Level6" is loaded, after the Level6 prefabs are registered.
        Engine.RegisterScene("Level6", () =>
        {
            Obj("/background").Spr("street_bg");
            // the UI first: its Start collects the tools that the content's Start masks
            var ui = Obj("/Canvas", typeof(Canvas)).Add<L6DatingUI>(u => u.lockSprite = Art("lock"));
            LevelButtons.Add();
            // The tool tray is at y 4 and the second-tools tray at y -3.
            var plate = Obj("/Canvas/ToolsPlate").At(0, 4).Add<ToolsPlate>();
            var second = Obj("/Canvas/SecondTools").At(0, -3).Add<SecondTools>();
            // The change mask starts inactive and fully transparent.
            var mask = Obj("/Canvas/ChangeMask").Off().Img("change_mask");
            mask.color = new Color(1, 1, 1, 0);
            ui.toolsPlate = plate;

            var content = Obj("/Content");
            var scene = content.Add<L6DatingContent>();
            content.Add<L6DatingPage>(p => p._scene = scene);
            var br = content.Obj("modelBr").At(-2, -1).Add<SkeletonAnimation>();
            var stand = content.Obj("stand/modelBrStand").At(-3, -0.5f).Add<SkeletonAnimation>();
            var em = content.Obj("modelEm").At(2, -1);
            var emSke = em.Add<SkeletonAnimation>();
            var table = content.Obj("table").At(0, -7);
            // Each entry is "group/item": the loop below makes children such as
            // "candyHoverBox/candy2". L6DatingTool reads the last character of that name, here 2,
            // as the place index.
            var boxes = new[] { "tabHoverBox/place", "candyHoverBox/candy", "wrapperHoverBox/wrapper" };
            var rolls = new SpriteRenderer[2];
            var juice = new Material(Shader.Find("Sprites/Default"));   // one material asset for both ice creams' juice
            // i = 1 gives cone1 at x -3, and i = 2 gives cone2 at x 3. Each roll starts inactive,
            // and rolls[i - 1] keeps its SpriteRenderer.
            for (int i = 1; i <= rolls.Length; i++)
            {
                float x = i == 1 ? -3 : 3;
                var roll = table.Obj("cone" + i).At(x, 1).Obj("roll").Off();
                rolls[i - 1] = roll.Spr();
                foreach (var part in new[] { "ice_cream/iceWithJuice", "candy", "spoon", "wrapper" }) roll.Obj(part).Spr();
                // This path must match a part made on the line above, or Find returns null.
                roll.transform.Find("ice_cream/iceWithJuice").GetComponent<SpriteRenderer>().sharedMaterial = juice;
                foreach (var box in boxes) table.Obj(box + i).At(x, 1).Box(2, 2);
            }
            var juiceToIce = table.Obj("juiceToIce").At(10, 3).Anim();
            Tips.AddIndicators();

            // The containers go by tool number: tools 1 and 2 aim at the tab boxes, 3 and 4 at the
            // candy boxes, 5 at the wrapper boxes.
            string[] containers = { "tabHoverBox", "tabHoverBox", "candyHoverBox", "candyHoverBox", "wrapperHoverBox" };
            for (int i = 1; i <= containers.Length; i++)
            {
                // x = -6 + 2i puts tool1 at -4 and tool5 at 4. Every tool but tool1 starts with
                // its mask shown, and only tool1 gets a click sound.
                var tool = plate.gameObject.Obj("tool" + i).At(-6 + 2 * i, 0);
                tool.Obj("default").Img("tool" + i);
                tool.Obj("Mask").Img("tool_mask").gameObject.SetActive(i > 1);
                tool.Add<UGUIDrag>();
                // The containers found here were made by the cone loop, which must run first.
                var c = table.transform.Find(containers[i - 1]);
                tool.Add<L6DatingTool>(t => { t._datingContent = scene; t.collidersContainer = c; t.clickToolSoundPath = i == 1 ? "Tools/button36" : ""; });
            }

            scene._l6UI = ui;
            scene._modelEm = emSke;
            scene._emSkeChange = em.Add<DressChangeSlotTexContral>(d => d._SkeAniamtion = emSke);
            scene._modelBr = br;
            scene._ChangeMask = mask;
            scene._toolsPlate = plate;
            scene._table = table.transform;
            scene._modelBrStand = stand;
            scene.secondTools = second;
            scene._tabhoverBox = table.transform.Find("tabHoverBox");
            scene._candyHoverBox = table.transform.Find("candyHoverBox");
            scene._wrapperHoverBox = table.transform.Find("wrapperHoverBox");
            scene._rolls = rolls;
            scene._aJuiceToIce = juiceToIce;
            scene._storyNote = StoryNote.Build(content, "Level6/story1");
        });
    }
}
