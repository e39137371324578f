/*
 * Base for drag tools that succeed by touching target colliders. Hovered colliders reported by the
 * drag component are cut down to this tool's own targets and passed to the overridable
 * OnToolHover, where subclasses decide success, usually by disabling the touched collider and
 * finishing. Drag begin and end show and clear indicators over the targets and play or stop an
 * optional particle effect. Targets come from colliders, or from a rescan of collidersContainer
 * when it is set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;

public class CollisionTriggerTool : BaseTool
{
    /********  Header  ********/

    [Space]
    [Header("Collision Trigger Tool")]

    /********  Property  ********/

    public Collider2D[] colliders;

    public Transform collidersContainer; // 如果不指定colliders, 就使用collidersContainer作为collider的容器，可以同时监测多个collider trigger

    public bool UpdateColsStartDrag;

    public ToolTips toolTipsPrefab;

    public bool IsShowToolTips = true;                          // 使用拖拽的工具是否一边拖拽一边需要显示可拖拽的区域

    public ParticleSystem dragingParticle;

    [SerializeField]
    private UnityEvent m_onHoverCollisions = new UnityEvent(); // 工具碰撞器的碰撞事件

    public UnityEvent onHoverCollisionsEvt                          // 工具碰撞器的碰撞事件
    {
        get { return m_onHoverCollisions; }
    }

    /********  Variable  ********/

    private bool isHovered;

    /********  Method  ********/

    protected override void Start()
    {
        base.Start();
        if (m_drag)
        {
            m_drag.sendHoverEvent = true;
            // These strings must match doOnToolHover and doOnToolHoverOut below; renaming either
            // method breaks the hover link.
            m_drag.onHoverMethodName = "doOnToolHover";
            m_drag.onHoverOutMethodName = "doOnToolHoverOut";
        }

        updateContainer();
    }

    public void updateContainer()
    {
        // The container wins over inspector-set colliders. GetComponentsInChildren also returns a
        // Collider2D on the container itself and skips inactive children.
        if (collidersContainer != null)
        {
            this.colliders = collidersContainer.GetComponentsInChildren<Collider2D>();
        }
        else if (this.colliders == null)
        {
            // An empty array keeps the loops over colliders from throwing when nothing was
            // assigned.
            this.colliders = new Collider2D[0];
        }
    }

    protected void doOnToolHover(Collider2D[] hoverObjs)
    {
        // Reports arriving while the tool is disabled are dropped, leaving isHovered unchanged.
        if (!IsToolEnable()) return;

        Collider2D[] hoveredColliders = filterColliders(hoverObjs);
        // Subclasses are called even with an empty array; their foreach loops then do nothing.
        OnToolHover(hoveredColliders);
        if (hoveredColliders.Length > 0)
        {
            isHovered = true;
        }
        else
        {
            // An empty filtered result counts as leaving, so touching only foreign colliders ends
            // an earlier hover.
            doOnToolHoverOut();
        }
    }

    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
        if (hoverObjs != null && hoverObjs.Length > 0)
        {
            m_onHoverCollisions.Invoke();
        }
    }

    protected void doOnToolHoverOut()
    {
        // isHovered makes OnToolHoverOut fire once per hover, not on every empty report.
        if (isHovered)
        {
            isHovered = false;
            OnToolHoverOut();
        }
    }

    protected virtual void OnToolHoverOut()
    {
    }

    /// <summary>
    /// 一边拖拽一边显示此次拖拽命中的区域，一边进行成功的判定
    /// </summary>
    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        // Rescanning here picks up targets activated after Start.
        if (UpdateColsStartDrag)
        {
            updateContainer();
        }
        if (IsShowToolTips && IsToolEnable())
        {
            showIndicators();
        }
        if (dragingParticle)
        {
            dragingParticle.Play();
        }
    }

    /// <summary>
    /// 去掉触碰成功的指示器
    /// </summary>
    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        removeIndicators();

        if (dragingParticle)
        {
            dragingParticle.Stop();
        }
    }

    

    private bool inColliders(Collider2D _col)
    {
        if (colliders != null)
        {
            foreach (Collider2D c in colliders)
            {
                // Matching is by GameObject, so any Collider2D on a target's object counts.
                if (c.gameObject == _col.gameObject)
                {
                    return true;
                }
            }
        }
        
        return false;
    } 

    protected Collider2D[] filterColliders(Collider2D[] hoverObjs)
    {
        // Keeps the order of hoverObjs, which must not be null.
        System.Collections.ArrayList container = new System.Collections.ArrayList();
        foreach (Collider2D c in hoverObjs)
        {
            if (inColliders(c))
            {
                container.Add(c);
            }
        }
        return (Collider2D[])container.ToArray(typeof(Collider2D));
    }

    /********  方法  ********/

    //删除colliders列表中指定对象。
    public void removeCollider(Collider2D collider)
    {
        System.Collections.ArrayList container = new System.Collections.ArrayList();
        // Entries on the collider's GameObject are dropped. If collidersContainer is set, the next
        // updateContainer rescans and restores them.
        foreach (Collider2D c in colliders)
        {
            if (c.gameObject != collider.gameObject)
            {
                container.Add(c);
            }
        }
        colliders = (Collider2D[])container.ToArray(typeof(Collider2D));
    }

    //显示全部active状态碰撞区域的指示器。
    public virtual void showIndicators()
    {
        foreach (Collider2D c in colliders)
        {   
            // Disabled or inactive targets, such as used ones, get no indicator.
            if(c.enabled && c.gameObject.activeSelf)
            {  
                showIndicator(c);
            }
        }
    }



    //显示collider所在区域指示器。
    public void showIndicator(Collider2D col)
    {
        // Naming the indicator after the target's GameObject lets removeIndicator delete just that
        // one.
        Indicators.Instance.showIndicator(col.bounds.center, col.gameObject.name, ToolTips.Direction.FACE_DEFAULT, toolTipsPrefab);
    }

    //删除所有指示器
    public void removeIndicators()
    {
        Indicators.Instance.removeIndicators();
    }

    //删除特定指示器
    public void removeIndicator(string indicatorName)
    {
        Indicators.Instance.removeIndicator(indicatorName);
    }
}
