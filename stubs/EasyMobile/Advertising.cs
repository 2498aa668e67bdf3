// Stand-in for Easy Mobile's Advertising (EasyMobile): no ad network, so no ad is ever ready and Show* only logs;
// the remove-ads flag is kept in PlayerPrefs.
using System;
using UnityEngine;

namespace EasyMobile
{
    public class AdPlacement
    {
        public static readonly AdPlacement Default = new AdPlacement("Default");

        public string Name { get; }

        private AdPlacement(string name) { Name = name; }

        public override string ToString() => Name;
    }

    public static class Advertising
    {
        private const string RemoveAdsKey = "EM_REMOVE_ADS";

        public static event Action<RewardedAdNetwork, AdPlacement> RewardedAdCompleted;
        public static event Action<RewardedAdNetwork, AdPlacement> RewardedAdSkipped;
        public static event Action AdsRemoved;

        public static bool IsRewardedAdReady() => false;

        public static bool IsInterstitialAdReady() => false;

        public static void LoadRewardedAd() { }

        public static void ShowRewardedAd() => Debug.Log("Could not show rewarded ad: ad is not loaded.");

        public static void ShowInterstitialAd() => Debug.Log("Could not show interstitial ad: ad is not loaded.");

        public static bool IsAdRemoved() => PlayerPrefs.GetInt(RemoveAdsKey, 0) == 1;

        public static void RemoveAds(bool revokeConsents = false)
        {
            PlayerPrefs.SetInt(RemoveAdsKey, 1);
            PlayerPrefs.Save();
            AdsRemoved?.Invoke();
        }

        public static void ResetRemoveAds()
        {
            PlayerPrefs.DeleteKey(RemoveAdsKey);
            PlayerPrefs.Save();
        }
    }
}
