namespace EasyMobile
{
    /// <summary>
    /// Clipplayer scale mode.
    /// </summary>
    public enum ClipPlayerScaleMode
    {
        /// <summary>
        /// The clip will fill the whole container (should be check for each device). user can touch on all screen to skip video.
        /// </summary>
        None,
        /// <summary>
        /// The video will fill the whole container height with center mode (send 0,0 to draw method)
        /// </summary>
        AutoHeight,
        /// <summary>
        /// The video will fill the whole container width with center mode (send 0,0 to draw method)
        /// </summary>
        AutoWidth
    }
}
