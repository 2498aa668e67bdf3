/// <summary>
/// Event messages raised by the event profiles; each carries only what its listeners read.
/// </summary>
public class BotChangePointEvent : GameEvent
{
}

public class NumberWinCampainChangeEvent : GameEvent
{
    public int NumberWinCampain { get; set; }
}

public class OfflineCountDownEvent : GameEvent
{
    /// <summary>Seconds left in the running offline event.</summary>
    public long CountDownCurrentEvent { get; set; }
    public bool FinishedCountDownTimeEvent { get; set; }
}

public class OnlineCountDownEvent : GameEvent
{
    /// <summary>Seconds left in the running online event.</summary>
    public long CountDownCurrentEventTime { get; set; }
    public bool FinishedCountDownEventTime { get; set; }
}

public class OnlineEventStart : GameEvent
{
}

public class OnlineEventFinish : GameEvent
{
}
