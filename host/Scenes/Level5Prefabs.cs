// Level 5's prefabs: the second-tool sticker sets "2ndTools/…" (Stickers, reused by level 6) and the make-up bubble.
using UnityEngine;
using static SceneKit;

public static class Level5Prefabs
{
    public static readonly string[] Sets = { "EyeShadows", "Lipgross", "Hair", "Tops", "Bottom", "Shoes", "Bags" };

    public static void Register()
    {
        foreach (var set in Sets) Stickers("2ndTools/" + set);
        Engine.Prefab("L5Bubble", root => root.Spr("bubble").transform.localScale = Vector3.one * 0.3f);
    }

    // A sticker set (100 px a unit): ToolsImageLoader, stickers NAME1…NAMEn (CollisionClickTool; the scene sets their
    // container and locks every second one), and the confirm button "selectBtn" below them.
    public static GameObject Stickers(string path, int count = 2)
    {
        return Engine.Prefab(path, root =>
        {
            string name = root.name;
            root.transform.localScale = Vector3.one * 0.01f;
            root.Add<ToolsImageLoader>();
            for (int i = 1; i <= count; i++)
            {
                var item = root.Obj(name + i).At(0, 150 - 180 * (i - 1));
                item.Img(name + i);
                item.Add<UGUIDrag>();
                item.Add<CollisionClickTool>();
            }
            var btn = root.Obj("selectBtn").At(0, 150 - 180 * count);
            btn.Img("select");
            btn.Add<UIButtonDown>();
        });
    }
}
