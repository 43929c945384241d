/*
 * Central ad coordinator attached to a Unity object. On Awake it reads the shared Configuration,
 * initializes Google Mobile Ads with admobID, builds a banner, interstitial and video wrapper from
 * the configured orders, and starts loading the video. Run narrows which types are used by a bit
 * mask, destroys an unused video, and starts banner and interstitial loading; Stop tears the
 * banner and interstitial down. Show requests pass through IsPossibleToShow* checks, which include
 * skip windows and a per-zone interval measured from LastDisplayTime. A shown ad raises OnPrevShow
 * and locks the Scene; on close it unlocks the Scene, runs the caller's callback, bumps
 * ImpressionCount and restarts the interval clock.
 */
using UnityEngine;
using System;

using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Promotion;

/// <summary>
/// Listen and Process all Ad events and maintain
/// policies between several ad providers
/// </summary>
public class AdManager : MonoBehaviour
{
    public const string Version = "4.0";

    /// <summary>
    /// Bit flags for Run's mode mask. Each is a distinct bit, so they combine with | and are tested
    /// with &amp;; TypeAllAds is 1|16|256 = 273.
    /// </summary>
    const int TypeBanner = 1;
    const int TypeInterstitial = 16;
    const int TypeVideo = 256;
    const int TypeAllAds = TypeBanner | TypeInterstitial | TypeVideo;

    public string admobID;

    /// <summary>
    /// Ad kinds as they appear in Configuration orders and in event arguments; these values are not
    /// the Type* bit flags used by Run.
    /// </summary>
    public enum AdType
    {
        NONE = 0,
        INTERSTITIAL = 1,
        BANNER = 2,
        VIDEO = 3
    }
    /// <summary>
    /// OnPrevShow fires just before a video or interstitial is shown, OnShown only when an
    /// interstitial reports it opened, and OnClosed after either closes, each through
    /// Platform.SafeCallback.
    /// </summary>
    public event Action<AdType> OnPrevShow;
    public event Action<AdType> OnShown;
    public event Action<AdType> OnClosed;

    /// <summary>
    /// Whether each ad type is in use; CreateAdsInstance sets them from the configured orders and
    /// Run may override them from its mode mask.
    /// </summary>
    Boolean useVideo;
    Boolean useInterstitial;
    Boolean useBanner;

    public bool Running { get; private set; }
    public Video VideoInst { get; private set; }
    public Banner BannerInst { get; private set; }
    public Interstitial InterstitialInst { get; private set; }
    /// <summary>
    /// Static, so every AdManager shares the configuration loaded by the latest Awake; it stays
    /// null if loading it failed.
    /// </summary>
    public static Configuration Config { get; private set; }

    int impressionCount;
    /// <summary>
    /// Incremented once per closed interstitial or video in the close callbacks; the setter logs
    /// each new value.
    /// </summary>
    public int ImpressionCount
    {
        get
        {
            return impressionCount;
        }
        private set
        {

            Debugger.Log("AdManager.ImpressionCount : " + value);
            impressionCount = value;
        }
    }
    bool videoAdShown;
    public bool VideoAdShown
    {
        get
        {
            return videoAdShown;
        }
        set
        {
            videoAdShown = value;
        }
    }

    /// <summary>
    /// Set true when an interstitial reports it was shown; nothing in this class sets it back to
    /// false.
    /// </summary>
    bool interAdShown;
    public bool InterstitialAdShown
    {
        get
        {
            return interAdShown;
        }
        set
        {
            interAdShown = value;
        }
    }

    /// <summary>
    /// Realtime of the last ad close. Starting at -1000 lets the first interval check pass for any
    /// interval under 1000 plus the time since startup, e.g. interval 60 at time 5 gives 1005 &gt;
    /// 60.
    /// </summary>
    private float lastDisplayTime = -1000;

    float LastDisplayTime
    {
        get
        {
            return lastDisplayTime;
        }
        set
        {
            Debugger.Log("AdManager.LastDisplayTime : " + value);
            lastDisplayTime = value;
        }
    }

    /// <summary>
    /// True whenever an interstitial or video wrapper exists, regardless of whether one has
    /// actually been shown.
    /// </summary>
    private bool HasDisplayedFullScreen
    {
        get
        {
            return (this.InterstitialInst != null || this.VideoInst != null);
        }
    }
    /// <summary>
    /// Last mask passed to Run; defaults to every type.
    /// </summary>
    private int mode = TypeBanner|TypeInterstitial|TypeVideo;


