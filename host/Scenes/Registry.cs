// The host's scenes and prefabs: one registration list.
using UnityEngine;

public static class Registry
{
    public static void Register()
    {
        foreach (var name in new[] { "Story", "Map", "Level1", "Level2", "Level3", "Level4", "Level5", "Level6" })
            Engine.RegisterScene(name, () => { });
        LaunchScene.Register();
        CommonPrefabs.Register();
    }
}
