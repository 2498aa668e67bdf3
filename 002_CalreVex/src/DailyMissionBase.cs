using System;

/// <summary>
/// One of today's daily missions: its data and today's progress. A subclass listens to the game
/// event that carries its day count and reads the count stored in DailyMissionProfile.
/// </summary>
public abstract class DailyMissionBase
{
    public DailyMissionInfo BaseInfo { get; }
    public int CurrentValueInDay { get; set; }

    /// <summary>
    /// Called after each progress change, e.g. to redraw the mission row.
    /// </summary>
    protected Action updateCallback;

    protected DailyMissionBase(DailyMissionInfo baseInfo)
    {
        BaseInfo = baseInfo;
    }

    public abstract void AddUpdateDailyMissionListener(Action _updateCallback);
    public abstract void RemoveAddUpdateDailyMissionListener();
    public abstract void UpdateDailyMission(GameEvent _eventData);
    public abstract void GetTotalInDay();
}

/// <summary>
/// Shared body of the missions whose event carries the day's total for event type T.
/// </summary>
public abstract class InDayDailyMission<T> : DailyMissionBase where T : GameEvent
{
    protected InDayDailyMission(DailyMissionInfo baseInfo) : base(baseInfo)
    {
    }

    protected static DailyMissionProfile Profile => SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile;

    /// <summary>
    /// The day total in the event, or null when the event is not for this mission.
    /// </summary>
    protected abstract int? ReadCount(T eventData);

    public override void AddUpdateDailyMissionListener(Action _updateCallback)
    {
        updateCallback = _updateCallback;
        EventManager.Instance.AddListener<T>(OnEvent);
    }

    public override void RemoveAddUpdateDailyMissionListener()
    {
        EventManager.Instance.RemoveListener<T>(OnEvent);
    }

    private void OnEvent(T eventData) => UpdateDailyMission(eventData);

    public override void UpdateDailyMission(GameEvent _eventData)
    {
        int? count = ReadCount((T)_eventData);
        if (count == null)
            return;
        CurrentValueInDay = count.Value;
        updateCallback?.Invoke();
    }
}
