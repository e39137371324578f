// Stand-in for UnityEngine (headless): the frame loop, lifecycle by reflection, scenes, Time, Debug, inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Host-facing control of the stand-in engine: not part of Unity's API.
    public static class Engine
    {
        public static Action<string> Output = Console.WriteLine;
        public static float FrameTime = 1f / 30;
        public static event Action Frame;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AudioSource> audio = new List<AudioSource>();
        static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static readonly List<(string name, AsyncOperation op)> loads = new List<(string, AsyncOperation)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double clock;
        internal static int hold, prefabBuild;
        static bool inStep;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static GameObject Prefab(string path, Action<GameObject> build)
        {
            prefabBuild++; hold++;
            try
            {
                var root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                build(root);
                assets[path] = root;
                return root;
            }
            finally { prefabBuild--; hold--; }
        }

        public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }

        public static IEnumerable<GameObject> Roots => objects.Where(o => !o.destroyed && o.transform.p == null).ToList();

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / FrameTime - 1e-4); i > 0; i--) Step();
        }

        public static void Step()
        {
            inStep = true;
            try
            {
                // Every step advances the clock and deltaTime by exactly FrameTime, unlike Unity,
                // where deltaTime follows the real time each frame took.
                clock += FrameTime; Time.deltaTime = FrameTime; Time.frameCount++;
                // A queued load completes entirely at the start of the next step, with progress
                // going straight to 1. Unity, by contrast, can spread an async load over many
                // frames and reports progress along the way.
                foreach (var (name, op) in loads.ToArray()) { loads.RemoveAt(0); LoadNow(name); if (op != null) { op.progress = 1; op.isDone = true; } }
                foreach (var a in audio.ToArray()) a.Tick();
                foreach (var b in behaviours.ToArray())
                    if (!b.started && b.onEnabled && !b.destroyed) { b.started = true; Call(b, "Start"); }
                Each("Update");
                foreach (var c in coroutines.ToArray())
                {
                    if (c.done) continue;
                    if (!c.mb || !c.mb.gameObject.activeInHierarchy) { c.done = true; continue; }
                    if (Ready(c)) Advance(c);
                }
                if (Frame != null)
                    foreach (Action h in Frame.GetInvocationList())
                        try { h(); } catch (Exception e) { Report(e); }
                Each("LateUpdate");
                foreach (var c in coroutines.ToArray())
                    if (!c.done && c.wait is WaitForEndOfFrame && c.mb && c.mb.gameObject.activeInHierarchy) Advance(c);
                coroutines.RemoveAll(c => c.done);
                foreach (var d in doomed.ToArray())
                    if (d.at <= clock + 1e-6) { doomed.Remove(d); DestroyNow(d.obj); }
            }
            finally { inStep = false; }
        }

        static void Each(string method)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && b.onEnabled && !b.destroyed) Call(b, method);
        }

        public static void Reset()
        {
            for (int i = 0; i < 5 && Roots.Any(); i++) foreach (var r in Roots) DestroyNow(r);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); audio.Clear(); doomed.Clear(); loads.Clear();
            scenes.Clear(); assets.Clear(); Resources.cache.Clear();
            clock = 0; Time.deltaTime = 0; Time.frameCount = 0; Frame = null; hold = 0; prefabBuild = 0;
            AudioListener.volume = 1; Random.InitState(0); PlayerPrefs.Reload();
        }

        public static void Report(Exception ex)
        {
            while ((ex is TargetInvocationException || ex is AggregateException) && ex.InnerException != null) ex = ex.InnerException;
            var frames = new StackTrace(ex, false).GetFrames().Where(f => f.GetMethod()?.DeclaringType != null).ToList();
            var at = frames.FirstOrDefault(f => IsGame(f.GetMethod().DeclaringType.Assembly)) ?? frames.FirstOrDefault();
            Output("error " + ex.GetType().Name + ": " + ex.Message + (at == null ? "" : " at " + Describe(at.GetMethod())));
        }

        static bool IsGame(Assembly a)
        {
            var n = a.GetName().Name;
            return a != typeof(Engine).Assembly && !n.StartsWith("System") && !n.StartsWith("Microsoft") && n != "mscorlib";
        }

        static string Describe(MethodBase m)
        {
            string Inner(string s) => s.StartsWith("<") && s.IndexOf('>') > 1 ? s.Substring(1, s.IndexOf('>') - 1) : null;
            var t = m.DeclaringType;
            string n = Inner(m.Name) ?? m.Name;
            for (; t.Name.StartsWith("<") && t.DeclaringType != null; t = t.DeclaringType)
                if (n == "MoveNext" && Inner(t.Name) != null) n = Inner(t.Name);
            return t.Name + "." + n;
        }

        // ---- lifecycle ----
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static void Call(Behaviour b, string name)
        {
            var m = Method(b.GetType(), name);
            if (m == null) return;
            try
            {
                // Any message here that returns IEnumerator is run as a coroutine, unlike Unity,
                // which allows that for Start but not for Awake or Update.
                if (m.Invoke(b, null) is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception e) { Report(e); }
        }

        internal static void Sync(GameObject go)
        {
            if (go.destroyed || go.asset) return;
            foreach (var c in go.comps.ToArray()) if (c is Behaviour b) Sync(b);
            foreach (var ch in go.transform.kids.ToArray()) Sync(ch.gameObject);
        }

        internal static void Sync(Behaviour b)
        {
            var go = b.gameObject;
            if (b.destroyed || go.asset) return;
            if (hold == 0 && !b.awoken && go.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
            bool on = go.activeInHierarchy && !b.destroyed;
            if (hold == 0 && on && b.en && b.awoken && !b.onEnabled) { b.onEnabled = true; Call(b, "OnEnable"); }
            else if ((!on || !b.en) && b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); b.Disabled(); }
            if (!on) foreach (var c in coroutines) if (c.mb == b) c.done = true;
        }

        // ---- destroy ----
        internal static void Destroy(Object o, double delay)
        {
            if (o is null || o.destroyed) return;
            doomed.Add((o, clock + delay));
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                g.dying = true;
                Sync(g);
                var all = g.GetComponentsInChildren<Component>(true);
                foreach (var c in all) if (c is Behaviour b && b.awoken && !b.destroyed) Call(b, "OnDestroy");
                g.transform.p?.kids.Remove(g.transform);
                foreach (var c in all) Kill(c);
            }
            else if (o is Component c)
            {
                if (o is Transform) { Output("error Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is Behaviour b)
                {
                    b.en = false; Sync(b);
                    if (b.awoken) Call(b, "OnDestroy");
                    foreach (var k in coroutines) if (k.mb == b) k.done = true;
                }
                c.gameObject.comps.Remove(c);
                Kill(c);
            }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Remove(mb);
            if (c is Transform t) { objects.Remove(t.gameObject); t.gameObject.destroyed = true; }
            c.destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine Start(MonoBehaviour mb, IEnumerator it)
        {
            var c = new Coroutine { it = it, mb = mb };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.it.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more || c.done)
            {
                bool ended = !c.done;
                c.done = true;
                var w = c.waiter;
                if (ended && w != null && !w.done && w.wait == c && w.mb && w.mb.gameObject.activeInHierarchy) Advance(w);
                return;
            }
            object y = c.it.Current;
            c.wait = y; c.frame = Time.frameCount;
            if (y is WaitForSeconds s) c.until = clock + s.seconds;
            else if (y is IEnumerator e && !(y is CustomYieldInstruction)) c.wait = Start(c.mb, e);
            if (c.wait is Coroutine k) k.waiter = c;
        }

        static bool Ready(Coroutine c)
        {
            try
            {
                switch (c.wait)
                {
                    case WaitForEndOfFrame _: return false;
                    case WaitForSeconds _: return Time.frameCount > c.frame && clock >= c.until - 1e-6;
                    case Coroutine k: return k.done;
                    case CustomYieldInstruction y: return !y.keepWaiting;
                    case AsyncOperation a: return a.isDone;
                    default: return Time.frameCount > c.frame;
                }
            }
            catch (Exception e) { Report(e); c.done = true; return false; }
        }

        // ---- scenes ----
        internal static AsyncOperation LoadScene(string name, bool async)
        {
            if (!scenes.ContainsKey(name))
            {
                Output("error Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = async ? new AsyncOperation() : null;
            // Outside a step the scene loads immediately, unlike Unity, where LoadScene always
            // finishes loading in the next frame.
            if (async || inStep) loads.Add((name, op)); else LoadNow(name);
            return op;
        }

        static void LoadNow(string name)
        {
            foreach (var r in Roots) if (!r.keep) DestroyNow(r);
            hold++;
            try { scenes[name](); }
            finally { hold--; }
            foreach (var r in Roots) Sync(r);
            Output("scene " + name);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.clock;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Output("log " + (message ?? "Null")); }
        public static void LogException(Exception exception) { Engine.Report(exception); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type type, Type type2 = null, Type type3 = null) { types = new[] { type, type2, type3 }; }
    }
}
