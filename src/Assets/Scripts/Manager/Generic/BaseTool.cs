/*
 * A MonoBehaviour base for draggable level tools: it keeps a tool's name, its finished and locked
 * flags and two switches for touch and drag, and plays a click sound on pointer down. DragBegin
 * and DragEnd receive the UGUIDrag and forward to virtual hooks that subclasses can override; the
 * base hooks loop a drag sound between them and raise onDragBegin and onDragEnd. The UGUIDrag on
 * the same object is looked up in Awake, and again in Start if it was missing. IsToolEnable and
 * IsDragEnable combine the flags, and SetDragEnable(false) also stops a drag sound that is
 * playing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Base of the level tools: name, finished / locked state, touch and drag sounds, drag begin / end events.
public class BaseTool : MonoBehaviour, IPointerDownHandler
{
    public string toolName;                         // empty: the object's name
    public string clickToolSoundPath;               // played when the tool is touched
    public string dragingToolSoundPath;             // looped while the tool is dragged
    public Image tool_default_Image;                // the child "default" unless set

    public UnityEvent<BaseTool> onDragBegin = new UnityEvent<BaseTool>();
    public UnityEvent<BaseTool> onDragEnd = new UnityEvent<BaseTool>();

    protected UGUIDrag m_drag;
    protected string m_dragingToolSoundId;

    private bool m_dragEnable = true;
    private bool m_touchEnable = true;

    public bool toolFinished { get; private set; }

    public bool isToolLocked { get; private set; }

    public UGUIDrag drag
    {
        get { return m_drag; }
    }

    protected virtual void Awake()
    {
        // A null or empty name falls back to the GameObject's name, so a tool built as "tool3"
        // reports "tool3".
        if (string.IsNullOrEmpty(toolName))
        {
            toolName = gameObject.name;
        }
        m_drag = GetComponent<UGUIDrag>();
        // An Image set in the inspector wins; the "default" child is used only when none was set
        // and the child exists.
        Transform img = transform.Find("default");
        if (tool_default_Image == null && img != null)
        {
            tool_default_Image = img.GetComponent<Image>();
        }
    }

    protected virtual void Start()
    {
        // This covers a UGUIDrag added after this component's Awake has run, since that Awake
        // would have stored null.
        if (m_drag == null)
        {
            m_drag = GetComponent<UGUIDrag>();
        }
    }

    public virtual void finishTool()
    {
        // Finishing makes IsToolEnable false but leaves IsDragEnable unchanged.
        toolFinished = true;
    }

    public void SetLocked()
    {
        isToolLocked = true;
    }

    public void SetUnlocked()
    {
        isToolLocked = false;
    }

    public void SetDragEnable(bool enable)
    {
        m_dragEnable = enable;
        // Turning drag off also ends a looping drag sound, so a tool disabled in mid-drag goes
        // silent.
        if (!enable)
        {
            stopDragSound();
        }
    }

    public void SetTouchEnable(bool enable)
    {
        m_touchEnable = enable;
    }

    // false once finished, locked or touch is off
    public bool IsToolEnable()
    {
        return !toolFinished && !isToolLocked && m_touchEnable;
    }

    // whether its UGUIDrag may move it: a finished tool can still be moved until the scene disables the drag
    public bool IsDragEnable()
    {
        return m_dragEnable && m_touchEnable && !isToolLocked;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The click sound plays only while the tool is enabled and has a sound path.
        if (IsToolEnable() && !string.IsNullOrEmpty(clickToolSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(clickToolSoundPath);
        }
    }

    internal void DragBegin(UGUIDrag drag, PointerEventData eventData)
    {
        OnDragToolBegin(drag, eventData);
    }

    internal void DragEnd(UGUIDrag drag, PointerEventData eventData)
    {
        OnDragToolEnd(drag, eventData);
    }

    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            // The drag sound loops, and its id is kept so that stopDragSound can stop it later.
            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true);
        }
        onDragBegin.Invoke(this);
    }

    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        // The sound stops before onDragEnd is raised, so listeners run after it has stopped.
        stopDragSound();
        onDragEnd.Invoke(this);
    }

    private void stopDragSound()
    {
        if (!string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            // The id is cleared so that a second call, from SetDragEnable(false) and from the drag
            // end, does nothing.
            m_dragingToolSoundId = null;
        }
    }
}
