/*
 * Shows a storybook notebook. Pages are the Spine slots story_1 (current page) and story_2 (next
 * page), whose textures load from streaming assets, and each page plays a voice clip from
 * Resources. A looping page-turn animation stays frozen between pages. A page advances when its
 * voice ends plus 0.5 s or when skip is pressed, either of which unfreezes the animation. Its
 * Complete event freezes it again and shows the next page. After the last page, OnPlayEnd is
 * raised once and cleared.
 */
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class StoryNoteContral : MonoBehaviour
{

    /// <summary>
    /// Number of pages. StorySoundPaths needs one entry per page, and each entry serves as both the
    /// voice clip name and the texture file name.
    /// </summary>
    public int storyCount = 1;

    /// <summary>
    /// Empty means no page voice is currently playing.
    /// </summary>
    private string m_storySoundId = string.Empty;
    public string[] StorySoundPaths;
    SkeletonAnimation m_skeletonAnimation;


    int m_loadedTextureCount;
    int m_toloadCount;
    public DressChangeSlotTexContral _noteSkeChange;

    /// <summary>
    /// 1-based index of the page on show; 0 before the first page.
    /// </summary>
    private int m_storyIndex;

    /// <summary>
    /// Gates the skip button: set when the page textures are ready and cleared by each accepted
    /// click.
    /// </summary>
    private bool m_playEnbale;

    private Coroutine m_storyCoroutine;
    public event Action OnPlayEnd;

    private Transform _SkipBtn;

    private bool _isPlayClick;




    /// <summary>
    /// Set once the new current-page texture is in place; Update then fades slot story_1 in.
    /// </summary>
    private bool _isShowStory_1;


    public void ShowNote()
    {
        transform.Find("story_bg").DOScale(Vector3.one, 0.4f).SetDelay(0.5f);
        ResourcesLoader.Instance.loadStreamingAssets<Texture2D>("StoryNote/albumstory_1.png",
            (obj) =>
            {
                _noteSkeChange.changeSlotSkin("albumstory_1", obj as Texture2D);
            }
        );

        string name_2;
        // With a single page, story_2 gets the same picture as story_1.
        if (StorySoundPaths.Length > 1)
        {
            name_2 = StorySoundPaths[1];
        }
        else
        {
            name_2 = StorySoundPaths[0];
        }
        ResourcesLoader.Instance.loadStreamingAssets<Texture2D>("StoryNote/" + name_2 + ".png",
            (obj) =>
            {
                _noteSkeChange.changeSlotSkin("story_2", obj as Texture2D);

            }
        );
        ResourcesLoader.Instance.loadStreamingAssets<Texture2D>("StoryNote/" + StorySoundPaths[0] + ".png",
            (obj) =>
            {
                _noteSkeChange.changeSlotSkin("story_1", obj as Texture2D);

            }
        );
        StartCoroutine(beganNote());

    }
    void showNotebook()
    {
        Transform notebook = transform.Find("Note");
        notebook.DOLocalMoveY(0, 0.4f).SetEase(Ease.OutBack);
    }

    IEnumerator beganNote()
    {
        // Timeline: the notebook slides in at 1.2 s, the first page and story music start at 2.4
        // s, and skip is enabled at 3.4 s.
        yield return new WaitForSeconds(1.2f);
        showNotebook();
        yield return new WaitForSeconds(1.2f);
        showStory(1);
        AudioManager.Instance.PlayBgMusic("BGM/story", true, true);
        yield return new WaitForSeconds(1f);
        onTextureLoad();
    }

    // Use this for initialization
    void Start()
    {
        m_skeletonAnimation = transform.Find("Note/storyNote").GetComponent<SkeletonAnimation>();
        // Overwrites any inspector value with the component on the notebook skeleton.
        _noteSkeChange = m_skeletonAnimation.GetComponent<DressChangeSlotTexContral>();

        _SkipBtn = transform.Find("Note/skip");
        _SkipBtn.GetComponent<SpriteTouch>().onClick.AddListener(onNextBtnClick);
        // Each time the page-turn loop completes, it is frozen again and the next page is shown;
        // showStory ignores indexes past the last page.
        m_skeletonAnimation.state.Complete += delegate (TrackEntry trackEntry)
        {
            m_skeletonAnimation.state.TimeScale = 0;
            showStory(m_storyIndex + 1);
        };
        m_skeletonAnimation.state.SetAnimation(0, "animation", true);
        // TimeScale 0 keeps the looping animation frozen until playStroy sets it to 1.
        m_skeletonAnimation.state.TimeScale = 0;
    }
    void onNextBtnClick()
    {
        // Debounces the button for the 0.4 s press animation.
        if (!_isPlayClick)
        {
            _isPlayClick = true;
            clickNextStory();
            Sequence pressSequence = DOTween.Sequence();
            pressSequence.Append(_SkipBtn.DOScale(new Vector3(0.8f, 0.8f, 1), 0.2f));
            pressSequence.Append(_SkipBtn.DOScale(Vector3.one, 0.2f));
            pressSequence.OnComplete(() =>
            {
                _isPlayClick = false;
            });
        }
    }

    void clickNextStory()
    {
        if (!m_playEnbale)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        m_playEnbale = false;
        // 如点击下一页 则立刻停止该页声音 进入下一页
        if (!m_storySoundId.Equals(string.Empty))
        {
            AudioManager.Instance.StopMusicByGUID(m_storySoundId);
            m_storySoundId = string.Empty;
        }
        // On the last page a click ends the story at once. Otherwise it cancels the pending
        // auto-advance and turns the page.
        if (m_storyIndex == storyCount)
        {
            if (OnPlayEnd != null)
            {
                OnPlayEnd();
                OnPlayEnd = null;
            }
        }
        else
        {
            if (m_storyCoroutine != null)
            {
                StopCoroutine(m_storyCoroutine);
                m_storyCoroutine = null;
            }
            playStroy();
        }
    }

    void playStroy()
    {
        AudioManager.Instance.PlaySoundEffect("Story/book");
        m_skeletonAnimation.state.TimeScale = 1;
    }

    private void showStory(int index)
    {
        // Repeated or out-of-range indexes are ignored, so an extra Complete event cannot replay a
        // page.
        if (m_storyIndex == index || index > storyCount)
        {
            return;
        }
        m_storyIndex = index;

        if (index < storyCount)
        {
            setAnimation(index);
        }
        else
        {
            setLastAnimation();
        }
        AudioClip clip = Resources.Load<AudioClip>("StoryNoteVO/" + StorySoundPaths[index - 1]);
        m_storySoundId = AudioManager.Instance.PlayMusic(clip, 1f, false, false);


        // Waits the clip's length plus 0.5 s before auto-advancing; clickNextStory stops this
        // coroutine when the reader skips.
        m_storyCoroutine = StartCoroutine(OnStoryEnd(clip.length, index));
    }

    IEnumerator OnStoryEnd(float delayTimes, int index)
    {
        yield return new WaitForSeconds(delayTimes + 0.5f);
        if (index == storyCount)
        {
            if (OnPlayEnd != null)
            {
                OnPlayEnd();
                OnPlayEnd = null;
            }
        }
        else
        {
            playStroy();
        }
    }

    private void setAnimation(int index)
    {

        // For index 2 with paths [a, b, c], story_1 gets b and story_2 gets c. Page 1 skips
        // loading because ShowNote already filled both slots.
        string name_1 = "StoryNote/" + StorySoundPaths[index - 1] + ".png";
        string name_2 = "StoryNote/" + StorySoundPaths[index] + ".png";

        m_loadedTextureCount = 0;
        m_toloadCount = 0;


        if (index != 1)
        {
            // Hides story_1 before its new texture arrives, so the fade starts from 0.
            showStory_1();
            ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(name_1,
                (obj) =>
                {
                    _noteSkeChange.changeSlotSkin("story_1", obj as Texture2D);
                    _isShowStory_1 = true;
                }
            );
            ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(name_2,
                (obj) =>
                {
                    _noteSkeChange.changeSlotSkin("story_2", obj as Texture2D);
                    // Skip is enabled only after the next-page texture is loaded.
                    onTextureLoad();

                }
            );
        }
        m_toloadCount++;
    }
    private void showStory_1()
    {
        m_skeletonAnimation.skeleton.FindSlot("story_1").A = 0;
    }
    private void Update()
    {
        if (_isShowStory_1)
        {
            Spine.Slot slot_1 = m_skeletonAnimation.skeleton.FindSlot("story_1");
            // Alpha rises 0.2 per frame, so the fade takes about five frames; it is snapped to 1
            // once it reaches 0.99.
            slot_1.A += 0.2f;
            if (slot_1.A >= 0.99f)
            {
                _isShowStory_1 = false;
                slot_1.A = 1;
            }

        }
    }

    void setLastAnimation()
    {
        // The last page has no next picture, so the texture already in story_2 is copied to
        // story_1.
        Material mat = _noteSkeChange.getMaterial("story_2");
        if (mat != null)
        {
            Texture tex = mat.mainTexture;
            tex.name = "story_1";
            _noteSkeChange.changeSlotSkin("story_1", tex as Texture2D);
        }

        m_playEnbale = true;
    }

    void onTextureLoad()
    {
        m_loadedTextureCount++;
        m_playEnbale = true;
    }

    void doSetAnimation()
    {

    }
}
