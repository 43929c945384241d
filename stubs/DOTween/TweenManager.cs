/*
 * Stand-in for DOTween's internals (DG.Tweening.Core): the list of running tweens, stepped on every
 * UnityEngine.Engine.Frame by the scaled frame time; the value
 * tweener; and the eases. A tween whose target was destroyed is dropped without a word, and an error
 * in a callback is logged, not thrown, as in DOTween's safe mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public static class TweenManager
    {
        static readonly List<Tween> active = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.Frame += Update;
            }
            active.Add(t);
        }

        internal static void Remove(Tween t) { active.Remove(t); }

        // Tweens update in creation order; those created during this update start on the next.
        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in active.ToArray())
            {
                if (t.killed) continue;
                bool complete = t.TargetGone;
                if (!complete)
                {
                    try { complete = t.Update(dt); }
                    catch (Exception e) { Debug.LogError(e.ToString()); t.killed = true; }
                    if (complete) Fire(t.onComplete);
                }
                if (complete || t.killed) { t.killed = true; active.Remove(t); }
            }
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }
    }

    // Tweens one value of a target from its value at the first update to the end value.
    public sealed class TweenerCore<T> : Tweener
    {
        static readonly Func<T, T, float, T> lerp = (Func<T, T, float, T>)(typeof(T) == typeof(float)
            ? (Delegate)(Func<float, float, float, float>)((a, b, k) => a + (b - a) * k)
            : (Func<Vector3, Vector3, float, Vector3>)((a, b, k) => a + (b - a) * k));

        readonly UnityEngine.Object target;
        readonly Func<T> getter;
        readonly Action<T> setter;
        T startValue, endValue;
        internal Func<T, T, T> endFromStart;

        TweenerCore(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration > 0 ? duration : 0;
        }

        internal static TweenerCore<T> Of(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration)
        {
            return new TweenerCore<T>(target, getter, setter, endValue, duration);
        }

        internal override bool TargetGone { get { return target == null; } }

        internal override void Startup()
        {
            startValue = getter();
            if (endFromStart != null) endValue = endFromStart(startValue, endValue);
        }

        internal override void Render(int loop, float t) { setter(lerp(startValue, endValue, Progress(loop, t))); }

        internal override void Rewind()
        {
            if (started && !TargetGone) setter(startValue);
        }
    }

    public static class EaseManager
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                default: return t * (2 - t);
            }
        }
    }
}
