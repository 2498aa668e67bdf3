/*
 * Directions in which list items are laid out, numbered 0 to 3.
 */
namespace SuperScrollView
{
    public enum ListItemArrangeType
    {
        TopToBottom = 0,
        BottomToTop = 1,
        LeftToRight = 2,
        RightToLeft = 3,
    }
}
