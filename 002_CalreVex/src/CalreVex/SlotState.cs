/*
 * Slot edges numbered 0 to 3, plus video availability states.
 */
namespace CalreVex
{
    public enum SlotEdge : byte
    {
        Top = 0,
        Bottom,
        Left,
        Right,
    }
    public enum VideoType
    {
        None =0,
        EnoughVideo,
        Missing1Video
    }
}
