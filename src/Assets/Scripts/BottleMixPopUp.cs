/*
 * Show stores the caller's callback statically so the popup instance can invoke it from realFinish
 * with the chosen index before closing.
 */
using UnityEngine;

public class BottleMixPopUp : PopUpUIManager {

    private static System.Action<bool, int> _finishCallback = null;

    public static void Show(System.Action<bool, int> cb)
    {
        _finishCallback = cb;
        PopUpUIManager.Show("BottleMix", null);
    }

	public void realFinish(int hsvIndex)
	{
		if (_finishCallback != null)
        {
            _finishCallback(true, hsvIndex);
        }
        this.Close();	
	}
}
