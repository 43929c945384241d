/*
 * Banner wrapper over a Google Mobile Ads BannerView with SmartBanner size, placed at the bottom
 * or top. Initialize builds the view and subscribes to its events, Load sends a request, and
 * OnAdLoaded reports through admanagerCallback.OnAdLoad. Show and Hide call the native view only
 * when the visible flag changes. Destroy unsubscribes, destroys the view and sets status to Init,
 * after which Initialize must run before Load does anything; click and leave-app events go to
 * analytics.
 */
using System;
using System.Collections.Generic;
using PriveLio.Diagnostics;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using UnityEngine;

namespace PriveLio.Promotion
{
    public class AdMobBannerImpl : Banner
    {
        /// <summary>
        /// Declared order matters: IsLoadableImpl treats None and Init as loadable by comparing
        /// with &lt;=.
        /// </summary>
        enum Status
        {
            None,
            Init,
            Loading,
            Loaded,
            Show
        }

        bool onBottom = false;
        bool visible = false;
        string adMobId;
        string networkInConfig;
        string networkAdapterName;

		BannerView admob;

		Status status = Status.None;
        
		/// <summary>
		/// This constructor leaves networkInConfig unset.
		/// </summary>
		public AdMobBannerImpl(bool bannerOnBottom, string adMobId)
        {
            this.onBottom = bannerOnBottom;
            this.adMobId = adMobId;
        }
		public AdMobBannerImpl(string network, bool bannerOnBottom, string adMobId)
		{
            networkInConfig = network;
            this.onBottom = bannerOnBottom;
            this.adMobId = adMobId;
        }

        public override bool IsVisibleImpl()
        {
            return (this.admob != null) ? this.visible : false;
        }

        /// <summary>
        /// True only with a view and status None or Init, i.e. right after Initialize; false after
        /// Destroy until Initialize builds a new view.
        /// </summary>
        public override bool IsLoadableImpl()
        {
            return (this.admob != null) ? (this.status <= Status.Init) : false;
        }

        /// <summary>
        /// After Show the status is Show, so this reports false unless a later load completion sets
        /// Loaded again.
        /// </summary>
        public override bool IsLoadedImpl()
        {
            return (this.admob != null) ? (this.status == Status.Loaded) : false;
        }

        /// <summary>
        /// Returns the raw SDK height; unlike AdManager.GetBannerHeightInPixel, no DPI-based pixels
        /// are added.
        /// </summary>
        public override int GetBannerHeightInPixel()
        {
            var height = NativeInterface.GetBannerHeightInPixel(GoogleMobileAds.Api.AdSize.SmartBanner);
            Debugger.Log("AdMobBannerImpl] GetBannerHeightInPixelImpl :" + height);
            return height;
        }

        /// <summary>
        /// Passing a null callback keeps the stored OnAdLoad, so a show-on-load callback from an
        /// earlier Load runs again after the reload.
        /// </summary>
        public override void Reload()
        {
            if (this.admob == null)
            {
                Debugger.Log("AdMobBannerImpl] Reload() : admob instance is null");
                return;
            }

            this.Destroy();
            this.Initialize();
            this.Load(null);
        }

        /// <summary>
        /// The view is built only when none exists; status is reset to None on every call.
        /// </summary>
        public override void Initialize()
        {
            if (this.admob == null)
            {
                AdPosition position = this.onBottom ? AdPosition.Bottom : AdPosition.Top;
                this.admob = new BannerView(this.adMobId, GoogleMobileAds.Api.AdSize.SmartBanner, position);

                this.admob.OnAdLoaded += this.OnAdLoaded;
                this.admob.OnAdFailedToLoad += this.OnAdFailedToLoad;
                this.admob.OnAdOpening += this.OnAdOpening;
                this.admob.OnAdClosed += this.OnAdClosed;
                this.admob.OnAdLeavingApplication += this.OnAdLeavingApplication;
            }
            
            this.status = Status.None;
        }

        /// <summary>
        /// A null callback leaves the earlier OnAdLoad in place.
        /// </summary>
        public override void Load(Action<bool> callback = null)
        {
            Debugger.Assert(this.admob != null);
			if (this.admob == null)
			{
                Debugger.Log("AdMobBannerImpl] Load : Banner Instance is null");
                return;
			}

            if (callback != null)
			{
                this.admanagerCallback.OnAdLoad = callback;
			}

            this.status = Status.Loading;
            this.admob.LoadAd(this.CreateAdRequest());
        }

        /// <summary>
        /// The native Show is called only on a change from hidden to visible; status becomes Show
        /// even if loading has not finished.
        /// </summary>
        public override void Show()
        {
            Debugger.Assert(this.admob != null);
            if (this.admob == null)
            {
                return;
            }

            Debugger.Log("AdMobBannerImpl] Banner.Show");

            if (this.visible == false)
            {
                this.admob.Show();
            }
            
            this.status = Status.Show;
            this.visible = true;
        }

