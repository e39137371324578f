// Prefab "FingerTips": the hint hand (FingerTips.Create puts it on /Canvas); Build makes the same hand inside a pop-up.
using UnityEngine;
using static SceneKit;

public static class FingerTipsPrefab
{
    public static void Register()
    {
        Engine.Prefab("FingerTips", root => Build(root));
    }

    public static FingerTips Build(GameObject go)
    {
        go.Img("finger");
        return go.Add<FingerTips>();
    }
}
