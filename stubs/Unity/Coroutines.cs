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
        internal readonly List<IEnumerator> m_stack = new List<IEnumerator>();
        internal bool m_done;
        internal int m_waitFrame;
        internal double m_waitTime;
        internal Coroutine m_waitFor;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>Yieldable that keeps the coroutine waiting while keepWaiting is true (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_destroyed || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = owner };
            c.m_stack.Add(routine);
            s_running.Add(c);
            Advance(c);
            return c;
        }

        // Runs the routine to its next yield and records what it waits for.
        static void Advance(Coroutine c)
        {
            c.m_waitFor = null; c.m_waitTime = 0;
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
                // Any yielded value other than these only makes the coroutine wait for the next
                // frame's Tick. In Unity, WaitForEndOfFrame resumes at the end of the current
                // frame and WaitForFixedUpdate resumes after a physics step.
                switch (y)
                {
                    case IEnumerator nested: c.m_stack.Add(nested); continue;
                    case WaitForSeconds w: c.m_waitTime = Engine.s_time + w.m_Seconds; break;
                    case Coroutine other: if (!other.m_done) c.m_waitFor = other; break;
                }
                return;
            }
        }

        static void Finish(Coroutine c) { c.m_done = true; s_running.Remove(c); }

        internal static void Tick()
        {
            foreach (var c in s_running.ToArray())
            {
                if (c.m_done || Engine.s_frame < c.m_waitFrame) continue;
                if (c.m_waitFor != null && !c.m_waitFor.m_done) continue;
                if (Engine.s_time + 1e-6 < c.m_waitTime) continue;
                Advance(c);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in s_running.Where(c => c.m_owner == owner).ToList()) Finish(c);
        }
    }
}
