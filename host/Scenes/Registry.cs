// The host's scenes and prefabs: one registration list.
using UnityEngine;

public static class Registry
{
    /// <summary>
    /// Each module's Register is called once; Level4Scene.Register also registers the FingerTips
    /// prefab and Level4Prefabs.
    /// </summary>
    public static void Register()
    {
        LaunchScene.Register();
        CommonPrefabs.Register();
        Popups.Register(); StorePrefab.Register();
        StoryScene.Register();
        MapScene.Register();
        RateUsPrefab.Register();
        LevelPop.Register(); Tips.Register();
        Level1Scene.Register();
        DialogPop.Register(); ProgressBarPrefab.Register(); Level2Scene.Register();
        Level5Scene.Register();
        Level6Scene.Register();
        Level3Scene.Register();
        Level4Scene.Register();
    }
}
