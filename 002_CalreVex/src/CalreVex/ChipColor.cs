/*
 * Random is -1 and None 0, so colors run 1 to 6, like ChipType's first six.
 */
namespace CalreVex
{
    ///<summary>
    ///Chip color
    ///</summary>
    public enum ChipColor
    {
        Random  = -1,
        None    = 0,
        Red     = 1,
        Green   = 2,
        Purple  = 3,
        Yellow  = 4,
        Pink    = 5,
        Blue    = 6,
    }
}
