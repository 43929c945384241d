/*
 * Stand-in for HOTween v1 (Holoville), namespace Holoville.HOTween. HOTween.To tweens public
 * properties or fields found by name through reflection (float, int, Vector2, Vector3, Color), with
 * the EaseOutQuad default, on the engine stand-in's frame loop (see Holoville.HOTween.Core.TweenLoop).
 * A Sequence owns the tweens appended or inserted in it and plays when Play() is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    public interface IHOTweenComponent { }

    public class TweenEvent
    {
        public readonly IHOTweenComponent tween;
        public readonly object[] parms;

        internal TweenEvent(IHOTweenComponent tween, object[] parms)
        {
            this.tween = tween;
            this.parms = parms;
        }
    }

    /// <summary>
    /// HOTween's TweenParms also sets the ease, delay, loops and other callbacks; this stub keeps
    /// only the members named for tweening and the OnComplete callback.
    /// </summary>
    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal TweenDelegate.TweenCallbackWParms onComplete;
        internal object[] onCompleteParms;

        public TweenParms Prop(string propName, object endVal)
        {
            props.Add(new KeyValuePair<string, object>(propName, endVal));
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms function, params object[] funcParms)
        {
            onComplete = function;
            onCompleteParms = funcParms;
            return this;
        }
    }

    public class Tweener : ABSTweenComponent
    {
        internal readonly object target;
        readonly List<PropTween> props;
        bool started;

        internal Tweener(object target, float duration, List<PropTween> props, TweenParms parms)
        {
            this.target = target;
            this.duration = duration > 0 ? duration : 0;
            this.props = props;
            if (parms != null) { onComplete = parms.onComplete; onCompleteParms = parms.onCompleteParms; }
        }

        internal override bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

        internal override void Render(float time)
        {
            if (!started)
            {
                started = true;
                foreach (PropTween p in props) p.start = p.Get(target);
            }
            float t = duration <= 0 ? 1 : Mathf.Clamp01(time / duration);
            // The ease is always out-quad, HOTween's default EaseOutQuad, because this stub's
            // TweenParms offers no way to pick another ease.
            float k = t * (2 - t);
            foreach (PropTween p in props) p.Set(target, k);
        }
    }

    public class Sequence : ABSTweenComponent
    {
        readonly List<ABSTweenComponent> items = new List<ABSTweenComponent>();
        readonly List<float> times = new List<float>();

        // Created paused, as HOTween's sequences are.
        public Sequence()
        {
            paused = true;
            TweenLoop.Add(this);
        }

        public float Append(IHOTweenComponent twMember) { return Insert(duration, twMember); }

        public float AppendInterval(float duration)
        {
            this.duration += duration;
            return this.duration;
        }

        public float Insert(float time, IHOTweenComponent twMember)
        {
            var c = (ABSTweenComponent)twMember;
            TweenLoop.Remove(c);
            items.Add(c);
            times.Add(time);
            duration = Mathf.Max(duration, time + c.duration);
            return duration;
        }

        public void Play() { paused = false; }

        public IEnumerator WaitForCompletion()
        {
            while (!isComplete && !killed) yield return null;
        }

        internal override void Render(float time)
        {
            for (int i = 0; i < items.Count; i++)
            {
                ABSTweenComponent c = items[i];
                if (c.isComplete || time + 1e-4f < times[i]) continue;
                if (c.TargetGone) { c.isComplete = true; continue; }
                c.Render(time - times[i]);
                if (time + 1e-4f >= times[i] + c.duration) c.Finish();
            }
        }
    }

    public static class HOTween
    {
        public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
        {
            return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
        }

        // Plays at once. Names that are no public property or field of the target are skipped with a
        // warning; with none left no tween is made.
        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            var props = new List<PropTween>();
            foreach (var prop in p_parms.props)
            {
                PropTween p = PropTween.Find(p_target, prop.Key, prop.Value);
                if (p != null) props.Add(p);
                else Debug.LogWarning(string.Format("HOTween: \"{0}\" is no tweenable public property or field of {1}", prop.Key, p_target));
            }
            if (props.Count == 0) return null;
            var t = new Tweener(p_target, p_duration, props, p_parms);
            TweenLoop.Add(t);
            return t;
        }

        // Kills the target's tweens without their OnComplete.
        public static int Kill(object p_target)
        {
            int n = 0;
            foreach (ABSTweenComponent c in TweenLoop.Snapshot())
            {
                if (c is Tweener t && t.target == p_target) { t.killed = true; TweenLoop.Remove(t); n++; }
            }
            return n;
        }

        // Finishes every running tween and sequence at its end value, with its OnComplete.
        public static int Complete() { return CompleteWhere(c => true); }

        public static int Complete(object p_target) { return CompleteWhere(c => c is Tweener t && t.target == p_target); }

        static int CompleteWhere(Predicate<ABSTweenComponent> match)
        {
            int n = 0;
            foreach (ABSTweenComponent c in TweenLoop.Snapshot())
            {
                if (c.isComplete || c.killed || !match(c)) continue;
                TweenLoop.Remove(c);
                if (!c.TargetGone) { c.Render(c.duration + 1); c.Finish(); }
                n++;
            }
            return n;
        }
    }
}

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }

    public abstract class ABSTweenComponent : IHOTweenComponent
    {
        internal float duration, elapsed;
        internal bool paused, isComplete, killed;
        internal TweenDelegate.TweenCallbackWParms onComplete;
        internal object[] onCompleteParms;

        internal virtual bool TargetGone { get { return false; } }

        // Renders the component at a time from its start.
        internal abstract void Render(float time);

        internal void Finish()
        {
            if (isComplete) return;
            isComplete = true;
            if (onComplete == null) return;
            try { onComplete(new TweenEvent(this, onCompleteParms)); }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }
    }

    // One named member of a target, tweened between its start value and an end value.
    internal sealed class PropTween
    {
        readonly Func<object, object> get;
        readonly Action<object, object> set;
        readonly Type type;
        readonly object end;
        internal object start;

        PropTween(Func<object, object> get, Action<object, object> set, Type type, object end)
        {
            this.get = get;
            this.set = set;
            this.type = type;
            this.end = end;
        }

        internal static PropTween Find(object target, string name, object endVal)
        {
            Type t = target.GetType();
            PropertyInfo pi = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            FieldInfo fi = pi != null ? null : t.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            Type type = pi != null ? pi.PropertyType : fi != null ? fi.FieldType : null;
            if (type == null || (pi != null && !(pi.CanRead && pi.CanWrite))) return null;
            // HOTween also tweens Vector4, Quaternion, Rect and string members through its
            // plugins. This stub makes no PropTween for them, so To skips those names with a
            // warning.
            if (type != typeof(float) && type != typeof(int) && type != typeof(Vector2) && type != typeof(Vector3) && type != typeof(Color)) return null;
            object end = type == typeof(float) || type == typeof(int) ? Convert.ToSingle(endVal) : endVal;
            if (pi != null) return new PropTween(pi.GetValue, pi.SetValue, type, end);
            return new PropTween(fi.GetValue, fi.SetValue, type, end);
        }

        internal object Get(object target)
        {
            object v = get(target);
            return type == typeof(int) ? (float)(int)v : v;
        }

        internal void Set(object target, float k)
        {
            object v;
            if (type == typeof(float)) v = Lerp((float)start, (float)end, k);
            else if (type == typeof(int)) v = Mathf.RoundToInt(Lerp((float)start, (float)end, k));
            else if (type == typeof(Vector2)) v = (Vector2)start + ((Vector2)end - (Vector2)start) * k;
            else if (type == typeof(Vector3)) v = (Vector3)start + ((Vector3)end - (Vector3)start) * k;
            else v = Color.Lerp((Color)start, (Color)end, k);
            set(target, v);
        }

        static float Lerp(float a, float b, float k) { return a + (b - a) * k; }
    }

    // The running top-level tweens and sequences, stepped on every Engine.Frame by the scaled frame time.
    public static class TweenLoop
    {
        static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
        static bool hooked;

        internal static void Add(ABSTweenComponent c)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.Frame += Update;
            }
            running.Add(c);
        }

        internal static void Remove(ABSTweenComponent c) { running.Remove(c); }

        internal static ABSTweenComponent[] Snapshot() { return running.ToArray(); }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (ABSTweenComponent c in Snapshot())
            {
                if (c.paused || c.killed || c.isComplete) continue;
                if (c.TargetGone) { c.killed = true; Remove(c); continue; }
                c.elapsed += dt;
                try { c.Render(Mathf.Min(c.elapsed, c.duration)); }
                catch (Exception e) { Debug.LogError(e.ToString()); c.killed = true; Remove(c); continue; }
                if (c.elapsed + 1e-4f >= c.duration) { Remove(c); c.Finish(); }
            }
        }
    }
}
