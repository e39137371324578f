using System;
using UnityEngine;

// The common confirm pop-up ("PopComm"): "yes" closes it and runs onYes, "no" closes it.
public class PopCommManager : PopUpUIManager
{
    private Action _onYes;

    // type: the question asked (1: leave the level, the only one there is); the prefab holds its text.
    public static void Show(int type, Action onYes)
    {
        ((PopCommManager)Show("PopComm"))._onYes = onYes;
    }

    protected override void Start()
    {
        PopUp.Find("BtnYes").GetComponent<UIButtonDown>().AddListener(yes);
        PopUp.Find("BtnNo").GetComponent<UIButtonDown>().AddListener(Close);
    }

    void yes()
    {
        Close();
        if (_onYes != null)
            _onYes();
    }
}
