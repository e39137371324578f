/*
 * Runs a score pop-up that counts a displayed number up from 6 to 99, one step every few frames.
 * StartUpScore scales the root in, then fades the mask and pops the panel, and only then sets
 * _UpContral so Update starts counting. Counting pauses while a head-swap tween runs, and the step
 * interval changes each time a score milestone is reached. At 99 it fires particles and
 * _actionFinish, then hides and destroys itself.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System;
using UnityEngine.UI;

public class ScoreContral : MonoBehaviour {
	public Text _scoreEm;
	public Transform[] _otherHeads;
	public Transform _headEm;

	/// <summary>
	/// Tween durations per milestone, indexed by _nowIndex after it advances.
	/// </summary>
	float[] _moveTime= new float[]{ 0.2f, 0.3f, 0.3f, 0.3f, 0.3f, 0.7f, 0.7f };
	/// <summary>
	/// Frame threshold read at _nowIndex+1, so entry 0 applies before the first milestone.
	/// </summary>
	int[] _perNumCheck=new int[] { 2, 1, 1, 2, 4, 8, 20, 2 };
	/// <summary>
	/// Milestone scores; reaching _score[i] triggers the i-th head swap.
	/// </summary>
	int[] _score=new int[]{ 11, 24, 37, 46, 61, 79, 90};
	int _intScoreEm=6;
	int _nowIndex=-1;

	private int upNumPer;

	bool _UpContral;
	bool _isPlayingAction;
	Image _Mask;
	Transform _PopUp;
	public Action _actionFinish;

	void Start () {
		_Mask=transform.Find ("Mask").GetComponent<Image> ();
		_PopUp=transform.Find ("PopUp");
		preHide ();
	}

	void preHide(){
		
	}

	public void StartUpScore(){
		transform.DOScale (Vector3.one, 0.3f).OnComplete (showMaskPop);
	}

	void showMaskPop(){
		_Mask.DOFade (0.6f, 0.4f);
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_open", 1, 0, true);
		_PopUp.DOScale (Vector3.one, 0.3f).SetDelay (0.2f).SetEase(Ease.OutBack).OnComplete (()=>{
			_UpContral = true;
			AudioManager.Instance.PlayBgMusic ( "BGM/lv.4score", true ,true);
		});
	}

	void Update () {
		if(_UpContral&&!_isPlayingAction){
			// A step happens only when upNumPer exceeds the threshold. With threshold 2, upNumPer
			// goes 0,1,2,3, so the score rises on every fourth eligible frame.
			if(upNumPer>_perNumCheck[_nowIndex+1]){
				_intScoreEm++;
				upNumPer=0;
				_scoreEm.text=""+_intScoreEm;
				checkPlayAction();
				// This is reached only when no tween is running, so the final step still plays any
				// milestone swap before counting stops.
				if(_intScoreEm>=99){
					_UpContral=false;
					showToolParticles(transform.position);
					if(_actionFinish!=null){
						_actionFinish();
					}
					StartCoroutine (hideSelf ());
				}
			}else{
				upNumPer++;
			}
		}
	}

	void checkPlayAction(){
		// At most one milestone is taken per increment. The bound on _otherHeads keeps _nowIndex
		// within the heads that can be swapped.
		if(_nowIndex+1<_otherHeads.Length&&_intScoreEm==_score[_nowIndex+1]){
			_nowIndex++;
			playHeadAction();
			// Index 6 is the seventh milestone, score 90.
			if(_nowIndex==6){
				AudioManager.Instance.PlaySoundEffect ("Level_4/2 - Yes! I did it!", 1f, 0f, true);
			}
		}
	}

	void playHeadAction(){
		if(!_isPlayingAction){
			_isPlayingAction=true;
		}
		// Both y values are read before any tween starts, so the two heads trade their starting
		// heights.
		float _target1= _otherHeads [_nowIndex].localPosition.y;
		float _target2 = _headEm.localPosition.y;
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_open", 1, 0.15f, true);
		// Update stays blocked until this move finishes. The other head moves in the second half
		// of the same time span.
		_headEm.DOLocalMoveY (_target1, _moveTime[_nowIndex]).SetEase (Ease.InCirc).OnComplete (() => {
			_isPlayingAction = false;
		});
		_otherHeads [_nowIndex].DOLocalMoveY (_target2, _moveTime[_nowIndex]/2).SetDelay (_moveTime[_nowIndex]/2);
	}

	IEnumerator hideSelf(){
		yield return new WaitForSeconds (0.6f);
		_PopUp.DOScale (Vector3.zero, 0.4f);
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_open", 1, 0, true);
		_Mask.DOFade (0, 0.4f).OnComplete (() => {
			// The root is destroyed only after the mask fade and this shrink both complete.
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
}
