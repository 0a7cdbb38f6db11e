// Stand-in for the in-app billing service (Google Play billing behind the game's IABManager),
// not the real service. Billing is unavailable here: Initialize answers failure and a purchase
// answers unpaid. Only a test may make it succeed, through the Test* hooks below.
using System;

namespace Billing
{
    public class BillingResult
    {
        public bool IsSuccess;
        public string ProductId;
        public string Message;
    }

    public static class BillingService
    {
        private static bool initialized;

        /// <summary>
        /// Test hook: when true, Initialize answers success.
        /// </summary>
        public static bool TestAvailable;

        /// <summary>
        /// Test hook: when true (and billing is initialized), a purchase answers paid.
        /// </summary>
        public static bool TestPaid;

        public static bool IsInitialized
        {
            get { return initialized; }
        }

        public static void Initialize(Action<BillingResult> callback)
        {
            BillingResult result = new BillingResult();
            initialized = TestAvailable;
            result.IsSuccess = initialized;
            result.Message = initialized ? "billing available" : "billing unavailable";
            UnityEngine.Engine.Report("[Billing] " + result.Message);
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void Purchase(string productId, Action<BillingResult> callback)
        {
            BillingResult result = new BillingResult();
            result.ProductId = productId;
            if (!initialized)
            {
                result.Message = "billing unavailable";
            }
            else if (TestPaid)
            {
                result.IsSuccess = true;
                result.Message = "paid";
            }
            else
            {
                result.Message = "unpaid";
            }
            UnityEngine.Engine.Report("[Billing] purchase " + productId + ": " + result.Message);
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>
        /// Test hook: back to the start state (unavailable, unpaid, not initialized).
        /// </summary>
        public static void TestReset()
        {
            initialized = false;
            TestAvailable = false;
            TestPaid = false;
        }
    }
}
