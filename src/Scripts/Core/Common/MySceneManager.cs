/*
 * Broadcasts event_replace_scene to its listeners first. It then builds the SceneLoading prefab,
 * gives its SceneLoading2 the next scene, the delay and whether to show the screen, and starts its
 * ShowLoading coroutine.
 */
using UnityEngine;

// Scene changes through the loading screen prefab "SceneLoading" (SceneLoading2).
public class MySceneManager : MonoBehaviour
{
    public static string[] LevelScenes = { "Level1", "Level2", "Level3", "Level4", "Level5", "Level6" };

    static MySceneManager _instance;

    public static MySceneManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("MySceneManager").AddComponent<MySceneManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public void replaceSceneNoAds(string sceneName, bool showLoading = true, float delay = 0)
    {
        Messenger.Broadcast("event_replace_scene");
        GameObject go = Instantiate(Resources.Load<GameObject>("SceneLoading"));
        SceneLoading2 loading = go.GetComponent<SceneLoading2>();
        loading.nextScene = sceneName;
        loading.delay = delay;
        loading.IsShowLoading = showLoading;
        loading.isAutoLoad = true;
        // The coroutine runs on the loading object rather than on this one, so it lasts as long as
        // that object does.
        loading.StartCoroutine(loading.ShowLoading());
    }
}
