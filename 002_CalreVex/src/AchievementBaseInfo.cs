/*
 * Tracks progress toward achievements as a single integer, CurrentValue, next to the
 * AchievementInfo that describes each achievement. Each subclass fills that integer from one
 * counter. GetTotalByAchievementType reads the current total from the DecorationProfile of the
 * GameManager singleton's player profile. AddUpdateAchievementListener stores a callback and
 * subscribes UpdateAchievement to one event type through EventManager; each such event copies its
 * total into CurrentValue and then runs the callback. RemoveAddUpdateAchievementListener ends that
 * subscription. The Make* subclasses leave the listener methods empty, so their value changes only
 * when GetTotalByAchievementType is called again.
 */
using System;
/// <summary>
/// Base type whose virtual methods all do nothing, so an achievement kind with no override keeps
/// CurrentValue at 0 and never notifies anyone.
/// </summary>
public class AchievementBaseInfo
{
    public AchievementInfo BaseInfo { get; set; }

    /// <summary>
    /// Set only by AddUpdateAchievementListener in the subclasses, and invoked after every
    /// event-driven update, so it must be assigned before any event is handled.
    /// </summary>
    protected Action updateCallback;
    /// <summary>
    /// Plain counter with no clamping: any value a profile or event supplies, including negatives,
    /// is stored as is.
    /// </summary>
    protected int currentValue;

    public int CurrentValue
    {
        get => currentValue;
        set => currentValue = value;
    }

    /// <summary>
    /// The AchievementInfo reference is stored directly and exposed through BaseInfo; nothing here
    /// checks it for null.
    /// </summary>
    public AchievementBaseInfo(AchievementInfo _baseInfo)
    {
        BaseInfo = _baseInfo;
    }

    /// <summary>
    /// Overrides cast the event to their own event type, so this should only be reached through the
    /// matching subscription.
    /// </summary>
    public virtual void UpdateAchievement(GameEvent _eventData)
    {
    }

    /// <summary>
    /// Overrides assign the callback before subscribing, so an event that arrives right after
    /// subscribing already finds a callback to invoke.
    /// </summary>
    public virtual void AddUpdateAchievementListener(Action _updateCallback)
    {
    }

    /// <summary>
    /// Overrides remove only the event subscription; the stored callback reference stays assigned.
    /// </summary>
    public virtual void RemoveAddUpdateAchievementListener()
    {
    }

    /// <summary>
    /// Overrides pull a snapshot total from the saved profile, for example to initialise
    /// CurrentValue before any event has arrived.
    /// </summary>
    public virtual void GetTotalByAchievementType()
    {
    }
}

/// <summary>
/// Counts collected decor items, fed both by TotalDecorItemDictEvent and by the profile's
/// TotalDecorItemDict value.
/// </summary>
public class CollectDecorAchievement : AchievementBaseInfo
{
    public CollectDecorAchievement(AchievementInfo _baseInfo) : base(_baseInfo)
    {
    }

    public override void AddUpdateAchievementListener(Action _updateCallback)
    {
        updateCallback = _updateCallback;
        // Passing the UpdateAchievement method group here and in the removal below is what lets
        // RemoveListener find the same handler again.
        EventManager.Instance.AddListener<TotalDecorItemDictEvent>(UpdateAchievement);
    }

    public override void RemoveAddUpdateAchievementListener()
    {
        var curCb = updateCallback.Clone();
        EventManager.Instance.RemoveListener<TotalDecorItemDictEvent>(UpdateAchievement);
    }

    public override void UpdateAchievement(GameEvent _eventData)
    {
        // The direct cast relies on this handler being registered only for
        // TotalDecorItemDictEvent; any other event type would throw InvalidCastException.
        var cast = (TotalDecorItemDictEvent)_eventData;
        CurrentValue = cast.decorTotal;
        // Runs after CurrentValue is updated, so the callback always sees the new total.
        updateCallback.Invoke();
    }

    public override void GetTotalByAchievementType()
    {
        CurrentValue = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.TotalDecorItemDict;
    }
}

/// <summary>
/// Same subscribe, update and snapshot pattern as the decor achievement, driven by TotalGuestEvent
/// and the profile's TotalGuest.
/// </summary>
public class CollectGuestAchievement : AchievementBaseInfo
{
    public CollectGuestAchievement(AchievementInfo _baseInfo) : base(_baseInfo)
    {
    }

