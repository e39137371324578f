/*
 * Holds progress in properties that are restored from PlayerPrefs when the instance is first
 * created and written back whole by save after every change. The setters accept only ids 1..6 and
 * ignore all others, and MaxCompleteLevel and MaxAvailableId only ever grow. A level that has
 * ended sets ToCompleteId, which stays until completeLevel clears it to 0.
 */
using UnityEngine;

// The player's progress over levels 1..6, saved with PlayerPrefs.
public class GameData : MonoBehaviour
{
    const int LevelCount = 6;

    static GameData _instance;

    public static GameData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("GameData").AddComponent<GameData>();
                DontDestroyOnLoad(_instance.gameObject);
                // Loading here means the first reader already sees the saved values; with no saved
                // keys, the defaults match initGameData.
                _instance.loadDatas();
            }
            return _instance;
        }
    }

    public int MaxCompleteLevel { get; private set; }
    public int CharacterSitLevelId { get; private set; }
    public int ToCompleteId { get; private set; }
    public int MaxAvailableId { get; private set; }
    public bool AudioOn { get; private set; }
    public int CurrentLevelId { get; set; }

    int _headPos;
    bool _rateUsShown;

    public int MayNext
    {
        // The next level to play, capped at the last one: 0 completed gives 1, and 6 completed
        // gives 6.
        get { return Mathf.Min(MaxCompleteLevel + 1, LevelCount); }
    }

    public bool isFirstRun()
    {
        // It counts as a first run until something, such as initGameData, has saved the key.
        return !PlayerPrefs.HasKey("MaxCompleteLevel");
    }

    public void initGameData()
    {
        MaxCompleteLevel = 0;
        CharacterSitLevelId = 1;
        ToCompleteId = 0;
        MaxAvailableId = 1;
        AudioOn = true;
        _headPos = 1;
        _rateUsShown = false;
        save();
    }

    public void loadDatas()
    {
        MaxCompleteLevel = PlayerPrefs.GetInt("MaxCompleteLevel", 0);
        // Stored ids outside the range are clamped, so 9 becomes 6; the other values are used as
        // stored.
        CharacterSitLevelId = Mathf.Clamp(PlayerPrefs.GetInt("CharacterSitLevelId", 1), 1, LevelCount);
        ToCompleteId = PlayerPrefs.GetInt("ToCompleteId", 0);
        MaxAvailableId = PlayerPrefs.GetInt("MaxAvailableId", 1);
        AudioOn = PlayerPrefs.GetInt("AudioOn", 1) == 1;
        _headPos = Mathf.Clamp(PlayerPrefs.GetInt("HeadPos", 1), 1, LevelCount);
        _rateUsShown = PlayerPrefs.GetInt("RateUsShown", 0) == 1;
    }

    void save()
    {
        // Every key is written each time, so one change rewrites all seven.
        PlayerPrefs.SetInt("MaxCompleteLevel", MaxCompleteLevel);
        PlayerPrefs.SetInt("CharacterSitLevelId", CharacterSitLevelId);
        PlayerPrefs.SetInt("ToCompleteId", ToCompleteId);
        PlayerPrefs.SetInt("MaxAvailableId", MaxAvailableId);
        PlayerPrefs.SetInt("AudioOn", AudioOn ? 1 : 0);
        PlayerPrefs.SetInt("HeadPos", _headPos);
        PlayerPrefs.SetInt("RateUsShown", _rateUsShown ? 1 : 0);
        PlayerPrefs.Save();
    }

    static bool isLevel(int levelId)
    {
        return levelId >= 1 && levelId <= LevelCount;
    }

    // A level has ended: the character sits on it until the Map completes it.
    public void setCharacterPosition(int levelId)
    {
        if (!isLevel(levelId))
            return;
        CharacterSitLevelId = levelId;
        ToCompleteId = levelId;
        save();
    }

    // n: the Map passes 1; nothing reveals its use, so it is accepted only.
    public void completeLevel(int levelId, int n)
    {
        if (!isLevel(levelId))
            return;
        // Completing an earlier level again keeps the higher maximum.
        if (levelId > MaxCompleteLevel)
            MaxCompleteLevel = levelId;
        ToCompleteId = 0;
        save();
    }

    public void setMaxAvailableId(int levelId)
    {
        // An id out of range or not higher than the current one changes nothing and saves nothing.
        if (!isLevel(levelId) || levelId <= MaxAvailableId)
            return;
        MaxAvailableId = levelId;
        save();
    }

    public int getHeadPos()
    {
        return _headPos;
    }

    public void setHeadPos(int levelId)
    {
        if (!isLevel(levelId))
            return;
        _headPos = levelId;
        save();
    }

    // The rate-us prompt comes once, after the second level is completed.
    public bool checkShowRateUs()
    {
        // Returns true at most once, because the flag is saved before returning, so later calls
        // and later runs return false.
        if (_rateUsShown || MaxCompleteLevel < 2)
            return false;
        _rateUsShown = true;
        save();
        return true;
    }
}
