/*
 * Keeps plain listeners and object-taking listeners in two multicast delegates. On pointer down,
 * while enabled, it calls the plain ones first and then passes this object to the others.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

// A UI button that acts on press (pointer down); nothing while disabled.
public class UIButtonDown : MonoBehaviour, IPointerDownHandler
{
    private Action m_onDown;
    private Action<GameObject> m_onDownObj;

    public void AddListener(Action listener)
    {
        m_onDown += listener;
    }

    public void AddListener(Action<GameObject> listener)
    {
        m_onDownObj += listener;
    }

    /// <summary>
    /// Removes one plain listener; removing one that was never added leaves the delegate unchanged.
    /// </summary>
    public void RemoveListener(Action listener)
    {
        m_onDown -= listener;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!enabled)
            return;
        if (m_onDown != null)
            m_onDown();
        if (m_onDownObj != null)
            m_onDownObj(gameObject);
    }
}
