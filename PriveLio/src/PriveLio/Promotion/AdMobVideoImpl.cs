/*
 * Drives one rewarded video source through a small status cycle. Initialize hooks the shared SDK
 * singleton's events and sets Init, and Load requests an ad only from Init. The load event moves
 * the status to Loaded, Show moves it to Show, and the close event returns it to Init and loads
 * again. Caller callbacks live in admanagerCallback: OnAdLoad hears every load result, and
 * OnRewarded hears once per show whether a reward event arrived. The reward and leave-app events
 * only set flags, which the close handler reads on the main thread, reports to analytics and then
 * clears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using PriveLio.Diagnostics;

namespace PriveLio.Promotion
{
    public class AdMobVideoImpl : Video
    {
        /// <summary>
        /// Shared SDK singleton taken in Initialize. It is null before that and after Destroy, and
        /// both methods test it to know whether the handlers are hooked.
        /// </summary>
        private RewardBasedVideoAd admob;
        /// <summary>
        /// Real-time clock value taken in Show, so OnAdOpening can report the delay; for example,
        /// shown at 100.0 s and opened at 101.5 s gives 1.5.
        /// </summary>
        private float showInvokeTime;

        private string videoKey;

        /// <summary>
        /// Vungle placement IDs sent as mediation extras. Only the first entry is checked, and
        /// "none" there means no extras are sent.
        /// </summary>
        private string[] placementID;

        /// <summary>
        /// Name reported to analytics, set on each load: networkInConfig, unless that is "admob",
        /// in which case it is the mediation adapter class name, or "unknown" when that is empty.
        /// </summary>
        private string networkAdapterName;
        private string networkInConfig;

        private string targetZone;

        /// <summary>
        /// Set when the ad makes the user leave the app; the close handler counts this as a click.
        /// </summary>
        private bool didClicked;

        /// <summary>
        /// Set by the reward event, passed to OnRewarded on close, then reset.
        /// </summary>
        private bool isCompleteShow;

        /// <summary>
        /// AudioListener.pause value from before Show, restored on close so audio that was already
        /// paused stays paused.
        /// </summary>
        private bool alBak = false;

        private Status status = Status.None;

        public AdMobVideoImpl(string network, string key)
        {
            this.videoKey = key;
            this.placementID = new string[] { "none" };
            this.networkInConfig = network;
            this.admanagerCallback = new AdManagerCallbackListener();
        }

        public AdMobVideoImpl(string network, string key, string[] pID)
        {
            this.videoKey = key;
            this.placementID = pID;
            this.networkInConfig = network;
            this.admanagerCallback = new AdManagerCallbackListener();
        }

        public override bool IsLoadedImpl()
        {
            Debugger.Log("AdMobVideoImpl] IsLoaded()");
            return (status == Status.Loaded);
        }

        /// <summary>
        /// True at or below Init in the Status order; Load itself proceeds only from Init, and it
        /// initializes first when the status is None.
        /// </summary>
        public override bool IsLoadableImpl()
        {
            Debugger.Log("AdMobVideoImpl] IsLoadable()");
            if (status <= Status.Init)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Removes every handler Initialize added, so the shared singleton stops calling into this
        /// instance; the status is not changed here.
        /// </summary>
        public override void Destroy()
        {
            Debugger.Log("AdMobVideoImpl] Destroy()");

            if(admob == null)
            {
                Debugger.Log("AdMobVideoImpl] Destroy() : admob instance is null");
                return;
            }

            admob.OnAdLoaded -= this.OnAdLoaded;
            admob.OnAdFailedToLoad -= this.OnAdFailedToLoad;

            admob.OnAdOpening -= this.OnAdOpening;
            admob.OnAdClosed -= this.OnAdClosed;
            admob.OnAdLeavingApplication -= this.OnAdLeavingApplication;

            admob.OnAdRewarded -= this.OnAdRewarded;
            admob.OnAdCompleted -= this.OnRewardedVideoCompleted;

            admob = null;
        }

        /// <summary>
        /// Handlers are added only while admob is null, so repeated calls don't subscribe twice;
        /// the status is reset to Init on every call.
        /// </summary>
        public override void Initialize()
        {
            Debugger.Log("AdMobVideoImpl] Initialize()");

            if (admob == null)
            {
                admob = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
                admob.OnAdLoaded += this.OnAdLoaded;
                admob.OnAdFailedToLoad += this.OnAdFailedToLoad;

                admob.OnAdOpening += this.OnAdOpening;
                admob.OnAdClosed += this.OnAdClosed;
                admob.OnAdLeavingApplication += this.OnAdLeavingApplication;

                admob.OnAdRewarded += this.OnAdRewarded;
                admob.OnAdCompleted += this.OnRewardedVideoCompleted;
            }

            status = Status.Init;
        }

        /// <summary>
        /// Asks the SDK directly instead of the local status.
        /// </summary>
        public override bool IsAvailableImpl()
        {
            return admob.IsLoaded();
        }

        /// <summary>
        /// In any state but Init, the callback hears false at once and no request is made. A given
        /// callback replaces the stored one and is kept for later loads that pass none, such as the
        /// automatic retries and reloads.
        /// </summary>
        public override void Load(Action<bool> adManagerLoadCallback = null)
        {
            Debugger.Log("AdMobVideoImpl] Load()");

            if (status == Status.None)
            {
                Initialize();
            }

            if (status != Status.Init)
            {
                if (adManagerLoadCallback != null)
                    adManagerLoadCallback(false);

                return;
            }

            Debugger.Assert(admob != null, "AdMobVideoImpl] Load() : admob is null!!!");

            if (admob == null)
                return;

            if (adManagerLoadCallback != null)
            {
                this.admanagerCallback.OnAdLoad = adManagerLoadCallback;
            }

            admob.LoadAd(this.CreateAdRequest(), this.videoKey);
        }

        /// <summary>
        /// The rewarded callback is stored before the loaded check and is cleared only in the close
        /// handler; a failed show reports false through OnAdClosed instead.
        /// </summary>
        public override void Show(string zone, Action<bool> adManagerRewardedCallback)
        {
            Debugger.Log("AdMobVideoImpl] Video.Show");
            if (adManagerRewardedCallback != null)
            {
                this.admanagerCallback.OnRewarded = adManagerRewardedCallback;
            }

            if (this.IsLoaded)
            {
                // Save the pause state before forcing pause, so the close handler can restore it.
                alBak = AudioListener.pause;
                status = Status.Show;
                AudioListener.pause = true;
                showInvokeTime = Time.realtimeSinceStartup;
                targetZone = zone;

                Context.AdManager.VideoAdShown = true;

                admob.Show();
            }
            else
            {
                if(admanagerCallback.OnAdClosed != null)
                    admanagerCallback.OnAdClosed(false);

                Firebase.Analytics.FirebaseAnalytics.LogEvent(
                        "RewardVideoAdsShowFail",
                        new Firebase.Analytics.Parameter("network", networkAdapterName)
                    );
            }
        }

        /// <summary>
        /// Vungle extras are added only when the first placement ID isn't "none". For EU users the
        /// "npa" extra is set from consent, and agreement gives "0".
        /// </summary>
        protected AdRequest CreateAdRequest()
        {
            AdRequest.Builder builder = null;
            if (this.placementID[0] != "none")
            {
                var adVungleReward = new GoogleMobileAds.Api.Mediation.Vungle.VungleRewardedVideoMediationExtras();
                adVungleReward.SetAllPlacements(this.placementID);

                builder = new AdRequest.Builder().AddMediationExtras(adVungleReward);    //Reward Video
                Debugger.Log("This adKey has a vungle ads placementID : " + String.Join(",",this.placementID));
            }
            else
            {
                builder = new AdRequest.Builder();
                Debugger.Log("This adKey doesn't has a vungle ads placementID");
            }

            if (Platform.IsEU())
            {
                if (Platform.IsGDPRAgreed)
                    builder.AddExtra("npa", "0");
                else
                    builder.AddExtra("npa", "1"); //일단 1은 허용하지 않는다는 뜻
            }

            return builder.Build();
        }

        private void OnAdLoaded(object sender, EventArgs args)
        {
            Debugger.Log("AdMobVideoImpl] OnAdLoaded");
            status = Status.Loaded;
            // Clear the click flag so it describes only the ad that was just loaded.
            didClicked = false;

            if (networkInConfig != "admob")
                networkAdapterName = networkInConfig;
            else
            {
                networkAdapterName = admob.MediationAdapterClassName();
                if (String.IsNullOrEmpty(networkAdapterName))
                    networkAdapterName = "unknown";
            }

            if (admanagerCallback.OnAdLoad != null)
                admanagerCallback.OnAdLoad(true);

            Debugger.Log("AdMobVideoImpl] adapterName : " + networkAdapterName);
        }

        /// <summary>
        /// Reports false, then schedules a retry through TaskManager.DoSecondsAfter.
        /// </summary>
        private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Debugger.Log("AdMobVideoImpl] OnAdFailedToLoad");

            if (admanagerCallback.OnAdLoad != null)
                admanagerCallback.OnAdLoad(false);

            TaskManager.DoSecondsAfter(() =>
            {
                // Load makes a request only from Init, so the status is set there first. The retry
                // passes no callback, so the stored OnAdLoad callback hears its result.
                status = Status.Init;
                this.Load();
            }, 30f);

            Debugger.Log("AdMobVideoImpl] OnAdFailedToLoad Reason : " + args.Message);
        }

        private void OnAdOpening(object sender, EventArgs args)
        {
            Debugger.Log("AdMobVideoImpl] OnAdOpening");

            // Both the impression log and the Firebase event carry the delay since Show was
            // called.
            DWATTHelper.logEvent("impression_v3", "delay", targetZone, networkAdapterName, AdType, Time.realtimeSinceStartup - showInvokeTime);
            Firebase.Analytics.FirebaseAnalytics.LogEvent(
                "ShowRewardVideoAds",
                new Firebase.Analytics.Parameter("zone", targetZone),
                new Firebase.Analytics.Parameter("network", networkAdapterName),
                new Firebase.Analytics.Parameter("delay", (double)(Time.realtimeSinceStartup - showInvokeTime))
                );

            TaskManager.ExecuteOnMainThread(() => {
                Platform.SetRecoverPoint("rewardvideoads");
            });
        }

        private void OnAdStarted(object sender, EventArgs args)
        {

        }

        /// <summary>
        /// All work runs inside TaskManager.ExecuteOnMainThread, since it touches AudioListener,
        /// Scene and the caller's callback. The status returns to Init before the final Load,
        /// because Load requests only from Init.
        /// </summary>
        private void OnAdClosed(object sender, EventArgs args)
        {
            Debugger.Log("AdMobVideoImpl] Video.Close");

            TaskManager.ExecuteOnMainThread(() => {

                DWATTHelper.logEvent("impression_v3", didClicked ? "success" : "fail", targetZone, networkAdapterName, this.AdType);

                if(didClicked)
                    AppsFlyer.trackRichEvent("af_ad_clicked", new Dictionary<string, string>(){{"af_ad_type","rewardvideo"},
                        {"af_ad_network",networkAdapterName},
                        {"af_ad_zone","rewardvideo"}});

                Scene.Unlock();
                status = Status.Init;
                AudioListener.pause = alBak;

                if(admanagerCallback.OnRewarded != null)
                    admanagerCallback.OnRewarded(isCompleteShow);

                // Cleared after use, so each stored callback fires once per show.
                admanagerCallback.OnRewarded = null;

                // Reset the flags so the next show starts clean.
                isCompleteShow = false;
                didClicked = false;

                this.Load();
            });
        }

        /// <summary>
        /// Only records the reward; the caller hears it from the close handler.
        /// </summary>
        private void OnAdRewarded(object sender, Reward args)
        {
            Debugger.Log("AdMobVideoImpl] OnAdRewarded");
            isCompleteShow = true;
        }

        private void OnRewardedVideoCompleted(object sender, EventArgs args)
        {
            Debugger.Log("AdMobVideoImpl] OnRewardVideoCompleted");
        }

        private void OnAdLeavingApplication(object sender, EventArgs args)
        {
            didClicked = true;
            Debugger.Log("AdMobVideoImpl] OnAdLeavingApplication");
        }
    }
}
