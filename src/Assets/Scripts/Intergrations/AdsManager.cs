using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// The game's ads: an interstitial between screens, a banner in the menu and a rewarded video to continue.
/// </summary>
public static class AdsManager
{
    // Google's sample ad units.
    private const string INTERSTITIAL_ID = "ca-app-pub-3940256099942544/1033173712";
    private const string BANNER_ID = "ca-app-pub-3940256099942544/6300978111";
    private const string REWARDED_ID = "ca-app-pub-3940256099942544/5224354917";

    private const string REMOVE_ADS_KEY = "REMOVE_ADS";

    private static bool isRemoveAds;
    private static InterstitialAd interstitial;
    // Chance (0..1) that ShowInsterstitials shows the loaded interstitial
    private static float interstitialRate;
    private static BannerView banner;
    private static bool isBannerHidden;
    private static RewardedAd rewardedVideo;

    /// <summary>
    /// Reads whether the player bought "remove ads".
    /// </summary>
    public static void ReadRemoveAds()
    {
        // Only a stored 1 means ads were removed; any other value keeps them.
        isRemoveAds = PlayerPrefs.GetInt(REMOVE_ADS_KEY, 0) == 1;
        if (isRemoveAds)
        {
            // A banner already on screen goes at once.
            DestroyBanner();
        }
    }

    /// <summary>
    /// Loads an interstitial; rate is the chance that the next ShowInsterstitials shows it.
    /// </summary>
    public static void RequestInterstitial(float rate)
    {
        // The rate is stored even when no ad is loaded, so the next show uses it.
        interstitialRate = rate;
        if (isRemoveAds)
        {
            return;
        }
        // A loaded interstitial is kept rather than reloaded.
        if (interstitial != null && interstitial.IsLoaded())
        {
            return;
        }
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(INTERSTITIAL_ID);
        interstitial.OnAdClosed += OnInterstitialClosed;
        interstitial.LoadAd();
    }

    public static void ShowInsterstitials()
    {
        if (isRemoveAds || interstitial == null || !interstitial.IsLoaded())
        {
            return;
        }
        // Range(0f, 1f) includes both ends, so rate 1 always shows and 0.3 shows about three times
        // in ten.
        if (UnityEngine.Random.Range(0f, 1f) <= interstitialRate)
        {
            interstitial.Show();
            // Dropped after showing, so the next request loads a new one; the closed handler
            // destroys the shown ad.
            interstitial = null;
        }
    }

    // The shown interstitial is released once the player closes it.
    private static void OnInterstitialClosed(object sender, EventArgs e)
    {
        ((InterstitialAd)sender).Destroy();
    }

    public static void RequestBanner()
    {
        // One banner at a time: DestroyBanner must run before another can be requested.
        if (isRemoveAds || banner != null)
        {
            return;
        }
        isBannerHidden = false;
        banner = new BannerView(BANNER_ID);
        banner.OnAdLoaded += OnBannerLoaded;
        banner.LoadAd();
    }

    private static void OnBannerLoaded(object sender, EventArgs e)
    {
        // Ignores loads from a banner already replaced, and keeps hidden a banner hidden while it
        // loaded.
        if (!isBannerHidden && sender == banner)
        {
            banner.Show();
        }
    }

    public static void DestroyBanner()
    {
        if (banner != null)
        {
            banner.Hide();
            banner.Destroy();
            banner = null;
        }
    }

    public static void ShowBanner()
    {
        // Set even without a banner, so one still loading shows when it loads.
        isBannerHidden = false;
        if (banner != null)
        {
            banner.Show();
        }
    }

    public static void HideBanner()
    {
        isBannerHidden = true;
        if (banner != null)
        {
            banner.Hide();
        }
    }

    /// <summary>
    /// Loads a rewarded video; loaded or failedToLoad is called with the answer, closed when the video closes.
    /// </summary>
    public static void RequestRewardBasedVideo(EventHandler loaded, EventHandler failedToLoad, EventHandler closed)
    {
        // A new request replaces the old video, which is destroyed along with its handlers.
        if (rewardedVideo != null)
        {
            rewardedVideo.Destroy();
        }
        rewardedVideo = new RewardedAd(REWARDED_ID);
        rewardedVideo.OnAdLoaded += delegate (object sender, EventArgs e)
        {
            if (loaded != null)
            {
                loaded(sender, e);
            }
        };
        rewardedVideo.OnAdFailedToLoad += delegate (object sender, AdFailedToLoadEventArgs e)
        {
            if (failedToLoad != null)
            {
                failedToLoad(sender, e);
            }
        };
        rewardedVideo.OnAdClosed += delegate (object sender, EventArgs e)
        {
            ((RewardedAd)sender).Destroy();
            if (closed != null)
            {
                closed(sender, e);
            }
        };
        rewardedVideo.LoadAd();
    }

    /// <summary>
    /// Shows the loaded rewarded video; rewarded is called when the player earns the reward.
    /// </summary>
    public static void ShowRewardVideo(EventHandler<Reward> rewarded)
    {
        if (rewardedVideo == null || !rewardedVideo.IsLoaded())
        {
            return;
        }
        RewardedAd video = rewardedVideo;
        // Cleared before showing, so each video shows once and a new request is needed for the
        // next.
        rewardedVideo = null;
        if (rewarded != null)
        {
            // The handler is added to this video only.
            video.OnUserEarnedReward += rewarded;
        }
        video.Show();
    }
}
