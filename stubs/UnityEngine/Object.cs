// Stand-in for UnityEngine (headless): Object (Instantiate, Destroy), GameObject, Component, Transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; } = "";

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal virtual Object Copy() { var o = (Object)MemberwiseClone(); o.destroyed = false; return o; }

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Clone(original, parent, worldPositionStays);

        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { Engine.DestroyNow(obj); } // the flag is accepted
        public static void DontDestroyOnLoad(Object target)
        {
            // The root of a child's hierarchy is kept here; Unity only honours this call for root
            // objects and warns otherwise.
            var t = (target as GameObject)?.transform ?? (target as Component)?.transform;
            if (t == null) return;
            while (t.p != null) t = t.p;
            t.gameObject.keep = true;
        }

        static T Clone<T>(T original, Transform parent, bool stays) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            // Objects that are neither GameObjects nor components get a member-by-member shallow
            // copy, so their reference fields are shared with the original unless Copy is
            // overridden, as Material does; Unity copies their serialized data instead.
            if (src == null) { var o = original.Copy(); o.name = original.name + "(Clone)"; return (T)o; }
            var map = new Dictionary<Object, Object>();
            GameObject root;
            Engine.hold++;
            try
            {
                root = CloneTree(src, map);
                root.name = src.name + "(Clone)";
                foreach (var kv in map) if (kv.Key is Component c) CopyFields(c, kv.Value, map);
                Transform t = root.transform, st = src.transform;
                if (parent == null || stays) { t.lp = st.position; t.ls = st.lossyScale; }
                if (parent != null) t.SetParent(parent, stays);
            }
            finally { Engine.hold--; }
            if (Engine.hold == 0) Engine.Sync(root);
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map)
        {
            var g = s.transform is RectTransform ? new GameObject(s.name, typeof(RectTransform)) : new GameObject(s.name);
            g.self = s.self;
            map[s] = g; map[s.transform] = g.transform;
            foreach (var c in s.comps)
                if (!(c is Transform) && !c.destroyed) map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var ch in s.transform.kids)
            {
                var k = CloneTree(ch.gameObject, map).transform;
                k.p = g.transform; g.transform.kids.Add(k);
            }
            return g;
        }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            if (src is Transform st) { var dt = (Transform)dst; dt.lp = st.lp; dt.ls = st.ls; }
            if (src is Behaviour sb) ((Behaviour)dst).en = sb.en;
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (CopyValue(f.GetValue(src), map, out var v)) f.SetValue(dst, v);
                }
        }

        static bool CopyValue(object v, Dictionary<Object, Object> map, out object r)
        {
            r = v;
            if (v == null || v is string) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
            var t = v.GetType();
            if (t.IsValueType) return true;
            if (v is Events.UnityEventBase ev)
            {
                var ne = (Events.UnityEventBase)Activator.CreateInstance(t);
                foreach (var p in ev.persistent) ne.persistent.Add(new KeyValuePair<Object, string>(p.Key != null && map.TryGetValue(p.Key, out var c) ? c : p.Key, p.Value));
                r = ne; return true;
            }
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { if (!CopyValue(a.GetValue(i), map, out var e)) return false; na.SetValue(e, i); }
                r = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) { if (!CopyValue(x, map, out var e)) return false; nl.Add(e); }
                r = nl; return true;
            }
            if (!t.IsSerializable || t.Assembly == typeof(object).Assembly) return false;
            r = Activator.CreateInstance(t, true);
            CopyFields(v, r, map);
            return true;
        }
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, asset, keep, dying;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            asset = Engine.prefabBuild > 0;
            transform = (Transform)Attach(components.Any(typeof(RectTransform).IsAssignableFrom) ? new RectTransform() : new Transform());
            if (!asset) Engine.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        internal Component Attach(Component c)
        {
            c.go = this; comps.Add(c);
            if (c is MonoBehaviour mb && !asset) Engine.behaviours.Add(mb);
            return c;
        }

        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !dying && (transform.p == null || transform.p.gameObject.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in r.types) if (t != null && GetComponent(t) == null) AddComponent(t);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform = transform.Become(new RectTransform());
                return transform;
            }
            var c = Attach((Component)Activator.CreateInstance(type, true));
            if (c is Behaviour b) Engine.Sync(b);
            return c;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => Below(includeInactive).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Below(includeInactive).OfType<T>().ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.p)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c && c != null) return c;
            return default;
        }

        bool live => self && (transform.p == null || transform.p.gameObject.live); // active, and still so while being destroyed (as Unity's OnDisable sees it)
        IEnumerable<Component> Below(bool inactive)
        {
            if (!inactive && !live) yield break;
            foreach (var c in comps.ToArray()) yield return c;
            foreach (var k in transform.kids.ToArray())
                if (inactive || k.gameObject.self)
                    foreach (var c in k.gameObject.Below(inactive)) yield return c;
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var c in comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = null;
                for (var t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == methodName && Accepts(x.GetParameters(), value))
                        .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                if (m == null) continue;
                any = true;
                try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
                catch (Exception e) { Engine.Report(e); }
            }
            if (!any && options == SendMessageOptions.RequireReceiver)
                Engine.Output("error SendMessage " + methodName + " has no receiver!");
        }

        static bool Accepts(ParameterInfo[] ps, object v) =>
            ps.Length == 0 || ps.Length == 1 && (v == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(v));

        public static GameObject Find(string name)
        {
            var parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            string rest = string.Join("/", parts.Skip(1));
            foreach (var g in Engine.objects.ToArray())
            {
                if (g.name != parts[0] || !g.activeInHierarchy || name.StartsWith("/") && g.transform.p != null) continue;
                var t = rest.Length == 0 ? g.transform : g.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;

        public Transform parent { get => p; set => SetParent(value); }
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (ReferenceEquals(parent, p)) return;
            Vector3 wp = position, ws = lossyScale;
            p?.kids.Remove(this);
            p = parent;
            parent?.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                ls = p == null ? ws : Div(ws, p.lossyScale);
            }
            Engine.Sync(gameObject);
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position
        {
            // World position adds the parent's world position to the local position scaled by the
            // parent's lossy scale; this stub has no rotation, unlike Unity, where the parent's
            // rotation also applies.
            get => p == null ? lp : p.position + Vector3.Scale(p.lossyScale, lp);
            set => lp = p == null ? value : Div(value - p.position, p.lossyScale);
        }
        public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.p) if (ReferenceEquals(t, parent)) return true;
            return false;
        }

        public int childCount => kids.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException about the child being out of bounds.
        /// </summary>
        public Transform GetChild(int index) => kids[index];

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.kids.FirstOrDefault(k => k.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => kids.ToList().GetEnumerator();

        internal Transform Become(Transform t)
        {
            t.lp = lp; t.ls = ls; t.p = p; t.go = go;
            if (p != null) p.kids[p.kids.IndexOf(this)] = t;
            t.kids.AddRange(kids);
            foreach (var k in kids) k.p = t;
            go.comps[go.comps.IndexOf(this)] = t;
            destroyed = true;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
    }
}
