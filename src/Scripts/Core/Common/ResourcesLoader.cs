/*
 * Resources assets come back at once. StreamingAssets files are fetched with WWW in a coroutine on
 * a persistent singleton and handed to the callback later, either as a Texture2D or, when Sprite
 * is asked for, as a Sprite wrapping it.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

// Loads assets from Resources and images from StreamingAssets.
public class ResourcesLoader : MonoBehaviour
{
    public static string STREAMING_ASSET_PATH
    {
        get { return "file://" + Application.streamingAssetsPath + "/"; }
    }

    static ResourcesLoader _instance;

    public static ResourcesLoader Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("ResourcesLoader").AddComponent<ResourcesLoader>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public static Object loadResources(string path)
    {
        return Resources.Load(path);
    }

    // T: Texture2D or Sprite; the callback gets null when the file is missing.
    public void loadStreamingAssets<T>(string path, Action<Object> callback) where T : Object
    {
        StartCoroutine(loadStreaming<T>(path, callback));
    }

    IEnumerator loadStreaming<T>(string path, Action<Object> callback) where T : Object
    {
        WWW www = new WWW(STREAMING_ASSET_PATH + path);
        yield return www;
        Object asset = null;
        // Any load error leaves asset null, so callers must check for null.
        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D texture = www.texture;
            asset = texture;
            // The sprite covers the whole texture with its pivot at the centre; for example, a
            // 256×128 texture gives Rect(0, 0, 256, 128).
            if (typeof(T) == typeof(Sprite))
                asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
        // Disposed before the callback, which receives only the texture or sprite built from it.
        www.Dispose();
        if (callback != null)
            callback(asset);
    }
}
