namespace EasyMobile
{
    /// <summary>
    /// Defines rewarded ad network.
    /// </summary>
    public enum RewardedAdNetwork
    {
        /// <summary>
        /// Same names and values as AdNetwork, from None 0 to UnityAds 9.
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
