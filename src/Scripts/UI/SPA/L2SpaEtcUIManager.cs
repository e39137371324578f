/*
 * Keeps the BaseTool components found under the tool plate and looks them up by toolName for the
 * scene script. It also builds lock ids. For tools still locked, it attaches a LockIcon whose
 * unlock callback spawns particles and unlocks the tool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class L2SpaEtcUIManager : UIManager
{
    public ToolsPlate toolsPlate;
    public Sprite lockSprite;

    /// <summary>
    /// Each entry is one batch of tools; initTools adds a single batch gathered from the plate.
    /// </summary>
    List<BaseTool[]> m_toolsList = new List<BaseTool[]>();

    protected override void Start()
    {
        // With no plate assigned, the list stays empty and getTool returns null for every name.
        if (toolsPlate != null)
        {
            initTools();
        }
    }

    void initTools()
    {

        BaseTool[] tools = toolsPlate.GetComponentsInChildren<BaseTool>();
        AddTools(tools);
    }

    public string get2ndToolLockId(GameObject obj)
    {
        return "level2_2nd_" + obj.name;
    }

    public string getToolLockId(BaseTool tool)
    {
        return "level2_1st_" + tool.toolName;
    }

    void AddTools(BaseTool[] tools)
    {
        m_toolsList.Add(tools);
    }

    /// <summary>
    /// Linear search over every batch; the first tool whose toolName matches exactly is returned,
    /// and null if none matches.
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

    public void lockTool(BaseTool tool, string toolLockId, StoreManager.MiniStoreType shopType)
    {
        UnlockManager.UnLockTime unlockTime = UnlockManager.UnLockTime.UnLockInTime;
        BaseTool tool1 = tool;
        // A tool that is not locked is left unchanged.
        if (UnlockManager.instance.Islocked(unlockTime, toolLockId, shopType))
        {
            tool.SetLocked();
            LockIcon lockIcon = tool.gameObject.AddComponent<LockIcon>();
            lockIcon.unlockTime = unlockTime;
            lockIcon.lockSprite = lockSprite;
            lockIcon.id = toolLockId;
            lockIcon.isLocked = true;
            lockIcon.lockImgPos = new Vector3(30, -30, 0);
            lockIcon.shopType = shopType;
            // tool1 is the same tool captured for the callback, so unlocking clears the lock on
            // this tool after the particles play.
            lockIcon.UnlockedAction += (icon) =>
            {
                Unlocked(icon);
                tool1.SetUnlocked();
            };

        }

    }

    void Unlocked(LockIcon lockIcon)
    {
        GameObject gameParticles = Instantiate(Resources.Load<GameObject>("particles_dress1"));
        // Unlock particles go under the /Content object, not /Canvas, at the icon's world
        // position.
        gameParticles.transform.SetParent(GameObject.Find("/Content").transform, false);
        gameParticles.transform.position = lockIcon.transform.position;
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

}
