using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

// Moves dragTarget with the pointer, reports the colliders under it to its own object, tells its BaseTool of begin and end.
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform dragTarget;                    // its own transform unless set
    public bool sendHoverEvent;
    public string onHoverMethodName;                // receives the enabled Collider2D[] under dragTarget
    public string onHoverOutMethodName;             // when it leaves them

    private BaseTool m_tool;
    private Vector3 m_startPos;                     // local position where the drag began
    private Vector3 m_offset;
    private bool m_dragging;
    private bool m_began;                           // a drag began whose end its tool has not been told yet
    private bool m_hovering;
    private bool m_backing;

    void Awake()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
        m_startPos = dragTarget.localPosition;
    }

    BaseTool tool
    {
        get
        {
            if (m_tool == null)
            {
                m_tool = GetComponent<BaseTool>();
            }
            return m_tool;
        }
    }

    bool canDrag()
    {
        return enabled && !m_backing && (tool == null || tool.IsDragEnable());
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!canDrag())
        {
            return;
        }
        m_dragging = true;
        m_began = true;
        m_startPos = dragTarget.localPosition;
        m_offset = dragTarget.position - (Vector3)eventData.position;
        if (tool != null)
        {
            tool.DragBegin(this, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_dragging)
        {
            return;
        }
        if (!canDrag())
        {
            m_dragging = false;                     // stopped by its tool or scene: the rest of this drag is ignored
            return;
        }
        dragTarget.position = (Vector3)eventData.position + m_offset;
        if (sendHoverEvent)
        {
            checkHover();
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_began)
        {
            return;
        }
        bool stopped = !m_dragging || !canDrag();   // stopped half-way: it ends for the tool, and moves no more
        m_dragging = false;
        endForTool(eventData);
        if (stopped)
        {
            return;
        }
        if (m_hovering)
        {
            hoverOut();
        }
        if (canDrag())
        {
            BackPosition();
        }
    }

    // Switched off while held, it hears no release (as in Unity): the drag ends for its tool now.
    void OnDisable()
    {
        if (m_began)
        {
            endForTool(null);
        }
    }

    void endForTool(PointerEventData eventData)
    {
        m_began = false;
        if (tool != null)
        {
            tool.DragEnd(this, eventData);
        }
    }

    void checkHover()
    {
        List<Collider2D> hits = new List<Collider2D>();
        foreach (Collider2D col in Physics2D.OverlapPointAll(dragTarget.position))
        {
            if (col.enabled && !col.transform.IsChildOf(transform))
            {
                hits.Add(col);
            }
        }
        if (hits.Count > 0)
        {
            m_hovering = true;
            if (!string.IsNullOrEmpty(onHoverMethodName))
            {
                SendMessage(onHoverMethodName, hits.ToArray());
            }
        }
        else if (m_hovering)
        {
            hoverOut();
        }
    }

    void hoverOut()
    {
        m_hovering = false;
        if (!string.IsNullOrEmpty(onHoverOutMethodName))
        {
            SendMessage(onHoverOutMethodName);
        }
    }

    // Tweens back to where the drag began; then the tool may be touched and dragged again.
    public void BackPosition()
    {
        m_dragging = false;
        m_hovering = false;
        m_backing = true;
        dragTarget.DOLocalMove(m_startPos, 0.3f).OnComplete(() =>
        {
            m_backing = false;
            if (tool != null)
            {
                tool.SetDragEnable(true);
                tool.SetTouchEnable(true);
            }
        });
    }
}
