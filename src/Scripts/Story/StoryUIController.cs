/*
 * Starts the background music and moves to the Map scene when the story ends; m_changeScene makes
 * sure the scene change is requested only once.
 */
using UnityEngine;

public class StoryUIController : MonoBehaviour {

    public AudioClip bgMusic;
    public StoryAnimation storyAnimation;

    bool m_changeScene;


	void Start () {

        AudioManager.Instance.PlayBgMusic(bgMusic, true);

        storyAnimation.OnPlayEnd += OnPlayEnd;
        
    }

	private void OnPlayEnd()
	{
        gotoMap();
    }

    void gotoMap()
    {
        if (m_changeScene)
            return;
        m_changeScene = true;

        MySceneManager.Instance.replaceSceneNoAds("Map", true, 1f);
    }
}
