using UnityEngine;

// The tray of second-level tools: loads a set from Resources in place of the last one.
public class SecondTools : ToolsPlate
{
    private Transform m_current;

    public Transform loadSecondTools(string path)
    {
        if (m_current != null)
        {
            m_current.gameObject.SetActive(false);
            Destroy(m_current.gameObject);
        }
        GameObject tools = Instantiate(Resources.Load<GameObject>(path));
        tools.transform.SetParent(transform, false);
        m_current = tools.transform;
        return m_current;
    }
}
