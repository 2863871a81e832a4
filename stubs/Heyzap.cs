// Stand-in for the Heyzap ad SDK: nothing is shown, the console says what would be. An ad is
// available once it is fetched after Start, and showing it uses it up. A rewarded ad is watched to
// the end, and so reported to the display listener, unless WatchToEnd is false.
using System;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        internal static bool started;

        public static void Start(string publisherId, int flags) { started = true; }
        public static void ShowMediationTestSuite() { Console.WriteLine("Ad mediation test suite"); }
    }

    public static class HZInterstitialAd
    {
        static bool fetched;
        public static void Fetch() { fetched = HeyzapAds.started; }
        public static bool IsAvailable() { return fetched; }
        public static void Show()
        {
            if (!fetched) return;
            fetched = false;
            Console.WriteLine("Ad: interstitial");
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static AdDisplayListener listener;
        static bool fetched;
        /// <summary>Whether the player watches a rewarded ad to its end.</summary>
        public static bool WatchToEnd = true;

        public static void SetDisplayListener(AdDisplayListener l) { listener = l; }
        public static void Fetch() { fetched = HeyzapAds.started; }
        public static bool IsAvailable() { return fetched; }
        public static void Show()
        {
            if (!fetched) return;
            fetched = false;
            Console.WriteLine("Ad: rewarded");
            if (listener != null) listener(WatchToEnd ? "incentivized_result_complete" : "incentivized_result_incomplete", "");
        }
    }
}
