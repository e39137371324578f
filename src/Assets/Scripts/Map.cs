/*
 * Drives the level-select map. Map sets each level's locked look, places the character marker,
 * shows the UI and a possible rate prompt, and records a pending completion after 2 s. Clicking an
 * open level, or the locked level equal to MayNext, asks HeadContral to move the head marker
 * there. On arrival, Map stores the level id and replaces the scene. HeadContral walks forward one
 * level per step through a midpoint transform, and it jumps straight to a target that lies behind.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using DG.Tweening;

public class HeadContral : MonoBehaviour
{
    public List<Transform> _moveMidPos;
	/// <summary>
	/// World positions of the first six map levels, copied in Start; the index is level id minus
	/// one.
	/// </summary>
	private Vector3[] _pos = new Vector3[6];
	private Vector3 _posNow;
	private int _startIndex;
	private int _endIndex = 1;
	private int _endLevel = 1;

	private bool _canPlay;
	private Action _endCallback;
    void Start()
    {
		List<MapLevel> levelInfos = GameObject.Find ("/Canvas").GetComponent<Map>()._levelInfos;
		for (int i = 0;i < _pos.Length; ++i) {
			_pos[i] = levelInfos[i].transform.position;
		}
		// The saved head position is a 1-based level id, so level 3 starts at index 2 and the
		// first step targets index 3.
		_startIndex = GameData.Instance.getHeadPos() - 1;
		transform.position = _pos [_startIndex];
		_endIndex = _startIndex + 1;
		_posNow = transform.position;
    }
	public void moveToLevel(int endLevelId, Action endcall = null)
	{
		_endCallback = endcall;
		_endLevel = endLevelId;

		GameData.Instance.setHeadPos (endLevelId);
		// A target behind the head is reached in a single 1 s tween; otherwise Update walks
		// forward one step at a time.
		if (_startIndex > _endLevel - 1) {
			Sequence headMove = DOTween.Sequence ();
			headMove.Append (transform.DOMove (_pos[_endLevel - 1], 1f, false));
			headMove.OnComplete (() => {
				if (_endCallback != null)
					_endCallback ();
			});
		} else {
			_canPlay = true;
		}
	}

	private void funcMovePos(int startIndex, int endIndex)
	{
		_canPlay = false;
		// Walking stops when the step's end index equals the target level id, meaning the head
		// already sits at index target minus one. For example, moving from level 2 to level 4
		// tweens steps (1,2) and (2,3), then (3,4) matches and calls back. A move to the current
		// level calls back at once.
		if (endIndex == _endLevel) {
			if (_endCallback != null)
				_endCallback ();
		} else {
			transform.position = _pos[startIndex];
			Sequence headMove = DOTween.Sequence ();
			//move to mid
			headMove.Append (transform.DOMove (new Vector3 (_moveMidPos [startIndex].position.x, _moveMidPos [startIndex].position.y, _posNow.z), 0.75f, false));
			//move to end
			headMove.Append (transform.DOMove (_pos[endIndex], 1f, false));
			// Update is re-armed for the next step only after both tweens finish.
			headMove.OnComplete (reseatContralVar);
		}
	}

	private void reseatContralVar()
	{
		_canPlay = true;
	}
	void Update()
	{
		if (_canPlay) {
			// The post-increments pass the current indices and advance them for the next step.
			// funcMovePos clears _canPlay, so only one step runs at a time.
			funcMovePos (_startIndex++, _endIndex++);
		}
	}
}

public class Map : MonoBehaviour
{
    public AudioClip BGMusic;

    public List<MapLevel> _levelInfos;
    public HeadContral _head;

	private GameObject _mapTouchMask;
    private bool m_clickEnable = true;
    private int m_toCompleteId;

    void Start()
    {
		if (_mapTouchMask == null) {
			_mapTouchMask = transform.Find ("mapTouchMask").gameObject;
		}
		_mapTouchMask.SetActive (false);
        // Only the first six levels are set up here. The level equal to MayNext is always shown
        // unlocked, overriding the lock check.
        for (int i = 0; i < 6; i++)
        {
            if (UnlockManager.instance.isLevelLocked(_levelInfos[i].levelId))
            {
               _levelInfos[i].showLocked(true);

            }
            else
            {
               _levelInfos[i].showLocked(false);
            }
            if (_levelInfos[i].levelId == GameData.Instance.MayNext)
            {
                _levelInfos[i].showLocked(false);
            }
        }
	_levelInfos[GameData.Instance.CharacterSitLevelId-1].showPosition();


        AudioManager.Instance.PlayBgMusic(BGMusic, true);
        StartCoroutine(showAllUI());
        // The id is read now, so the completion 2 s later uses the value present at scene start.
        m_toCompleteId = GameData.Instance.ToCompleteId;
        StartCoroutine(checkLevelComplete());
    }

	IEnumerator showAllUI()
	{
		yield return new WaitForSeconds (0.5f);
		UIButtonShow.ShowUIButton();
		checkRateUs();
	}

    void checkRateUs()
    {
        if (GameData.Instance.checkShowRateUs())
        {
            RateUsManager.Show();
        }
    }

    void Awake()
    {

    }

    void onDestory()
    {

    }

    protected void OnEnable()
    {
        // These three listeners must match the removals in OnDisable, or a disabled map would
        // still receive the events.
        Messenger.AddListener("event_unlock_levels", UnLockLevels);
        Messenger.AddListener("event_unlock_full", UnLockFull);
        Messenger.AddListener("event_replace_scene", onChangeScene);
    }

    protected void OnDisable()
    {

        Messenger.RemoveListener("event_unlock_levels", UnLockLevels);
        Messenger.RemoveListener("event_unlock_full", UnLockFull);
        Messenger.RemoveListener("event_replace_scene", onChangeScene);
    }

    private void UnLockLevels()
    {
        bool isFirst = GameData.Instance.isFirstRun();
        int completeLevel = GameData.Instance.MaxCompleteLevel;
        foreach (MapLevel info in _levelInfos)
        {
            // On first run, levels past the highest completed one stay locked.
            if (isFirst && info.levelId > completeLevel)
            {
                continue;
            }
            if (info.Locked)
            {
                info.showLocked(false);
                unlockLevel(info);
            }
        }
    }

    private void UnLockFull()
    {
        this.UnLockLevels();
    }

    private void onChangeScene()
    {

    }

    public void OnClickButton(GameObject go)
    {
        MapLevel item = go.GetComponent<MapLevel>();
        if (item == null || item.levelId == 0)
        {
            return;
        }

        // Among locked levels, only MayNext can be entered; other locked levels just play the
        // sound.
        if (item.Locked)
        {
			AudioManager.Instance.PlaySoundEffect("UI/button36",1,0,true);
            if (item.levelId == GameData.Instance.MayNext)
            {
                selectLevel(item);
				GameObject particles = Instantiate(Resources.Load<GameObject>("5clickLevel"));
				particles.transform.SetParent (item.transform, false);
				particles.transform.position = item.transform.position;
            }
            else if (item.levelId == GameData.Instance.MaxAvailableId)
            {
            }
        }
        else
        {
            selectLevel(item);
			GameObject particles = Instantiate(Resources.Load<GameObject>("5clickLevel"));
			particles.transform.SetParent (item.transform, false);
			particles.transform.position = item.transform.position;
        }
    }

    private void clickPlayEffect(GameObject go)
    {
        Vector3 scale = go.transform.localScale;

        Sequence sequence1 = DOTween.Sequence();

        // Both sequences start together, so X squashes while Y stretches, over 0.35 s in total.
        sequence1.Append(transform.DOScaleX(scale.x * 0.7f, 0.1f));
        sequence1.Append(transform.DOScaleX(scale.x * 1.25f, 0.1f));
        sequence1.Append(transform.DOScaleX(scale.x * 0.9f, 0.1f));
        sequence1.Append(transform.DOScaleX(scale.x * 1f, 0.05f));

        sequence1.Play().OnComplete(() =>
        {
        });

        Sequence sequence2 = DOTween.Sequence();

        sequence2.Append(transform.DOScaleY(scale.x * 1.25f, 0.1f));
        sequence2.Append(transform.DOScaleY(scale.x * 0.7f, 0.1f));
        sequence2.Append(transform.DOScaleY(scale.x * 1.1f, 0.1f));
        sequence2.Append(transform.DOScaleY(scale.x * 1f, 0.05f));

        sequence2.Play();
    }

    private void showMiniShop(MapLevel levelInfo)
    {
        // The purchase callback unlocks the level, raises the maximum available id to it and then
        // selects it.
        StoreManager.ShowMiniStore(StoreManager.MiniStoreType.LEVEL_SCENE, "Level_" + levelInfo.levelId, () =>
            {
                unlockLevel(levelInfo);
                GameData.Instance.setMaxAvailableId(levelInfo.levelId);
                selectLevel(levelInfo);
            });
    }

    private void selectLevel(MapLevel levelInfo)
    {
		AudioManager.Instance.PlaySoundEffect("UI/button_common",1F,0F,true);
        // This class only ever clears m_clickEnable, so the first selection wins and later clicks
        // start no further head move.
        if (m_clickEnable)
        {
            m_clickEnable = false;
            _head.moveToLevel(levelInfo.levelId, () =>
                {
                    gotoLevel(levelInfo.levelId);
                });
        }
    }

    private void unlockLevel(MapLevel levelInfo)
    {
        levelInfo.showLocked(false);
    }

    private void gotoLevel(int levelId)
    {
        // Disabling the component prevents a second scene replacement. LevelScenes is indexed by
        // level id minus one.
        if (this.enabled)
        {
            this.enabled = false;
            GameData.Instance.CurrentLevelId = levelId;
            string sceneName = MySceneManager.LevelScenes[levelId - 1];
			MySceneManager.Instance.replaceSceneNoAds(sceneName, true,1.5F);
        }
    }
    IEnumerator checkLevelComplete()
    {
        yield return new WaitForSeconds(2);
        if (m_toCompleteId > 0)
            GameData.Instance.completeLevel(m_toCompleteId, 1);
    }
}
