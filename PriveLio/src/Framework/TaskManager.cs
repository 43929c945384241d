using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs coroutines and delayed calls on one hidden persistent object, so they outlive every scene and popup.
/// The object is made on first use.
/// Actions from other threads are queued and run on the main thread when the next frame ends.
/// </summary>
public static class TaskManager
{
    class TaskRunner : MonoBehaviour { }

    static TaskRunner runner;
    static readonly Queue<Action> mainThreadQueue = new Queue<Action>();

    static TaskManager()
    {
        Engine.Frame += RunMainThreadQueue;
    }

    static TaskRunner Runner
    {
        get
        {
            if (!runner)
            {
                GameObject go = new GameObject("TaskManager");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TaskRunner>();
            }
            return runner;
        }
    }

    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        return Runner.StartCoroutine(routine);
    }

    public static void DoNextFrame(Action action, int frames = 1)
    {
        StartCoroutine(CoDoNextFrame(action, frames));
    }

    public static void DoSecondsAfter(Action action, float seconds)
    {
        StartCoroutine(CoDoSecondsAfter(action, seconds));
    }

    public static void ExecuteOnMainThread(Action action)
    {
        lock (mainThreadQueue) mainThreadQueue.Enqueue(action);
    }

    static IEnumerator CoDoNextFrame(Action action, int frames)
    {
        for (int i = 0; i < frames; ++i) yield return null;
        action();
    }

    static IEnumerator CoDoSecondsAfter(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    static void RunMainThreadQueue()
    {
        while (true)
        {
            Action action;
            lock (mainThreadQueue)
            {
                if (mainThreadQueue.Count == 0) return;
                action = mainThreadQueue.Dequeue();
            }
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
