// Stand-in for UnityEngine (headless): drawing types that keep what is set on them and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w, h;
        public int width => w;
        public int height => h;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { w = width; h = height; }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

        // the size from the PNG header (IHDR)
        internal static Texture2D FromPng(string name, byte[] data)
        {
            bool png = data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            return new Texture2D(png ? BigEndian(data, 16) : 0, png ? BigEndian(data, 20) : 0) { name = name };
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        // pivot and pixelsPerUnit are accepted: nothing is drawn.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
        internal static Sprite Create(Texture2D t) => t == null ? null : Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name yields a shader here, made and cached on first request; Unity's Shader.Find
            // returns null for a shader it cannot find.
            if (!shaders.TryGetValue(name, out var s) || !s) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
        internal override Object Copy() { var m = (Material)base.Copy(); m.props = new Dictionary<string, object>(props); return m; }

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        T Get<T>(string n, T def) => props.TryGetValue(n, out var v) && v is T t ? t : def;
        public void SetInt(string name, int value) { props[name] = (float)value; }
        public int GetInt(string name) => (int)Get(name, 0f);
        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) => Get<Texture>(name, null);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material shared;
        bool instanced;
        public Material sharedMaterial
        {
            get => shared ?? (shared = new Material(Shader.Find("Sprites/Default")));
            set { shared = value; instanced = false; }
        }
        public Material material
        {
            get { if (!instanced) { shared = new Material(sharedMaterial); instanced = true; } return shared; }
            set => sharedMaterial = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // The first active, enabled camera in object order is returned whatever its tag,
                // whereas Unity's Camera.main looks for a camera tagged MainCamera.
                foreach (var g in Engine.objects)
                    foreach (var c in g.comps) if (c is Camera cam && cam.isActiveAndEnabled) return cam;
                return null;
            }
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        // Host-facing (not Unity's API): the state last played.
        [field: SerializeField] public string CurrentState { get; private set; }
        // layer and normalizedTime are accepted; the stand-in has no timeline.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { CurrentState = stateName; }
    }

    public sealed class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying => playing;
        public void Play(bool withChildren = true) { Set(true, withChildren); }
        public void Stop(bool withChildren = true) { Set(false, withChildren); }
        void Set(bool on, bool withChildren)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.playing = on;
        }
    }
}
