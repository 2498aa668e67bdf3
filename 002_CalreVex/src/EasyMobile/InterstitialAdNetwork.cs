namespace EasyMobile
{
    /// <summary>
    /// Defines interstitial ad network.
    /// </summary>
    public enum InterstitialAdNetwork
    {
        /// <summary>
        /// Same names and implicit values as AdNetwork and RewardedAdNetwork.
        /// </summary>
        None,
        AdColony,
        AdMob,
        AudienceNetwork,
        Chartboost,
        Heyzap,
        IronSource,
        MoPub,
        TapJoy,
        UnityAds
    }
}
