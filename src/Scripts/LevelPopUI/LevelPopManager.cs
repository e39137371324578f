/*
 * Opens the "LevelPop" pop-up, activates the child page named by the static _showPage and plays
 * the music clip at "LevelPop/<page>". The pop-up closes by itself when the clip ends, and Close
 * stops that music.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LevelPopManager : PopUpUIManager
{
    /// <summary>
    /// Static because it is set before Show and read afterwards in Awake.
    /// </summary>
    private static string _showPage ;//显示界面名字
    
    private string soundPath;
    private string audioGuid;

    //调用接口并传showpage值
    public static void ShowLevelPop(string showpage)
    {
        _showPage = showpage;
        Show ("LevelPop", null);
    }

	public static void ShowLevelPop(string showpage,Action cb)
	{
		_showPage = showpage;
		Show ("LevelPop",cb);
	}

    //进入场景，传值打开相应界面，播放音乐
    protected override void Awake ()
    {
        base.Awake();

        //获取_showPage子节点并显示
		Transform pageobj = PopUp.Find(_showPage);
	    if(pageobj)
		    pageobj.gameObject.SetActive(true);
	    soundPath = "LevelPop/" + _showPage;
	    AudioClip clip = Resources.Load<AudioClip>(soundPath);
	    if (clip)
	    {
		    audioGuid = AudioManager.Instance.PlayMusic(clip);
	    }
		// With no clip found, the wait is zero and the pop-up closes almost at once.
		StartCoroutine(delayClose(clip ? clip.length : 0f));

    }

	IEnumerator delayClose(float delay)
	{
		yield return new WaitForSeconds(delay);
		Close();
	}

    protected override void Close()
    {
		AudioManager.Instance.StopMusicByGUID(audioGuid);
	    base.Close();
    }

}
