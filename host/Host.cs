// The host's command interpreter: data folder, scenes, clock and typed input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds no state of its own: every command acts on Engine's roots and clock, and all text it
/// prints goes out through Engine.Output.
/// </summary>
public static class Host
{
    // Starts fresh (a previous session's objects go quietly) on the data folder, then loads "Launch".
    public static void Start(string dataDir)
    {
        // Output is swapped for a no-op only while Reset runs, so tearing down a previous session
        // prints nothing; the saved writer is restored before anything else happens.
        var output = Engine.Output;
        Engine.Output = _ => { };
        Engine.Reset();
        Engine.Output = output;
        Directory.CreateDirectory(dataDir);
        // Stored as an absolute path, so a relative --data argument is resolved against the
        // current directory once, here.
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        Registry.Register();
        SceneManager.LoadScene("Launch");
    }

    /// <summary>
    /// A '#' starts a comment, and the rest is split on any whitespace; for example "rub
    /// /Canvas/ToolsPlate/tool1 /Scene/Em 1.5 # scrub" gives a = [rub, two paths, 1.5] and s = 1.5.
    /// </summary>
    public static void Exec(string line)
    {
        int c = line.IndexOf('#');
        var a = (c < 0 ? line : line.Substring(0, c)).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank and comment-only lines do nothing and print nothing.
        if (a.Length == 0) return;
        float s = 0;
        GameObject go, to;
        switch (a[0])
        {
            case "wait" when a.Length == 2 && Num(a[1], out s): Engine.Run(s); return;
            case "click" when a.Length == 2: if ((go = Get(a[1], true)) != null) Click(go); return;
            // The drag label shares the rub body without testing the rub guard, so s stays 0 and a
            // drag is a rub of zero seconds.
            case "drag" when a.Length == 3:
            case "rub" when a.Length == 4 && Num(a[3], out s):
                // The dragged object must be active; the target only has to exist, and only its
                // world position is used.
                if ((go = Get(a[1], true)) != null && (to = Get(a[2], false)) != null) Drag(go, to.transform.position, s);
                return;
            // Guards are tried in order, so this case takes every load name except three, and the
            // next case only ever sees Story, Map or Home.
            case "load" when a.Length == 2 && !(a[1] == "Story" || a[1] == "Map" || a[1] == "Home"):
                Say("not from Home: " + a[1] + " (a level is entered by its pin on the Map)");
                return;
            case "load" when a.Length == 2:
                // A failing load is reported and the input loop goes on.
                try { SceneManager.LoadScene(a[1]); } catch (Exception ex) { Engine.Report(ex); }
                return;
            case "show" when a.Length == 1: foreach (var r in Engine.Roots.ToList()) Show(r.transform); return;
            case "show" when a.Length == 2: if ((go = Get(a[1], false)) != null) Show(go.transform); return;
            case "prefs" when a.Length == 1:
                foreach (var kv in PlayerPrefs.Entries) Say(kv.Key + "=" + kv.Value);
                return;
        }
        // Reached by an unknown word, a wrong argument count, or a number that does not parse (so
        // "wait abc" is an unknown command).
        Say("unknown command: " + string.Join(" ", a));
    }

    static void Say(string s) { Engine.Output(s); }