    /// <summary>
    /// Context.AdManager is set first, the wrappers are created only after Google Mobile Ads is
    /// initialized, and video loading starts here rather than in Run. A null configuration aborts
    /// all of it and leaves every wrapper null.
    /// </summary>
    private void Awake() {
        PriveLio.Context.AdManager = this;

        Config = Configuration.GetConfig();
        if (Config == null)
        {
            Debugger.Assert(false, "AdManager.Awake configuration is null");
            return;
        }

        GoogleMobileAds.Api.MobileAds.Initialize(admobID);

        this.CreateAdsInstance();

        if (useVideo)
        {
            this.RunVideoAds();
        }
    }
    /// <summary>
    /// Skips orders whose primaryKey is empty or "none" in any letter case. Other orders create a
    /// wrapper for their type, and a later order of the same type replaces the earlier one; orders
    /// of type NONE are ignored.
    /// </summary>
    private void CreateAdsInstance()
    {
        foreach (Order order in Config.order)
        {
            if (order.primaryKey.Equals("none", StringComparison.OrdinalIgnoreCase) || (order.primaryKey == String.Empty))
            {
                continue;
            }

            switch (order.adType)
            {
                case AdType.BANNER:
                    this.useBanner = true;
                    this.BannerInst = Banner.Create(order.adNetwork, order.primaryKey, true);
                    break;
                case AdType.INTERSTITIAL:
                    this.useInterstitial = true;
                    this.InterstitialInst = Interstitial.Create(order.adNetwork,
                                                                        order.primaryKey,
                                                                        order.placementID);
                    break;
                case AdType.VIDEO:
                    this.useVideo = true;
                    this.VideoInst = Video.Create(order.adNetwork,
                                                                                order.primaryKey,
                                                                                order.placementID);
                    break;
            }
        }
    }

    /// <summary>
    /// Starts ad use once: later calls return until Stop clears Running, and BigMouth profiles
    /// never start.
    /// </summary>
    public void Run(int m = TypeAllAds)
    {
        Debugger.Log("AdManager.Run");

        if (Profile.IsBigMouth)
        {
            Debugger.Log("AdManager.Run - Stop because user is BigMouth.");
            return;
        }

        if (this.Running)
        {
            Debugger.Log("AdManager.Run Already Running!!");
            return;
        }

        this.Running = true;

        Debugger.Assert(Config != null, "AdManager.Run configuration is null");

        this.mode = m;
        Debugger.Log("AdManager.Run - Mode : " + this.mode + " Ads Type");

        // With the full mask, the flags from CreateAdsInstance are kept. Otherwise each flag
        // follows its bit, e.g. Run(TypeBanner | TypeInterstitial) = 17 turns banner and
        // interstitial on and video off.
        if (mode != TypeAllAds)
        { 
            this.useVideo = (mode & TypeVideo) != 0;
            this.useInterstitial = (mode & TypeInterstitial) != 0;
            this.useBanner = (mode & TypeBanner) != 0;
        }

        Debugger.Log("AdManager.Run use Video : " + this.useVideo 
                    + ", Interstiial : " + this.useInterstitial 
                    + ", Banner : " + this.useBanner);

        // The video has been loading since Awake, so an excluded video is destroyed here.
        if (!useVideo && VideoInst != null)
        {
            VideoInst.Destroy();
        }

        // A wrapper can be null when no usable order of that type was configured, so each run also
        // checks the instance.
        if (this.useBanner && this.BannerInst != null)
        {
            this.RunBannerAds();
        }
        if (this.useInterstitial && this.InterstitialInst != null)
        {
            this.RunInterstitialAds();
        }
    }
    /// <summary>
    /// Only the banner and interstitial wrappers are destroyed; the video wrapper and the use flags
    /// are left as they are.
    /// </summary>
    public void Stop()
    {
        Debugger.Log("AdManager.Stop");

        if (!this.Running)
        {
            Debugger.LogWarning("AdManager.Stop AdManager is not running..");
            return;
        }

        if (this.useBanner && this.BannerInst != null)
        {
            this.BannerInst.Destroy();
        }
        if (this.useInterstitial && this.InterstitialInst != null)
        {
            this.InterstitialInst.Destroy();
        }

        this.Running = false;
    }

    public void SetAdsMuted(bool muted)
    {
        // Volume is set to 0 or 1 together with the muted flag, so the two settings agree.
        GoogleMobileAds.Api.MobileAds.SetApplicationVolume(muted ? 0f : 1f);
        GoogleMobileAds.Api.MobileAds.SetApplicationMuted(muted);
    }

