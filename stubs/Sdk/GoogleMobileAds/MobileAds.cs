/*
 * Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api), written from AdManager.cs and
 * PriveLio/Promotion/AdMob*Impl.cs. The ad service is not rebuilt: no network, nothing is drawn.
 * A load succeeds at once and raises the loaded event; Show raises opening, (rewarded video only)
 * completed and rewarded, then closed. Every event is raised synchronously on the calling thread
 * with the ad object as sender. Host switches: MobileAds.LoadsFail (loads fail with "No fill"),
 * MobileAds.UserClicks (each shown ad is clicked: the leaving-application event comes before closed).
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>Host switch: every following load fails.</summary>
        public static bool LoadsFail { get; set; }

        /// <summary>Host switch: every following shown ad is clicked by the user.</summary>
        public static bool UserClicks { get; set; }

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

        /// <summary>Answers a load: the adapter that served it, or null (and the failure args) when it failed.</summary>
        internal static string Serve(string what, out AdFailedToLoadEventArgs failure)
        {
            Console.WriteLine("[MobileAds] load " + what + (LoadsFail ? ": no fill" : ": loaded"));
            failure = LoadsFail ? new AdFailedToLoadEventArgs { Message = "No fill" } : null;
            return LoadsFail ? null : "AdMobAdapter";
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

    public class AdRequest
    {
        readonly Dictionary<string, string> extras;
        readonly List<Mediation.MediationExtras> mediationExtras;

        AdRequest(Builder builder)
        {
            extras = new Dictionary<string, string>(builder.extras);
            mediationExtras = new List<Mediation.MediationExtras>(builder.mediationExtras);
        }

        public class Builder
        {
            internal readonly Dictionary<string, string> extras = new Dictionary<string, string>();
            internal readonly List<Mediation.MediationExtras> mediationExtras = new List<Mediation.MediationExtras>();

            public Builder AddExtra(string key, string value)
            {
                extras[key] = value;
                return this;
            }

            public Builder AddMediationExtras(Mediation.MediationExtras extras)
            {
                mediationExtras.Add(extras);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(this);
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
