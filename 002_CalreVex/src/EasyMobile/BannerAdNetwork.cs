namespace EasyMobile
{
    /// <summary>
    /// Defines banner ad network.
    /// </summary>
    public enum BannerAdNetwork
    {
        None,
        /// <summary>
        /// Values line up with AdNetwork (AdMob 2, AudienceNetwork 3, Heyzap 5); the gaps are
        /// AdNetwork members that are not listed here.
        /// </summary>
        AdMob = 2,
        AudienceNetwork,
        Heyzap = 5,
        IronSource,
        MoPub
    }
}
