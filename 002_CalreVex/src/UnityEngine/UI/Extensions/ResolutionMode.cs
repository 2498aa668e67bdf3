namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Whether resolution applies to none, each segment or each line.
    /// </summary>
    public enum ResolutionMode
    {
        None,
        PerSegment,
        PerLine
    }
}
