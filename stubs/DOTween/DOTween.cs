/*
 * Stand-in for DOTween (Demigiant), namespace DG.Tweening, with the DOFade shortcut of its 2D Toolkit
 * module. Tweens start by themselves and run on the engine stand-in's frame loop (see
 * DG.Tweening.Core.TweenManager): start values are taken at a tween's first update after its delay,
 * the eased value moves over the duration and loops, then OnComplete fires and the tween dies.
 */
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InCubic }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast }

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool killed, started;
        internal Sequence parent;
        float delayElapsed, elapsed;
        const float Eps = 1e-4f;

        internal Tween() { TweenManager.Add(this); }

        internal virtual bool TargetGone { get { return false; } }
        internal abstract void Startup();
        internal abstract void Render(int loop, float t);
        internal abstract void Rewind();

        // Top-level step by dt; true once every loop has run.
        internal bool Update(float dt)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return false;
                dt = delayElapsed - delay;
            }
            elapsed += dt;
            return Goto(elapsed);
        }

        // Renders the tween at a time after its delay; true once every loop has run.
        internal bool Goto(float time)
        {
            if (!started) { started = true; Startup(); }
            if (duration <= 0) { Render(Math.Max(loops, 1) - 1, 1); return true; }
            int loop = (int)((time + Eps) / duration);
            if (loops >= 0 && loop >= loops) { Render(loops - 1, 1); return true; }
            Render(loop, Mathf.Clamp01((time - loop * duration) / duration));
            return false;
        }

        // Share of the way from start to end for a loop and a raw position t in it.
        internal float Progress(int loop, float t)
        {
            switch (loopType)
            {
                case LoopType.Yoyo: return loop % 2 == 1 ? EaseManager.Evaluate(ease, 1 - t) : EaseManager.Evaluate(ease, t);
                case LoopType.Incremental: return loop + EaseManager.Evaluate(ease, t);
                default: return EaseManager.Evaluate(ease, t);
            }
        }

        internal float FullDuration { get { return duration * Math.Max(loops, 1); } }
    }

    public abstract class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        readonly System.Collections.Generic.List<Tween> children = new System.Collections.Generic.List<Tween>();
        readonly System.Collections.Generic.List<float> starts = new System.Collections.Generic.List<float>();
        readonly System.Collections.Generic.List<bool> done = new System.Collections.Generic.List<bool>();
        int cycle = -1;

        internal Sequence() { }

        // Places t after everything so far; its delay becomes a gap before it.
        internal void Add(Tween t)
        {
            TweenManager.Remove(t);
            t.parent = this;
            children.Add(t);
            starts.Add(duration + t.delay);
            done.Add(false);
            duration += t.delay + t.FullDuration;
        }

        internal override void Startup() { }

        internal override void Render(int loop, float t)
        {
            if (loop != cycle)
            {
                if (cycle >= 0) { RenderAt(duration); Rewind(); }
                cycle = loop;
            }
            RenderAt(t * duration);
        }

        // Nested tweens reached by position p run there; those that end by it complete once per cycle.
        void RenderAt(float p)
        {
            for (int i = 0; i < children.Count; i++)
            {
                Tween c = children[i];
                if (done[i] || p + 1e-4f < starts[i]) continue;
                if (c.TargetGone) { done[i] = true; continue; }
                if (c.Goto(p - starts[i]))
                {
                    done[i] = true;
                    TweenManager.Fire(c.onComplete);
                }
            }
        }

        // Back to the start: nested tweens return to their start values, last first.
        internal override void Rewind()
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                children[i].Rewind();
                done[i] = false;
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }

        // Pools are not preallocated here; the request is accepted.
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenerCore<Vector3>.Of(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenerCore<Vector3>.Of(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration);
        }

        // Drives the world rotation's euler angles the shortest way to the end angles (Fast, the only mode).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = TweenerCore<Vector3>.Of(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration);
            t.endFromStart = (s, e) => s + new Vector3(Shortest(e.x - s.x), Shortest(e.y - s.y), Shortest(e.z - s.z));
            return t;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenerCore<Vector3>.Of(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        static float Shortest(float d)
        {
            d %= 360;
            if (d > 180) d -= 360; else if (d < -180) d += 360;
            return d;
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }
    }

    // DOTween Pro's 2D Toolkit shortcuts: fade the alpha, keep the RGB.
    public static class ShortcutExtensionsTk2d
    {
        public static Tweener DOFade(this tk2dBaseSprite target, float endValue, float duration)
        {
            return TweenerCore<float>.Of(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        // -1 loops forever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.started) t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && !t.started) t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started && t.parent == null) t.delay = delay;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && t != null && !s.started && t.parent == null && !t.killed) s.Add(t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Stops the tween without OnComplete; with complete, it first jumps to its end and completes.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed || t.parent != null) return;
            t.killed = true;
            TweenManager.Remove(t);
            if (complete && t.loops >= 0 && !t.TargetGone)
            {
                t.Goto(t.FullDuration + 1);
                TweenManager.Fire(t.onComplete);
            }
        }

        // Tweens play on their own; this only reads as in the real API.
        public static T Play<T>(this T t) where T : Tween { return t; }
    }
}
