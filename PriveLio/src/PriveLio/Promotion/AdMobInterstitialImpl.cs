/*
 * Interstitial wrapper over a Google Mobile Ads InterstitialAd that creates a fresh ad object for
 * every Load and uses a status field to decide when loading is allowed. OnAdLoaded marks the ad
 * Loaded, and Show records the zone and time before showing it. OnAdClosed restores audio, reports
 * whether the user left the app through the ad, destroys the ad and starts the next Load. A failed
 * load destroys the ad and retries after 30 seconds, and each stage is logged to analytics under
 * the adapter name found at load.
 */
using System;
using System.Collections.Generic;
using PriveLio.Diagnostics;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.Vungle;
using UnityEngine;

namespace PriveLio.Promotion
{
    public class AdMobInterstitialImpl : Interstitial
    {
		InterstitialAd admob;
        string interstitialKey;
        /// <summary>
        /// Placement IDs for the Vungle mediation extras; a first entry of "none" means none are
        /// sent.
        /// </summary>
        string[] placementID;

        /// <summary>
        /// Set when the user leaves the app from the ad and cleared on each successful load; the
        /// close callback receives it as its bool.
        /// </summary>
        bool didClicked = false;
        string networkAdapterName;
        string networkInConfig;
        string adNetwork;

        /// <summary>
        /// Show time and zone, kept for the delay and close analytics.
        /// </summary>
        float showInvokeTime;
        string targetZone;

        Status status;

        /// <summary>
        /// AudioListener.pause as it was at Show; it is restored on close after OnAdOpening forces
        /// pause to true.
        /// </summary>
        bool alBak;

		/// <summary>
		/// Without placement IDs, this constructor stores the single entry "none".
		/// </summary>
		public AdMobInterstitialImpl(string key)
		{
            this.interstitialKey = key;
            this.placementID = new string[] {"none"};
            this.networkInConfig = "admob";
            this.adNetwork = "admob";
        }

        public AdMobInterstitialImpl(string key, string[] pID)
        {
            this.interstitialKey = key;
            this.placementID = pID;
            this.networkInConfig = "admob";
            this.adNetwork = "admob";
        }

		public override void Initialize()
		{
           Debugger.Log("AdMobInterstitialImpl] OnInit()");
		}

		public override bool IsLoadedImpl()
		{
            return (this.status == Status.Loaded);
		}

		/// <summary>
		/// Loadable only while status compares at or below Init, the state that Destroy and
		/// OnAdClosed leave behind.
		/// </summary>
		public override bool IsLoadableImpl()
		{
			return (this.status <= Status.Init);
		}

        /// <summary>
        /// Unsubscribing before destroying keeps a discarded ad from calling back into this
        /// wrapper; status always ends at Init, even when there is no ad.
        /// </summary>
        public override void Destroy()
        {
            Debugger.Log("AdMobInterstitialImpl] Destroy()");
            Debugger.Assert(this.admob != null);

			if (this.admob != null)
			{
                this.admob.OnAdLoaded -= this.OnAdLoaded;
                this.admob.OnAdFailedToLoad -= this.OnAdFailedToLoad;
                this.admob.OnAdOpening -= this.OnAdOpening;
                this.admob.OnAdClosed -= this.OnAdClosed;
                this.admob.OnAdLeavingApplication -= this.OnAdLeavingApplication;
				this.admob.Destroy();
				this.admob = null;
			}

            this.status = Status.Init;
		}

        /// <summary>
        /// From None, the first call moves to Init and proceeds; otherwise it proceeds only when
        /// loadable, so a call while Loading or Loaded is refused with a warning. Each accepted
        /// call creates a new InterstitialAd, so the previous one should already be destroyed, and
        /// a null callback keeps the earlier OnAdLoad.
        /// </summary>
        public override void Load(Action<bool> adManagerLoadCallback = null)
        {
            if (this.status == Status.None)
            {
                this.status = Status.Init;
            }
            else if (this.IsLoadable == false)
            {
                Debugger.LogWarning("AdMobInterstitialImpl] Load(). Not loadable status : " + this.status);
                return;
            }

            this.status = Status.Loading;

            this.admob = new InterstitialAd(this.interstitialKey);
            if (adManagerLoadCallback != null)
            {
                this.admanagerCallback.OnAdLoad = adManagerLoadCallback;
            }

            this.admob.OnAdLoaded += this.OnAdLoaded;
            this.admob.OnAdFailedToLoad += this.OnAdFailedToLoad;
            this.admob.OnAdOpening += this.OnAdOpening;
            this.admob.OnAdClosed += this.OnAdClosed;
            this.admob.OnAdLeavingApplication += this.OnAdLeavingApplication;
            this.admob.LoadAd(CreateAdRequest());
        }

