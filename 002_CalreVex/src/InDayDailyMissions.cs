/// <summary>
/// The daily missions other than BuyDecorInDayDailyMission, one per AchievementType.
/// </summary>
public class WatchVideoInDayDailyMission : InDayDailyMission<TotalWatchVideoInDayEvent>
{
    public WatchVideoInDayDailyMission(DailyMissionInfo baseInfo) : base(baseInfo) { }
    /// <summary>
    /// Reads the in-day count this mission tracks from the event.
    /// </summary>
    protected override int? ReadCount(TotalWatchVideoInDayEvent e) => e.watchVideoInDay;
    /// <summary>
    /// Loads the stored in-day count from the profile, cast to int.
    /// </summary>
    public override void GetTotalInDay() => CurrentValueInDay = (int)Profile.WatchVideoInDayCount;
}

public class WinBattleInDayDailyMission : InDayDailyMission<TotalWinBattleInDayEvent>
{
    public WinBattleInDayDailyMission(DailyMissionInfo baseInfo) : base(baseInfo) { }
    protected override int? ReadCount(TotalWinBattleInDayEvent e) => e.winBattleInDay;
    public override void GetTotalInDay() => CurrentValueInDay = (int)Profile.WinBattleInDayCount;
}

public class CollectDecorDailyMission : InDayDailyMission<TotalCollectDecorItemDictInDayEvent>
{
    public CollectDecorDailyMission(DailyMissionInfo baseInfo) : base(baseInfo) { }
    protected override int? ReadCount(TotalCollectDecorItemDictInDayEvent e) => e.collectDecorItemInDay;
    public override void GetTotalInDay() => CurrentValueInDay = (int)Profile.CollectDecorInDayCount;
}

public class GuestInDayDailyMission : InDayDailyMission<TotalGuestInDayEvent>
{
    public GuestInDayDailyMission(DailyMissionInfo baseInfo) : base(baseInfo) { }
    protected override int? ReadCount(TotalGuestInDayEvent e) => e.guestInDayCount;
    public override void GetTotalInDay() => CurrentValueInDay = (int)Profile.CollectGuestInDayCount;
}

public class VipGuestInDayDailyMission : InDayDailyMission<TotalVipGuestInDayEvent>
{
    public VipGuestInDayDailyMission(DailyMissionInfo baseInfo) : base(baseInfo) { }
    protected override int? ReadCount(TotalVipGuestInDayEvent e) => e.guestVipInDayCount;
    public override void GetTotalInDay() => CurrentValueInDay = (int)Profile.CollectVipGuestInDayCount;
}

public class UseBoosterInDayDailyMission : InDayDailyMission<TotalUseBoosterInDayEvent>
{
    public UseBoosterInDayDailyMission(DailyMissionInfo baseInfo) : base(baseInfo) { }
    protected override int? ReadCount(TotalUseBoosterInDayEvent e) => e.useBoosterInDay;
    public override void GetTotalInDay() => CurrentValueInDay = (int)Profile.UseBoosterInDayCount;
}

/// <summary>
/// Counts one special chip kind, the chip type in Param[0].
/// </summary>
public class MakeBoosterInDayDailyMission : InDayDailyMission<TotalMakeBoosterInDayEvent>
{
    public MakeBoosterInDayDailyMission(DailyMissionInfo baseInfo) : base(baseInfo) { }

    /// <summary>
    /// The chip kind comes from the first mission parameter; with no parameters it is 0.
    /// </summary>
    private int ChipType => BaseInfo.Param.Count > 0 ? BaseInfo.Param[0] : 0;

    /// <summary>
    /// Events for other chip kinds give null. For example, with Param[0] = 7, an event of type 9
    /// yields null and one of type 7 yields its count.
    /// </summary>
    protected override int? ReadCount(TotalMakeBoosterInDayEvent e) =>
        (int)e.type == ChipType ? e.makeBoosterInDay : (int?)null;

    /// <summary>
    /// The profile keeps one count per chip type; a type with no entry counts as 0.
    /// </summary>
    public override void GetTotalInDay() =>
        CurrentValueInDay = Profile.MakeBoosterInDayCount.TryGetValue(ChipType, out int count) ? count : 0;
}
