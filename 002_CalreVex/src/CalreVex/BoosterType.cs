/*
 * Byte enum of booster kinds; None is 0, so an unset field reads as no booster.
 */
namespace CalreVex
{
    public enum BoosterType : byte
    {
        None,
        ClearOneBlock,
        OneCrossBreakChip,
        OneMultilineBreakChip,
        Bomb,
        Fire,
        Rainbow,
        FreeSwitch,
        Dynamite,
        TntBarrel,
    }
}
