using UnityEngine;

// The rate-us pop-up ("RateUs"): either button closes it.
public class RateUsManager : PopUpUIManager
{
    public static void Show()
    {
        Show("RateUs");
    }

    protected override void Start()
    {
        PopUp.Find("BtnRate").GetComponent<UIButtonDown>().AddListener(Close);
        PopUp.Find("BtnLater").GetComponent<UIButtonDown>().AddListener(Close);
    }
}
