using UnityEngine;
using System.Collections;
using Spine.Unity;

public class BottleAnimContral : MonoBehaviour {

	private SkeletonGraphic[] _bottleAnimations;
	private SkeletonGraphic _perske;
	// Use this for initialization
	void Start () {
		_bottleAnimations = this.gameObject.GetComponentsInChildren<SkeletonGraphic>();
		foreach (var perske in _bottleAnimations)
		{
			perske.gameObject.SetActive (false);
		}
	}

	public void playAnim(int index)
	{
		_perske = _bottleAnimations [index - 1];
		_perske.gameObject.SetActive (true);
		_perske.Skeleton.FindSlot ("6").a = 0;
		_perske.AnimationState.SetAnimation (0,"animation",false);
		AudioManager.Instance.PlaySoundEffect ("UI/water_pour", 1F, 0F, true);
		StartCoroutine (showwater1(_perske));
		StartCoroutine (delayBackTool(_perske));
	}

	IEnumerator showwater1(SkeletonGraphic perske)
	{
		yield return new WaitForSeconds (0.4f);
		perske.Skeleton.FindSlot ("6").a = 1;
	}

	IEnumerator delayBackTool(SkeletonGraphic perske)
	{
		yield return new WaitForSeconds (2.3f);
		perske.gameObject.SetActive (false);
	}
}
