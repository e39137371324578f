/*
 * Pouring tool used on two targets. Each hover on an enabled target disables that target, plays
 * the scene's pour for that collider and counts one use. A coroutine later reports that target
 * done. Once the count has reached two, it also finishes the tool and the step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class T4PourWater : CollisionTriggerTool
{
    public L1LabContent _levelScene;
    public Sprite tool_Change_Img;
    private int _finishNum = 0;

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D collider in hoverObjs)
        {
            if (collider.enabled)
            {
                removeIndicators();
                SetDragEnable(false);
                SetTouchEnable(false);
                collider.enabled = false;
                _levelScene.T4playPourWater(collider);
                
                _finishNum += 1;
                StartCoroutine(waitTofinish(collider));
            }
            break;
        }
    }

    IEnumerator waitTofinish(Collider2D col)
    {
        yield return new WaitForSeconds(1);
        tool_default_Image.DOFade(0, 0.01f);
        yield return new WaitForSeconds(5);
        // Unlike the other pour tools, this one keeps its sprite; the same image fades back in
        // after about 6 s.
        tool_default_Image.DOFade(1, 0.01f);
        _levelScene.finishOnce(col);
        if (_finishNum >= 2)
        {
            finishTool();
            _levelScene.tool4finish();
            
        }
        m_drag.BackPosition();
    }
}
