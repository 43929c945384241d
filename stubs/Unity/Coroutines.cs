// Stand-in for the Unity engine's coroutines and yield instructions: written for this project, not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_methodName;
        internal readonly List<IEnumerator> m_stack = new List<IEnumerator>();
        internal bool m_done;
        internal int m_waitFrame;
        internal double m_waitTime, m_waitRealtime;
        internal bool m_waitEndOfFrame;
        internal Coroutine m_waitFor;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>Yieldable that keeps the coroutine waiting while keepWaiting is true (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double m_until;
        public WaitForSecondsRealtime(float time) { m_until = Engine.s_realtime + time; }
        public override bool keepWaiting => Engine.s_realtime + 1e-6 < m_until;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_pred;
        public WaitUntil(Func<bool> predicate) { m_pred = predicate; }
        public override bool keepWaiting => !m_pred();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_pred;
        public WaitWhile(Func<bool> predicate) { m_pred = predicate; }
        public override bool keepWaiting => m_pred();
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_running = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string name, double at, float repeat)> s_invokes = new List<(MonoBehaviour, string, double, float)>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_destroyed || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = owner, m_root = routine, m_methodName = methodName };
            c.m_stack.Add(routine);
            s_running.Add(c);
            Advance(c);
            return c;
        }

        // Runs the routine to its next yield and records what it waits for.
        static void Advance(Coroutine c)
        {
            c.m_waitFor = null; c.m_waitEndOfFrame = false; c.m_waitTime = c.m_waitRealtime = 0;
            while (!c.m_done)
            {
                var top = c.m_stack[c.m_stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.m_done) return;
                if (!more)
                {
                    c.m_stack.RemoveAt(c.m_stack.Count - 1);
                    if (c.m_stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                c.m_waitFrame = Engine.s_frame + 1;
                switch (y)
                {
                    case IEnumerator nested: c.m_stack.Add(nested); continue;
                    case WaitForSeconds w: c.m_waitTime = Engine.s_time + w.m_Seconds; break;
                    case WaitForEndOfFrame _: c.m_waitEndOfFrame = true; c.m_waitFrame = Engine.s_inStep ? Engine.s_frame : Engine.s_frame + 1; break;
                    case Coroutine other: if (!other.m_done) c.m_waitFor = other; break;
                }
                return;
            }
        }

        static void Finish(Coroutine c) { c.m_done = true; s_running.Remove(c); }

        internal static void Tick(bool endOfFrame)
        {
            foreach (var c in s_running.ToArray())
            {
                if (c.m_done || c.m_waitEndOfFrame != endOfFrame || Engine.s_frame < c.m_waitFrame) continue;
                if (c.m_waitFor != null && !c.m_waitFor.m_done) continue;
                if (Engine.s_time + 1e-6 < c.m_waitTime) continue;
                Advance(c);
            }
            if (endOfFrame) return;
            foreach (var inv in s_invokes.ToArray())
            {
                if (inv.at > Engine.s_time + 1e-6 || !s_invokes.Contains(inv)) continue;
                s_invokes.Remove(inv);
                if (inv.mb.m_destroyed) continue;
                if (inv.repeat >= 0) s_invokes.Add((inv.mb, inv.name, inv.at + Math.Max(inv.repeat, 1e-3f), inv.repeat));
                if (inv.mb.m_gameObject.activeInHierarchy && inv.mb.enabled) Messages.Invoke(inv.mb, inv.name, null);
            }
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in s_running.Where(c => c.m_owner == owner && match(c)).ToList()) Finish(c);
        }
        internal static void StopAll(MonoBehaviour owner) => Stop(owner, c => true);

        internal static void Invoke(MonoBehaviour mb, string name, float time, float repeat)
            => s_invokes.Add((mb, name, Engine.s_time + Math.Max(0, time), repeat));
        internal static void CancelInvoke(MonoBehaviour mb, string name) => s_invokes.RemoveAll(i => i.mb == mb && (name == null || i.name == name));
        internal static bool IsInvoking(MonoBehaviour mb, string name) => s_invokes.Any(i => i.mb == mb && (name == null || i.name == name));

        internal static void Clear()
        {
            foreach (var c in s_running) c.m_done = true;
            s_running.Clear();
            s_invokes.Clear();
        }
    }
}
