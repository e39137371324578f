/*
 * Starts the app. It loads saved game and unlock data, applies the sound setting and ad removal,
 * seeds data on first run and starts background music. Home is loaded only when the network-check
 * callback fires, and that callback's string argument is ignored. A screen event is sent 5 s after
 * loading starts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class LanchPageViewController : MonoBehaviour
{

    public Transform LogoTransform;

    public AudioClip bgMusic;

    void Awake()
    {
    }

    void Start()
    {
        GameData.Instance.loadDatas();

        UnlockManager.instance.loadData();

        AudioListener.volume = GameData.Instance.AudioOn ? 1 : 0;

        if(UnlockManager.instance.isFullUnlocked||UnlockManager.instance.isAdsUnlocked)
        {
            PluginManager.Instance.IsAdRemovedByIAP = true;
        }

        if (GameData.Instance.isFirstRun())
            GameData.Instance.initGameData();
        AudioManager.Instance.PlayBgMusic(bgMusic, true);
        PluginManager.Instance.AddNetworkCheckCallBack((string obj)=>{StartCoroutine(Launch());});
    }

    IEnumerator Launch()
    {
        MySceneManager.Instance.replaceSceneNoAds("Home", false,4);
		yield return new WaitForSeconds (5f);
		EventHelper.sendScreenEvent ("comb1.0_studio",false);
    }
}
