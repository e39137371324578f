/*
 * Plays a one-shot pouring animation for one of the child bottle skeletons. Start hides every
 * child SkeletonGraphic. playAnim then shows the chosen one, keeps slot "6" hidden for the first
 * 0.4 s, plays the pour sound and hides the bottle again after 2.3 s.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

public class BottleAnimContral : MonoBehaviour {

	private SkeletonGraphic[] _bottleAnimations;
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
		// The index is 1-based, so bottle 1 uses element 0 in the hierarchy order that
		// GetComponentsInChildren returns.
		SkeletonGraphic bottleAnim = _bottleAnimations [index - 1];
		bottleAnim.gameObject.SetActive (true);
		bottleAnim.Skeleton.FindSlot ("6").a = 0;
		bottleAnim.AnimationState.SetAnimation (0,"animation",false);
		AudioManager.Instance.PlaySoundEffect ("UI/water_pour", 1F, 0F, true);
		StartCoroutine (showwater1(bottleAnim));
		StartCoroutine (delayBackTool(bottleAnim));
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
