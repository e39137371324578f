/*
 * Drag tool for one mixing bottle. Both statics are shared by every bottle. _iscandrag lets only
 * one bottle be handled at a time, and toolFinishNum counts returned correct bottles, starting the
 * stir at three. Start resets both.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MixbottleTool : CollisionTriggerTool
{
    [SpaceAttribute]
    [HeaderAttribute("MixbottleTool Tool")]
    public L2MixContral _mixContral;
    public Sprite tool_Change_Img;
	public static bool _iscandrag = true;
	private static int toolFinishNum = 0;

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D item in hoverObjs)
        {
            // Only the first enabled collider counts; the loop stops there whether or not dragging
            // was open.
            if (item.enabled)
            {
                if (_iscandrag)
				{
					_iscandrag = false;
					this.SetDragEnable(false);
					this.SetTouchEnable(false);
					_mixContral.onBottleHover(this);
				}
                break;
            }
        }
    }

	protected override void Start()
	{
		base.Start ();
		initdata ();
	}
	public void initdata()
	{
		_iscandrag = true;
		toolFinishNum = 0;
	}
	public void changeToolImg()
	{
		StartCoroutine (delayBackTool());

	}

	IEnumerator delayBackTool()
	{
		yield return new WaitForSeconds (3.9f);
		tool_default_Image.sprite = tool_Change_Img;
		tool_default_Image.DOFade (1, 0.01f).OnComplete (()=>delayDragDisable());

		// This runs 3.9 s after a correct drop. The bottle returns with its new sprite, dragging
		// reopens for other bottles, and this bottle's own drag is disabled 0.8 s after the fade.
		m_drag.BackPosition();
		_iscandrag = true;
		toolFinishNum++;
		if (toolFinishNum >= 3) {
			_mixContral.finishAllDragBottle ();
		}
	}

	private void delayDragDisable ()
	{
		StartCoroutine (delayDragDis());
	}

	IEnumerator delayDragDis()
	{
		yield return new WaitForSeconds (0.8f);
		this.gameObject.GetComponent<UGUIDrag> ().enabled = false;

	}
}
