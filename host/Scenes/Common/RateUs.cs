// Prefab "RateUs" that RateUsManager.Show() loads: its PopUp with the rate and later buttons.
using UnityEngine;
using static SceneKit;

public static class RateUsPrefab
{
    public static void Register()
    {
        Engine.Prefab("RateUs", root =>
        {
            root.Add<Canvas>();
            root.Obj("PopUp").Img("rateus_panel");
            root.Obj("PopUp/BtnRate").At(-1, -2).Img("btn_rate");
            root.Obj("PopUp/BtnRate").Add<UIButtonDown>();
            root.Obj("PopUp/BtnLater").At(1, -2).Img("btn_later");
            root.Obj("PopUp/BtnLater").Add<UIButtonDown>();
            root.Add<RateUsManager>();
        });
    }
}
