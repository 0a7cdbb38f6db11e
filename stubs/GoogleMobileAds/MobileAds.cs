// Stand-in for Google Mobile Ads for Unity (namespace GoogleMobileAds.Api), not the real SDK.
// No ad ever fills here: loading an interstitial, a banner or a rewarded video answers
// "failed to load". Only a test may make ads fill, through the Test* hooks below.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Test hook: when true, every ad loaded afterwards fills (OnAdLoaded instead of OnAdFailedToLoad).
        /// </summary>
        public static bool TestFill;

        /// <summary>
        /// Test hook: back to the start state (no fill).
        /// </summary>
        public static void TestReset()
        {
            TestFill = false;
        }
    }

    public class Reward : EventArgs
    {
        public double Amount;
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }
}
