using UnityEngine;

/// <summary>
/// Instance is the last T whose Awake ran; null before that and after Engine.Reset.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    static SingletonMonoBehaviour()
    {
        Engine.Resetting += () => { Instance = null; };
    }

    protected virtual void Awake()
    {
        Instance = this as T;
    }
}
