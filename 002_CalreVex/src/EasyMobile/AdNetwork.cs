/*
 * Ad networks from None 0 to UnityAds 9. InterstitialAdNetwork and RewardedAdNetwork use the same
 * names and order.
 */
namespace EasyMobile
{
    /// <summary>
    /// Defines ad network.
    /// </summary>
    public enum AdNetwork
    {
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
