/*
 * Once the loading screen is removed, this shows the scene lock for the current level and then
 * starts the level's content.
 */
using UnityEngine;

public class L4PageManger : GamePageManager {
    public L4CompeteContent _scene;
	
    protected override void Init()
    {
		
	}

	protected override void OnLoadingRemoved()
	{
		ShowSceneLock(GameData.Instance.CurrentLevelId,()=>{
			_scene.beganGame();
		});
	}
}
