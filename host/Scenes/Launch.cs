// Scenes "Launch" (logo and launch music) and "Home" (its script is not in this code: empty).
using UnityEngine;
using static SceneKit;

public static class LaunchScene
{
    public static void Register()
    {
        Engine.RegisterScene("Launch", () =>
        {
            Obj("/Canvas", typeof(Canvas));
            var logo = Obj("/Canvas/Logo");
            logo.Img("logo");
            Obj("/LanchPage").Add<LanchPageViewController>(l =>
            {
                l.LogoTransform = logo.transform;
                l.bgMusic = Resources.Load<AudioClip>("BGM/launch");
            });
        });
        Engine.RegisterScene("Home", () => { });
    }
}