    #region Initial run ads for rev origin
    /// <summary>
    /// Initialize resets the banner status so it is loadable again. The load callback shows the
    /// banner only on success, and for an AdMob banner that callback stays stored for later
    /// reloads.
    /// </summary>
    private void RunBannerAds()
    {
        Debugger.Log("AdManager.RunBannerAds");

        this.BannerInst.Initialize();
        if (this.BannerInst.IsLoadable)
        {
            this.BannerInst.Load(delegate (bool success) {
                if (success)
                {
                        this.BannerInst.Show();
                }
            });
        }
    }

    /// <summary>
    /// Expects InterstitialInst to be non-null, which Run checks before calling; no load callback
    /// is passed.
    /// </summary>
    public void RunInterstitialAds()
    {
        Debugger.Log("AdManager.RunInterstitialAds");
            if (InterstitialInst.IsLoadable)
            InterstitialInst.Load();
    }

    /// <summary>
    /// Expects VideoInst to be non-null; Awake calls this only when a video order created one.
    /// </summary>
    public void RunVideoAds()
    {
        Debugger.Log("AdManager.RunVideoAds");
        if (this.VideoInst.IsLoadable)
        {
            this.VideoInst.Load();
        }
    }
    #endregion

    /* UI Banner Open/Close/Callback SETTING */
    public void ShowBanner()
    {
        if (BannerInst != null)
            BannerInst.Show();
        else
            Debugger.Log("AdManager.ShowBanner : Banner Instance is null");
    }

    public void HideBanner()
    {
        if (BannerInst != null)
            BannerInst.Hide();
        else
            Debugger.Log("AdManager.HideBanner : Banner Instance is null");
    }

    public void BannerReload()
    {
        if(this.BannerInst == null)
        {
            return;
        }

        BannerInst.Reload();
    }

    /// <summary>
    /// One-shot flag: the next IsPossibleToShowInterstitial call that gets past the Running check
    /// returns false and clears it, whether or not an ad would otherwise have been shown.
    /// </summary>
    bool skipInterstitial = false;

    public void SkipInterstitialOnce()
    {
        skipInterstitial = true;
    }

    float timeOfEndSkip = 0;

    /// <summary>
    /// Blocks interstitials for the given seconds of realtime through IsTimeToShow. Each call
    /// overwrites the end time, so a shorter later call shortens the block; called at 100 s with
    /// the default, interstitials are allowed again after 120 s.
    /// </summary>
    public void SkipInterstitial(float seconds = 20f) // Usually, 20sec
    {
        Debugger.Log("AdManager.SkipInterstitialForSeconds : " + seconds);
        timeOfEndSkip = Time.realtimeSinceStartup + seconds;
    }

    #region Show Ads API

