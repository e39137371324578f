/*
 * Instantiates the "LoadingMask" prefab from Resources, keeps the newest instance in a static
 * field, and destroys that instance after an optional delay when Remove is called.
 */
using System.Collections;
using UnityEngine;

public class LoadingMask : MonoBehaviour
{

    static LoadingMask _instance;

    public static void Show()
    {
        _instance = Instantiate(Resources.Load<LoadingMask>("LoadingMask"));
    }

    public static void Remove(float delay = 0)
    {
        if (_instance)
            _instance.StartCoroutine(_instance.Dispose(delay));
    }

    IEnumerator Dispose(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(_instance.gameObject);
        _instance = null;
    }
}
