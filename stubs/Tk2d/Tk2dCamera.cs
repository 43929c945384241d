/*
 * Stand-in for 2D Toolkit's tk2dCamera and tk2dCameraSettings. The native (design) resolution is
 * fitted inside the screen, and ScreenExtents is the world-space rectangle the screen then shows,
 * at orthographicPixelsPerMeter design pixels per world unit.
 */
using System;
using UnityEngine;

[Serializable]
public class tk2dCameraSettings
{
    public enum OrthographicOrigin { BottomLeft, Center }

    public OrthographicOrigin orthographicOrigin = OrthographicOrigin.Center;
    public float orthographicPixelsPerMeter = 100;
}

public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth = 960;
    public int nativeResolutionHeight = 640;
    [SerializeField] private tk2dCameraSettings cameraSettings = new tk2dCameraSettings();
    [SerializeField] private tk2dCamera inheritSettings;

    // The first active camera in the scenes, as the real one picks its first enabled camera; may be null.
    public static tk2dCamera Instance
    {
        get
        {
            if (instance == null || !instance.isActiveAndEnabled) instance = FindObjectOfType<tk2dCamera>();
            return instance;
        }
    }
    static tk2dCamera instance;

    public tk2dCameraSettings CameraSettings { get { return cameraSettings; } }

    public tk2dCamera InheritConfig { get { return inheritSettings; } }

    // A camera that inherits another's config takes its resolution and settings from it.
    tk2dCamera SettingsRoot { get { return inheritSettings != null ? inheritSettings : this; } }

    public Vector2 NativeResolution { get { return new Vector2(SettingsRoot.nativeResolutionWidth, SettingsRoot.nativeResolutionHeight); } }

    public Rect ScreenExtents
    {
        get
        {
            tk2dCameraSettings s = SettingsRoot.cameraSettings;
            Vector2 native = NativeResolution;
            float scale = Mathf.Min(Screen.width / native.x, Screen.height / native.y);
            float w = Screen.width / scale / s.orthographicPixelsPerMeter;
            float h = Screen.height / scale / s.orthographicPixelsPerMeter;
            return s.orthographicOrigin == tk2dCameraSettings.OrthographicOrigin.BottomLeft
                ? new Rect(0, 0, w, h) : new Rect(-w / 2, -h / 2, w, h);
        }
    }
}