		/// <summary>
		/// The callbacks are stored before the loaded check, so an ad that is missing or not loaded
		/// still reports OnAdClosed(false) on the next frame instead of showing.
		/// </summary>
		public override void Show(string zone, Action adManagerShownCallback, Action<bool> adManagerCloseCallback)
		{
            Debugger.Assert(this.admob != null, "AdMobInterstitialImpl] OnShow() : admob is null" + this.status);
            Debugger.Assert(this.admob != null && this.admob.IsLoaded(), "AdMobInterstitialImpl] OnShow() : admob is not loaded");

            DWATTHelper.logEvent("impression_v3", new object[] { "chance", zone, networkAdapterName, this.AdType });

            Debugger.Log("name = " + networkInConfig + ", networkAdapterName : " + networkAdapterName);

            FirebaseAnalytics.LogEvent("InterstitialShowChance", new Parameter[]
            {
                new Parameter("zone", zone),
                new Parameter("network", networkAdapterName)
            });

            Debugger.Log(this.GetType().Name + "] Interstitial.Show");
            this.status = Status.Show;
            this.alBak = AudioListener.pause;

            this.showInvokeTime = Time.realtimeSinceStartup;
            this.targetZone = zone;
            
            this.admanagerCallback.OnAdShown = adManagerShownCallback;
            this.admanagerCallback.OnAdClosed = adManagerCloseCallback;

            if (this.admob == null || this.admob.IsLoaded() == false)
            {
                TaskManager.DoNextFrame(
                    delegate {
                        if (this.admanagerCallback.OnAdClosed != null)
                            this.admanagerCallback.OnAdClosed(false);
                    });
                return;
            }
            this.admob.Show();
		}

		/// <summary>
		/// Both constructors set networkInConfig to "admob", so the name comes from the mediation
		/// adapter or falls back to "unknown". The load callback runs before status becomes Loaded.
		/// </summary>
		void OnAdLoaded(object sender, EventArgs parm)
        {
            if (networkInConfig != "admob")
            {
                networkAdapterName = networkInConfig;
            }
            else
            {
                networkAdapterName = admob.MediationAdapterClassName();
                if (String.IsNullOrEmpty(networkAdapterName))
                {
                    networkAdapterName = "unknown";
                }
            }

            DWATTHelper.logEvent("impression_v3", new object[] { "loaded", string.Empty, networkAdapterName, this.AdType });

            Platform.SafeCallback(this.admanagerCallback.OnAdLoad, true);

            this.didClicked = false;
            this.status = Status.Loaded;
            Debugger.Log("AdMobInterstitialImpl] Interstitial.LResult : success");
            Debugger.Log("AdMobInterstitialImpl] adapterName : " + this.networkAdapterName);
        }

		/// <summary>
		/// Destroy drops the ad and sets Init, and the load callback gets false. Thirty seconds
		/// later, status is set to Init again and Load retries without a callback, keeping the
		/// earlier OnAdLoad.
		/// </summary>
		void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs parm)
        {
            Destroy();

            Platform.SafeCallback(this.admanagerCallback.OnAdLoad, false);

            Debugger.Log("AdMobInterstitialImpl] Interstitial.LResult : " + parm.Message);

            TaskManager.DoSecondsAfter(()=> {
                this.status = Status.Init;
                this.Load();
            }, 30f);
        }

        /// <summary>
        /// The delay is the seconds from Show to opening; the audio pause and the shown callback
        /// run on the main thread.
        /// </summary>
        void OnAdOpening(object sender, EventArgs parm)
        {
            Debugger.Log("AdMobInterstitialImpl] OnAdOpening");

            DWATTHelper.logEvent("impression_v3", new object[] { "delay", this.targetZone, networkAdapterName, this.AdType, Time.realtimeSinceStartup - this.showInvokeTime });

            FirebaseAnalytics.LogEvent("ShowInterstitialAds", new Parameter[]
            {
                new Parameter("zone", this.targetZone),
                new Parameter("network", networkAdapterName),
                new Parameter("delay", (double)(Time.realtimeSinceStartup - this.showInvokeTime))
            });

            TaskManager.ExecuteOnMainThread(
                delegate {
                    AudioListener.pause = true;

                    if (this.admanagerCallback.OnAdShown != null)
                    {
                        this.admanagerCallback.OnAdShown();
                    }
                });
        }

