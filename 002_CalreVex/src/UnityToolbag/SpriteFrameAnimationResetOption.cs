namespace UnityToolbag
{
    /// <summary>
    /// When a sprite frame animation restarts: never, only if new, or always.
    /// </summary>
    public enum SpriteFrameAnimationResetOption
    {
        DontReset,
        ResetIfNew,
        ResetAlways
    }
}
