// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): the two types that
// TsAdsManager declares fields of; nothing creates them.
namespace GoogleMobileAds.Api
{
    public class BannerView { }

    public class InterstitialAd { }
}
