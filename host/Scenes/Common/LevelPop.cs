// Prefab "LevelPop": the level title pop-up (LevelPopManager shows the page of PopUp named by ShowLevelPop).
using UnityEngine;
using static SceneKit;

public static class LevelPop
{
    public static void Register()
    {
        Engine.Prefab("LevelPop", root =>
        {
            root.Obj("PopUp").Img("levelPopBg");
            foreach (var page in new[] { "Level_1", "Level_3", "Level_4_1" })
                root.Obj("PopUp/" + page).Off().Img(page);
            root.Add<LevelPopManager>();
        });
    }
}
