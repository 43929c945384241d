/*
 * Declares the abstract bases for three full-screen and banner ad formats, plus the load-status
 * enum one implementation uses. Each base holds its own callback listener, forwards its public
 * properties to abstract Impl methods that a subclass decides, and has a static Create factory
 * that returns the AdMob implementation for that format whatever network is named.
 */
using System;

namespace PriveLio.Promotion
{
    /// <summary>Load cycle of one full-screen ad source; code tests "status &lt;= Init" for loadable.</summary>
    public enum Status
    {
        None,
        /// <summary>
        /// Declaration order matters because status values are compared with &lt;=, so None and
        /// Init both count as loadable.
        /// </summary>
        Init,
        Loading,
        Loaded,
        Show
    }

    public abstract class Interstitial
    {
        /// <summary>
        /// AdMobVideoImpl's constructors replace this field with another new listener.
        /// </summary>
        protected AdManagerCallbackListener admanagerCallback = new AdManagerCallbackListener();

        public AdManager.AdType AdType { get { return AdManager.AdType.INTERSTITIAL; } }
        public bool IsLoaded { get { return IsLoadedImpl(); } }
        public bool IsLoadable { get { return IsLoadableImpl(); } }

        public abstract void Initialize();
        public abstract bool IsLoadedImpl();
        public abstract bool IsLoadableImpl();
        public abstract void Destroy();
        public abstract void Load(Action<bool> adManagerLoadCallback = null);
        public abstract void Show(string zone, Action adManagerShownCallback, Action<bool> adManagerCloseCallback);

        /// <summary>Every network in the configuration is served through AdMob (mediation).</summary>
        public static Interstitial Create(string network, string key, string[] placementIDs)
        {
            // The network argument is dropped here, while Video.Create passes it on.
            return new AdMobInterstitialImpl(key, placementIDs);
        }
    }

    public abstract class Video
    {
        protected AdManagerCallbackListener admanagerCallback = new AdManagerCallbackListener();

        public AdManager.AdType AdType { get { return AdManager.AdType.VIDEO; } }
        /// <summary>
        /// In AdMobVideoImpl this tests the local status (Loaded), whereas IsAvailableImpl asks the
        /// SDK.
        /// </summary>
        public bool IsLoaded { get { return IsLoadedImpl(); } }
        public bool IsLoadable { get { return IsLoadableImpl(); } }

        public abstract void Initialize();
        public abstract bool IsLoadedImpl();
        public abstract bool IsLoadableImpl();
        public abstract bool IsAvailableImpl();
        public abstract void Destroy();
        public abstract void Load(Action<bool> adManagerLoadCallback = null);
        /// <summary>
        /// In AdMobVideoImpl the callback hears true only when a reward event came before close,
        /// and false when nothing was loaded.
        /// </summary>
        public abstract void Show(string zone, Action<bool> adManagerRewardedCallback);

        public static Video Create(string network, string key, string[] placementIDs)
        {
            // AdMobVideoImpl reports this network name to analytics, or the mediation adapter
            // class name when it is "admob".
            return new AdMobVideoImpl(network, key, placementIDs);
        }
    }

    public abstract class Banner
    {
        protected AdManagerCallbackListener admanagerCallback = new AdManagerCallbackListener();

        public bool IsLoadable { get { return IsLoadableImpl(); } }
        public bool IsVisible { get { return IsVisibleImpl(); } }

        public abstract bool IsVisibleImpl();
        public abstract bool IsLoadableImpl();
        public abstract bool IsLoadedImpl();
        public abstract int GetBannerHeightInPixel();
        public abstract void Reload();
        public abstract void Initialize();
        public abstract void Load(Action<bool> callback = null);
        public abstract void Show();
        public abstract void Hide();
        public abstract void Destroy();

        public static Banner Create(string network, string key, bool onBottom)
        {
            // The argument order differs: onBottom comes before key in the constructor.
            return new AdMobBannerImpl(network, onBottom, key);
        }
    }
}
