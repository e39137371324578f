// Stand-in for DOTween (DG.Tweening): tweens and sequences advanced on the stand-in engine's clock (Engine.Frame).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { OutQuad, InCirc, OutBack }
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal float delay, duration, waited, elapsed, at;
        internal int loops = 1, loop;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Sequence parent;
        internal UnityEngine.Object target;
        internal bool started, done, killed;

        internal float Length => delay + duration * Math.Max(loops, 1);
        internal virtual bool Alive => ReferenceEquals(target, null) || target != null;
        internal abstract void Begin();
        internal abstract void Goto(float time);
        internal virtual void Restart() { }
        internal void Reset() { waited = elapsed = 0; loop = 0; done = false; Restart(); }
        /// <summary>
        /// A Yoyo sequence replays forward on every loop in this stub, unlike DOTween, which plays
        /// a Yoyo sequence backward on odd loops.
        /// </summary>
        float Pos(float time) => loopType == LoopType.Yoyo && loop % 2 == 1 && !(this is Sequence) ? duration - time : time;

        // advances by dt; a tween whose target is gone ends quietly
        internal void Advance(float dt)
        {
            if (done || killed) return;
            if (!Alive) { killed = true; return; }
            if (waited < delay) { waited += dt; if (waited < delay) return; dt = waited - delay; }
            if (!started) { started = true; Begin(); }
            elapsed += dt;
            while (duration > 0 && elapsed >= duration && (loops < 0 || loop < loops - 1))
            {
                Goto(Pos(duration)); elapsed -= duration; loop++; Restart();
                if (killed) return;
            }
            if (elapsed >= duration && (loops >= 0 || duration <= 0)) Finish();
            else Goto(Pos(elapsed));
        }

        void Finish()
        {
            Goto(Pos(duration));
            if (killed) return;
            done = true;
            onComplete?.Invoke();
        }

        public void Kill(bool complete = false)
        {
            if (done || killed) return;
            if (complete) { if (!started) { started = true; Begin(); } loop = Math.Max(loops - 1, loop); Finish(); }
            killed = true;
        }

        internal static readonly List<Tween> all = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            all.Add(t);
            Engine.Frame -= Tick;
            Engine.Frame += Tick;
            return t;
        }

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (var t in all.ToArray())
            {
                if (t.parent != null) continue;
                try { t.Advance(dt); }
                catch (Exception e) { t.killed = true; Debug.LogException(e); }
            }
            all.RemoveAll(t => t.parent != null || t.done || t.killed);
            if (all.Count == 0) Engine.Frame -= Tick;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutBack: t -= 1; return t * t * (2.70158f * t + 1.70158f) + 1;
                default: return t * (2 - t);
            }
        }
    }

    public abstract class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        float cur;

        internal Sequence() { }
        internal override bool Alive => items.TrueForAll(t => t.Alive);
        internal override void Begin() { }
        internal override void Restart() { cur = 0; foreach (var t in items) t.Reset(); }

        /// <summary>
        /// A sequence's own ease is never applied here, since its items get the raw time, unlike
        /// DOTween, where SetEase on a sequence reshapes its whole timeline.
        /// </summary>
        internal override void Goto(float time)
        {
            foreach (var t in items)
                if (time >= t.at) t.Advance(time - Math.Max(cur, t.at));
            cur = time;
        }

        public Sequence Append(Tween t)
        {
            t.parent = this;
            t.at = duration;
            items.Add(t);
            duration += t.Length;
            return this;
        }
    }

    // WaitForCompletion's yield instruction: waits until the tween completes or is killed.
    public sealed class TweenWait : CustomYieldInstruction
    {
        readonly Tween tween;
        internal TweenWait(Tween t) { tween = t; }
        public override bool keepWaiting => !tween.done && !tween.killed;
    }

    public static class DOTween
    {
        public static Sequence Sequence() => Tween.Add(new Sequence());

        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (var t in Tween.all.ToArray())
                if (t.parent == null && !t.done && !t.killed && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        // tweens play on their own from the next engine frame: nothing to start
        public static T Play<T>(this T t) where T : Tween => t;
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new TweenWait(t);
    }

    public static class ShortcutExtensions
    {
        static TweenerCore<Vector3> V(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
            => Tween.Add(new TweenerCore<Vector3>(target, get, set, (a, b, t) => a + (b - a) * t, end, duration));

        static TweenerCore<float> F(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration)
            => Tween.Add(new TweenerCore<float>(target, get, set, (a, b, t) => a + (b - a) * t, end, duration));

        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;

        public static TweenerCore<Vector3> DOMove(this Transform t, Vector3 end, float duration, bool snapping = false)
            => V(t, () => t.position, v => t.position = Snap(v, snapping), end, duration);

        public static TweenerCore<Vector3> DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false)
            => V(t, () => t.localPosition, v => t.localPosition = Snap(v, snapping), end, duration);

        public static TweenerCore<float> DOLocalMoveX(this Transform t, float end, float duration)
            => F(t, () => t.localPosition.x, v => { var p = t.localPosition; p.x = v; t.localPosition = p; }, end, duration);

        public static TweenerCore<float> DOLocalMoveY(this Transform t, float end, float duration)
            => F(t, () => t.localPosition.y, v => { var p = t.localPosition; p.y = v; t.localPosition = p; }, end, duration);

        public static TweenerCore<Vector3> DOScale(this Transform t, Vector3 end, float duration)
            => V(t, () => t.localScale, v => t.localScale = v, end, duration);

        public static TweenerCore<float> DOScaleX(this Transform t, float end, float duration)
            => F(t, () => t.localScale.x, v => { var s = t.localScale; s.x = v; t.localScale = s; }, end, duration);

        public static TweenerCore<float> DOScaleY(this Transform t, float end, float duration)
            => F(t, () => t.localScale.y, v => { var s = t.localScale; s.y = v; t.localScale = s; }, end, duration);

        public static TweenerCore<float> DOFade(this CanvasGroup g, float end, float duration)
            => F(g, () => g.alpha, v => g.alpha = v, end, duration);

        public static TweenerCore<float> DOFade(this Graphic g, float end, float duration)
            => F(g, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, end, duration);

        public static TweenerCore<float> DOFade(this SpriteRenderer r, float end, float duration)
            => F(r, () => r.color.a, v => { var c = r.color; c.a = v; r.color = c; }, end, duration);
    }
}

namespace DG.Tweening.Core
{
    public sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly T end;
        T start;

        internal TweenerCore(UnityEngine.Object target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T end, float duration)
        {
            this.target = target; this.get = get; this.set = set; this.lerp = lerp; this.end = end; this.duration = duration;
        }

        internal override void Begin() => start = get();
        internal override void Goto(float time) => set(lerp(start, end, duration > 0 ? Evaluate(ease, time / duration) : 1));
    }
}