        public override void Hide()
        {
            Debugger.Assert(this.admob != null);
			if (this.admob == null)
			{
				return;
			}

            Debugger.Log("AdMobBannerImpl] OnHide");
            
            if (this.visible == true)
            {
                this.admob.Hide();
            }

            this.visible = false;
        }

        /// <summary>
        /// Hide runs first so visible ends false; status Init with a null view keeps IsLoadable
        /// false until Initialize.
        /// </summary>
        public override void Destroy()
        {
            Debugger.Log("AdMobBannerImpl] OnDestroy");
			if (this.admob == null)
			{
				return;
			}

            this.Hide();

            this.admob.OnAdLoaded -= this.OnAdLoaded;
            this.admob.OnAdFailedToLoad -= this.OnAdFailedToLoad;
            this.admob.OnAdOpening -= this.OnAdOpening;
            this.admob.OnAdClosed -= this.OnAdClosed;
            this.admob.OnAdLeavingApplication -= this.OnAdLeavingApplication;
            this.admob.Destroy();
			this.admob = null;
            this.status = Status.Init;
        }
        
        /// <summary>
        /// In the EU, the npa extra is 0 when GDPR consent is given and 1 otherwise; outside the EU
        /// no extra is added.
        /// </summary>
        AdRequest CreateAdRequest()
        {
            var builder = new AdRequest.Builder();
            if (Platform.IsEU())
            {
                if (Platform.IsGDPRAgreed)
                {
                    builder.AddExtra("npa", "0");
                }
                else
                {
                    builder.AddExtra("npa", "1");
                }
            }

            return builder.Build();
        }

		#region AdMobListeners
		/// <summary>
		/// Uses the configured network name unless it is "admob", in which case it asks the view
		/// for its mediation adapter class, falling back to "unknown". The load callback runs
		/// before status becomes Loaded, so a callback that calls Show has its Show status
		/// overwritten by Loaded.
		/// </summary>
		void OnAdLoaded(object sender, EventArgs args)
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

            // Keeps a banner that finished loading before Show was called hidden.
            if (this.visible == false)
            {
                this.admob.Hide();
            }

            Platform.SafeCallback(this.admanagerCallback.OnAdLoad, true);

            this.status = Status.Loaded;
            Debugger.Log("AdMobBannerImpl] Banner.LResult : success");
            Debugger.Log("AdMobBannerImpl] adapterName : " + networkAdapterName);
        }

		/// <summary>
		/// Status is not changed here, so it stays Loading until Destroy or Initialize resets it.
		/// </summary>
		void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Platform.SafeCallback(this.admanagerCallback.OnAdLoad, false);
            Debugger.Log("AdMobBannerImpl] Banner.LResult : " + args.Message);
        }

		void OnAdOpening(object sender, EventArgs args)
        {
            Debugger.Assert(sender == this.admob, "sender not match");
            Debugger.Log("AdMobBannerImpl] OnAdOpening");
        }

		/// <summary>
		/// Impression and click logging runs on the main thread, tagged with the adapter name from
		/// the last load.
		/// </summary>
		void OnAdClosed(object sender, EventArgs args)
		{
			Debugger.Assert(sender == this.admob, "sender not match");
			Debugger.Log("AdMobBannerImpl] OnAdClosed");
            TaskManager.ExecuteOnMainThread(() =>
            {
                DWATTHelper.logEvent("impression_v3", new object[] { "success", "banner", networkAdapterName, AdManager.AdType.BANNER });

                Dictionary<string, string> banner_click_event_values = new Dictionary<string, string>();
                banner_click_event_values.Add("af_ad_type", "banner");
                banner_click_event_values.Add("af_ad_network", networkAdapterName);
                banner_click_event_values.Add("af_ad_zone", "banner");

                string banner_click_event = "af_ad_clicked";

                AppsFlyer.trackRichEvent(banner_click_event, banner_click_event_values);

                FirebaseAnalytics.LogEvent("adclicked", new Parameter[]
                {
                    new Parameter("zone", "banner"),
                    new Parameter("network", networkAdapterName)
                });
            });
		}

		/// <summary>
		/// Logs a delay impression with 0 and sets a "click" recover point on the main thread.
		/// </summary>
		void OnAdLeavingApplication(object sender, EventArgs args)
		{
			Debugger.Assert(sender == this.admob, "sender not match");
            Debugger.Log("AdMobBannerImpl] OnAdLeavingApplication - AdapterClassName : " + networkAdapterName);

            DWATTHelper.logEvent("impression_v3", new object[] { "delay", "banner", networkAdapterName, AdManager.AdType.BANNER, 0f });

            TaskManager.ExecuteOnMainThread(
                delegate
				{
					Platform.SetRecoverPoint("click");
                }
            );


        }
        #endregion
    }
}
