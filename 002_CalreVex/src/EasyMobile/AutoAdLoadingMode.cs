namespace EasyMobile
{
    /// <summary>
    /// A collection of auto ad-loading modes.
    /// </summary>
    public enum AutoAdLoadingMode
    {
        /// <summary>
        /// Auto ad-loading is turned off.
        /// </summary>
        None,

        /// <summary>
        /// Only load the default ads.
        /// </summary>
        LoadDefaultAds,

        /// <summary>
        /// Load all pre-defined placements.
        /// </summary>
        LoadAllDefinedPlacements
    }
}
