/*
 * Corner order runs clockwise from bottom-left, as RectTransform.GetWorldCorners fills its array,
 * so a value could index that array.
 */
namespace SuperScrollView
{
    public enum ItemCornerEnum
    {
        LeftBottom = 0,
        LeftTop = 1,
        RightTop = 2,
        RightBottom = 3,
    }
}
