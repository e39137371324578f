using System;
using UnityEngine;

// A pop-up made from the Resources prefab of its name; its content is the child "PopUp".
public class PopUpUIManager : UIManager
{
    protected Transform PopUp;

    private Action _onClosed;

    public static PopUpUIManager Show(string prefab, Action onClosed = null)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>(prefab));
        PopUpUIManager popUp = go.GetComponent<PopUpUIManager>();
        popUp._onClosed = onClosed;
        return popUp;
    }

    protected override void Awake()
    {
        base.Awake();
        PopUp = _transform.Find("PopUp");
    }

    protected virtual void Close()
    {
        if (_onClosed != null)
            _onClosed();
        _onClosed = null;
        Destroy(gameObject);
    }
}
