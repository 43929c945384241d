// Stand-in for the Unity engine's UnityEngine.SceneManagement, UnityEngine.UI.Text and UnityEngine.SocialPlatforms:
// written for this project, not the engine's code. There are no scene files: one scene, "Main", is always loaded.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Additive = 1 }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
        public bool IsValid() => name == SceneManager.s_active;
    }

    public static class SceneManager
    {
        internal static string s_active = "Main";
        public static Scene GetActiveScene() => new Scene(s_active);
        public static Scene GetSceneByName(string name) => new Scene(name);
        public static bool SetActiveScene(Scene scene) => scene.IsValid();
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Debug.LogError($"Scene '{sceneName}' couldn't be loaded: no scenes are built into this host.");
            return new AsyncOperation();
        }
        public static bool UnloadScene(string sceneName) => false;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Only the namespace is imported; no member is used.</summary>
    public interface ISocialPlatform { }
}
