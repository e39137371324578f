/*
 * Runs the first level-one tool. When the first target it reports has an enabled collider, the
 * tool locks, returns to its start position and opens VolcanoPop. A true result from the pop
 * finishes the step; a false one lets the tool be dragged again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class L1Tool1Drag : CollisionTriggerTool
{
    public L1LabContent _L1scene;

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D collider in hoverObjs)
        {
            if (collider.enabled)
            {
                
                SetDragEnable(false);
                SetTouchEnable(false);
                m_drag.BackPosition();
                removeIndicators();

                VolcanoPop.Show(popCallback);
                    
                AudioManager.Instance.PlaySoundEffect("Level_1/t1make them into one piece");
            }
            break;
        }
    }
    void popCallback(bool isfinish)
    {
        if (isfinish)
        {
            finishTool();
            _L1scene.tool1finish();
        }
        else
        {
            SetDragEnable(true);
            SetTouchEnable(true);
        }
    }
}
