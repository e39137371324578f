/*
 * Controls a sprite switch that starts faded out and can be faded in by showSwitch. A touch is
 * acted on only after setSwitchTouchEnable. Each enable allows one touch. The "switchOn" child
 * appears only if the L4CompeteContent found under "/Content" reports checkT1_2Finish as true.
 */
using UnityEngine;
using DG.Tweening;

public class SwitchContral : MonoBehaviour {
	Transform _switchOn;
	L4CompeteContent _lScene;
	bool _isSwitchtouch;
	void Start () {
		_switchOn=transform.Find ("switchOn");
		_switchOn.gameObject.SetActive (false);
		transform.GetComponent < SpriteTouch >().onDown .AddListener ( OnSwitchTouchDown );
		_lScene = GameObject.Find ("/Content").GetComponent < L4CompeteContent > ();
		preHideself ();
	}

	void OnSwitchTouchDown(){
		if (_isSwitchtouch) {
			// The flag is cleared before the scene check, so a touch that fails the check still
			// uses up the enable.
			_isSwitchtouch = false;
			if (_lScene != null && _lScene.checkT1_2Finish ()) {
				_switchOn.gameObject.SetActive (true);
			}
		}

	}

	void preHideself(){
		transform.GetComponent < SpriteRenderer > ().DOFade (0, 0.1f);
	}

	public void showSwitch(){
		transform.GetComponent < SpriteRenderer > ().DOFade (1, 0.1f);
	}

	public void setSwitchTouchEnable(){
		_isSwitchtouch = true;
	}
}
