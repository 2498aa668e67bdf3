namespace EasyMobile
{
    /// <summary>
    /// Defines where on the screen the ad banner will go.
    /// </summary>
    public enum BannerAdPosition
    {
        /// <summary>
        /// Top is 0, the default for an unset position.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
