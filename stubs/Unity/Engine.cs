// Stand-in for the Unity engine's player loop: written for this project, not the engine's code.
// `Engine` is the host's handle (not a Unity type): it steps frames, runs the script messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static double s_time, s_realtime;
        internal static float s_deltaTime;
        internal static int s_frame;
        internal static bool s_inStep;

        /// <summary>Length of one frame in seconds (game time before Time.timeScale).</summary>
        public static float FrameSeconds { get; set; } = 1f / 30f;
        /// <summary>Raised once a frame after coroutines and before LateUpdate (tween stand-ins advance here).</summary>
        public static event Action Frame;

        public static void Step()
        {
            if (s_inStep) throw new InvalidOperationException("Engine.Step called from inside a frame");
            s_inStep = true;
            try
            {
                s_frame++;
                s_deltaTime = FrameSeconds * Time.timeScale;
                s_time += s_deltaTime;
                s_realtime += FrameSeconds;
                Input.BeginFrame();

                var live = s_behaviours.ToArray();
                foreach (var mb in live)
                    if (mb.m_live && !mb.m_started && !mb.m_destroyed) { mb.m_started = true; Lifecycle.Call(mb, "Start"); }
                foreach (var mb in live)
                    if (mb.m_live && mb.m_started && !mb.m_destroyed) Lifecycle.Call(mb, "Update");
                Coroutines.Tick();
                try { Frame?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                foreach (var mb in live)
                    if (mb.m_live && mb.m_started && !mb.m_destroyed) Lifecycle.Call(mb, "LateUpdate");
                s_behaviours.RemoveAll(b => b.m_destroyed);
            }
            finally { s_inStep = false; }
        }

        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void Run(float seconds) => Step(Math.Max(0, (int)Math.Ceiling(seconds / FrameSeconds - 1e-4)));

        /// <summary>True once the game or the host has quit (Application.Quit included).</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>The host quits: OnApplicationPause(true) and OnApplicationQuit to live scripts; PlayerPrefs are written.</summary>
        public static void Quit()
        {
            HasQuit = true;
            foreach (var mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_awake && mb.m_gameObject.activeInHierarchy) Messages.Invoke(mb, "OnApplicationPause", true);
            foreach (var mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_awake && mb.m_gameObject.activeInHierarchy) Lifecycle.Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.s_time;
        public static float deltaTime => Engine.s_deltaTime;
        public static float realtimeSinceStartup => (float)Engine.s_realtime;
        public static float smoothDeltaTime => Engine.s_deltaTime;
        public static float timeScale { get; set; } = 1f;
    }

    // Script messages: Awake/OnEnable/OnDisable with activation, and calls by name through reflection.
    internal static class Lifecycle
    {
        internal static void Call(MonoBehaviour mb, string message) => Messages.Invoke(mb, message, null);

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_awake) { mb.m_awake = true; Call(mb, "Awake"); }
            if (mb.m_enabled && !mb.m_live && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) { mb.m_live = true; Call(mb, "OnEnable"); }
        }

        // After activeSelf or the parent changed: wake or put to sleep the subtree if activeInHierarchy flipped.
        internal static void Transition(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now) Activate(go);
            else if (wasActive && !now) Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed && go.activeInHierarchy) Wake(mb);
            foreach (var ch in go.m_transform.m_children.ToArray())
                if (ch.m_gameObject.activeInHierarchy) Activate(ch.m_gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    if (mb.m_live) { mb.m_live = false; Call(mb, "OnDisable"); }
                    Coroutines.StopAll(mb);
                }
            foreach (var ch in go.m_transform.m_children.ToArray())
                if (ch.m_gameObject.m_activeSelf && !ch.m_gameObject.m_destroyed) Deactivate(ch.m_gameObject);
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_cache = new Dictionary<(Type, string, bool), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The most derived method of that name (public or private); with a value, one taking a parameter is preferred.
        internal static MethodInfo Find(Type type, string name, bool withValue)
        {
            var key = (type, name, withValue);
            if (s_cache.TryGetValue(key, out var found)) return found;
            MethodInfo zero = null, one = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && zero == null) zero = m;
                    else if (n == 1 && one == null) one = m;
                }
                if (zero != null || one != null) break;
            }
            found = withValue ? one ?? zero : zero ?? one;
            s_cache[key] = found;
            return found;
        }

        // Calls the message on one script; an IEnumerator result starts as a coroutine. Exceptions are logged, as in the engine.
        internal static bool Invoke(MonoBehaviour mb, string name, object value)
        {
            var m = Find(mb.GetType(), name, value != null);
            if (m == null) return false;
            try
            {
                object[] args = null;
                if (m.GetParameters().Length == 1)
                {
                    var pt = m.GetParameters()[0].ParameterType;
                    if (value != null && !pt.IsInstanceOfType(value))
                    {
                        Debug.LogError($"Failed to call function {name} of class {mb.GetType().Name}: argument of type {value.GetType().Name}");
                        return true;
                    }
                    args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
                }
                var r = m.Invoke(mb, args);
                if (r is IEnumerator e && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            return true;
        }

        // Every script on an active object receives it; a parameterless method still takes a call with a value.
        internal static bool Send(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool any = false;
            if (!go.m_destroyed && go.activeInHierarchy)
                foreach (var c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_destroyed) any |= Invoke(mb, name, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {name} has no receiver!");
            return any;
        }
    }
}
