// Stand-in for the Unity engine's Input: written for this project, not the engine's code.
// The host feeds it (SetMouse/SetKey); each Engine.Step applies at most one queued change per
// button or key, so a press and a release given between two frames still make a Down frame and then an Up frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Queue<(Vector3 pos, bool pressed, int button)> s_mouseQueue = new Queue<(Vector3, bool, int)>();
        static readonly Dictionary<KeyCode, Queue<bool>> s_keyQueue = new Dictionary<KeyCode, Queue<bool>>();
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();
        static bool s_held, s_down, s_up;
        static int s_button;
        static Vector3 s_mouse;

        // ---- host side ----
        /// <summary>Moves the pointer (screen pixels, origin bottom-left) and sets the left (0) or right (1) button.</summary>
        public static void SetMouse(Vector3 screenPos, bool pressed, int button = 0)
        {
            bool last = s_mouseQueue.Count > 0 ? s_mouseQueue.Last().pressed : s_held;
            if (s_mouseQueue.Count == 0 && last == pressed) s_mouse = screenPos;
            else s_mouseQueue.Enqueue((screenPos, pressed, button));
        }
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!s_keyQueue.TryGetValue(key, out var q)) s_keyQueue[key] = q = new Queue<bool>();
            if ((q.Count > 0 ? q.Last() : s_keys.Contains(key)) != pressed) q.Enqueue(pressed);
        }

        internal static void BeginFrame()
        {
            s_down = s_up = false;
            if (s_mouseQueue.Count > 0)
            {
                var (pos, pressed, button) = s_mouseQueue.Dequeue();
                s_mouse = pos;
                s_button = button;
                if (pressed && !s_held) s_down = true;
                if (!pressed && s_held) s_up = true;
                s_held = pressed;
            }
            s_keysDown.Clear(); s_keysUp.Clear();
            foreach (var kv in s_keyQueue)
            {
                if (kv.Value.Count == 0) continue;
                bool pressed = kv.Value.Dequeue();
                if (pressed && s_keys.Add(kv.Key)) s_keysDown.Add(kv.Key);
                else if (!pressed && s_keys.Remove(kv.Key)) s_keysUp.Add(kv.Key);
            }
        }

        // ---- game side: one button (the last one the host set) at a time ----
        public static Vector3 mousePosition => s_mouse;
        public static bool GetMouseButton(int button) => button == s_button && s_held;
        public static bool GetMouseButtonDown(int button) => button == s_button && s_down;
        public static bool GetMouseButtonUp(int button) => button == s_button && s_up;
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_keysUp.Contains(key);
        public static bool multiTouchEnabled { get; set; } = true;
    }

    // The keys the game reads.
    public enum KeyCode { Escape = 27, H = 104, S = 115 }
}
