/*
 * Tracks the level's draggable tools and their purchase locks. Start collects the BaseTools under
 * toolsPlate. getTool searches them by name, and delayFinish finishes one after a delay. lockTool
 * gives a locked tool a LockIcon whose unlock event re-enables the tool and plays particles and a
 * sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class L6DatingUI : UIManager
{
	public Sprite lockSprite;
	public ToolsPlate toolsPlate;

	private List<BaseTool[]> m_toolsList = new List<BaseTool[]>();

	protected override void Start ()
	{
		if (toolsPlate != null) {
			initTools();
		}
	}

	private void initTools()
	{
		BaseTool[] tools = toolsPlate.GetComponentsInChildren<BaseTool>();
		AddTools(tools);
	}

	public string getToolLockId(BaseTool tool)
	{
		return "level6_1st_" + tool.toolName;
	}

  private void AddTools(BaseTool[] tools)
		{
			m_toolsList.Add(tools);
		}

	/// <summary>
	/// Linear search over every registered group; returns the first tool whose toolName matches, or
	/// null when none does.
	/// </summary>
	public BaseTool getTool(string toolName)
	{
		foreach (BaseTool[] tools in m_toolsList)
		{
			foreach (BaseTool tool in tools)
			{
				if (tool.toolName.Equals(toolName))
				{
					return tool;
				}
			}
		}
		return null;
	}

	public void delayFinishTool(string toolName, float time)
	{
		StartCoroutine(delayFinish(toolName, time));
	}

	private IEnumerator delayFinish(string toolName, float delay)
	{
		yield return new WaitForSeconds(delay);
		BaseTool tool = getTool(toolName);
		// An unknown name is ignored instead of throwing.
		if (tool != null)
		{
			tool.finishTool();
		}
	}

	public string getSecondToolLockId(BaseTool tool)
	{
		return "level6_second_" + tool.toolName;
	}

	public void lockTool(BaseTool tool, string toolLockId, StoreManager.MiniStoreType shopType)
	{
		UnlockManager.UnLockTime unLockTime = UnlockManager.UnLockTime.UnLockInTime;
		// A tool that is already unlocked is left alone; only locked tools get a LockIcon.
		if (UnlockManager.instance.Islocked(unLockTime, toolLockId, shopType))
		{
			tool.SetLocked();
			LockIcon lockIcon = tool.gameObject.AddComponent<LockIcon>();
			lockIcon.unlockTime = unLockTime;
			lockIcon.lockSprite = lockSprite;
			lockIcon.id = toolLockId;
			lockIcon.isLocked = true;
			lockIcon.lockImgPos = new Vector3(30, -30, 0);
			lockIcon.shopType = shopType;
			lockIcon.UnlockedAction += delegate(LockIcon icon) {
				tool.SetUnlocked();
				Unlocked(icon);
			};
		}
	}

	private void Unlocked(LockIcon lockIcon)
	{
		GameObject particles = Instantiate(Resources.Load<GameObject>("particles_dress1"));
		particles.transform.SetParent (GameObject.Find ("/Content").transform, false);
		particles.transform.position = lockIcon.transform.position;
		AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1F, 0F, true);
		Transform tranMask = lockIcon.transform.Find ("Mask");
		// While the icon's Mask child is still active, the drag component on that object is
		// switched off.
		if (tranMask != null && tranMask.gameObject.active) {
			lockIcon.GetComponent<UGUIDrag>().enabled = false;
		}
	}

}
