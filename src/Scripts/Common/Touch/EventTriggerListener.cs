/*
 * Get returns the single listener on an object and adds one on first use, so every caller shares
 * its OnDown and OnClick. Each pointer down or click calls the matching delegate with the object
 * and the event data, unless the component is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// Pointer down / click of a UI object as delegates of (object, event data).
public class EventTriggerListener : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    public delegate void VoidDelegate(GameObject go, PointerEventData eventData);

    public VoidDelegate OnDown;
    public VoidDelegate OnClick;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
            listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (enabled && OnDown != null)
            OnDown(gameObject, eventData);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (enabled && OnClick != null)
            OnClick(gameObject, eventData);
    }
}