    /// <summary>
    /// Invariant culture: "0.5" parses in every locale, while "0,5" fails.
    /// </summary>
    static bool Num(string t, out float f) { return float.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out f); }

    // The object at a full path (e.g. /Canvas/ToolsPlate/tool1); live: only an active one.
    static GameObject Get(string path, bool live)
    {
        var go = Lookup(path, live);
        // On a miss, a second lookup without the active filter tells an inactive object apart from
        // a missing one.
        if (go == null) Say((live && Lookup(path, false) != null ? "inactive: " : "no object: ") + path);
        return go;
    }

    static GameObject Lookup(string path, bool live)
    {
        // "/Canvas/ToolsPlate/tool1" becomes [Canvas, ToolsPlate, tool1]; leading and trailing
        // slashes are ignored.
        var p = path.Trim('/').Split('/');
        foreach (var r in Engine.Roots.ToList())
        {
            var t = Walk(r.transform, p, 0, live);
            if (t != null) return t.gameObject;
        }
        return null;
    }

    static Transform Walk(Transform t, string[] p, int i, bool live)
    {
        // Depth-first with backtracking: same-named siblings are tried in child order, and the
        // first full match wins; with live, an inactive object anywhere on the way cuts that
        // branch.
        if (t.name != p[i] || (live && !t.gameObject.activeInHierarchy)) return null;
        if (i == p.Length - 1) return t;
        for (int k = 0; k < t.childCount; k++)
        {
            var f = Walk(t.GetChild(k), p, i + 1, live);
            if (f != null) return f;
        }
        return null;
    }

    // Input: handlers go to the nearest ancestor-or-self that has one, as ExecuteEvents.GetEventHandler finds it.
    static GameObject Owner<T>(GameObject go) where T : class
    {
        // Walks from the object up through its parents and stops at the first that has an enabled
        // MonoBehaviour implementing T; null if none does.
        for (var t = go.transform; t != null; t = t.parent)
            if (t.GetComponents<MonoBehaviour>().Any(b => b is T && b.enabled)) return t.gameObject;
        return null;
    }

    static void Send<T>(GameObject owner, Action<T> call) where T : class
    {
        if (owner == null) return;
        // Every enabled handler on the owner is called; one that throws is reported and the rest
        // still run.
        foreach (var b in owner.GetComponents<MonoBehaviour>())
            if (b != null && b.enabled && b is T h)
                try { call(h); } catch (Exception ex) { Engine.Report(ex); }
    }

    static void Message(GameObject go, string name)
    {
        if (go == null) return;
        try { go.SendMessage(name, SendMessageOptions.DontRequireReceiver); } catch (Exception ex) { Engine.Report(ex); }
    }

    static void Click(GameObject go)
    {
        var e = new PointerEventData(EventSystem.current) { position = go.transform.position };
        // Each phase goes to its own owner, which may be different objects; the press is credited
        // to the down owner, or to the click owner when nothing handles down.
        GameObject down = Owner<IPointerDownHandler>(go), up = Owner<IPointerUpHandler>(go), click = Owner<IPointerClickHandler>(go);
        e.pointerPress = down ?? click;
        Send<IPointerDownHandler>(down, h => h.OnPointerDown(e));
        Send<IPointerUpHandler>(up, h => h.OnPointerUp(e));
        Send<IPointerClickHandler>(click, h => h.OnPointerClick(e));
        // Also sent to the object itself for MonoBehaviour mouse callbacks; Click never advances
        // the clock.
        Message(go, "OnMouseDown");
        Message(go, "OnMouseUpAsButton");
    }

    // Pointer down, drag to the target over 0.5 s, hold 0.2 s, rub to and fro across it for `rub` seconds, drop.
    static void Drag(GameObject go, Vector2 target, float rub)
    {
        Vector2 from = go.transform.position;
        var e = new PointerEventData(EventSystem.current) { position = from };
        // The begin-drag owner also receives every OnDrag and OnEndDrag below.
        GameObject down = Owner<IPointerDownHandler>(go), up = Owner<IPointerUpHandler>(go), drag = Owner<IBeginDragHandler>(go);
        e.pointerPress = down;
        e.pointerDrag = drag;
        Send<IPointerDownHandler>(down, h => h.OnPointerDown(e));
        Send<IBeginDragHandler>(drag, h => h.OnBeginDrag(e));
        // Frame k moves k/n of the way, so the last frame lands exactly on the target; at a frame
        // time of 1/60 s, n is 30.
        int n = Frames(0.5f);
        for (int k = 1; k <= n; k++) Move(e, drag, Vector2.Lerp(from, target, (float)k / n));
        // A hold at the target with no drag events.
        Engine.Run(0.2f);
        for (int k = 1, m = Frames(rub); k <= m; k++)
        {
            // t grows by 2π per simulated second, so x swings ±0.6 once a second and y ±0.3 about
            // every 3.2 s; after 0.25 s, t = π/2 and x is target + 0.6.
            float t = k * Engine.FrameTime * 2 * Mathf.PI;
            Move(e, drag, target + new Vector2(0.6f * Mathf.Sin(t), 0.3f * Mathf.Sin(0.31f * t)));
        }
        // Returns to the target before the drop; with no rub the last lerp frame is already there.
        if (rub > 0) Move(e, drag, target);
        // The drop ends with end-drag then pointer-up; no click is sent.
        Send<IEndDragHandler>(drag, h => h.OnEndDrag(e));
        Send<IPointerUpHandler>(up, h => h.OnPointerUp(e));
    }

    static int Frames(float s) { return Mathf.RoundToInt(s / Engine.FrameTime); }

    /// <summary>
    /// Each move is one simulated frame: position, OnDrag, then Engine.Step.
    /// </summary>
    static void Move(PointerEventData e, GameObject drag, Vector2 p)
    {
        e.position = p;
        Send<IDragHandler>(drag, h => h.OnDrag(e));
        Engine.Step();
    }

    // show: one line per object, depth-first.
    static void Show(Transform t)
    {
        Say(Describe(t));
        for (int k = 0; k < t.childCount; k++) Show(t.GetChild(k));
    }

    /// <summary>
    /// The same slash-separated form that Get accepts.
    /// </summary>
    static string PathOf(Transform t) { return (t.parent == null ? "" : PathOf(t.parent)) + "/" + t.name; }

    /// <summary>
    /// Adding 0f turns a rounded -0 into +0, so -0.004 prints as "0.00" and not "-0.00".
    /// </summary>
    static string N(float f) { return ((float)Math.Round(f, 2) + 0f).ToString("0.00", CultureInfo.InvariantCulture); }

    static string Describe(Transform t)
    {
        var go = t.gameObject;
        Vector3 p = t.position, s = t.localScale;
        // "on" is the object's own flag; a parent may still be inactive.
        var b = new StringBuilder(PathOf(t)).Append(go.activeSelf ? " on" : " off")
            .Append($" pos=({N(p.x)},{N(p.y)}) scale=({N(s.x)},{N(s.y)})");
        // One fragment per recognised component, in component order; others add nothing.
        foreach (var c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case SpriteRenderer r: Pic(b, r.sprite); Colour(b, r.color); break;
                case Image i: Pic(b, i.sprite); Colour(b, i.color); break;
                case Text x: b.Append(" text=\"").Append(x.text?.Replace("\n", "\\n")).Append('"'); Colour(b, x.color); break;
                case CanvasGroup g: b.Append(" group=").Append(N(g.alpha)); break;
                case Animator an when an.CurrentState != null: b.Append(" anim=").Append(an.CurrentState); break;
                case SkeletonAnimation sa: Skel(b, sa.AnimationState, sa.Skeleton); break;
                case SkeletonGraphic sg: Skel(b, sg.AnimationState, sg.Skeleton); Colour(b, sg.color); break;
                case BaseTool bt: b.Append(bt.toolFinished ? " finished" : "").Append(bt.isToolLocked ? " locked" : ""); break;
                case UGUIDrag d: b.Append(d.enabled ? " drag=on" : " drag=off"); break;
            }
        }
        return b.ToString();
    }

    static void Pic(StringBuilder b, Sprite s) { if (s != null) b.Append(" sprite=").Append(s.name); }

    static void Colour(StringBuilder b, Color c)
    {
        // Compared as rounded text: white prints nothing unless alpha differs from 1.00 ("
        // alpha=0.50"), and any other colour prints all four channels.
        string rgb = $"{N(c.r)},{N(c.g)},{N(c.b)}", a = N(c.a);
        if (rgb != "1.00,1.00,1.00") b.Append($" color=({rgb},{a})");
        else if (a != "1.00") b.Append(" alpha=").Append(a);
    }

    static void Skel(StringBuilder b, Spine.AnimationState st, Spine.Skeleton sk)
    {
        // Only track 0 is reported.
        var cur = st?.GetCurrent(0);
        if (cur != null) b.Append(" spine=").Append(cur.Animation.Name);
        var faded = sk?.Slots.Where(x => N(x.A) != "1.00").Select(x => x.Data.Name + ":" + N(x.A)).ToList();
        if (faded != null && faded.Count > 0) b.Append(" slots=").Append(string.Join(",", faded));
        // slots given an image of their own (DressChangeSlotTexContral): slot=texture
        var pics = sk?.Slots.Select(x => (x.Data.Name, T: (((x.Attachment as Spine.RegionAttachment)?.RendererObject as Spine.AtlasRegion)?.page.rendererObject as Material)?.mainTexture))
            .Where(x => x.T != null).Select(x => x.Name + "=" + x.T.name).ToList();
        // A slot appears only when its attachment, atlas region, page material and texture are all
        // present.
        if (pics != null && pics.Count > 0) b.Append(" images=").Append(string.Join(",", pics));
    }
}
