/// <summary>
/// Byte enum of reward origins: DailyLogin 1, OnlineGift 2, StarChest 3.
/// </summary>
public enum RewardSource : byte
{
    DailyLogin = 1,
    OnlineGift,
    StarChest
}
