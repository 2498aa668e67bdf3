/*
 * Enums for gesture kinds and four swipe directions, with None meaning no swipe.
 */
namespace DoozyUI.Gestures
{
    public enum GestureType
    {
        Tap,
        LongTap,
        Swipe
    }

    public enum SimpleSwipe
    {
        None,
        Left,
        Right,
        Up,
        Down
    }
}
