// Stand-in for the Unity engine's Input: written for this project, not the engine's code.
// The host feeds it (SetMouse/SetRightMouse/SetKey); each Engine.Step applies at most one queued change per
// button or key, so a press and a release given between two frames still make a Down frame and then an Up frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Queue<(Vector3 pos, bool pressed)> s_mouseQueue = new Queue<(Vector3, bool)>();
        static readonly Queue<bool>[] s_buttonQueue = { null, new Queue<bool>(), new Queue<bool>() };
        static readonly bool[] s_held = new bool[3], s_down = new bool[3], s_up = new bool[3];
        static readonly Dictionary<KeyCode, Queue<bool>> s_keyQueue = new Dictionary<KeyCode, Queue<bool>>();
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();
        static Vector3 s_mouse;

        // ---- host side ----
        /// <summary>Moves the pointer (screen pixels, origin bottom-left) and sets the left button.</summary>
        public static void SetMouse(Vector3 screenPos, bool pressed)
        {
            bool last = s_mouseQueue.Count > 0 ? s_mouseQueue.Last().pressed : s_held[0];
            if (s_mouseQueue.Count == 0 && last == pressed) s_mouse = screenPos;
            else s_mouseQueue.Enqueue((screenPos, pressed));
        }
        public static void SetRightMouse(bool pressed) => Queue(s_buttonQueue[1], s_held[1], pressed);
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!s_keyQueue.TryGetValue(key, out var q)) s_keyQueue[key] = q = new Queue<bool>();
            Queue(q, s_keys.Contains(key), pressed);
        }
        static void Queue(Queue<bool> q, bool held, bool pressed)
        {
            if ((q.Count > 0 ? q.Last() : held) != pressed) q.Enqueue(pressed);
        }

        internal static void BeginFrame()
        {
            for (int b = 0; b < 3; b++) s_down[b] = s_up[b] = false;
            if (s_mouseQueue.Count > 0)
            {
                var (pos, pressed) = s_mouseQueue.Dequeue();
                s_mouse = pos;
                Apply(0, pressed);
            }
            for (int b = 1; b < 3; b++) if (s_buttonQueue[b].Count > 0) Apply(b, s_buttonQueue[b].Dequeue());
            s_keysDown.Clear(); s_keysUp.Clear();
            foreach (var kv in s_keyQueue)
            {
                if (kv.Value.Count == 0) continue;
                bool pressed = kv.Value.Dequeue();
                if (pressed && s_keys.Add(kv.Key)) s_keysDown.Add(kv.Key);
                else if (!pressed && s_keys.Remove(kv.Key)) s_keysUp.Add(kv.Key);
            }
        }
        static void Apply(int b, bool pressed)
        {
            if (pressed && !s_held[b]) s_down[b] = true;
            if (!pressed && s_held[b]) s_up[b] = true;
            s_held[b] = pressed;
        }

        internal static void Clear()
        {
            s_mouseQueue.Clear(); s_buttonQueue[1].Clear(); s_buttonQueue[2].Clear(); s_keyQueue.Clear();
            for (int b = 0; b < 3; b++) s_held[b] = s_down[b] = s_up[b] = false;
            s_keys.Clear(); s_keysDown.Clear(); s_keysUp.Clear();
            s_mouse = Vector3.zero;
        }

        // ---- game side ----
        public static Vector3 mousePosition => s_mouse;
        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && s_held[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && s_down[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && s_up[button];
        public static bool GetKey(KeyCode key) => s_keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_keysUp.Contains(key);
        public static bool anyKey => s_keys.Count > 0 || s_held.Any(h => h);
        public static bool anyKeyDown => s_keysDown.Count > 0 || s_down.Any(d => d);
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported => false;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new System.ArgumentException("Index out of bounds.");
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        LeftShift = 304, LeftControl = 306, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }
}
