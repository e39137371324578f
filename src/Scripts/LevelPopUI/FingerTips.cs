using UnityEngine;
using DG.Tweening;

// The hand that shows the player what to do (prefab "FingerTips" on /Canvas): a looping press or move.
public class FingerTips : MonoBehaviour
{
    public static FingerTips Create()
    {
        GameObject finger = Instantiate(Resources.Load<GameObject>("FingerTips"));
        finger.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        return finger.GetComponent<FingerTips>();
    }

    public void showScale(Vector3 pos, Vector3 from, Vector3 to, float duration, int loops = -1)
    {
        DOTween.Kill(transform);
        transform.position = pos;
        transform.localScale = from;
        transform.DOScale(to, duration).SetLoops(loops, LoopType.Yoyo);
    }

    public void showTips(Vector3 start, Vector3 end, float duration, int loops)
    {
        DOTween.Kill(transform);
        transform.position = start;
        transform.DOMove(end, duration).SetLoops(loops, LoopType.Restart);
    }
}
