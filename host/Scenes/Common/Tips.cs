// Prefabs every level shares: the drag indicator (ToolTips) with the scene's Indicators, and the blank particles.
using UnityEngine;
using static SceneKit;

public static class Tips
{
    public static void Register()
    {
        Engine.Prefab("ToolTips", root =>
        {
            root.Img("indicator");
            root.Add<ToolTips>();
        });
        foreach (var name in new[] { "particles_finishlevel", "particles_dress1", "1toolstar", "1toolstarUI", "5clickLevel" })
            Engine.Prefab(name, root => root.Add<ParticleSystem>());
    }

    // The scene's /Indicators, which shows a ToolTips where a dragged tool may go.
    public static Indicators AddIndicators()
    {
        return Obj("/Indicators").Add<Indicators>(i => i.tipsPrefab = Resources.Load<ToolTips>("ToolTips"));
    }
}
