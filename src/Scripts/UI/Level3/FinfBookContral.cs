/*
 * Tracks a group of DragBook children. The first successful drop plays a thank-you voice line.
 * Once every child reports toolFinished, it spawns star particles, waits one second, shrinks
 * itself to zero and tells the book scene the mini game is finished.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class FinfBookContral : MonoBehaviour
{

    public L3BookContent _bookScene;

    DragBook[] dragbooks;
    /// <summary>
    /// Ensures the thank-you voice plays only on the first drop.
    /// </summary>
    bool _onceVOplay;

    // Use this for initialization
    void Start()
    {
        dragbooks = transform.GetComponentsInChildren<DragBook>();
        print("===========" + dragbooks.Length);
    }

    public void onOneDragSuccess()
    {
        if (!_onceVOplay)
        {
            _onceVOplay = true;
            AudioManager.Instance.PlaySoundEffect("Level_3/That's it! Thank you");
        }

        bool finish = true;
        // With no DragBook children the loop never runs and finish stays true.
        for (int i=0;i< dragbooks.Length; i++)
        {
            if (!dragbooks[i].toolFinished)
            {
                finish = false;
                break;
            }
        }
        if (finish)
        {
            showToolParticles(transform.position);
            StartCoroutine(delayHideTh());
        }
    }

    private IEnumerator delayHideTh()
    {
        yield return new WaitForSeconds(1f);
        transform.DOScale(Vector3.zero, 0.5f);
        _bookScene.miniGameFinish();
    }


    protected void showToolParticles(Vector3 pos)
    {
        GameObject gameParticles = Instantiate(Resources.Load<GameObject>("1toolstarUI"));
        gameParticles.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        gameParticles.transform.position = pos;
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }
}
