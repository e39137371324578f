// Prefabs the game's common code loads from Resources.
using Spine.Unity;
using UnityEngine;
using static SceneKit;

public static class CommonPrefabs
{
    public static void Register()
    {
        // The loading screen that MySceneManager.replaceSceneNoAds instantiates.
        Engine.Prefab("SceneLoading", root =>
        {
            root.Add<Canvas>();
            var group = root.Add<CanvasGroup>();
            var content = root.Obj("loadingContent");
            var model = content.Obj("model").Add<SkeletonGraphic>();
            root.Add<SceneLoading2>(s => { s.group = group; s.loadingContent = content.transform; s._skeModel = model; });
        });
    }
}
