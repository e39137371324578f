using UnityEngine;
using DG.Tweening;

// An indicator of a place where a tool may be used: named, put at a position, pulsing.
public class ToolTips : MonoBehaviour
{
    public enum Direction
    {
        FACE_DEFAULT
    }

    public void showIndicator(Vector3 pos, string name)
    {
        gameObject.name = name;
        transform.position = pos;
        transform.DOScale(transform.localScale * 1.2f, 0.4f).SetLoops(-1, LoopType.Yoyo);
    }

    // the indicator has one face: the direction is accepted and not drawn
    public void showIndicator(Vector3 pos, Direction direction, string name)
    {
        showIndicator(pos, name);
    }
}
