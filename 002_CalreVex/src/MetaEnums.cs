/// <summary>
/// One achievement step's status as stored in PlayerProfile.AchievementStatus.
/// </summary>
public enum ReceivedGiftStatus : byte
{
    IsCanNotReceivedGift = 0,
    IsCanReceivedGift = 1,
    IsReceivedGift = 2
}

public enum AchievementStatus : byte
{
    CAN_COLLECT_REWARD = 1
}

public enum DailyMissionStatus
{
    Lock = 0,
    UnLock = 1,
    Done = 2
}

/// <summary>
/// Daily login day status in PlayerDayStatusList (1: can be claimed now).
/// </summary>
public enum WheelStatus : byte
{
    LOCKED = 0,
    CLAIMING = 1,
    CLAIMED = 2
}

/// <summary>
/// Online gift status bytes in PlayerOnlineStatusList (2 is claimed).
/// </summary>
public static class OnlineGiftStatus
{
    public const byte NotReach = 0;
    public const byte Reach = 1;
}

/// <summary>
/// NewGuestpedia flag of a guest not yet seen in the guestpedia.
/// </summary>
public enum GuestInfoStatus : byte
{
    Visible = 1
}

/// <summary>
/// Speaker of a talk quest line; Monologue is narration.
/// </summary>
public enum TalkType
{
    UserTalk = 1,
    AnotherUserTalk = 2,
    Monologue = 3
}

/// <summary>
/// Mail.Type bytes (CalreVex.MailBoxType values).
/// </summary>
public static class MailType
{
    public const byte Reward = 1;
    public const byte AddLife = 2;
    public const byte Event = 3;
    public const byte Message = 4;
}

/// <summary>
/// CalreVex.UserPayGroup values grouped for level difficulty: only paid users are spenders.
/// </summary>
public enum UserPayGroupType : byte
{
    None = 0,
    Spender = 1,
    FreeSpender = 2,
    FreeUser = 3
}

/// <summary>
/// Currency of a fast purchase (CalreVex.MoneyType values).
/// </summary>
public enum PurchaseType
{
    Gold = 1,
    Dollar = 2
}

/// <summary>
/// Guest Spine animation names.
/// </summary>
public static class SpineAnimationName
{
    public const string IDLE = "idle";
    public const string MOVE = "move";
}
