///Enum should be mirror follow docs
public enum IronSourceBannerPosition
{
    /// <summary>
    /// The values start at 1 and must keep these numbers, as the existing note requires them to
    /// mirror the service's documentation.
    /// </summary>
    TOP = 1,
    BOTTOM = 2,
}
