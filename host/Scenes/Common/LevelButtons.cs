// The in-level Home and camera buttons (LevelPublicUIBtn), hidden until the level's UIButtonShow.ShowUIButton.
using UnityEngine;
using static SceneKit;

public static class LevelButtons
{
    public static LevelPublicUIBtn Add()
    {
        var ui = Obj("/Canvas/LevelPublicUIBtn");
        Transform Btn(string name, float x)
        {
            var b = ui.Obj(name).At(x, 4.5f);
            b.Img(name);
            b.Add<UIButtonDown>();
            b.Add<UIButtonShow>();
            return b.transform;
        }
        return ui.Add<LevelPublicUIBtn>(l => { l._BtnHome = Btn("BtnHome", -8); l._BtnCamera = Btn("BtnCamera", 8); });
    }
}
