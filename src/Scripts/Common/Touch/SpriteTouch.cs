using UnityEngine;
using UnityEngine.Events;

// Touch on a sprite with a collider: onDown when pressed, onClick when released over it.
public class SpriteTouch : MonoBehaviour
{
    public UnityEvent onDown = new UnityEvent();
    public UnityEvent onClick = new UnityEvent();

    void OnMouseDown()
    {
        if (enabled)
            onDown.Invoke();
    }

    void OnMouseUpAsButton()
    {
        if (enabled)
            onClick.Invoke();
    }
}
