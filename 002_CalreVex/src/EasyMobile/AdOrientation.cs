namespace EasyMobile
{
    /// <summary>
    /// Defines the screen's orientations in which an ad can appear.
    /// Used in UnityAd module only.
    /// </summary>
    public enum AdOrientation
    {
        /// <summary>
        /// Portrait is 0, so an unset orientation reads as portrait.
        /// </summary>
        AdOrientationPortrait, 
        AdOrientationLandscape,
        AdOrientationAll
    }
}
