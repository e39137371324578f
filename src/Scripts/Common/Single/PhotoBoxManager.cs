using UnityEngine;

// The photo album pop-up ("PhotoBox"), closed by its close button.
public class PhotoBoxManager : PopUpUIManager
{
    public static void Show()
    {
        Show("PhotoBox");
    }

    protected override void Start()
    {
        PopUp.Find("BtnClose").GetComponent<UIButtonDown>().AddListener(Close);
    }
}
