using UnityEngine;

/// <summary>
/// Whether the UI keeps the bottom strip free for the ad banner (off for paying users).
/// </summary>
public static class BannerAnchor
{
    public static bool BannerActive { get; set; }
}

public static class GameObjectExt
{
    /// <summary>
    /// New GameObject named after T carrying a T; T's Awake has run when this returns.
    /// </summary>
    public static T CreateTemporaryGameObjectWithComponent<T>() where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        return go.AddComponent<T>();
    }
}

public static class TransformExt
{
    public static void SetLocalY(this Transform t, float y)
    {
        Vector3 p = t.localPosition; p.y = y; t.localPosition = p;
    }

    public static void SetLocalZ(this Transform t, float z)
    {
        Vector3 p = t.localPosition; p.z = z; t.localPosition = p;
    }

    public static void AddLocalX(this Transform t, float x)
    {
        Vector3 p = t.localPosition; p.x += x; t.localPosition = p;
    }

    public static void AddLocalY(this Transform t, float y)
    {
        Vector3 p = t.localPosition; p.y += y; t.localPosition = p;
    }
}

public static class VectorExt
{
    public static Vector3 SetZ(this Vector3 v, float z)
    {
        v.z = z; return v;
    }

    public static Vector3 AddX(this Vector3 v, float x)
    {
        v.x += x; return v;
    }

    public static Vector3 AddValue(this Vector3 v, float value)
    {
        return new Vector3(v.x + value, v.y + value, v.z + value);
    }

    public static Color SetAlpha(this Color c, float a)
    {
        c.a = a; return c;
    }
}