    public override void AddUpdateAchievementListener(Action _updateCallback)
    {
        updateCallback = _updateCallback;
        EventManager.Instance.AddListener<TotalGuestEvent>(UpdateAchievement);
    }

    public override void RemoveAddUpdateAchievementListener()
    {
        EventManager.Instance.RemoveListener<TotalGuestEvent>(UpdateAchievement);
    }

    public override void UpdateAchievement(GameEvent _eventData)
    {
        var cast = (TotalGuestEvent)_eventData;
        CurrentValue = cast.guestTotal;
        updateCallback.Invoke();
    }

    public override void GetTotalByAchievementType()
    {
        // Unlike the decor and Make* counters, this profile value needs an explicit int
        // conversion, as do the guest team and VIP totals below.
        CurrentValue = (int)SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.TotalGuest;
    }
}

/// <summary>
/// Guest-team variant of the pattern, using TotalGuestTeamEvent and the profile's TotalGuestTeam.
/// </summary>
public class CollectGuestTeamAchievement : AchievementBaseInfo
{
    public CollectGuestTeamAchievement(AchievementInfo _baseInfo) : base(_baseInfo)
    {
    }

    public override void AddUpdateAchievementListener(Action _updateCallback)
    {
        updateCallback = _updateCallback;
        EventManager.Instance.AddListener<TotalGuestTeamEvent>(UpdateAchievement);
    }

    public override void RemoveAddUpdateAchievementListener()
    {
        EventManager.Instance.RemoveListener<TotalGuestTeamEvent>(UpdateAchievement);
    }

    public override void UpdateAchievement(GameEvent _eventData)
    {
        var cast = (TotalGuestTeamEvent)_eventData;
        CurrentValue = cast.guestTeamTotal;
        updateCallback.Invoke();
    }

    public override void GetTotalByAchievementType()
    {
        CurrentValue = (int)SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.TotalGuestTeam;
    }
}

/// <summary>
/// VIP-guest variant, using TotalVipGuestEvent and the profile's TotalVipGuest.
/// </summary>
public class CollectGuestVipAchievement : AchievementBaseInfo
{
    public CollectGuestVipAchievement(AchievementInfo _baseInfo) : base(_baseInfo)
    {
    }

    public override void AddUpdateAchievementListener(Action _updateCallback)
    {
        updateCallback = _updateCallback;
        EventManager.Instance.AddListener<TotalVipGuestEvent>(UpdateAchievement);
    }

    public override void RemoveAddUpdateAchievementListener()
    {
        EventManager.Instance.RemoveListener<TotalVipGuestEvent>(UpdateAchievement);
    }

    public override void UpdateAchievement(GameEvent _eventData)
    {
        var cast = (TotalVipGuestEvent)_eventData;
        CurrentValue = cast.guestvipTotal;
        updateCallback.Invoke();
    }

    public override void GetTotalByAchievementType()
    {
        CurrentValue = (int)SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.TotalVipGuest;
    }
}

/// <summary>
/// Snapshot-only achievement: the listener and update overrides are empty, so CurrentValue changes
/// only when GetTotalByAchievementType runs.
/// </summary>
public class MakeBombAchievement : AchievementBaseInfo
{
    public MakeBombAchievement(AchievementInfo _baseInfo) : base(_baseInfo)
    {
    }

    public override void AddUpdateAchievementListener(Action _updateCallback)
    {
    }

    public override void RemoveAddUpdateAchievementListener()
    {
    }

    public override void UpdateAchievement(GameEvent _eventData)
    {
    }

    public override void GetTotalByAchievementType()
    {
        CurrentValue = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.TotalMakeBomb;
    }
}

/// <summary>
/// Snapshot-only, like MakeBombAchievement, reading TotalMakeBreakBox.
/// </summary>
public class MakeBreakBoxAchievement : AchievementBaseInfo
{
    public MakeBreakBoxAchievement(AchievementInfo _baseInfo) : base(_baseInfo)
    {
    }

    public override void AddUpdateAchievementListener(Action _updateCallback)
    {
    }

    public override void RemoveAddUpdateAchievementListener()
    {
    }

    public override void UpdateAchievement(GameEvent _eventData)
    {
    }

