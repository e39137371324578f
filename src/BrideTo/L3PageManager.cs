/*
 * Once loading is removed, shows the level lock and then starts level 3's scene.
 */
using UnityEngine;

public class L3PageManager : GamePageManager 
{
	public L3BookContent _scene;

	protected override void Init()
	{

	}

	protected override void OnLoadingRemoved()
	{
		ShowSceneLock(GameData.Instance.CurrentLevelId, () => 
		{
			_scene.beganGame();
		});
	}
}
