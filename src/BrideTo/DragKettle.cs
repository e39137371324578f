/*
 * Drag tool that completes a kettle step when it is dropped on an enabled collider. It ends
 * dragging, pops the target from 0.6 scale up to full size, hides the tool image and reports to
 * MakeKettle. finishTool also stops any drag sound and spawns a star effect with a shine sound.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;

public class DragKettle : CollisionTriggerTool 
{
	public MakeKettle _makeKettle;
	protected override void OnToolHover (Collider2D[] hoverObjs)
	{
		// Only the first hovered collider is checked; the break runs whether or not that collider
		// was enabled.
		foreach (Collider2D col in hoverObjs)
		{
			if (col.enabled)
			{
				dragSuccess(col);
			}
			break;
		}
	}
	void dragSuccess(Collider2D col)
	{

		finishTool ();
		removeIndicators();
		SetDragEnable(false);
		SetTouchEnable(false);

		var target = col.transform;
		target.localScale = new Vector3(0.6f,0.6f,0.6f);
		target.GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
		target.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
		tool_default_Image.color = new Vector4(1, 1, 1, 0);
		_makeKettle.finishOnce();


	}

    public override void finishTool()
    {
        base.finishTool();
        if (!string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }
        showToolParticlesdd (this.transform.position);
    }
    protected void  showToolParticlesdd (Vector3 pos)
    {
        GameObject endToolAni = Instantiate(Resources.Load<GameObject>("1toolstarUI"));
        endToolAni.transform.SetParent (GameObject.Find ("/Canvas").transform, false);
        endToolAni.transform.position = pos;
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }


}
