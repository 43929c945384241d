/*
 * Stand-in for 2D Toolkit's sprite and text components (tk2dBaseSprite, tk2dSprite, tk2dTiledSprite,
 * tk2dTextMesh, tk2dSpriteCollectionData). No art and no mesh building: a sprite is its sprite name,
 * a text mesh is its text; colour and dimensions are stored as set. Like the real components, each
 * carries a mesh renderer with a material, so colour fades can find it.
 */
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour { }

public abstract class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] private string _spriteName;
    [SerializeField] private Color _color = Color.white;

    public Color color { get { return _color; } set { _color = value; } }

    public string spriteName { get { return _spriteName; } set { SetSprite(value); } }

    // There are no sprite collections, so every name is accepted and kept.
    public bool SetSprite(string name)
    {
        _spriteName = name;
        return true;
    }

    protected virtual void Awake() { tk2dMeshRenderer.Ensure(gameObject); }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTiledSprite : tk2dBaseSprite
{
    [SerializeField] private Vector2 _dimensions = new Vector2(50, 50);

    public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; } }
}

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] private string _text = "";
    [SerializeField] private Color _color = Color.white;

    public string text { get { return _text; } set { _text = value ?? ""; } }

    public Color color { get { return _color; } set { _color = value; } }

    protected virtual void Awake() { tk2dMeshRenderer.Ensure(gameObject); }
}

static class tk2dMeshRenderer
{
    // tk2d components require a MeshRenderer whose material is the sprite collection's.
    internal static void Ensure(GameObject go)
    {
        Renderer r = go.GetComponent<Renderer>();
        if (r == null) r = go.AddComponent<MeshRenderer>();
        if (r.sharedMaterial == null) r.sharedMaterial = new Material(Shader.Find("tk2d/BlendVertexColor"));
    }
}
