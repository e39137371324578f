using UnityEngine;
using DG.Tweening;

// A tool tray: hidden (scale 0) until popTools, hidden again by hideTools; it stays active so its tools can be found.
public class ToolsPlate : MonoBehaviour
{
    private Vector3 m_scale;
    private Tween m_tween;

    protected void Awake()
    {
        m_scale = transform.localScale;
        transform.localScale = Vector3.zero;
    }

    public void popTools()
    {
        gameObject.SetActive(true);
        if (m_tween != null)
        {
            m_tween.Kill();
        }
        m_tween = transform.DOScale(m_scale, 0.3f).SetEase(Ease.OutBack);
    }

    public void hideTools(float delay = 0)
    {
        if (m_tween != null)
        {
            m_tween.Kill();
        }
        m_tween = transform.DOScale(Vector3.zero, 0.3f).SetDelay(delay);
    }
}