    /// <summary>
    /// Video needs only a configuration and a loaded wrapper; unlike interstitials, it ignores
    /// Running, skip windows and zone intervals.
    /// </summary>
    public bool IsPossibleToShowVideo()
    {
        Debugger.Assert(Config != null, "AdManager.IsPossibleToShowVideo configuration is null");
        if (Config == null)
        {
            return false;
        }

        if (VideoInst == null)
        {
            Debugger.Log("AdManager.IsPossibleToShowVideo video instance is null");
            return false;
        }
        if (VideoInst.IsLoaded)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks in order: running, one-shot skip, wrapper present, configuration, zone timing, and
    /// finally whether the ad is loaded.
    /// </summary>
    public bool IsPossibleToShowInterstitial(string zone, bool isEnter)
    {
        if (!Running)
        {
            Debugger.LogWarning("AdManager.IsPossibleToShowInterstitial Running is false");
            return false;
        }

        if (skipInterstitial)
        {
            Debugger.Log("Flag skipInterstitial is true.");
            skipInterstitial = false;
            return false;
        }

        if (InterstitialInst == null)
        {
            Debugger.Log("AdManager.IsPossibleToShowInterstitial interstitial instance is null");
            return false;
        }

        Debugger.Assert(Config != null, "AdManager.IsPossibleToShowInterstitial configuration is null");
        if (Config == null)
        {
            return false;
        }

        InterstitialZone interZone = this.IsTimeToShow(zone, isEnter);
        if (interZone == null)
        {
            return false;
        }
        if (InterstitialInst.IsLoaded)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Defers the caller's callback to the next frame so a refused show never calls back inside
    /// ShowVideo or ShowInterstitial; a null callback is dropped.
    /// </summary>
    void CallbackNextFrame(Action<bool> callback, bool param)
    {
        if (callback != null)
        {
            TaskManager.DoNextFrame(() => {
                callback(param);
            });
        }
    }
    #endregion

#region Support functions
    /// <summary>
    /// Returns the configured zone only when no skip window is active and strictly more than the
    /// zone's Interval seconds have passed since the last close. With Interval 60, last close at
    /// 200 and now 230, 30 is not over 60, so 30 remaining seconds are logged and null is returned.
    /// </summary>
    public InterstitialZone IsTimeToShow(string zoneName, bool isEnter)
    {
        if (this.timeOfEndSkip > Time.realtimeSinceStartup)
        {
            return null;
        }

        InterstitialZone zone = Config.GetZoneByCondition(zoneName, isEnter);
        if (zone == null)
        {
            return null;
        }
        // LastDisplayTime is set by both interstitial and video closes, so a video also restarts
        // every zone's interval.
        bool intervalPassed = (Time.realtimeSinceStartup - this.LastDisplayTime) > zone.Interval;
        if (!intervalPassed)
        {
            float remainder = zone.Interval + this.LastDisplayTime - Time.realtimeSinceStartup;
            Debugger.Log("AdManager.IsIntervalPassed fail. " + zoneName + " Wait for more " + remainder + " seconds");
            return null;
        }

        return zone;
    }

    /// <summary>
    /// A refused show still reports false to onClose on the next frame; an accepted one raises
    /// OnPrevShow before the video starts.
    /// </summary>
    public void ShowVideo(string zone, Action<bool> onClose = null, int level = 0)
    {
        if (IsPossibleToShowVideo() == false)
        {
            this.CallbackNextFrame(onClose, false);
            return;
        }

        {
            if (this.OnPrevShow != null)
            {
                Platform.SafeCallback(this.OnPrevShow, AdType.VIDEO);
            }

            this.ShowVideoAd(zone, onClose);
        }
    }

    /// <summary>
    /// OnPrevShow is raised only after every check in IsPossibleToShowInterstitial has passed.
    /// </summary>
    public void ShowInterstitial(string zone, bool isEnter, Action<bool> onClose = null)
    {
        if (IsPossibleToShowInterstitial(zone, isEnter) == false)
        {
            this.CallbackNextFrame(onClose, false);
            return;
        }

        InterstitialZone interZone = Config.GetZoneByCondition(zone, isEnter);

        if (OnPrevShow != null)
        {
            Platform.SafeCallback(OnPrevShow, AdType.INTERSTITIAL);
        }

        this.VideoAdShown = false;
        {
            this.ShowInterstitialAd(zone, onClose);
        }
    }

    /// <summary>
    /// The scene is locked only if one exists, but it is unlocked on every close. The close
    /// callback hands success to the caller, counts the impression and records the close time
    /// before OnClosed. For AdMobInterstitialImpl, success is whether the user left the app from
    /// the ad.
    /// </summary>
    private void ShowInterstitialAd(string zone, Action<bool> innerOnClose)
    {
        if (Scene.CurrentScene() != null)
        {
            Scene.Lock(Context.BMPlatform.appDisplayName);
        }


        this.InterstitialInst.Show(zone,
            delegate
            {
                if(OnShown != null)
                {
                    Platform.SafeCallback(OnShown, this.InterstitialInst.AdType);
                }

                this.InterstitialAdShown = true;
            },
            delegate
            ( bool success ) 
            {
                Scene.Unlock();

                Platform.SafeCallback(innerOnClose, success);

                this.ImpressionCount++;

                LastDisplayTime = Time.realtimeSinceStartup;

                if (OnClosed != null)
                {
                    Platform.SafeCallback(OnClosed, this.InterstitialInst.AdType);
                }
            });
    }

    /// <summary>
    /// Follows the same close sequence as interstitials; videos raise no OnShown event here.
    /// </summary>
    private void ShowVideoAd(string zone, Action<bool> innerOnClose)
    {
        if (Scene.CurrentScene() != null)
        {
            Scene.Lock(Context.BMPlatform.appDisplayName);
        }

        float adShowTime = Time.realtimeSinceStartup;

        this.VideoInst.Show(zone, 
            (bool success) => 
            {
                Scene.Unlock();

                Platform.SafeCallback(innerOnClose, success);

                ImpressionCount++;

                LastDisplayTime = Time.realtimeSinceStartup;

                if (OnClosed != null)
                {
                    Platform.SafeCallback(OnClosed, this.VideoInst.AdType);
                }
            });
    }

    /// <summary>
    /// Adds the screen DPI divided by 160, truncated to an int, to the SmartBanner height; e.g. 480
    /// DPI adds 3 pixels and 240 DPI adds 1.
    /// </summary>
    public static int GetBannerHeightInPixel()
    {
        float rate = NativeInterface.GetScreenDPI() / 160.0f;

        return NativeInterface.GetBannerHeightInPixel(GoogleMobileAds.Api.AdSize.SmartBanner) + (int)rate;
    }
#endregion
}
