/*
 * Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api), written from AdManager.cs and
 * PriveLio/Promotion/AdMob*Impl.cs. The ad service is not rebuilt: no network, nothing is drawn.
 * A load succeeds at once and raises the loaded event; Show raises opening, (rewarded video only)
 * completed and rewarded, then closed. Every event is raised synchronously on the calling thread
 * with the ad object as sender. No load fails and no ad is clicked, so the failed-to-load and
 * leaving-application events are never raised.
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Console.WriteLine("[MobileAds] Initialize " + appId);
        }

        public static void SetApplicationVolume(float volume)
        {
            Console.WriteLine("[MobileAds] SetApplicationVolume " + volume);
        }

        public static void SetApplicationMuted(bool muted)
        {
            Console.WriteLine("[MobileAds] SetApplicationMuted " + muted);
        }

        /// <summary>Answers a load: the adapter that served it.</summary>
        internal static string Serve(string what)
        {
            Console.WriteLine("[MobileAds] load " + what + ": loaded");
            return "AdMobAdapter";
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom,
    }

    public class AdSize
    {
        AdSize()
        {
        }

        public static AdSize SmartBanner { get; } = new AdSize();
    }

    public class CustomNativeTemplateAd
    {
    }

    // Nothing serves ads by what a request carries, so its extras are not kept.
    public class AdRequest
    {
        AdRequest()
        {
        }

        public class Builder
        {
            public Builder AddExtra(string key, string value)
            {
                return this;
            }

            public Builder AddMediationExtras(Mediation.MediationExtras extras)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}

namespace GoogleMobileAds.Api.Mediation
{
    /// <summary>Network-specific values sent with a request.</summary>
    public abstract class MediationExtras
    {
        public Dictionary<string, string> Extras { get; protected set; } = new Dictionary<string, string>();
    }
}
