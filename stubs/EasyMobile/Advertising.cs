// Stand-in for Easy Mobile's Advertising (EasyMobile): no ad network here. A rewarded ad is always ready and plays to
// its end: RewardedAdCompleted is raised on a later frame of the player loop, once the ad has closed, never inside
// ShowRewardedAd. No interstitial is ever ready; showing one only logs. The remove-ads flag is kept in PlayerPrefs.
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

        // The frame a rewarded ad was shown on, while it plays; a new launch has none, nor any listener.
        private static int? s_PlayingSince;

        static Advertising()
        {
            EngineHost.OnReset += () =>
            {
                if (s_PlayingSince != null) EngineHost.OnFrame -= AdTick;
                s_PlayingSince = null;
                RewardedAdCompleted = RewardedAdSkipped = null;
                AdsRemoved = null;
            };
        }

        public static bool IsRewardedAdReady() => true;

        public static bool IsInterstitialAdReady() => false;

        public static void LoadRewardedAd() { }

        public static void ShowRewardedAd()
        {
            if (s_PlayingSince == null) EngineHost.OnFrame += AdTick;
            s_PlayingSince = Time.frameCount;
        }

        private static void AdTick(float deltaTime)
        {
            if (Time.frameCount == s_PlayingSince) return;
            s_PlayingSince = null;
            EngineHost.OnFrame -= AdTick;
            RewardedAdCompleted?.Invoke(RewardedAdNetwork.AdMob, AdPlacement.Default);
        }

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
