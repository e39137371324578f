/*
 * Plays a paged picture story on a Spine skeleton whose single looping animation stays paused
 * between pages. Page images are loaded from streaming assets into two atlas materials: "story_1"
 * holds the current page and "story_2" the next. Each page plays its narration, and after a fixed
 * time, or on a tap, the animation resumes. Its Complete event pauses it again and shows the next
 * page. The last page raises OnPlayEnd instead.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;
using System;
using DG.Tweening;

public class StoryAnimation : MonoBehaviour
{

	public event Action OnPlayEnd;
	public AtlasAsset story1AtlasAsset;
	public AtlasAsset story2AtlasAsset;
	public AtlasAsset storyBAtlasAsset;
    public GameObject nextStoryBtn;

	string[] StorySoundPaths = new string[]{"Story/1_1", "Story/1_2", "Story/1_3", "Story/1_4", "Story/5_1", "Story/5_2", "story/5_3"};
	/// <summary>
	/// Indexed by page minus one, so storyCount can be at most 5.
	/// </summary>
	float[] StorySoundTimes = new float[]{10f, 8f, 10f, 11f, 5f};
    public int storyCount = 4;

	SkeletonAnimation m_skeletonAnimation;
	int m_loadedTextureCount;
	int m_toloadCount;

	int m_storyIndex;
	/// <summary>
	/// Set once a page's textures are applied and cleared on the first tap, so each page accepts a
	/// single tap.
	/// </summary>
	bool m_playEnbale;
	Coroutine m_storyCoroutine;

	string m_storySoundId = string.Empty;

	void Start ()
	{
        EventTriggerListener.Get(nextStoryBtn).OnDown += delegate(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
        {
            clickNextStory();
		};
		
		m_skeletonAnimation = GetComponent<SkeletonAnimation>();
		// Complete fires at the end of each animation loop; pausing at once freezes the page turn
		// until playStroy resumes it.
		m_skeletonAnimation.state.Complete += delegate(TrackEntry trackEntry) {
			m_skeletonAnimation.state.TimeScale = 0f;
			showStory(m_storyIndex + 1);
		};

		m_skeletonAnimation.state.SetAnimation(0, "animation", true);
		m_skeletonAnimation.state.TimeScale = 0f;

		StartCoroutine(loadTexture(storyBAtlasAsset.materials[0], "Story/albumstory_1.png", "albumstory_1", onStoryBLoad));
	}

	void onStoryBLoad()
	{
		SpineUtil.changeAttachment(m_skeletonAnimation.skeleton, "albumstory_1", "albumstory_1",storyBAtlasAsset, "albumstory_1");
		showStory(1);
		m_skeletonAnimation.transform.DOLocalMoveY(0f, 0.5f);
        UIButtonShow.ShowUIButton();
	}

	void clickNextStory()
	{
		if (!m_playEnbale)
			return;

        AudioManager.Instance.PlaySoundEffect("UI/button_common");
		m_playEnbale = false;
		// An empty id means no narration is being tracked.
		if (!m_storySoundId.Equals(string.Empty))
		{
			AudioManager.Instance.StopMusicByGUID(m_storySoundId);
			m_storySoundId = string.Empty;
		}

		// On the last page a tap ends the story, and the timer in m_storyCoroutine is left
		// running.
		if (m_storyIndex == storyCount)
		{
			if(OnPlayEnd != null)
				OnPlayEnd();
			return;
		}


		if (m_storyCoroutine != null)
		{
			StopCoroutine(m_storyCoroutine);
			m_storyCoroutine = null;
		}

		playStroy();
	}

	void playStroy()
    {

        AudioManager.Instance.PlaySoundEffect("Story/book");
        m_skeletonAnimation.state.TimeScale = 1f;
	}

	void showStory(int index)
	{
		if(m_storyIndex == index)
			return;

		if(index > storyCount)
			return;

		m_storyIndex = index;
		if(index < storyCount)
		{
			setAnimation(index);
		}
		else
		{
			setLastAnimation();
		}

		// Page 1 plays StorySoundPaths[0]; page n uses entry n - 1.
		m_storySoundId = AudioManager.Instance.PlayMusic(StorySoundPaths[index - 1], loop:false);
		m_storyCoroutine = StartCoroutine(OnStoryEnd(index));
	}

	IEnumerator OnStoryEnd(int index)
	{
		// For page 1 this waits 10 + 0.5 = 10.5 s.
		yield return new WaitForSeconds(StorySoundTimes[index - 1] + 0.5f);
		if (index == storyCount)
		{
			if(OnPlayEnd != null)
				OnPlayEnd();
		}
		else
		{
			playStroy();
		}
	}

	void setAnimation(int index)
	{
		
		string url1 = "Story/story" + index + ".png";
		string url2 = "Story/story" + (index + 1) + ".png";
		m_loadedTextureCount = 0;
		m_toloadCount = 0;

		// The texture previously loaded as the next page is reused as the current one. For page 2,
		// story2.png moves from the story_2 material to story_1, only story3.png is loaded, and
		// m_toloadCount ends at 1.
		if (story1AtlasAsset.materials[0].mainTexture != null)
		{
			DestroyImmediate(story1AtlasAsset.materials[0].mainTexture, false);
		}
		Texture texture = story2AtlasAsset.materials[0].mainTexture;

		if (texture != null)
		{
			texture.name = "story_1";
			story1AtlasAsset.materials[0].SetTexture("_MainTex", texture);
		}
		else
		{
			StartCoroutine(loadTexture(story1AtlasAsset.materials[0], url1, "story_1", onTextureLoad));
			m_toloadCount ++;
		}
		
		StartCoroutine(loadTexture(story2AtlasAsset.materials[0], url2, "story_2", onTextureLoad));
		m_toloadCount ++;
	}

	/// <summary>
	/// The last page has no following page; it only moves the already loaded next-page texture into
	/// story_1.
	/// </summary>
	void setLastAnimation()
	{
		Texture texture = story2AtlasAsset.materials[0].mainTexture;
		texture.name = "story_1";
		story1AtlasAsset.materials[0].SetTexture("_MainTex", texture);
		SpineUtil.changeAttachment(m_skeletonAnimation.skeleton, "story_1", "story_1",story1AtlasAsset, "story_1");
		m_playEnbale = true;
	}

	void onTextureLoad()
	{
		m_loadedTextureCount ++;
		// Attachments are swapped only after every pending load has reported back.
		if (m_loadedTextureCount == m_toloadCount)
		{
			doSetAnimation();
			m_playEnbale = true;
		}
	}

	void doSetAnimation()
	{
		SpineUtil.changeAttachment(m_skeletonAnimation.skeleton, "story_1", "story_1",story1AtlasAsset, "story_1");
		SpineUtil.changeAttachment(m_skeletonAnimation.skeleton, "story_2", "story_2",story2AtlasAsset, "story_2");
	}

	IEnumerator loadTexture(Material material, string url, string textureName, Action callBack = null)
	{
		WWW www = new WWW(ResourcesLoader.STREAMING_ASSET_PATH + url);
		yield return www;
		
		if(www.isDone)
		{
			Texture2D texture = www.textureNonReadable;
			texture.name = textureName;
			material.SetTexture("_MainTex", texture);
		}
		
		// The callback is invoked after every load, so onTextureLoad's counter still reaches its
		// total.
		if(callBack != null)
			callBack();

		www.Dispose();
	}
}
