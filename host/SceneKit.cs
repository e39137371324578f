// Helpers that make a scene or prefab read as a short list (used inside Engine.RegisterScene / Engine.Prefab).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class SceneKit
{
    // The object at a root path ("/Canvas/ToolsPlate/tool1"), made with its missing parents; comps are added.
    public static GameObject Obj(string path, params Type[] comps)
    {
        var p = path.Trim('/').Split('/', 2);
        var root = Engine.Roots.FirstOrDefault(r => r != null && r.name == p[0]) ?? new GameObject(p[0]);
        return p.Length > 1 ? root.Obj(p[1], comps) : With(root, comps);
    }

    // The object at a path below parent ("PopUp/Page"), made with its missing parents; comps are added.
    public static GameObject Obj(this GameObject parent, string path, params Type[] comps)
    {
        var t = parent.transform;
        foreach (var n in path.Split('/'))
        {
            var c = t.Find(n);
            if (c == null)
            {
                c = new GameObject(n).transform;
                c.SetParent(t, false);
            }
            t = c;
        }
        return With(t.gameObject, comps);
    }

    static GameObject With(GameObject go, Type[] comps)
    {
        foreach (var c in comps) go.AddComponent(c);
        return go;
    }

    public static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    public static GameObject At(this GameObject go, float x, float y)
    {
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static GameObject Off(this GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    // A blank placeholder sprite named like the art it stands for.
    public static Sprite Art(string name)
    {
        var s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 4);
        s.name = name;
        return s;
    }

    public static BoxCollider2D Box(this GameObject go, float w = 1, float h = 1)
    {
        return go.Add<BoxCollider2D>(b => b.size = new Vector2(w, h));
    }

    public static Image Img(this GameObject go, string sprite = null)
    {
        return go.Add<Image>(i => i.sprite = sprite == null ? null : Art(sprite));
    }

    public static SpriteRenderer Spr(this GameObject go, string sprite = null)
    {
        return go.Add<SpriteRenderer>(r => r.sprite = sprite == null ? null : Art(sprite));
    }

    public static Animator Anim(this GameObject go)
    {
        return go.Add<Animator>();
    }
}
