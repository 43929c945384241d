using UnityEngine;

/// <summary>
/// The loading indicator of Scene.Lock. There is no native overlay, so it prints its message.
/// </summary>
public static class IndicatorWithMessage
{
    static bool showing;

    public static void Show(string message)
    {
        showing = true;
        Debug.Log("[indicator] " + message);
    }

    public static void Hide()
    {
        if (!showing) return;
        showing = false;
        Debug.Log("[indicator] hide");
    }
}

/// <summary>
/// Analytics of the scene and popup names; no analytics service here, so it prints them.
/// </summary>
public static class FlurryLogSender
{
    public static void Log(string eventName)
    {
        Debug.Log("[flurry] " + eventName);
    }
}

/// <summary>
/// Tinted plane that stands in for the blur where fast blur is not supported (prefab "messageBlock").
/// </summary>
public class MessageBlock : MonoBehaviour
{
    public float fadeTarget = 1f;
    public Color planeColor = Color.black;

    public void Show(Camera cam)
    {
        transform.position = cam.transform.position + cam.transform.forward * (cam.nearClipPlane + 1f);
        planeColor.a = fadeTarget;
    }

    public void SetPlaneColor(Color color)
    {
        planeColor = new Color(color.r, color.g, color.b, fadeTarget);
    }
}

/// <summary>
/// Camera blur image effect; no renderer here, so it only holds the settings that Scene.SetBlur tweens.
/// </summary>
public class Blur : MonoBehaviour
{
    public int downsample = 1;
    public Shader blurShader;
    public float blurSize = 3f;
    public int blurIterations = 2;
}
