/*
 * Creates a hidden bar under /Canvas, then shows it, sets its fill and hides it either at once or
 * after a delay. showProgress stops any pending delayed hide, so an earlier hideProgress cannot
 * switch off a bar that is shown again.
 */
using System.Collections;
using UnityEngine;

// The progress bar of a tool (prefab "ProgressBar" on /Canvas): its child "fill" is scaled along x to the percent.
public class ProgressBar : MonoBehaviour
{
    private Transform m_fill;

    public static ProgressBar AddBarToScene()
    {
        GameObject bar = Instantiate(Resources.Load<GameObject>("ProgressBar"));
        bar.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        bar.SetActive(false);
        return bar.GetComponent<ProgressBar>();
    }

    void Awake()
    {
        m_fill = transform.Find("fill");
    }

    public void showProgress()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
    }

    public void SetPersent(float persent)
    {
        Vector3 scale = m_fill.localScale;
        // The percent is clamped to 0..100 and mapped to an x scale of 0..1; for example, 150
        // gives 1 and 42 gives 0.42.
        scale.x = Mathf.Clamp(persent, 0, 100) / 100f;
        m_fill.localScale = scale;
    }

    public void hideProgress(float delay)
    {
        // An inactive object cannot start a coroutine, so a bar that is already hidden returns
        // here.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (delay <= 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine(hide(delay));
        }
    }

    IEnumerator hide(float delay)
    {
        yield return new WaitForSeconds(delay);
        gameObject.SetActive(false);
    }
}
