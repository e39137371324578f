/*
 * Shows the three target bottles as sprites on the children target_1 to target_3 and scales in
 * each one's "done" mark when that bottle is poured.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class bottleTargetcontral : MonoBehaviour {
	public List<Sprite> _textureSpr;
	private Image[] _targetBottle = new Image[3];

	private int[] _targetIndices = new int[3];
	// Use this for initialization
	void Start () {
		init_bottle();
	}

	private void init_bottle()
	{
		for (int i = 0; i < _targetBottle.Length; ++i) {
			_targetBottle[i] = transform.Find("target_" + (i+1)).GetComponent<Image>();
		}
	}

	public void setTargetBottle(int[] targetIndices)
	{
		// Looks the images up here if Start has not yet done so.
		if (_targetBottle[0] == null) {
			init_bottle ();
		}
		for (int i = 0; i < _targetBottle.Length; ++i) {
			// Sprites are indexed by bottle number minus one.
			_targetBottle[i].sprite = _textureSpr[targetIndices[i] - 1];
			_targetIndices[i] = targetIndices[i];
		}
	}

	public void showTargetDone(int index)
	{
		for (int i = 0; i < _targetIndices.Length; ++i) {
			if (_targetIndices[i] == index) {
				// The mark scales in after a 2 s delay, and only the first matching slot is
				// marked.
				_targetBottle[i].transform.Find("done").DOScale(new Vector3(1, 1, 1), 0.6f).SetDelay(2f);
				break;
			}
		}
	}
}
