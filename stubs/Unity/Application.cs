// Stand-in for the Unity engine's static services (Debug, Application, SystemInfo, Resources, WWW) and script attributes:
// written for this project, not the engine's code. Runs as a desktop editor would; WWW never reaches the network.
using System;
using System.Text;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType type, object message, string stack = "")
        {
            string text = message?.ToString() ?? "Null";
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? text : $"{type}: {text}");
            Application.Raise(text, stack, type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception, exception?.StackTrace ?? "");
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxEditor = 16 }
    public enum SystemLanguage { English = 10, Korean = 23 }
    public enum NetworkReachability { NotReachable = 0 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>Every Debug.Log*, including exceptions the engine caught in scripts and coroutines.</summary>
        public static event LogCallback logMessageReceived;
        internal static void Raise(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);

        /// <summary>
        /// Settable here, defaulting to the desktop editor for the running OS; Unity's platform is
        /// read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } =
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsEditor : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXEditor : RuntimePlatform.LinuxEditor;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
        public static bool isPlaying => true;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// Defaults to no connection and can be set; Unity's is read-only and reports the device's
        /// actual state.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.game";
        public static string productName { get; set; } = "Game";
        /// <summary>
        /// Only prints the address; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine($"[OpenURL] {url}");
        /// <summary>
        /// Calls Engine.Quit even while platform reports an editor, whereas Unity ignores Quit in
        /// the editor.
        /// </summary>
        public static void Quit() => Engine.Quit();
    }

    public static class SystemInfo
    {
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string deviceModel => "Desktop";
        public static string graphicsDeviceName => "None";
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always finished. allowSceneActivation is stored but changes nothing, while in Unity
        /// setting it to false holds a scene load at progress 0.9.
        /// </summary>
        public bool isDone => true;
        public float progress => 1f;
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>There are no asset files in this host: Load finds nothing.</summary>
    public static class Resources
    {
        public static Object Load(string path) => null;
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    // Offline: every request completes at once with an error; nothing is sent.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url) { }
        public string error => "Cannot connect to destination host";
        public override bool keepWaiting => false;
        public void Dispose() { }

        // UTF-8 form encoding: unreserved characters stay, a space becomes '+', everything else %xx (lower-case hex).
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
