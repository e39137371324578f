/*
 * Scene-wide owner of target indicators. Each one is a ToolTips copy parented to this object, so
 * clearing one or all means destroying children.
 */
using UnityEngine;

//管理所有的碰撞区域的指示器
public class Indicators : MonoBehaviour {

    public ToolTips tipsPrefab;
    
    public static Indicators Instance;

    private void Awake()
    {
        // Instance points at the most recently woken copy and is cleared on destroy.
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    //在指定位置添加指示器, 可以指定名称，指示器指向方向。
    public void showIndicator(Vector3 pos, string name, ToolTips.Direction dire = ToolTips.Direction.FACE_DEFAULT, ToolTips prefab = null)
    {
        ToolTips toolTips = null;
        // An explicit prefab beats tipsPrefab; with neither, nothing is shown.
        if (prefab != null)
        {
            toolTips = prefab;
        }
        else if(tipsPrefab != null)
        {
            toolTips = tipsPrefab;
        }

        if (toolTips == null) return; 

        ToolTips tips = Instantiate(toolTips);
        tips.transform.SetParent(this.transform, false);

        if(dire == ToolTips.Direction.FACE_DEFAULT)
        {
            tips.showIndicator(pos, name);
        }
        else
        {
            tips.showIndicator(pos, dire, name);
        }
    }

    //删除所有指示器
    public void removeIndicators()
    {
        // Destroy takes effect at frame end, so childCount stays fixed during the loop and every
        // child is visited.
        for(int i = 0; i < this.transform.childCount; i++)
        {
            GameObject obj = this.transform.GetChild(i).gameObject;
            Destroy(obj);
        }
    }

    //删除特定指示器
    public void removeIndicator(string indicatorName)
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            GameObject obj = this.transform.GetChild(i).gameObject;

            if (obj.name.Equals(indicatorName))
            {
                Destroy(obj);
                break;
            }
        }
    }
}
