// Prefabs of the common pop-ups: "PopComm" (the confirm), "PhotoBox" (the album), "LoadingMask" (a purchase pending).
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class Popups
{
    public static void Register()
    {
        Engine.Prefab("PopComm", root =>
        {
            Panel(root, "popCommBg", "BtnYes", "BtnNo").Obj("Text").Add<Text>(t => t.text = "Leave the level?");
            root.Add<PopCommManager>();
        });
        Engine.Prefab("PhotoBox", root =>
        {
            Panel(root, "photoBoxBg", "BtnClose").Obj("Photos").Img("album");
            root.Add<PhotoBoxManager>();
        });
        Engine.Prefab("LoadingMask", root =>
        {
            root.Add<Canvas>();
            root.Img("loadingMask").color = new Color(0, 0, 0, 0.5f);
            root.Add<LoadingMask>();
        });
    }

    // A pop-up's canvas and its child "PopUp" (background art) with buttons in a row, each with a UIButtonDown.
    public static GameObject Panel(GameObject root, string bg, params string[] buttons)
    {
        root.Add<Canvas>();
        var popUp = root.Obj("PopUp");
        popUp.Img(bg);
        for (int i = 0; i < buttons.Length; i++)
        {
            var b = popUp.Obj(buttons[i]).At(3 * i - 1.5f * (buttons.Length - 1), -2);
            b.Img(buttons[i]);
            b.Add<UIButtonDown>();
        }
        return popUp;
    }
}
