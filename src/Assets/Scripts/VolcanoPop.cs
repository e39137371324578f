/*
 * A pop-up that tracks five draggable tools and closes itself when all of them are used. Each
 * finished tool's name ends in a digit from 1 to 5, which marks its entry in finishMark; once
 * every entry is set, _isfinish becomes true. Half a second after each finish, the tool loses drag
 * and its "default" image is dimmed. If all tools are done by then, the pop closes and passes
 * _isfinish to the callback given to Show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 第二关粉味火山调配U盘
/// </summary>
public class VolcanoPop : PopUpUIManager {
    /// <summary>
    /// Static, so only the callback from the latest Show call is kept; the parameterless Show
    /// clears it.
    /// </summary>
    private static System.Action<bool> _callBackVol = null;
    private bool _isfinish;

    private bool[] finishMark = new bool[] { false, false, false, false, false };

    public static void Show() {
        _callBackVol = null;
        Show("VolcanoPop");
    }

    public static void Show(System.Action<bool> cb) {
        _callBackVol = cb;
        Show("VolcanoPop");
    }

    protected override void Close() {
        if (_callBackVol != null) {
            _callBackVol(_isfinish);
        }
        base.Close();
    }

    public void vocFinishOne(VolcanoPopTool tool) {
        print("finishOne=====" + tool.gameObject.name);
        string objName = tool.gameObject.name;
        string num = objName.Substring(objName.Length-1,1);
        // Subtracting 48 ('0') from the digit character gives its value: "tool3" ends in '3' (51),
        // so index 3 sets finishMark[2]. A name ending in anything outside 1 to 5 marks nothing.
        int index = num[0]-48;

        if (index>0 && index<6) {
            finishMark[index-1] = true;
        }

        checkAllFinish();
        this.StartCoroutine(DisableDragAndCheckfinish(tool));
    }

    private IEnumerator DisableDragAndCheckfinish(VolcanoPopTool tool) {
        yield return new WaitForSeconds(0.5f);
        tool.GetComponent<UGUIDrag>().enabled = false;
        tool.transform.Find("default").GetComponent<Image>().color = new Color(0,0,0,0.5f);
        if (_isfinish) {
            Close();
        }
    }

    private void checkAllFinish() {
        bool isfinish = true;
        for (int i = 0; i < finishMark.Length; i++) {
            if (!finishMark[i]) {
                isfinish = false;
                break;
            }
        }

        if (isfinish) {
            _isfinish = true;
        }

    }
}
