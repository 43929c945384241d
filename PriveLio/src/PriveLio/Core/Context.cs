using UnityEngine;

namespace PriveLio
{
    /// <summary>
    /// App-wide services: the AdManager (it registers itself in its Awake), the store catalogue and
    /// the platform settings.
    /// </summary>
    public static class Context
    {
        public static AdManager AdManager { get; set; }

        public static Store.UncleBill UncleBill { get; } = new Store.UncleBill();

        public static PlatformContext BMPlatform { get; } = new PlatformContext();
    }
}

/// <summary>
/// Settings of this build, read from the engine's application info. PriveLio.BMPlatform mirrors them.
/// appID is the last segment of the bundle identifier, as DWATTLight derives it.
/// </summary>
public class PlatformContext
{
    public enum StoreType
    {
        GoogleStore
    }

    public string appID
    {
        get
        {
            string[] parts = PriveLio.NativeInterface.GetBundleIdentifier().Split('.');
            return parts[parts.Length - 1];
        }
    }

    public string appDisplayName { get { return Application.productName; } }

    public StoreType storeType { get { return StoreType.GoogleStore; } }
}
