/*
 * Foaming tool that spawns bubbles. While dragged over an enabled target and moved far enough, it
 * places a random bubble prefab near the drag point as a child of that target, keeping minimum
 * spacing. A progress bar shows the filled share. Reaching maxCount disables the target's
 * collider, fires onComplete, and finishes the tool and sends it home.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class BubbleTool : CollisionTriggerTool
{
    [Tooltip("偏移量")]
    public Vector3 _posDeltaIndicator = Vector3.zero;

    public Transform[] bubblePrefabs;
    public int maxCount = 50;
    public float minDistance = 0.3f;
    public float maxDistance = 0.7f;
    public float minBubbleScale = 1;
    public float maxBubbleScale = 1.2f;
    public float movingCheck = 0.02f;
    private Vector2 m_dragPos;
    private List<Transform> m_Bubbles = new List<Transform>();

    private ProgressBar _proBar;

    public float progress
    {
        // Filled share of maxCount, e.g. 20 of 50 gives 0.4, shown as 40%.
        get { return 1f * m_Bubbles.Count / maxCount; }
    }

    public List<Transform> bubbles
    {
        get { return m_Bubbles; }
    }

    [SerializeField]
    protected UnityEvent _onCountChange = new UnityEvent();
    public UnityEvent onCountChange { get { return _onCountChange; } }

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
        if (_proBar != null)
        {
            _proBar.showProgress();
            _proBar.SetPersent(progress * 100);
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
        foreach (Collider2D collider in hoverObjs)
        {
            if (collider.enabled)
            {
                Vector2 newPos = m_drag.dragTarget.position;
                // m_dragPos updates on every enabled report, so only a move larger than
                // movingCheck between two consecutive reports adds a bubble.
                if (Vector2.Distance(newPos, m_dragPos) > movingCheck)
                {   
                    AddBubble(m_drag.dragTarget.position, collider.transform);
                    if (_proBar != null)
                    {
                        _proBar.SetPersent(progress * 100);
                    }
                }
                m_dragPos = newPos;
            }
            break;
        }
    }

    private void AddBubble(Vector3 worldPos, Transform parent)
    {
        // At the cap nothing is added, which also stops the completion block below from running
        // twice.
        if (m_Bubbles.Count >= maxCount)
        {
            return;
        }
        for (int j = 0; j < m_Bubbles.Count; j++)
        {
            Transform child = m_Bubbles[j];
            // Spacing is checked against the drop point before the random offset; destroyed
            // bubbles are skipped.
            if (child && Vector2.Distance(child.position, worldPos) <= minDistance)
            {
                return;
            }
        }

        Transform src = bubblePrefabs[UnityEngine.Random.Range(0, bubblePrefabs.Length)];
        Transform bubble = GameObject.Instantiate(src);
        bubble.SetParent(parent);

        // The bubble starts at the prefab's scale and tweens over 0.25 s to that scale times a
        // random factor between minBubbleScale and maxBubbleScale.
        Vector3 scale = src.localScale*UnityEngine.Random.Range(minBubbleScale, maxBubbleScale);
        bubble.DOScale(scale, 0.25f);
        bubble.position = worldPos;
        Vector3 localPos = bubble.localPosition;
        localPos.z = 0;

        float symbolX = UnityEngine.Random.value > 0.5f ? 1 : -1;
        float symbolY = UnityEngine.Random.value > 0.5f ? 1 : -1;

        // Local offsets fall between minDistance and maxDistance per axis, with random signs; the
        // z step for a 10th bubble (9 already listed) is -0.009.
        localPos += new Vector3(UnityEngine.Random.Range(minDistance, maxDistance)*symbolX,
            UnityEngine.Random.Range(minDistance, maxDistance)*symbolY, -m_Bubbles.Count*0.001f);
        // the depth step goes on the depth it was dropped at, where BubbleRemoveTool measures its reach
        bubble.localPosition = new Vector3(localPos.x, localPos.y, bubble.localPosition.z + localPos.z);
        m_Bubbles.Add(bubble);
        // onCountChange fires once per bubble added.
        _onCountChange.Invoke();

        if (m_Bubbles.Count >= maxCount)
        {
            m_onComplete.Invoke();
            // The parent must carry a Collider2D; once disabled, later hovers on it fail the
            // enabled check.
            parent.GetComponent<Collider2D>().enabled = false;
            finishTool();
            removeIndicators();
            SetDragEnable(false);
            SetTouchEnable(false);
            m_drag.BackPosition();
            _proBar.hideProgress(0.7f);
        }
    }

    public override void finishTool()
    {
        base.finishTool();
        if (!string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }
    }
}
