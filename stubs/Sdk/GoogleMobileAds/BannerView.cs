/*
 * Stand-in for the Google Mobile Ads Unity plugin's BannerView (GoogleMobileAds.Api), written from
 * AdMobBannerImpl.cs. No network, nothing drawn: LoadAd raises OnAdLoaded synchronously with the banner
 * as sender; a destroyed banner loads nothing.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        readonly string adUnitId;
        string adapter;
        bool destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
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
            adapter = MobileAds.Serve("banner " + adUnitId);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Nothing is drawn, so showing and hiding change nothing here.</summary>
        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void Destroy()
        {
            destroyed = true;
            adapter = null;
        }

        public string MediationAdapterClassName()
        {
            return adapter;
        }
    }
}
