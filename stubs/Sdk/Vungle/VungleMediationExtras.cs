/*
 * Stand-in for the Google Mobile Ads Vungle mediation adapter's extras
 * (GoogleMobileAds.Api.Mediation.Vungle), written from AdMobInterstitialImpl.cs and AdMobVideoImpl.cs:
 * the placement ids are kept in Extras ("allPlacements", comma-separated).
 */
using GoogleMobileAds.Api.Mediation;

namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleInterstitialMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements)
        {
            Extras["allPlacements"] = string.Join(",", placements);
        }
    }

    public class VungleRewardedVideoMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements)
        {
            Extras["allPlacements"] = string.Join(",", placements);
        }
    }
}