        /// <summary>
        /// All of the work runs on the main thread. Status returns to Init and audio is restored
        /// before the close callback, and the ad is destroyed before Load, so the new ad replaces
        /// one that is fully unsubscribed.
        /// </summary>
        void OnAdClosed(object sender, EventArgs parm)
        {
            Debugger.Log("AdMobInterstitialImpl] OnAdClosed");
            Debugger.Log(this.GetType().Name + "] Interstitial.Close clicked : " + this.didClicked);
            
            TaskManager.ExecuteOnMainThread(
                delegate {
                    DWATTHelper.logEvent("impression_v3", new object[] { this.didClicked ? "success" : "fail", this.targetZone, networkAdapterName, this.AdType });

                    FirebaseAnalytics.LogEvent("CloseInterstitialAds", new Parameter[]
                    {
                        new Parameter("zone", this.targetZone),
                        new Parameter("network", networkAdapterName),
                        new Parameter("clicked", this.didClicked ? "success" : "fail")
                    });

                    if (this.didClicked)
                    {
                        // Click count stored in PlayerPrefs across sessions; adclick_5 fires only
                        // when the count becomes exactly 5, so once while the stored count keeps
                        // rising.
                        int clickedCount = PlayerPrefs.GetInt("clickcount", 0);
                        clickedCount++;
                        PlayerPrefs.SetInt("clickcount", clickedCount);
                        PlayerPrefs.Save();

                        if(clickedCount == 5)
                        {
                            FirebaseAnalytics.LogEvent("adclick_5");
                        }

                        FirebaseAnalytics.LogEvent("adclick", new Parameter[]
                        {
                            new Parameter("count", this.didClicked ? "success" : "fail")
                        });

                        Dictionary<string, string> interstitial_click_event_values = new Dictionary<string, string>();
                        interstitial_click_event_values.Add("af_ad_type", "interstitial");
                        interstitial_click_event_values.Add("af_ad_network", networkAdapterName);
                        interstitial_click_event_values.Add("af_ad_zone", targetZone);

                        string interstitial_click_event = "af_ad_clicked";

                        AppsFlyer.trackRichEvent(interstitial_click_event, interstitial_click_event_values);
                    }


                    this.status = Status.Init;
                    AudioListener.pause = this.alBak;

                    if (this.admanagerCallback.OnAdClosed != null)
                    {
                        this.admanagerCallback.OnAdClosed(this.didClicked);
                    }

                    if (this.admob != null)
                    {
                        Destroy();
                    }

                    this.Load();
                });
        }

		/// <summary>
		/// Leaving the application is taken as the click signal for the current impression.
		/// </summary>
		void OnAdLeavingApplication(object sender, EventArgs parm)
		{
            Debugger.Log("AdMobInterstitialImpl] OnAdLeavingApplication");
            this.didClicked = true;
		}

        /// <summary>
        /// With placement IDs, the Vungle extras carry every one of them; the EU npa rule is the
        /// same as the banner's.
        /// </summary>
        AdRequest CreateAdRequest()
        {
            AdRequest.Builder b = null;
            if (this.placementID[0] != "none")
            {
                VungleInterstitialMediationExtras extras = new VungleInterstitialMediationExtras();
                     extras.SetAllPlacements(placementID);
                b = new AdRequest.Builder().AddMediationExtras(extras);
                Debugger.Log("This adKey has a vungle ads placementID : " + String.Join(",", placementID));
            }
            else
            {
                b = new AdRequest.Builder();
                Debugger.Log("This adKey doesn't have a vungle ads placementID");
            }

            if (Platform.IsEU())
            {
                if (Platform.IsGDPRAgreed)
                {
                    b.AddExtra("npa", "0");
                }
                else
                {
                    b.AddExtra("npa", "1");
                }
            }

            return b.Build();
        }
    }
}
