/*
 * Scrubbing tool that clears a list of bubble objects. While it hovers an enabled target, each
 * bubble near any trigger point shrinks a little and is destroyed once small, and a progress bar
 * shows the removed share. When the list empties, the target is disabled, onComplete fires, and
 * the tool finishes and goes home.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;


public class BubbleRemoveTool : CollisionTriggerTool
{
    private ProgressBar _proBar;
    public List<Transform> _bubble;
    public List<Transform> TriggerPos;
    public float triggerRadius = 0.5f;
    private bool _ishideshower = false;
    /// <summary>
    /// 255 marks an unset maximum; the first drag replaces it with the bubble count at that moment.
    /// </summary>
    public int _maxCount = 255;
    [Tooltip("偏移量")]
    public Vector3 _posDeltaIndicator = Vector3.zero;

    [SerializeField]
    protected UnityEvent m_onComplete = new UnityEvent();
    public UnityEvent onComplete { get { return m_onComplete; } }

    protected override void Start()
    {
        base.Start();
        _proBar = ProgressBar.AddBarToScene();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (_maxCount == 255)
        {
            _maxCount = _bubble.Count;
        }
        if (_proBar != null)
        {
            _proBar.showProgress();
            // Removed share in percent: _maxCount 10 with 4 left gives (10-4)/10*100 = 60. The 1f
            // avoids integer division.
            _proBar.SetPersent(1f * (_maxCount - _bubble.Count) / _maxCount * 100);
        }
        if (!_ishideshower)
        {
            _ishideshower = true;
        }
    }

    public override void showIndicators()
    {
        foreach (Collider2D c in colliders)
        {
            if (c.enabled && c.gameObject.activeSelf)
            {
                Indicators.Instance.showIndicator(c.bounds.center + _posDeltaIndicator, c.gameObject.name,
                    ToolTips.Direction.FACE_DEFAULT, toolTipsPrefab);
            }
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        _proBar.hideProgress(0);
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (var collider in hoverObjs)
        {
            if (collider.enabled)
            {
                for (int i = 0, ni = TriggerPos.Count; i < ni; i++)
                {
                    // A bubble within reach of two trigger points shrinks twice in one report.
                    RemoveBubble(TriggerPos[i].position, triggerRadius);
                }

                //触发完成的判定
                if (_proBar != null)
                {
                    _proBar.SetPersent(1f *(_maxCount - _bubble.Count) /_maxCount*100);
                }
                if (_bubble.Count == 0)
                {
                    collider.enabled = false;
                    print("finishTool");
                    m_onComplete.Invoke();
                    finishTool();
                    removeIndicators();
                    SetDragEnable(false);
                    SetTouchEnable(false);
                    m_drag.BackPosition();
                    _proBar.hideProgress(0.7f);
                }
            }
            break;
        }
    }

    /// <summary>
    /// 削除泡泡的实现方法
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="radius"></param>
    private void RemoveBubble(Vector3 pos, float radius)
    {
        List<int> removeIndex = new List<int>();
        for (int i = 0; i < _bubble.Count; i++)
        {
            if (_bubble[i] != null)
            {
                Vector3 d = _bubble[i].position - pos;
                // Squared distances skip the square root and include z. With radius 0.5, an offset
                // of (0.3, 0.3, 0) gives 0.18 < 0.25, which is in reach.
                if (d.sqrMagnitude < radius * radius)
                {
                    Vector3 scale = _bubble[i].localScale;
                    scale.x -= 0.02f;
                    scale.y -= 0.02f;
                    _bubble[i].localScale = scale;
                    // Each in-reach report takes 0.02 off x and y, so a bubble at scale 1 goes
                    // after about 48 reports.
                    if (scale.x <= 0.05f)
                    {
                        removeIndex.Add(i);
                        Destroy(_bubble[i].gameObject);
                    }
                }
            }
            else
            {
                // Entries that already compare as null are queued for removal.
                removeIndex.Add(i);
            }
        }
        for (int i = 0; i < removeIndex.Count; i++)
        {
            // Destroy is deferred to frame end. A bubble destroyed in this pass still compares
            // non-null here and leaves the list on a later pass via the else branch above.
            if (removeIndex[i]<_bubble.Count && _bubble[removeIndex[i]] == null)
            {
                _bubble.RemoveAt(removeIndex[i]);
            }
        }
    }

    public override void finishTool()
    {
        base.finishTool();
        // Stops the drag sound whose id is held in m_dragingToolSoundId, then clears the id so it
        // is not stopped again.
        if (!string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }
    }
}
