// Stand-in for UnityEngine (headless): Resources, TextAsset, PlayerPrefs, Application, WWW, AsyncOperation, SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] textExt = { "", ".txt", ".csv", ".json", ".bytes", ".xml" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (Engine.assets.TryGetValue(path, out var a) && a)
                return type.IsInstanceOfType(a) ? a : a is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
            string key = type.Name + ":" + path;
            if (cache.TryGetValue(key, out var o) && o) return o;
            foreach (var file in Files(path))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant(), n = Path.GetFileNameWithoutExtension(file);
                if (ext == ".wav") o = AudioClip.FromWav(n, File.ReadAllBytes(file));
                else if (ext == ".png") o = type == typeof(Sprite) ? Sprite.Create(Load<Texture2D>(path)) : Texture2D.FromPng(n, File.ReadAllBytes(file));
                else if (textExt.Contains(ext)) o = new TextAsset(File.ReadAllBytes(file)) { name = n };
                else continue;
                if (type.IsInstanceOfType(o)) return cache[key] = o;
            }
            return null;
        }

        static IEnumerable<string> Files(string path)
        {
            var dir = folder;
            var parts = path.Split('/');
            foreach (var part in parts.Take(parts.Length - 1))
            {
                if (!Directory.Exists(dir)) yield break;
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (dir == null) yield break;
            }
            if (!Directory.Exists(dir)) yield break;
            string last = parts[parts.Length - 1];
            // A file also matches when the last path part includes its extension; Unity's
            // Resources.Load expects paths without extensions.
            foreach (var f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileName(f), last, StringComparison.OrdinalIgnoreCase))
                    yield return f;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            cache.Clear();
            // The unload finishes at once and only empties this cache, whereas Unity's
            // UnloadUnusedAssets runs asynchronously.
            return new AsyncOperation { isDone = true, progress = 1 };
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
        public TextAsset(string text) { bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] data) { bytes = data; }
        public override string ToString() => text;
    }

    public static class PlayerPrefs
    {
        static SortedDictionary<string, string> d;
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");
        static SortedDictionary<string, string> D
        {
            get
            {
                if (d != null) return d;
                d = new SortedDictionary<string, string>(StringComparer.Ordinal);
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                        if (line.IndexOf('=') > 0) d[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                return d;
            }
        }
        internal static void Reload() { d = null; }

        // Host-facing (not Unity's API): the saved prefs, sorted by key.
        public static IEnumerable<KeyValuePair<string, string>> Entries => D.ToList();

        public static bool HasKey(string key) => D.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        /// <summary>
        /// Every set rewrites the whole prefs file at once, whereas Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        public static void SetString(string key, string value) { D[key] = value ?? ""; Save(); }
        public static void SetInt(string key, int value) { SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, D.Select(kv => kv.Key + "=" + kv.Value));
        }
    }

    public static class Application
    {
        static string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-game");
        /// <summary>
        /// The path can be set here, which also drops the loaded prefs so they are read again from
        /// the new location; in Unity persistentDataPath is read-only.
        /// </summary>
        public static string persistentDataPath { get => data; set { data = value; PlayerPrefs.Reload(); } }
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    // Reads file:// URLs at once; other URLs fail (no network).
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public string url { get; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; }
        public WWW(string url)
        {
            this.url = url;
            if (!url.StartsWith("file://")) { error = "Cannot connect to destination host"; return; }
            string path = Uri.UnescapeDataString(url.Substring(7));
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }
        public bool isDone => true;
        public float progress => 1;
        public override bool keepWaiting => false;
        public string text => new UTF8Encoding(false).GetString(bytes);
        public Texture2D texture => error != null ? null : Texture2D.FromPng(Path.GetFileNameWithoutExtension(url), bytes);
        public Texture2D textureNonReadable => texture;
        public void Dispose() { bytes = new byte[0]; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadScene(sceneName, true);
    }
}
