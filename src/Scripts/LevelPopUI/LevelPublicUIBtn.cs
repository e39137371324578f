/*
 * Wires the optional Home and Album buttons. Home shows PopCommManager dialog 1, whose callback
 * replaces the scene with "Map"; Album opens PhotoBoxManager.
 */
using System;
using UnityEngine;

public class LevelPublicUIBtn : MonoBehaviour
{
	private static Action la;

	void Start () 
	{
		
	}
	
	void OnEnable()
	{
	    // Either button may be left unassigned. Listeners added here are removed in OnDisable, so
	    // re-enabling does not stack duplicates.
	    if (_BtnHome)
	    {
	        _BtnHome.GetComponent<UIButtonDown>().AddListener(homeUITouch);
	    }

	    if (_BtnCamera)
	    {
	        _BtnCamera.GetComponent<UIButtonDown>().AddListener(cameraTouch);
	    }
	}

    void OnDisable()
    {
        if (_BtnHome)
        {
            _BtnHome.GetComponent<UIButtonDown>().RemoveListener(homeUITouch);
        }

        if (_BtnCamera)
        {
            _BtnCamera.GetComponent<UIButtonDown>().RemoveListener(cameraTouch);
        }
    }

    // Home按钮相关
    public Transform _BtnHome;

    private void homeUITouch()
	{
	    PopCommManager.Show(1,() =>
	    {
	        MySceneManager.Instance.replaceSceneNoAds("Map", true, 0.3f);
	    });
	}

    // Album按钮相关
    public Transform _BtnCamera;

    private void cameraTouch()
	{
        PhotoBoxManager.Show();
	}
}
