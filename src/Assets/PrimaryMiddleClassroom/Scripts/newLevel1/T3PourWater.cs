/*
 * Pouring tool for the third step: dropping it on an enabled target locks the tool, disables that
 * target so it cannot fire twice and starts the scene's pour, then a coroutine swaps the tool
 * picture and finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class T3PourWater : CollisionTriggerTool
{
    public L1LabContent _levelScene;
    public Sprite tool_Change_Img;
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
                _levelScene.T3playPourWater();
                StartCoroutine(waitTofinish());
            }
            break;
        }
    }

    IEnumerator waitTofinish()
    {
        // Total about 5.9 s: the image hides at 0.9 s, and 5 s later the changed sprite appears
        // and tool3finish is reported.
        yield return new WaitForSeconds(0.9f);
        tool_default_Image.DOFade(0, 0.01f);
        yield return new WaitForSeconds(5);
        tool_default_Image.sprite = tool_Change_Img;
        tool_default_Image.DOFade(1, 0.01f);
        finishTool();
        m_drag.BackPosition();
        _levelScene.tool3finish();
    }
}
