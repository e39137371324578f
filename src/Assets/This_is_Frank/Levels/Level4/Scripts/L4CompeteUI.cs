/*
 * Collects the tools of both plates into one list at Start and answers name lookups from the level
 * script. On the second plate, the tools at odd indices (1, 3, 5 …) go through lockTool. lockTool
 * attaches a LockIcon only when the unlock manager still reports that id as locked.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
public class L4CompeteUI : UIManager {

	public ToolsPlate toolsPlate, toolsPlate2nd;
    public Sprite lockSprite;
    /// <summary>
    /// Holds one array per plate; getTool scans them in insertion order, so the main plate wins
    /// when two tools share a toolName.
    /// </summary>
    private List<BaseTool[]> m_toolsList = new List<BaseTool[]>();

    protected override void Start()
    {
        if (toolsPlate != null)
		{
			initTools();
		}
		if(toolsPlate2nd != null)
		{
			init2ndTools();
		}
    }

    private void initTools()
    {
        BaseTool[] tools = toolsPlate.GetComponentsInChildren<BaseTool>();
        AddTools(tools);
	}
	
	private void init2ndTools()
	{
		BaseTool[] tools = toolsPlate2nd.GetComponentsInChildren<BaseTool>();
        AddTools(tools);

		for(int i=0;i<tools.Length;i++)
		{
			if(i%2 == 1)
			{
				// The lock id is built from the GameObject name, while getToolLockId uses
				// toolName.
				lockTool(tools[i],get2ndToolLockId(tools[i]), StoreManager.MiniStoreType.DECORATION);
			}
		}
	}
	
	public string get2ndToolLockId (BaseTool obj)
	{
		return "level4_2nd_"+obj.name;
	}
	
	public string getToolLockId (BaseTool tool)
    {
        return "level4_1st_" + tool.toolName;
    }

    private void AddTools(BaseTool[] tools)
    {
        m_toolsList.Add(tools);
    }

    /// <summary>
    /// Returns the first tool whose toolName matches exactly, or null when none does.
    /// </summary>
    public BaseTool getTool(string toolName)
    {
		foreach(BaseTool[] tools in m_toolsList)
		{
			foreach(BaseTool tool in tools)
			{
				if(tool.toolName.Equals(toolName))
				{
					return tool;
				}
			}
		}
		return null;
    }
    //make lock Icon initial work
    public void lockTool(BaseTool tool, string toolLockId, StoreManager.MiniStoreType shopType)
    {
        // Only a locked tool is changed: it is set locked and given a LockIcon with this id, the
        // lock sprite and an icon offset of (30, -30). On unlock, the tool is unlocked and
        // Unlocked plays the feedback.
        if (UnlockManager.instance.Islocked(UnlockManager.UnLockTime.UnLockInTime, toolLockId, shopType))
        {
            tool.SetLocked();
            LockIcon lockComp = tool.gameObject.AddComponent<LockIcon>();
            lockComp.unlockTime = UnlockManager.UnLockTime.UnLockInTime;
            lockComp.lockSprite = lockSprite;
            lockComp.id = toolLockId;
            lockComp.isLocked = true;
            lockComp.lockImgPos = new Vector3(30f, -30f);
            lockComp.shopType = shopType;
            lockComp.UnlockedAction += delegate (LockIcon icon)
            {
                tool.SetUnlocked();
                Unlocked(icon);   
            };
        }
    }

    /// <summary>
    /// Plays particles under the root "/Content" object at the icon and plays a sound. Dragging
    /// stays disabled while the tool's "Mask" child is active.
    /// </summary>
    private void Unlocked(LockIcon lockIcon)
    {
        GameObject _particle1 = Instantiate<GameObject>(Resources.Load<GameObject>("particles_dress1"));
        _particle1.transform.SetParent(GameObject.Find("/Content").transform, false);
        _particle1.transform.position = lockIcon.transform.position;

        AudioManager.Instance.PlaySoundEffect("UI/shiny");

        Transform maskTrans = lockIcon.transform.Find("Mask");
        if (maskTrans != null && maskTrans.gameObject.active == true)
        {
            lockIcon.GetComponent<UGUIDrag>().enabled = false;
        }
    }
}
