/*
 * Byte enums for board slots: slot kind, what broke a slot, treasure kind and gravity direction.
 */
namespace CalreVex
{
    public enum SlotType : byte
    {
        Empty = 0,
        Normal,
        Virtual, Outside,
    }

    public enum SlotBreakCause : byte
    {
        None = 0,
        Combine,
        Rainbow,
        Bomb,
        Rocket,
        LawnMover,
        Hammer,
        Cleaner,
        ufo,
        /// <summary>
        /// Normal (9) and EffectChip (10) are new; Line, Dynamite, BoosterHammer and
        /// UfoKillChipEffect alias Rocket (4), Bomb (3), Hammer (6) and ufo (8).
        /// </summary>
        Normal, EffectChip, Line = Rocket, Dynamite = Bomb, BoosterHammer = Hammer, UfoKillChipEffect = ufo,
    }

    public enum TreasureType : byte
    {
        Gnome = 1
    }

    public enum GravityDirection : byte
    {
        TopDown = 1,
        BottomUp,
        LeftToRight,
        RightToLeft
    }
}
