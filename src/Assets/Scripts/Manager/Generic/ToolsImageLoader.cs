using System;
using UnityEngine;

// On a set of second-level tools: its confirm button (child "selectBtn", hidden until a tool is chosen) raises OnSelectItem.
public class ToolsImageLoader : MonoBehaviour
{
    public event Action OnSelectItem;

    private GameObject m_selectBtn;

    void Awake()
    {
        m_selectBtn = transform.Find("selectBtn").gameObject;
        m_selectBtn.SetActive(false);
        m_selectBtn.GetComponent<UIButtonDown>().AddListener(onSelectBtn);
    }

    public void showSelectBtn()
    {
        m_selectBtn.SetActive(true);
    }

    void onSelectBtn()
    {
        m_selectBtn.SetActive(false);
        if (OnSelectItem != null)
        {
            OnSelectItem();
        }
    }
}
