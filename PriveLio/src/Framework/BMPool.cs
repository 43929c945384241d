using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every pooled item. Member-free: the items declare their own Init/Set/Play.
/// </summary>
public class BMRecycler : MonoBehaviour
{
}

/// <summary>
/// Pools of prefab instances by key. The host registers each key's prefab with Register;
/// GetItem reuses an abandoned instance of the key or instantiates the prefab, then parents and activates it.
/// </summary>
public static class BMPool
{
    static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    static readonly Dictionary<string, Stack<GameObject>> abandoned = new Dictionary<string, Stack<GameObject>>();
    static readonly Dictionary<GameObject, string> keys = new Dictionary<GameObject, string>();

    public static void Register(string key, GameObject prefab)
    {
        prefabs[key] = prefab;
    }

    public static GameObject GetItem(string key, Transform parent)
    {
        GameObject item = null;
        Stack<GameObject> stack;
        if (abandoned.TryGetValue(key, out stack))
        {
            while (stack.Count > 0 && item == null) item = stack.Pop();
        }

        if (item == null)
        {
            GameObject prefab;
            if (!prefabs.TryGetValue(key, out prefab))
            {
                Debug.LogError("BMPool : '" + key + "' prefab not registered.");
                return null;
            }
            item = Object.Instantiate(prefab);
            keys[item] = key;
        }

        item.transform.SetParent(parent, false);
        item.SetActive(true);
        return item;
    }

    public static T GetItem<T>(string key, Transform parent) where T : BMRecycler
    {
        GameObject item = GetItem(key, parent);
        return item == null ? null : item.GetComponent<T>();
    }

    public static void Abandon(GameObject item)
    {
        item.SetActive(false);

        string key;
        if (!keys.TryGetValue(item, out key))
        {
            Debug.LogWarning("BMPool.Abandon : '" + item.name + "' is not a pooled item.");
            return;
        }

        Stack<GameObject> stack;
        if (!abandoned.TryGetValue(key, out stack))
        {
            stack = new Stack<GameObject>();
            abandoned[key] = stack;
        }
        if (!stack.Contains(item)) stack.Push(item);
    }

    /// <summary>
    /// Forgets every pooled instance (on a Unity scene load they are destroyed with the scene); the registry stays.
    /// </summary>
    public static void Clear()
    {
        abandoned.Clear();
        keys.Clear();
    }
}
