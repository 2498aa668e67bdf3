/*
 * Two byte enums: one names achievement goal kinds, the other the parameter a goal can carry.
 * Neither has a member at 0.
 */
namespace CalreVex
{
    public enum AchievementType : byte
    {
        CollectDecor = 1,
        CollectGuest = 2,
        CollectVipGuest = 3,
        MakeChipType = 4,
        CollectGuestTeam = 5,
        UseBooster = 6,
        WinBattle = 7,
        WatchVideo = 8,
        BuyDecor = 9,
        CollectBlocker = 10,
    }

    /// <summary>
    /// Every member but BreakBox copies the byte of the same-named ChipType, so a parameter casts
    /// straight to ChipType. BreakBox at 120 matches no ChipType.
    /// </summary>
    public enum AchievementParamType : byte
    {
        HorizontalLineBreaker = (byte)ChipType.HorizontalLineBreaker,
        BombBreaker = (byte)ChipType.BombBreaker,
        VerticalLineBreaker = (byte)ChipType.VerticalLineBreaker,
        RainbowBreaker = (byte)ChipType.RainbowBreaker,
        Dynamite = (byte)ChipType.Dynamite,
        TntBarrel = (byte)ChipType.TntBarrel,
        Gnome = (byte)ChipType.Gnome,
        BreakBox = 120,
    }
}
