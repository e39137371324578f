/*
 * Turns a drop or a tap into one OnPastered event carrying this tool and a target collider. The
 * hover overrides keep the first collider reported under the tool, and a drag that ends with one
 * stored and the tool enabled pastes onto it. A tap pastes onto the first entry of colliders.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

// A second-level sticker: dropped onto a collider of its container, or tapped (onto the first one), it raises OnPastered.
public class CollisionClickTool : CollisionTriggerTool, IPointerClickHandler
{
    public int toolIndex;

    public event Action<CollisionClickTool, Collider2D> OnPastered;

    private Collider2D m_hovered;

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        m_hovered = hoverObjs.Length > 0 ? hoverObjs[0] : null;
    }

    protected override void OnToolHoverOut()
    {
        m_hovered = null;
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        Collider2D col = m_hovered;
        // Cleared before pasting, so a later drop with no hover cannot reuse this target.
        m_hovered = null;
        if (col != null && IsToolEnable())
        {
            paste(col);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The dragging check keeps the release at the end of a drag from also counting as a tap.
        if (enabled && !eventData.dragging && IsToolEnable() && colliders != null && colliders.Length > 0)
        {
            paste(colliders[0]);
        }
    }

    void paste(Collider2D col)
    {
        if (OnPastered != null)
        {
            OnPastered(this, col);
        }
    }
}
