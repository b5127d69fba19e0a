// Stand-in for the EasyMobile ads plug-in: it shows and hides a banner and shows an interstitial
// only when one was loaded, which needs the internet. No ad network is reached.
using System.Collections.Generic;
using UnityEngine;

namespace EasyMobile
{
    public enum BannerAdNetwork { AdMob }

    public enum BannerAdPosition { Top }

    public enum BannerAdSize { SmartBanner }

    public enum InterstitialAdNetwork { AdMob, AudienceNetwork }

    public enum AdPlacement { Default }

    public static class RuntimeManager
    {
        static bool initialized;
        public static bool IsInitialized() { return initialized; }
        /// <summary>
        /// Init only sets the flag that IsInitialized reports; unlike EasyMobile's, it sets up no
        /// module or ad network.
        /// </summary>
        public static void Init() { initialized = true; }
        internal static void Reset() { initialized = false; }
    }

    public static class Advertising
    {
        static readonly HashSet<InterstitialAdNetwork> loaded = new HashSet<InterstitialAdNetwork>();

        public static void ShowBannerAd(BannerAdNetwork network, BannerAdPosition position, BannerAdSize size)
        {
            Host.Write($"EasyMobile: {network} banner shown at {position}");
        }

        public static void HideBannerAd(BannerAdNetwork network, AdPlacement placement)
        {
            Host.Write($"EasyMobile: {network} banner hidden");
        }

        public static void LoadInterstitialAd(InterstitialAdNetwork network, AdPlacement placement)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable && loaded.Add(network))
                Host.Write($"EasyMobile: {network} interstitial loaded");
        }

        public static void ShowInterstitialAd(InterstitialAdNetwork network, AdPlacement placement)
        {
            Host.Write(loaded.Remove(network) ? $"EasyMobile: {network} interstitial shown" : $"EasyMobile: {network} interstitial not loaded");
        }

        internal static void Reset()
        {
            loaded.Clear();
            RuntimeManager.Reset();
        }
    }
}
