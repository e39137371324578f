/*
 * Gathers the tool components under one or two plates into groups, finds a tool by name, and can
 * finish a named tool after a delay. It also locks tools whose time-based unlock id is still
 * locked. A locked tool gets a lock icon whose unlock callback plays a particle and sound, then
 * unlocks the tool. Start must run before getTool can find anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class L6MakeDressUi : UIManager {

	public Sprite lockSprite;
	public ToolsPlate toolsPlate;
	public ToolsPlate toolsPlate2;
	
	/// <summary>
	/// Each entry is one plate's tools, with the first plate's group added first, so getTool
	/// returns the first plate's tool when two share a name.
	/// </summary>
	private List<BaseTool[]> m_toolsList = new List<BaseTool[]> ();

	protected override void Start ()
	{
		if (toolsPlate != null) {
			initTools ();
		}
		if (toolsPlate2 != null) {
			BaseTool[] tools = toolsPlate2.GetComponentsInChildren<BaseTool> ();
			AddTools (tools);
		}
	}
	
	private void initTools ()
	{
		var tools = toolsPlate.GetComponentsInChildren<BaseTool> ();
		AddTools (tools);
	}

	public string getToolLockId (BaseTool tool)
	{
		return "level5_1st_" + tool.toolName;
	}
	
	private void AddTools (BaseTool[] tools)
	{
		m_toolsList.Add (tools);
	}
	
	/// <summary>
	/// Linear search over every group; returns null when no name matches, including before Start
	/// has filled the list.
	/// </summary>
	public BaseTool getTool (string toolName)
	{
		foreach (BaseTool[] tools in m_toolsList) {
			foreach (BaseTool tool in tools) {
				if (tool.toolName.Equals (toolName)) {
					return tool;
				}
			}
		}
		return null;
	}

	public void delayFinishTool (string toolName, float time)
	{
		StartCoroutine (delayFinish (toolName, time));
	}

	/// <summary>
	/// The lookup happens only after the wait, so a name that matches nothing then is skipped with
	/// no error.
	/// </summary>
	IEnumerator delayFinish (string toolName, float delay)
	{
		yield return new WaitForSeconds (delay);
		var tool = getTool (toolName);
		if (tool != null) {
			tool.finishTool ();
		}
	}

	public string getSecondToolLockId (BaseTool tool)
	{
		return "level5_second_" + tool.toolName;
	}
	
	/// <summary>
	/// Does nothing when the id is not locked. The callback captures this tool, so the icon's
	/// unlock re-enables the same tool.
	/// </summary>
	public void lockTool (BaseTool tool, string toolLockId, StoreManager.MiniStoreType shopType)
	{
		var unlockType = UnlockManager.UnLockTime.UnLockInTime;
		if (UnlockManager.instance.Islocked (unlockType, toolLockId, shopType)) {
			tool.SetLocked ();
			LockIcon lockIcon = tool.gameObject.AddComponent<LockIcon> ();
			lockIcon.unlockTime = unlockType;
			lockIcon.lockSprite = lockSprite;
			lockIcon.id = toolLockId;
			lockIcon.isLocked = true;
			lockIcon.lockImgPos = new Vector2 (30, -30);
			lockIcon.shopType = shopType;
			lockIcon.UnlockedAction += (LockIcon icon) => {
				Unlocked (icon);
				tool.SetUnlocked ();
			};
		}
		
	}

	private void Unlocked (LockIcon lockIcon)
	{
		var effect = Instantiate (Resources.Load<GameObject> ("particles_dress1"));
		// Passing false keeps the prefab's local transform under GameContent; the next line then
		// moves it onto the icon.
		effect.transform.SetParent (GameObject.Find ("/GameContent").transform, false);
		effect.transform.position = lockIcon.transform.position;
		AudioManager.Instance.PlaySoundEffect ("UI/shiny");

	}

}
