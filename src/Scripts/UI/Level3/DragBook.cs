/*
 * Handles one draggable book tool. When the tool is dropped over an enabled target collider, it
 * finishes itself, pops the target's parent book into view and reports to the shared
 * FinfBookContral, which tracks when all books are placed.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class DragBook : CollisionTriggerTool
{
    public FinfBookContral _boolcontral;
    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        // Only the first hovered collider is checked. The break runs whether or not that collider
        // is enabled, so a disabled first collider stops the others from being tried.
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
        finishTool();
        removeIndicators();
        SetDragEnable(false);
        SetTouchEnable(false);
        // The collider sits on a child of the visible book. The parent is reset to 0.6 scale and
        // full opacity, then tweens to 1 with an overshoot.
        Transform book = col.transform.parent;

        book.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        book.GetComponent<Image>().color = new Vector4(1, 1, 1, 1);

        book.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
        tool_default_Image.color = new Vector4(1, 1, 1, 0);
        _boolcontral.onOneDragSuccess();
    }



    public override void finishTool()
    {
        base.finishTool();
        if (!string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }
        showToolParticles(transform.position);
    }

    protected void showToolParticles(Vector3 pos)
    {
        GameObject gameParticles = Instantiate(Resources.Load<GameObject>("1toolstarUI"));
        gameParticles.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        gameParticles.transform.position = pos;
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

}
