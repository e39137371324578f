// Prefab "MiniStore": the mini store pop-up (StoreManager) with buy-this, buy-all and close buttons.
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class StorePrefab
{
    public static void Register()
    {
        Engine.Prefab("MiniStore", root =>
        {
            Popups.Panel(root, "miniStoreBg", "BtnBuy", "BtnFull", "BtnClose").Obj("Text").Add<Text>(t => t.text = "Unlock it?");
            root.Add<StoreManager>();
        });
    }
}
