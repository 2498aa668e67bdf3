/*
 * Byte enum of BoosterGifType options; None is 0, the default.
 */
namespace CalreVex
{
    public enum BoosterGifType : byte
    {
        None,
        RainbowBall,
        TwoBomb,
        RainbowBallBomb,
    }
}
