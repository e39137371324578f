// Prefab "ProgressBar" that ProgressBar.AddBarToScene puts on /Canvas for the bubble tools (levels 2 and 5).
using UnityEngine;
using static SceneKit;

public static class ProgressBarPrefab
{
    public static void Register()
    {
        Engine.Prefab("ProgressBar", root =>
        {
            root.At(0, 12).Img("progress_bg");
            root.Obj("fill").Img("progress_fill").transform.localScale = new Vector3(0, 1, 1);
            root.Add<ProgressBar>();
        });
    }
}
