// Stand-in for DeltaDNA SmartAds (namespace DeltaDNAAds): DDNASmartAds, RewardedAd, InterstitialAd. No ad network:
// after RegisterForAds an ad is available (unless a test calls SmartAdsTestHooks.SetAdsAvailable(false)); an ad
// that is shown draws nothing, opens on the next frame and is reported closed (rewarded: reward earned) on the frame
// after. Every shown ad is logged and listed in SmartAdsTestHooks.ShownAds.
using System;
using System.Collections.Generic;
using DeltaDNA;
using UnityEngine;

namespace DeltaDNAAds
{
    /// <summary>Test controls of the stand-in (not part of SmartAds).</summary>
    public static class SmartAdsTestHooks
    {
        internal static bool adsAvailable = true;

        /// <summary>"rewarded" / "interstitial" for each ad shown, in order.</summary>
        public static readonly List<string> ShownAds = new List<string>();

        /// <summary>false = the ad network has no ads: registration fails and no ad can be created.</summary>
        public static void SetAdsAvailable(bool available)
        {
            adsAvailable = available;
        }
    }

    public class DDNASmartAds : Singleton<DDNASmartAds>
    {
        public event Action OnDidRegisterForInterstitialAds;
        public event Action<string> OnDidFailToRegisterForInterstitialAds;
        public event Action OnDidRegisterForRewardedAds;
        public event Action<string> OnDidFailToRegisterForRewardedAds;
        public event Action<string> OnInterstitialAdFailedToOpen;
        public event Action<string> OnRewardedAdFailedToOpen;

        internal bool registered;

        internal bool AdReady { get { return registered && SmartAdsTestHooks.adsAvailable; } }

        /// <summary>Registers for ads; the registration result events are raised on the next frame.</summary>
        public void RegisterForAds()
        {
            Debug.Log("[SmartAds stand-in] RegisterForAds");
            NextFrame.Run(() =>
            {
                if (SmartAdsTestHooks.adsAvailable)
                {
                    registered = true;
                    if (OnDidRegisterForInterstitialAds != null) OnDidRegisterForInterstitialAds();
                    if (OnDidRegisterForRewardedAds != null) OnDidRegisterForRewardedAds();
                }
                else
                {
                    const string reason = "no ads available (stand-in)";
                    if (OnDidFailToRegisterForInterstitialAds != null) OnDidFailToRegisterForInterstitialAds(reason);
                    if (OnDidFailToRegisterForRewardedAds != null) OnDidFailToRegisterForRewardedAds(reason);
                }
            });
        }

        public bool IsRewardedAdAvailable()
        {
            return AdReady;
        }

        internal void InterstitialFailed(string reason)
        {
            if (OnInterstitialAdFailedToOpen != null) OnInterstitialAdFailedToOpen(reason);
        }

        internal void RewardedFailed(string reason)
        {
            if (OnRewardedAdFailedToOpen != null) OnRewardedAdFailedToOpen(reason);
        }
    }

    public class RewardedAd
    {
        public event Action OnRewardedAdOpened;
        public event Action<string> OnRewardedAdFailedToOpen;
        public event Action<bool> OnRewardedAdClosed;

        private RewardedAd() { }

        /// <summary>null when the ad network has no ad (not registered, or none available).</summary>
        public static RewardedAd Create()
        {
            return DDNASmartAds.Instance.AdReady ? new RewardedAd() : null;
        }

        /// <summary>Opens on the next frame and closes, reward earned, on the frame after (nothing is drawn).</summary>
        public void Show()
        {
            NextFrame.Run(() =>
            {
                if (!DDNASmartAds.Instance.AdReady)
                {
                    const string reason = "no ad available (stand-in)";
                    DDNASmartAds.Instance.RewardedFailed(reason);
                    if (OnRewardedAdFailedToOpen != null) OnRewardedAdFailedToOpen(reason);
                    return;
                }
                SmartAdsTestHooks.ShownAds.Add("rewarded");
                Debug.Log("[SmartAds stand-in] rewarded ad shown (nothing drawn)");
                if (OnRewardedAdOpened != null) OnRewardedAdOpened();
                NextFrame.Run(() => { if (OnRewardedAdClosed != null) OnRewardedAdClosed(true); });
            });
        }
    }

    public class InterstitialAd
    {
        private InterstitialAd() { }

        /// <summary>null when the ad network has no ad (not registered, or none available).</summary>
        public static InterstitialAd Create()
        {
            return DDNASmartAds.Instance.AdReady ? new InterstitialAd() : null;
        }

        /// <summary>Shows on the next frame (nothing is drawn; the game listens to no interstitial events).</summary>
        public void Show()
        {
            NextFrame.Run(() =>
            {
                if (!DDNASmartAds.Instance.AdReady)
                {
                    const string reason = "no ad available (stand-in)";
                    DDNASmartAds.Instance.InterstitialFailed(reason);
                    return;
                }
                SmartAdsTestHooks.ShownAds.Add("interstitial");
                Debug.Log("[SmartAds stand-in] interstitial ad shown and closed (nothing drawn)");
            });
        }
    }
}
