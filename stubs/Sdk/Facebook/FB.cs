/*
 * Stand-in for the Facebook Unity SDK (Facebook.Unity, Facebook.MiniJSON), written from the game's
 * calls in Director.cs: Init marks the SDK initialized and calls its delegate once; ActivateApp
 * (the app-activation app event) is only printed. No network.
 */
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Console.WriteLine("[FB] Init");
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[FB] ActivateApp" + (IsInitialized ? "" : " (not initialized)"));
        }
    }
}

namespace Facebook.MiniJSON
{
    /// <summary>Only the namespace is imported (Director.cs); no member is used.</summary>
    public static class Json
    {
    }
}
