using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The lock on a tool to buy: shows lockSprite at lockImgPos; a tap opens the mini store; once bought the lock goes.
public class LockIcon : MonoBehaviour, IPointerDownHandler
{
    public UnlockManager.UnLockTime unlockTime;
    public Sprite lockSprite;
    public string id;
    public bool isLocked;
    public Vector3 lockImgPos;
    public StoreManager.MiniStoreType shopType;

    public event Action<LockIcon> UnlockedAction;

    private GameObject m_lockImg;

    void Start()
    {
        if (isLocked)
        {
            m_lockImg = new GameObject("lock");
            m_lockImg.AddComponent<Image>().sprite = lockSprite;
            m_lockImg.transform.SetParent(transform, false);
            m_lockImg.transform.localPosition = lockImgPos;
        }
    }

    void OnEnable()
    {
        Messenger.AddListener("event_unlock_full", onFullUnlocked);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("event_unlock_full", onFullUnlocked);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (enabled && isLocked)
        {
            StoreManager.ShowMiniStore(shopType, id, onUnlocked);
        }
    }

    // the full game bought from another item's store opens this one too
    void onFullUnlocked()
    {
        if (isLocked && !UnlockManager.instance.Islocked(unlockTime, id, shopType))
        {
            onUnlocked();
        }
    }

    void onUnlocked()
    {
        if (!isLocked)
        {
            return;
        }
        isLocked = false;
        if (m_lockImg != null)
        {
            Destroy(m_lockImg);
        }
        if (UnlockedAction != null)
        {
            UnlockedAction(this);
        }
    }
}
