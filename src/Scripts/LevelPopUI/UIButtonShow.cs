/*
 * Each instance registers in a static list on Awake and leaves it on OnDestroy. ShowUIButton first
 * drops entries Unity reports as destroyed. It then tweens every enabled one from zero back to its
 * Awake scale, over 0.3 seconds with an OutBack overshoot.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

// An in-level button hidden (scale 0) until ShowUIButton shows every enabled one.
public class UIButtonShow : MonoBehaviour
{
    private static List<UIButtonShow> s_buttons = new List<UIButtonShow>();

    private Vector3 m_scale;

    void Awake()
    {
        m_scale = transform.localScale;
        transform.localScale = Vector3.zero;
        s_buttons.Add(this);
    }

    void OnDestroy()
    {
        s_buttons.Remove(this);
    }

    public static void ShowUIButton()
    {
        s_buttons.RemoveAll(b => b == null);
        foreach (UIButtonShow button in s_buttons)
        {
            if (button.enabled)
            {
                button.transform.DOScale(button.m_scale, 0.3f).SetEase(Ease.OutBack);
            }
        }
    }
}
