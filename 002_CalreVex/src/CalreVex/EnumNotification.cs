/*
 * Notification kinds and popup kinds, both numbered from 1, so a zero value matches no named
 * member of either enum.
 */
namespace CalreVex
{
    public enum NotificationEnum : byte
    {
        FreeLuckyWheelOutgame = 1,
        HeartFullOutgame,
        DailyLoginOutgame,
        LoginGame24h,
        LoginGame48h,
        LoginGame72h,
        OnlineOutgame,
        /// <summary>
        /// NotComeBackThreeDays is 10 and NotComeBackTwoDays is 11, so numeric order does not
        /// follow the day count.
        /// </summary>
        ContinueFreePlayTutorial, NotComeBackOneDay, NotComeBackThreeDays, NotComeBackTwoDays,
        NotificationRecoverLive, ReceiveDailyGiftRewards, ReceiveMedalToChest,
    }

    public enum NotificationPopup : byte
    {
        Dollar = 1,
        Gold,
        Silver,
        Star,
        Video
    }
}
