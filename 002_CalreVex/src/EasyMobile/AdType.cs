namespace EasyMobile
{
    /// <summary>
    /// Defines the supported ad types.
    /// </summary>
    public enum AdType
    {
        /// <summary>
        /// Has no None; Banner is 0, so unset reads as Banner.
        /// </summary>
        Banner,
        Interstitial,
        Rewarded
    }
}
