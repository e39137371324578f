/*
 * Keeps the level's tools in a registry for lookup by name and puts unlock locks on them. At
 * Start, when toolsPlate is set, the BaseTool components under it are gathered into one array and
 * stored in m_toolsList, which getTool searches in order. lockTool checks UnlockManager with an id
 * built by getToolLockId or get2ndToolLockId. If the tool is still locked, it marks the tool
 * locked and attaches a LockIcon whose unlock callback plays particles and unlocks the tool.
 */
using UnityEngine;
using System.Collections.Generic;


public class L1LabUI:UIManager {
    public Sprite        lockSprite;
    public ToolsPlate   toolsPlate;

	/// <summary>
	/// Holds one array per AddTools call; only initTools adds one.
	/// </summary>
	private List<BaseTool[]> m_toolsList = new List<BaseTool[]>();
    protected override void Start(){
        if (toolsPlate != null) {
            initTools();
        }
	}

    /// <summary>
    /// 初始化一二级工具
    /// </summary>
    private void initTools() {
        // GetComponentsInChildren skips inactive objects by default, so tools that are inactive at
        // Start are never registered and getTool cannot find them.
        BaseTool[]  tools       = toolsPlate.GetComponentsInChildren<BaseTool>();
        AddTools(tools);
    }

    /// <summary>
    /// 获取二级工具ID
    /// </summary>
    /// <param name="obj"></param>
    public string get2ndToolLockId(GameObject obj) {
        // Example: an object named "bottle" gives "level1_2nd_bottle".
        return "level1_2nd_" + obj.name;
    }

    public string getToolLockId(BaseTool tool) {
        return "level1_1st_" + tool.toolName;
    }
    #region 一级工具

    private void AddTools(BaseTool[] tools) {
        m_toolsList.Add(tools);
    }

    //根据的名称查找工具
    public BaseTool getTool(string toolName) {
        foreach (BaseTool[] toolList in m_toolsList)
        {
            foreach (BaseTool tool in toolList)
            {
                // When two tools share a name, the first one found wins; if none matches, the
                // search returns null.
                if (tool.toolName.Equals(toolName))
                {
                    return tool;
                }
            }
        }
        return null;
    }

    public void lockTool(BaseTool tool, string toolLockId, StoreManager.MiniStoreType shopType) {

        UnlockManager.UnLockTime unLockTime = UnlockManager.UnLockTime.UnLockInTime;

        if (UnlockManager.instance.Islocked(unLockTime, toolLockId, shopType))
        {
            tool.SetLocked();

            LockIcon LI = tool.gameObject.AddComponent<LockIcon>();
            LI.unlockTime = unLockTime;
            LI.lockSprite = lockSprite;
            LI.id = toolLockId;
            LI.isLocked = true;
            LI.lockImgPos = new Vector3(30, -30, 0);
            LI.shopType = shopType;
            LI.UnlockedAction += delegate (LockIcon icon)
            {
                Unlocked(icon);
                tool.SetUnlocked();
            };
        }
    }

    private void Unlocked(LockIcon lockIcon)
    {
        //贴纸被解锁后动画
        GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("particles_dress1"));
        // The particles are parented under the root object "Content", which must exist, and then
        // placed at the icon's world position.
        obj.transform.SetParent(GameObject.Find("/Content").transform, false);
        obj.transform.position = lockIcon.transform.position;

        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }
    #endregion

}
