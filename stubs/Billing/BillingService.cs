// Stand-in for the in-app billing service (Google Play billing behind the game's IABManager),
// not the real service. Billing is unavailable here: Initialize answers failure.
// Only a test may make it available, through the Test* hooks below.
using System;

namespace Billing
{
    public class BillingResult
    {
        public bool IsSuccess;
        public string Message;
    }

    public static class BillingService
    {
        /// <summary>
        /// Test hook: when true, Initialize answers success.
        /// </summary>
        public static bool TestAvailable;

        public static void Initialize(Action<BillingResult> callback)
        {
            BillingResult result = new BillingResult();
            result.IsSuccess = TestAvailable;
            result.Message = TestAvailable ? "billing available" : "billing unavailable";
            UnityEngine.Engine.Report("[Billing] " + result.Message);
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>
        /// Test hook: back to the start state (unavailable).
        /// </summary>
        public static void TestReset()
        {
            TestAvailable = false;
        }
    }
}
