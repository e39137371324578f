/*
 * Runs a stirring-machine pop-up. showStirMechine scales the root in, shows the mask and panel,
 * wires the finger-tip's parent button and pulses the finger tip after 0.6 s. Stirring starts
 * through playDaly, either from a touch on "Switch" or from dragBotHover. playDaly shows _instr2,
 * plays the animation and looping audio, and after 4.5 s stops both and fades in the shine. After
 * 2 more seconds it invokes _actionFinish and hides.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System;
using UnityEngine.UI;

public class stirContral : MonoBehaviour {
	public GameObject _instr2;
	public Animator _panelAnimator;
	public CollisionTriggerTool _dragBot;

	Image _Mask;
	Transform _PopUp;
	public FingerTips _fingerTip;
	public Action _actionFinish;
	Transform _tempSwitch;
	public Image _shine;
	string stiraudioid;
	void Start () {
		_Mask=transform.Find ("Mask").GetComponent<Image> ();
		_PopUp=transform.Find ("PopUp");
		preHide ();
	}

	void preHide(){

	}

	public void showStirMechine(){
		transform.DOScale (Vector3.one, 0.3f).OnComplete (showMaskPop);
	}

	void showMaskPop(){
		_Mask.DOFade (0.6f, 0.4f);
		_PopUp.DOScale (Vector3.one, 0.3f).SetDelay (0.2f).SetEase(Ease.OutBack);
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_open", 1, 0, true);
		_tempSwitch = _fingerTip.transform.parent;
		// The listener is added to the finger tip's parent, so the finger tip must be a child of
		// the switch button.
		_tempSwitch.GetComponent<UIButtonDown> ().AddListener (switchTouch);
		StartCoroutine (showFingerTips ());
	}

	IEnumerator showFingerTips(){
		yield return new WaitForSeconds (0.6f);
		if (_fingerTip)
			_fingerTip.showScale (_fingerTip.transform.position, new Vector3 (1,1,1), new Vector3 (0.7f,0.7f,1), 0.8f, -1);
	}

	void switchTouch(GameObject obj){
		// Only the object named "Switch" starts stirring. The button is disabled so another press
		// cannot start a second playDaly.
		if (obj.name == "Switch") {
			obj.GetComponent<UIButtonDown> ().enabled = false;
			StartCoroutine (playDaly ());
			obj.transform.Find ("on").gameObject.SetActive (true);
			Destroy (_fingerTip.gameObject);
		}
	}

	public void dragBotHover() {
		_dragBot.SetDragEnable(false);
		_dragBot.SetTouchEnable (false);
		_dragBot.removeIndicators ();
		_dragBot.GetComponent<UGUIDrag> ().enabled = false;
		// The bot snaps to a fixed local position once dragging is turned off.
		_dragBot.transform.localPosition = new Vector3 (3.3f, -35, 0);
		StartCoroutine (playDaly ());
	}

	IEnumerator playDaly(){
		yield return new WaitForSeconds (0.6f);
		_instr2.SetActive (true);
		startPlayStir ();
	}

	void startPlayStir(){
		_panelAnimator.Play ("stirMachine");
		// The returned id is kept so finishdelay can stop this exact looping sound.
		stiraudioid = AudioManager.Instance.PlayMusic ("UI/stir", 1, true, false, true);
		StartCoroutine (finishdelay ());
	}

	IEnumerator finishdelay(){
		yield return new WaitForSeconds (4.5f);
		AudioManager.Instance.StopMusicByGUID (stiraudioid);
		// Speed 0 freezes the animation on its current frame instead of resetting it.
		_panelAnimator.speed = 0;
		_shine.DOFade (1, 1.5f);
		showToolParticlesUI (transform.position);
		yield return new WaitForSeconds (2f);
		// If no callback is set, hideSelf never runs and the pop-up stays on screen.
		if (_actionFinish != null) {
			_actionFinish ();
			StartCoroutine (hideSelf ());
		}
	}

	IEnumerator hideSelf(){
		yield return new WaitForSeconds (0.6f);
		_PopUp.DOScale (Vector3.zero, 0.4f);
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_open", 1, 0f, true);
		_Mask.DOFade (0, 0.4f).OnComplete (() => {
			transform.DOScale (Vector3.zero, 0.3f).OnComplete (() => {
				Destroy (gameObject);
			});
			showToolParticles (transform.position);
		});
	}

	protected void showToolParticles(Vector3 pos) {
		GameObject obj = Instantiate (Resources.Load<GameObject> ("1toolstar"));
		obj.transform.SetParent (GameObject.Find ("/Canvas").transform, false);
		obj.transform.position = pos;
		AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1, 0f, true);
	}

	protected void showToolParticlesUI(Vector3 pos) {
		// Same as showToolParticles except that it loads the "1toolstarUI" prefab.
		GameObject obj = Instantiate (Resources.Load<GameObject> ("1toolstarUI"));
		obj.transform.SetParent (GameObject.Find ("/Canvas").transform, false);
		obj.transform.position = pos;
		AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1, 0f, true);

	}
}
