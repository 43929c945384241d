using System.Collections.Generic;

namespace PriveLio.Promotion
{
    /// <summary>
    /// The ad setup of this game, kept as code. One AdMob unit per ad type (the keys are placeholders of
    /// this project, in AdMob's format; put the real unit ids here), no Vungle placements, and an
    /// interstitial on entering PlayScene or LevelScene, or on leaving LevelClearPopup, when 30 s have
    /// passed since the last full-screen ad.
    /// </summary>
    public class Configuration
    {
        public List<Order> order = new List<Order>();
        public List<InterstitialZone> zones = new List<InterstitialZone>();

        public static Configuration GetConfig()
        {
            Configuration config = new Configuration();
            config.Add(AdManager.AdType.BANNER, "ca-app-pub-0000000000000000/1000000001");
            config.Add(AdManager.AdType.INTERSTITIAL, "ca-app-pub-0000000000000000/1000000002");
            config.Add(AdManager.AdType.VIDEO, "ca-app-pub-0000000000000000/1000000003");
            config.zones.Add(new InterstitialZone { zone = "PlayScene", isEnter = true, Interval = 30f });
            config.zones.Add(new InterstitialZone { zone = "LevelScene", isEnter = true, Interval = 30f });
            config.zones.Add(new InterstitialZone { zone = "LevelClearPopup", isEnter = false, Interval = 30f });
            return config;
        }

        void Add(AdManager.AdType adType, string primaryKey)
        {
            order.Add(new Order { adType = adType, adNetwork = "admob", primaryKey = primaryKey, placementID = new string[] { "none" } });
        }

        /// <summary>The zone for entering (isEnter) or leaving a scene or popup of that name; null means no ad there.</summary>
        public InterstitialZone GetZoneByCondition(string zone, bool isEnter)
        {
            return zones.Find(z => z.zone == zone && z.isEnter == isEnter);
        }
    }

    public class Order
    {
        public AdManager.AdType adType;
        public string adNetwork;
        /// <summary>Ad unit id; "none" or empty skips the entry.</summary>
        public string primaryKey;
        public string[] placementID;
    }

    public class InterstitialZone
    {
        public string zone;
        public bool isEnter;
        /// <summary>Minimum seconds since the last full-screen ad.</summary>
        public float Interval;
    }
}
