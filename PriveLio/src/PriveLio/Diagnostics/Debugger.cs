using System.Reflection;
using UnityEngine;

namespace PriveLio.Diagnostics
{
    /// <summary>
    /// The game's log. A failed Assert only logs (as an engine assertion) and returns, so callers go on.
    /// </summary>
    public static class Debugger
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }

        public static void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void Assert(bool condition)
        {
            Assert(condition, "Assertion failed");
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition)
                Debug.Assert(false, message);
        }

        /// <summary>
        /// Asserts that the handler exists and that each engine-object field the inspector fills
        /// (public or [SerializeField]) is assigned.
        /// </summary>
        public static void AssertInspector(object target)
        {
            Assert(target != null, "Debugger.AssertInspector target is null");
            if (target == null)
                return;

            foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!typeof(Object).IsAssignableFrom(field.FieldType))
                    continue;
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                    continue;
                Assert((Object)field.GetValue(target), target.GetType().Name + "." + field.Name + " is not set in the inspector");
            }
        }
    }
}
