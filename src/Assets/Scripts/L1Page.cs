/*
 * Once loading is removed, calls ShowSceneLock with the current level id and starts the level 1
 * game from its callback.
 */
using UnityEngine;

public class L1Page : GamePageManager {
    public L1LabContent _scene;

    protected override void Init() {

    }

    /// <summary>
    /// 资源加载完成
    /// </summary>
    protected override void OnLoadingRemoved() {
        ShowSceneLock(GameData.Instance.CurrentLevelId, delegate {
            _scene.beganGame();
        });
    }
}
