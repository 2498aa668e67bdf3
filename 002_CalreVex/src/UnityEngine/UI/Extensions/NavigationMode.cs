namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Whether UI navigation is set up automatically or by hand.
    /// </summary>
    public enum NavigationMode
    {
        Auto,
        Manual,
    }
}
