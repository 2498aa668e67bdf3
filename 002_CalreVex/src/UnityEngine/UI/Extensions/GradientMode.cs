namespace UnityEngine.UI.Extensions
{

    /// <summary>
    /// Gradient span, global or local, and the direction it runs in.
    /// </summary>
    public enum GradientMode
    {
        Global,
        Local
    }

    public enum GradientDir
    {
        Vertical,
        Horizontal,
        DiagonalLeftToRight,
        DiagonalRightToLeft
    }
}
