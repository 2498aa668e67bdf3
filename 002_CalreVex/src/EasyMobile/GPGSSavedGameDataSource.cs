namespace EasyMobile
{
    /// <summary>
    /// Simplified (and different from Google Play Games plugin's) data source enum since
    /// it's not been applicable.
    /// </summary>
    public enum GPGSSavedGameDataSource
    {
        /// <summary>
        /// ReadCacheOrNetwork is 0, so it is the default data source.
        /// </summary>
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
}
