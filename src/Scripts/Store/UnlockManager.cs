/*
 * The instance getter builds a persistent object on first use and reads the full-game and ads
 * flags. recordPurchase sets those flags, or an "Unlocked_"+id key, and saves at once. Both lock
 * checks combine these with GameData's progress.
 */
using UnityEngine;

// What is open: levels by play or purchase, decorations by purchase; purchases saved with PlayerPrefs.
public class UnlockManager : MonoBehaviour
{
    public enum UnLockTime { UnLockInTime }

    public const string FullProductId = "full";

    static UnlockManager _instance;

    public static UnlockManager instance
    {
        get
        {
            if (_instance == null)
            {
                // DontDestroyOnLoad keeps this object, and the flags it loaded, across scene
                // loads.
                _instance = new GameObject("UnlockManager").AddComponent<UnlockManager>();
                DontDestroyOnLoad(_instance.gameObject);
                _instance.loadData();
            }
            return _instance;
        }
    }

    public bool isFullUnlocked { get; private set; }
    public bool isAdsUnlocked { get; private set; }

    public void loadData()
    {
        isFullUnlocked = PlayerPrefs.GetInt("FullUnlocked", 0) == 1;
        isAdsUnlocked = PlayerPrefs.GetInt("AdsUnlocked", 0) == 1;
    }

    bool isBought(string id)
    {
        return PlayerPrefs.GetInt("Unlocked_" + id, 0) == 1;
    }

    // The full game also removes the ads.
    public void recordPurchase(string productId)
    {
        if (productId == FullProductId)
        {
            isFullUnlocked = isAdsUnlocked = true;
            PlayerPrefs.SetInt("FullUnlocked", 1);
            PlayerPrefs.SetInt("AdsUnlocked", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Unlocked_" + productId, 1);
        }
        PlayerPrefs.Save();
    }

    public bool isLevelLocked(int levelId)
    {
        GameData data = GameData.Instance;
        // A level at or below either GameData value is open without a purchase. Past both, it
        // needs a bought key, so level 12 checks "Unlocked_Level_12".
        if (isFullUnlocked || levelId <= data.MayNext || levelId <= data.MaxAvailableId)
            return false;
        return !isBought("Level_" + levelId);
    }

    // unlockTime: UnLockInTime is the only kind there is.
    public bool Islocked(UnLockTime unlockTime, string id, StoreManager.MiniStoreType type)
    {
        if (type == StoreManager.MiniStoreType.LEVEL_SCENE)
        {
            int levelId;
            // Parses the text after the last underscore, so "Level_7" gives 7; text that is not a
            // number leaves levelId at 0.
            int.TryParse(id.Substring(id.LastIndexOf('_') + 1), out levelId);
            return isLevelLocked(levelId);
        }
        return !isFullUnlocked && !isBought(id);
    }
}
