using UnityEngine;

// A level-6 tool: on one of the two places of its container (collider name ending in 1 or 2) it tells L6DatingContent which.
public class L6DatingTool : CollisionTriggerTool
{
    public L6DatingContent _datingContent;

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D col in hoverObjs)
        {
            string colName = col.gameObject.name;
            int index = colName[colName.Length - 1] - '0';
            if (col.enabled && (index == 1 || index == 2))
            {
                col.enabled = false;
                removeIndicators();
                SetDragEnable(false);
                SetTouchEnable(false);
                m_drag.BackPosition();
                _datingContent.onToolHover(toolName, index);
            }
            break;
        }
    }
}
