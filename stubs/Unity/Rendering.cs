// Stand-in for the Unity engine's rendering types (Renderer, Material, Texture, ParticleSystem, GUI...): written for this project,
// not the engine's code. Nothing is drawn; these hold the values the game sets and reads.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_shared, m_instance;
        public Material sharedMaterial { get => m_shared; set { m_shared = value; m_instance = null; } }
        // Reading `material` gives this renderer its own copy of the shared material, as the engine does.
        public Material material
        {
            get
            {
                if (m_instance == null && m_shared != null) { m_instance = new Material(m_shared); m_instance.name = m_shared.name + " (Instance)"; m_shared = m_instance; }
                return m_instance ?? m_shared;
            }
            set { m_shared = m_instance = value; }
        }
        // There are no meshes: a renderer covers only its own position.
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; name = source.name; renderQueue = source.renderQueue; color = source.color; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        // The main colour ("_Color"), the only property a material has here; also read and tweened by name.
        public Color color { get; set; } = Color.white;
        public bool HasProperty(string name) => name == "_Color";
        internal override Object CloneObject() => new Material(this);
    }

    public class Texture : Object { }

    // No pixels are kept: nothing reads them back.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
        public void SetPixels(Color[] colors) { }
        public void Apply() { }
    }

    // Nothing is simulated: Play and Stop change nothing.
    public sealed class ParticleSystem : Component
    {
        float m_duration = 5f, m_startLifetime = 5f;

        public struct MainModule
        {
            readonly ParticleSystem m_ps;
            internal MainModule(ParticleSystem ps) { m_ps = ps; }
            public float duration => m_ps.m_duration;
            public float startLifetimeMultiplier => m_ps.m_startLifetime;
        }
        public MainModule main => new MainModule(this);
        public void Play() { }
        public void Stop() { }
    }

    public class Animator : Behaviour { }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
    }
    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }
    // Immediate-mode GUI: nothing is drawn (no OnGUI pass runs in this host).
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }
        public static void Label(Rect position, Texture image, GUIStyle style) { }
    }
}
