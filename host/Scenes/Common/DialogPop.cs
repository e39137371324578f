// Prefab "DialogPop": the dialog bubble that DialogPopManager.Show instantiates (levels 2-6); `click .../pushOut` skips a line.
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class DialogPop
{
    public static void Register()
    {
        Engine.Prefab("DialogPop", root =>
        {
            root.Add<Canvas>();
            var push = root.Obj("pushOut", typeof(RectTransform)).At(170, -260);
            push.Obj("TextBg").Img("dialog_bg");
            push.Obj("TalkText").Add<Text>();
            push.Add<UIButtonDown>();
            root.Add<DialogPopManager>();
        });
    }
}
