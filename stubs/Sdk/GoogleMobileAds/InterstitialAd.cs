/*
 * Stand-in for the Google Mobile Ads Unity plugin's InterstitialAd (GoogleMobileAds.Api), written from
 * AdMobInterstitialImpl.cs. No network: LoadAd raises OnAdLoaded; Show on a loaded ad raises
 * OnAdOpening, then OnAdClosed, synchronously with the ad as sender. An ad shows once.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        readonly string adUnitId;
        string adapter;
        bool loaded;
        bool destroyed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            if (destroyed)
                return;
            adapter = MobileAds.Serve("interstitial " + adUnitId);
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded && !destroyed;
        }

        public void Show()
        {
            if (!IsLoaded())
                return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }

        public string MediationAdapterClassName()
        {
            return adapter;
        }
    }
}
