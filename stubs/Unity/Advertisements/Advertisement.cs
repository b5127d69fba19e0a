// Stand-in for the Unity Ads service (UnityEngine.Advertisements): no ad is fetched; a shown ad is a
// placeholder whose result the host picks (Host.AdResult, Finished unless set).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static string gameId;

        public static bool isSupported { get { return true; } }

        public static void Initialize(string id, bool testMode)
        {
            gameId = id;
            Host.Write($"Unity Ads: initialized with game id {id}");
        }

        // Ready once initialized with a game id while the internet is reachable.
        public static bool IsReady(string placementId)
        {
            return !string.IsNullOrEmpty(gameId) && Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static void Show(string placementId, ShowOptions options = null)
        {
            ShowResult result = IsReady(placementId) ? Host.AdResult : ShowResult.Failed;
            Host.Write($"Unity Ads: {placementId} {result}");
            options?.resultCallback?.Invoke(result);
        }

        internal static void Reset() { gameId = null; }
    }
}
