/*
 * Byte enums for daily mission goals and parameters; DailyMissionType repeats AchievementType's
 * first nine names and values.
 */
namespace CalreVex
{
    public enum DailyMissionType : byte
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
    }

    /// <summary>
    /// Parameter values reuse ChipType bytes, and TwoBomb is an alias equal to BombBreaker, 20.
    /// </summary>
    public enum DailyMissionParamType : byte
    {
        HorizontalLineBreaker = (byte)ChipType.HorizontalLineBreaker,
        BombBreaker = (byte)ChipType.BombBreaker,
        VerticalLineBreaker = (byte)ChipType.VerticalLineBreaker,
        RainbowBreaker = (byte)ChipType.RainbowBreaker,
        TwoBomb = BombBreaker,
    }
}
