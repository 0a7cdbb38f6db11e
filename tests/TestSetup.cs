using Billing;
using Facebook.Unity;
using GoogleMobileAds.Api;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh start of the program: the services logged out, unfilled and unavailable again.</summary>
public static class Fresh
{
    public static void Start()
    {
        FB.TestReset();
        MobileAds.TestReset();
        BillingService.TestReset();
        // A static field keeps its value from one test to the next, so it is reset before the
        // program restarts.
        MainMenu.stepToLoad = 0;
        Host.Start();
    }
}