    public override void GetTotalByAchievementType()
    {
        CurrentValue = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.TotalMakeBreakBox;
    }
}

/// <summary>
/// Snapshot-only, reading TotalMakeDynamite.
/// </summary>
public class MakeDynamiteAchievement : AchievementBaseInfo
{
    public MakeDynamiteAchievement(AchievementInfo _baseInfo) : base(_baseInfo)
    {
    }

    public override void AddUpdateAchievementListener(Action _updateCallback)
    {
    }

    public override void RemoveAddUpdateAchievementListener()
    {
    }

    public override void UpdateAchievement(GameEvent _eventData)
    {
    }

    public override void GetTotalByAchievementType()
    {
        CurrentValue = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.TotalMakeDynamite;
    }
}

/// <summary>
/// Snapshot-only, reading TotalMakeGnome.
/// </summary>
public class MakeGnomeAchievement : AchievementBaseInfo
{
    public MakeGnomeAchievement(AchievementInfo _baseInfo) : base(_baseInfo)
    {
    }

    public override void AddUpdateAchievementListener(Action _updateCallback)
    {
    }

    public override void RemoveAddUpdateAchievementListener()
    {
    }

    public override void UpdateAchievement(GameEvent _eventData)
    {
    }

    public override void GetTotalByAchievementType()
    {
        CurrentValue = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.TotalMakeGnome;
    }
}

/// <summary>
/// Snapshot-only, reading TotalMakeRainbowBall.
/// </summary>
public class MakeRainbowBallAchievement : AchievementBaseInfo
{
    public MakeRainbowBallAchievement(AchievementInfo _baseInfo) : base(_baseInfo)
    {
    }

    public override void AddUpdateAchievementListener(Action _updateCallback)
    {
    }

    public override void RemoveAddUpdateAchievementListener()
    {
    }

    public override void UpdateAchievement(GameEvent _eventData)
    {
    }

    public override void GetTotalByAchievementType()
    {
        CurrentValue = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.TotalMakeRainbowBall;
    }
}

/// <summary>
/// Snapshot-only, reading TotalMakeRocket.
/// </summary>
public class MakeRocketAchievement : AchievementBaseInfo
{
    public MakeRocketAchievement(AchievementInfo _baseInfo) : base(_baseInfo)
    {
    }

    public override void AddUpdateAchievementListener(Action _updateCallback)
    {
    }

    public override void RemoveAddUpdateAchievementListener()
    {
    }

    public override void UpdateAchievement(GameEvent _eventData)
    {
    }

    public override void GetTotalByAchievementType()
    {
        CurrentValue = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.TotalMakeRocket;
    }
}

/// <summary>
/// Snapshot-only, reading TotalMakeTNT.
/// </summary>
public class MakeTNTAchievement : AchievementBaseInfo
{
    public MakeTNTAchievement(AchievementInfo _baseInfo) : base(_baseInfo)
    {
    }

    public override void AddUpdateAchievementListener(Action _updateCallback)
    {
    }

    public override void RemoveAddUpdateAchievementListener()
    {
    }

    public override void UpdateAchievement(GameEvent _eventData)
    {
    }

    public override void GetTotalByAchievementType()
    {
        CurrentValue = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.TotalMakeTNT;
    }
}

/// <summary>
/// Event-driven again, like the decor and guest achievements, using TotalUseBoosterEvent and the
/// profile's TotalUseBooster.
/// </summary>
public class UseBoosterAchievement : AchievementBaseInfo
{
    public UseBoosterAchievement(AchievementInfo _baseInfo) : base(_baseInfo)
    {
    }

    public override void AddUpdateAchievementListener(Action _updateCallback)
    {
        updateCallback = _updateCallback;
        EventManager.Instance.AddListener<TotalUseBoosterEvent>(UpdateAchievement);
    }

    public override void RemoveAddUpdateAchievementListener()
    {
        EventManager.Instance.RemoveListener<TotalUseBoosterEvent>(UpdateAchievement);
    }

    public override void UpdateAchievement(GameEvent _eventData)
    {
        var cast = (TotalUseBoosterEvent)_eventData;
        CurrentValue = cast.useBoosterTotal;
        updateCallback.Invoke();
    }

    public override void GetTotalByAchievementType()
    {
        CurrentValue = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.TotalUseBooster;
    }
}
