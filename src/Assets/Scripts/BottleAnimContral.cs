using UnityEngine;
using System.Collections;
using Spine.Unity;

public class BottleAnimContral : MonoBehaviour {

	private SkeletonGraphic[] _bottleAnimations;
	private SkeletonGraphic _playingAnim;
	// Use this for initialization
	void Start () {
		_bottleAnimations = this.gameObject.GetComponentsInChildren<SkeletonGraphic>();
		foreach (var bottleAnim in _bottleAnimations)
		{
			bottleAnim.gameObject.SetActive (false);
		}
	}

	public void playAnim(int index)
	{
		_playingAnim = _bottleAnimations [index - 1];
		_playingAnim.gameObject.SetActive (true);
		_playingAnim.Skeleton.FindSlot ("6").a = 0;
		_playingAnim.AnimationState.SetAnimation (0,"animation",false);
		AudioManager.Instance.PlaySoundEffect ("UI/water_pour", 1F, 0F, true);
		StartCoroutine (showwater1(_playingAnim));
		StartCoroutine (delayBackTool(_playingAnim));
	}

	IEnumerator showwater1(SkeletonGraphic bottleAnim)
	{
		yield return new WaitForSeconds (0.4f);
		bottleAnim.Skeleton.FindSlot ("6").a = 1;
	}

	IEnumerator delayBackTool(SkeletonGraphic bottleAnim)
	{
		yield return new WaitForSeconds (2.3f);
		bottleAnim.gameObject.SetActive (false);
	}
}
