using System;
using UnityEngine;

// Base of a level scene's page: Init at start, OnLoadingRemoved once the loading screen is gone.
public abstract class GamePageManager : MonoBehaviour
{
    protected abstract void Init();

    protected abstract void OnLoadingRemoved();

    protected virtual void OnUnlockContents()
    {
    }

    protected virtual void OnUnlockLevels()
    {
    }

    void OnEnable()
    {
        Messenger.AddListener("event_unlock_levels", OnUnlockLevels);
        Messenger.AddListener("event_unlock_full", unlockFull);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("event_unlock_levels", OnUnlockLevels);
        Messenger.RemoveListener("event_unlock_full", unlockFull);
    }

    // The full game opens the contents and every level, as the Map's UnLockFull does.
    void unlockFull()
    {
        OnUnlockContents();
        OnUnlockLevels();
    }

    void Start()
    {
        Init();
        if (SceneLoading2.current != null)
            SceneLoading2.current.OnRemoved += OnLoadingRemoved;
        else
            OnLoadingRemoved();
    }

    void OnDestroy()
    {
        if (SceneLoading2.current != null)
            SceneLoading2.current.OnRemoved -= OnLoadingRemoved;
    }

    protected void ShowSceneLock(int levelId, Action onOpen)
    {
        if (!UnlockManager.instance.isLevelLocked(levelId))
            onOpen();
        else
            StoreManager.ShowMiniStore(StoreManager.MiniStoreType.LEVEL_SCENE, "Level_" + levelId, onOpen);
    }
}
