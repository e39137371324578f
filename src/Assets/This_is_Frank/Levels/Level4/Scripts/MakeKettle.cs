/*
 * Runs the kettle pop-up. It scales itself in, fades a backing mask and pops the panel, then waits
 * until every DragKettle child reports finished. finishOnce is the check: once all parts are done
 * and a listener is set, it calls _actionFinish, closes the pop-up and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class MakeKettle : MonoBehaviour 
{

	/// <summary>
	/// Gathered once in Start, so parts added later are not counted.
	/// </summary>
	private DragKettle[] _dragKetts;
	
	public System.Action _actionFinish;

	private UnityEngine.UI.Image _Mask;
	
	private Transform _PopUp;
	
	// Use this for initialization
	void Start () 
	{
		_dragKetts = transform.GetComponentsInChildren<DragKettle>();
		_Mask = transform.Find("Mask").GetComponent<UnityEngine.UI.Image>();
		_PopUp = transform.Find("PopUp");
		preHide();
	}
	
	private void preHide()
	{
	}
	
	public void showKettleMake()
	{
		transform.DOScale(Vector3.one,0.3f).OnComplete(showMaskPop);
	}
	
	private void showMaskPop()
	{
		_Mask.DOFade(0.6f,0.4f);
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
		_PopUp.DOScale(Vector3.one,0.3f).SetDelay(0.2f).SetEase(Ease.OutBack);
	}
	
	/// <summary>
	/// Does nothing until every part is finished, and also does nothing if no listener is attached.
	/// </summary>
	public void finishOnce()
	{
		bool _finish = true;
		for(int i =0;i<_dragKetts.Length;i++)
		{
			if(!_dragKetts[i].toolFinished)
			{
				_finish = false;
				break;
			}
		}
		
		if(_finish)
		{
			if(_actionFinish != null)
			{
				_actionFinish();
				StartCoroutine(hideSelf());
			}
		}
	}
	
	/// <summary>
	/// After 0.6 s it shrinks the panel and fades the mask over 0.4 s, then scales the root to zero
	/// over 0.3 s and destroys it.
	/// </summary>
	IEnumerator hideSelf()
	{
		yield return new WaitForSeconds(0.6f);
		_PopUp.DOScale(Vector3.zero,0.4f);
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
		_Mask.DOFade(0,0.4f).OnComplete(()=>
		{
			transform.DOScale(Vector3.zero,0.3f).OnComplete(() =>
			{
				Destroy(gameObject); 
			});
		});
	}
}
