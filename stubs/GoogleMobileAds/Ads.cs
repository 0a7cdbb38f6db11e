// Stand-in for Google Mobile Ads for Unity (namespace GoogleMobileAds.Api): the ad formats.
// An ad fills only when a test set MobileAds.TestFill; otherwise LoadAd answers OnAdFailedToLoad.
// Events are raised at once, on the caller's thread; what happens is printed to the console.
using System;

namespace GoogleMobileAds.Api
{
    public abstract class AdBase
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        private readonly string format;
        private bool loaded;
        private bool destroyed;

        /// <summary>
        /// The ad unit id is ignored in this stub. The real SDK requests ads for that unit.
        /// </summary>
        protected AdBase(string adUnitId, string format)
        {
            this.format = format;
        }

        public void LoadAd()
        {
            if (destroyed)
            {
                return;
            }
            if (MobileAds.TestFill)
            {
                loaded = true;
                UnityEngine.Engine.Report("[Ads] " + format + " loaded");
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(this, EventArgs.Empty);
                }
            }
            else
            {
                loaded = false;
                AdFailedToLoadEventArgs args = new AdFailedToLoadEventArgs();
                args.Message = "No fill";
                UnityEngine.Engine.Report("[Ads] " + format + " failed to load: " + args.Message);
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, args);
                }
            }
        }

        public bool IsLoaded()
        {
            return loaded && !destroyed;
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }

        // A full screen ad is used once: after it is shown it must be loaded again.
        protected void Consume()
        {
            loaded = false;
        }
    }

    public class InterstitialAd : AdBase
    {
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) : base(adUnitId, "interstitial")
        {
        }

        public void Show()
        {
            if (!IsLoaded())
            {
                return;
            }
            Consume();
            UnityEngine.Engine.Report("[Ads] interstitial shown");
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }
    }

    public class RewardedAd : AdBase
    {
        public event EventHandler<Reward> OnUserEarnedReward;
        public event EventHandler<EventArgs> OnAdClosed;

        public RewardedAd(string adUnitId) : base(adUnitId, "rewarded video")
        {
        }

        public void Show()
        {
            if (!IsLoaded())
            {
                return;
            }
            Consume();
            Reward reward = new Reward();
            // The reward is always 1 in this stub. The real SDK reports the amount configured for
            // the ad unit.
            reward.Amount = 1;
            UnityEngine.Engine.Report("[Ads] rewarded video shown, reward " + reward.Amount);
            if (OnUserEarnedReward != null)
            {
                OnUserEarnedReward(this, reward);
            }
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }
    }

    public class BannerView : AdBase
    {
        private bool shown;

        public BannerView(string adUnitId) : base(adUnitId, "banner")
        {
        }

        public void Show()
        {
            if (IsLoaded() && !shown)
            {
                shown = true;
                UnityEngine.Engine.Report("[Ads] banner shown");
            }
        }

        public void Hide()
        {
            if (shown)
            {
                shown = false;
                UnityEngine.Engine.Report("[Ads] banner hidden");
            }
        }
    }
}
