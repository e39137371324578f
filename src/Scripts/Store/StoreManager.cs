/*
 * ShowMiniStore opens the pop-up and stores the kind, id and callback, which the button listeners
 * wired in Start read when clicked. A paid purchase is recorded in UnlockManager and announced
 * through Messenger. It is then handed to the callback, and the pop-up closes.
 */
using System;
using UnityEngine;

// The mini store pop-up ("MiniStore"): buys one item, or the full game, through billing.
public class StoreManager : PopUpUIManager
{
    public enum MiniStoreType { LEVEL_SCENE, DECORATION }

    private MiniStoreType _type;
    private string _id;
    private Action _onUnlocked;

    public static void ShowMiniStore(MiniStoreType type, string id, Action onUnlocked)
    {
        StoreManager store = (StoreManager)Show("MiniStore");
        store._type = type;
        store._id = id;
        store._onUnlocked = onUnlocked;
    }

    protected override void Start()
    {
        PopUp.Find("BtnBuy").GetComponent<UIButtonDown>().AddListener(() => buy(_id));
        PopUp.Find("BtnFull").GetComponent<UIButtonDown>().AddListener(() => buy(UnlockManager.FullProductId));
        PopUp.Find("BtnClose").GetComponent<UIButtonDown>().AddListener(Close);
    }

    void buy(string productId)
    {
        LoadingMask.Show();
        PluginManager.Instance.Purchase(productId, paid =>
        {
            LoadingMask.Remove();
            // A refused or cancelled payment only removes the mask: nothing is recorded and the
            // pop-up stays open.
            if (!paid)
                return;
            UnlockManager.instance.recordPurchase(productId);
            // Only a level store announces event_unlock_levels, so buying a decoration id
            // broadcasts nothing.
            if (productId == UnlockManager.FullProductId)
                Messenger.Broadcast("event_unlock_full");
            else if (_type == MiniStoreType.LEVEL_SCENE)
                Messenger.Broadcast("event_unlock_levels");
            if (_onUnlocked != null)
                _onUnlocked();
            Close();
        });
    }
}
