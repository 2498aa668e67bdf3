/*
 * Declares payload classes for the game's event messages, each deriving from GameEvent, in the
 * global namespace since no namespace is declared. Most carry one or a few auto-properties with
 * public getters and setters, so they can be filled with object initializers, while a few have no
 * members and carry meaning by type alone. Regions group related messages such as match-3 creation
 * counts, decoration totals and per-day counters. CalreVex types are written fully qualified
 * because the file imports only UnityEngine, which supplies Vector3.
 */
using UnityEngine;

    #region Achievement
    /// <summary>
    /// Carries only a reward count; nothing else about the achievement is included.
    /// </summary>
    public class AchievementNotificationEvent : GameEvent
    {
        public int RewardCount { get; set; }
    }
    #endregion

    #region Decorate Event
    /// <summary>
    /// Each class in this region wraps a single int under its own property name, so a handler reads
    /// a different member for each type.
    /// </summary>
    public class TotalDecorItemDictEvent : GameEvent
    {
        public int decorTotal { get; set; }
    }

    public class TotalGuestEvent : GameEvent
    {
        public int guestTotal { get; set; }
    }

    public class TotalVipGuestEvent : GameEvent
    {
        public int guestvipTotal { get; set; }
    }

    public class TotalGuestTeamEvent : GameEvent
    {
        public int guestTeamTotal { get; set; }
    }
    #endregion

    #region Event Match 3
    /// <summary>
    /// One class per special piece, each holding its total as an int under a differently named
    /// property.
    /// </summary>
    public class TotalMakeRocketEvent : GameEvent
    {
        public int makeRocketTotal { get; set; }
    }

    public class TotalMakeBombEvent : GameEvent
    {
        public int makeBombTotal { get; set; }
    }

    public class TotalMakeRainbowBallEvent : GameEvent
    {
        public int makeRainbowBallTotal { get; set; }
    }

    public class TotalUseBoosterEvent : GameEvent
    {
        public int useBoosterTotal { get; set; }
    }

    public class TotalMakeBreakBoxEvent : GameEvent
    {
        public int makeBreakBoxTotal { get; set; }
    }

    public class TotalMakeDynamiteEvent : GameEvent
    {
        public int makeDynamiteTotal { get; set; }
    }
    public class TotalMakeTNTEvent : GameEvent
    {
        public int makeTNTTotal { get; set; }
    }

    public class TotalGnomeTNTEvent : GameEvent
    {
        public int makeGnomeTotal { get; set; }
    }
    #endregion
    /// <summary>
    /// Identifies a board position by column and row only, with no reference to the block itself.
    /// </summary>
    public class BlockDestroyEvent : GameEvent {
        public int Col { get; set; }
        
        public int Row { get; set; }
    }

    /// <summary>
    /// Pairs a CalreVex.BoosterType with a quantity; the gift variant below uses the separate
    /// BoosterGifType enum instead.
    /// </summary>
    public class BoosterEvent : GameEvent
    {

        public CalreVex.BoosterType type { get; set; }
        public int totalQuantity { get; set; }


    }
    public class BoosterGiftEvent : GameEvent
    {

        public CalreVex.BoosterGifType type { get; set; }
        public int totalQuantity { get; set; }

    }

    /// <summary>
    /// CurrentTime is a long; PowerUpCountTimeEvent inherits it and adds a power-up type.
    /// </summary>
    public class CountTimeEvent : GameEvent
    {
        public long CurrentTime { get; set; }
    }

    public class DailyLoginEvent : GameEvent
    {
        public int DayCount { get; set; }
    }

    public class DailyMissionEvent : GameEvent
    {
        public int dailyMissionCount { get; set; }
    }

    #region DailyMission3Reset
    /// <summary>
    /// Each class in this region wraps one int, except the booster one, which also names the chip
    /// type made.
    /// </summary>
    public class TotalCollectDecorItemDictInDayEvent : GameEvent
    {
        public int collectDecorItemInDay { get; set; }
    }

    public class TotalBuyDecorItemInDayEvent : GameEvent
    {
        public int buyDecorItemInDay { get; set; }
    }

    public class TotalGuestInDayEvent : GameEvent
    {
        public int guestInDayCount { get; set; }
    }

    public class TotalVipGuestInDayEvent : GameEvent
    {
        public int guestVipInDayCount { get; set; }
    }

    public class TotalMakeBoosterInDayEvent : GameEvent
    {
        public CalreVex.ChipType type { get; set; }
        public int makeBoosterInDay { get; set; }
    }

    public class TotalUseBoosterInDayEvent : GameEvent
    {
        public int useBoosterInDay { get; set; }
    }

    public class TotalWinBattleInDayEvent : GameEvent
    {
        public int winBattleInDay { get; set; }
    }

    public class TotalWatchVideoInDayEvent : GameEvent
    {
        public int watchVideoInDay { get; set; }
    }
    #endregion

    public class DailyMissionCompleteRewardInDayEvent : GameEvent
    {
        public int rewardCompleteCount { get; set; }
    }

    public class DecorChangeEvent : GameEvent
    {
        public bool IsChangeDecor { get; set; }
    }

    public class CompleteQuestEvent : GameEvent
    {
        public int SubQuestId { get; set; }
    }

    public class DailyToDoQuestvent : GameEvent
    {
        public int dailyToDoQuestCount { get; set; }
    }

    /// <summary>
    /// Links a decoration id with a completion flag.
    /// </summary>
    public class RacedTimerEvent : GameEvent
    {
        public int DecorId { get; set; }
        public bool isCompleted { get; set; }
    }

    /// <summary>
    /// Start, finish, time, silver and silver progress are separate types; the time is passed as a
    /// string, not a number.
    /// </summary>
    public class HalloweenEventFinish : GameEvent
    {
        public bool IsFinish { get; set; }
    }

    public class HalloweenEventStart : GameEvent
    {
        public bool IsStart { get; set; }
    }

    public class HalloweenEventTime : GameEvent
    {
        public string CurrentEventTime { get; set; }
    }

    public class HalloweenSilverChange : GameEvent
    {
        public int Silver { get; set; }
    }

    public class HalloweenSilverProgressChange : GameEvent
    {
        public int SilverProgress { get; set; }
    }

    /// <summary>
    /// Countdown and total are longs alongside a slot id and slot type, so one message covers both
    /// the progress of a slot's build and its completion through isComplete.
    /// </summary>
    public class DecorTimeBuildEvent : GameEvent
    {
        public long timeCountdown { get; set; }
        public long totalTime { get; set; }
        public int slotId { get; set; }
        public int slotType { get; set; }
        public bool isComplete { get; set; }

    }

    public class SoundDecorEvent : GameEvent
    {
        public bool IsSoundOnOff { get; set; }
    }



    /// <summary>
    /// Dollar and gold counts use long, unlike most counters here, which are int.
    /// </summary>
    public class DollarChangeEvent : GameEvent
    {
        public long DollarCount { get; set; }
    }
    
    /// <summary>
    /// Two separate flag messages, one for the menu bar and one for groups.
    /// </summary>
    public class EventSlidebar : GameEvent
    {
        public bool isShowMenubar { get; set; }
    }
    public class EventShowGroup : GameEvent
    {
        public bool isShowGroup { get; set; }
    }

    /// <summary>
    /// Two flags let one message report an avatar change, a user info change, or both.
    /// </summary>
    public class FacebookEvent: GameEvent
    {
        public bool isChangeAvatar { set; get; }

        public bool isChangeUserInfo { get; set; }
    }

    /// <summary>
    /// Carries both the room left and the room entered, each with a Vector3 position.
    /// </summary>
    public class FinishQuestInRoomEvent : GameEvent
    {
        public int PreviousRoom { get; set; }
        public Vector3 PreviousRoomPositon { get; set; }
        
        public int CurrentRoom { get; set; }
        public Vector3 Position { get; set; }
    }

    public class FirstTimePurchaseEvent : GameEvent
    {
        public bool IsFinnished { get; set; }
        public bool IsClaimed { get; set; }
    }

    public class GoldChangeEvent : GameEvent
    {
        public long GoldCount { get; set; }
    }

    public class GuestBeginShowEvent : GameEvent
    {
        public bool CallbackShowLevelPopup { get; set; }
    }

    public class GuestExitEvent :GameEvent {
        public int GuestId { get; set; }
        public int ExitedRoom { get; set; }
    }
    /// <summary>
    /// Normal and VIP counts travel together in one message.
    /// </summary>
    public class GuestpediaEvent : GameEvent
    {
        public int NormalCount { set; get; }
        public int VipCount { get; set; }
    }

    /// <summary>
    /// Has no members; the type alone is the message.
    /// </summary>
    public class InfinityLiveEvent : GameEvent
    {

    }

    public class IronSourceAdsShowFailEvent : GameEvent
    {

    }

    public class LiveCountChangeEvent : GameEvent
    {
        public int LiveCount { set; get; }
    }
    /// <summary>
    /// Pairs a long cooldown value with a flag for whether the cooldown finished.
    /// </summary>
    public class LuckySpinCountDownEvent : GameEvent
    {
        public long CoolDownTimeCurrentEvent { get; set; }
        public bool FinishedCooldownTimeEvent { get; set; }
    }

    public class MailBoxEvent : GameEvent
    {
        public bool isReloadData { get; set; }
    }


    public class AddMovesEvent : GameEvent
    {
        public int addMoves { get; set; }
    }

    /// <summary>
    /// Reports the booster type together with whether placing it succeeded.
    /// </summary>
    public class PlaceBoosterEvent : GameEvent
    {
        public bool IsSuccess { get; set; }
        public CalreVex.BoosterType Type { get; set; }
    }


    /// <summary>
    /// One int carries either a move value or a time value; no field here says which.
    /// </summary>
    public class UpdateMovesOrTimeEvent : GameEvent
    {
        public int moveOrTime { get; set; }
    }

    public class UpdateScoreEvent : GameEvent
    {
        public int Score { get; set; }
    }

    /// <summary>
    /// ItemType is a byte, so target kinds fit in the range 0 to 255.
    /// </summary>
    public class UpdateTargetEvent : GameEvent
    {
        public byte ItemType { get; set; }
        public int Quantity { get; set; }
    }

    /// <summary>
    /// The level is held as a long under the property name Math3Level.
    /// </summary>
    public class Match3LevelChangeEvent : GameEvent
    {
        public long Math3Level { get; set; }
    }

    public class NewGuestEvent : GameEvent
    {
        public int GuestId { get; set; }
        public int Quantity { get; set; }
        public bool isNewGuest { get; set; }
    }

    public class OfflineEventFinishEvent : GameEvent
    {
        public bool IsFinishEvent { get; set; }
    }


    public class NumberRocketChangeEvent : GameEvent {

        public int NumberRocket { get; set; }
    }

    /// <summary>
    /// Empty class written on one line; the type itself is the signal.
    /// </summary>
    public class WinBattleChangeEvent : GameEvent{ }

    /// <summary>
    /// A long cooldown plus flags for a finished cooldown and for the gift being off.
    /// </summary>
    public class OnlineGiftEvent : GameEvent
    {
        public long CoolDownOnlineGiftEvent { get; set; }
        public bool FinishedCooldownTimeOnlineGiftEvent { get; set; }
        public bool OffEventOnlineGift { get; set; }
    }

    public class PiggyBankEvent : GameEvent
    {
        public long CoolDownBuyTimeEvent { get; set; }
        public bool IsBuyTimeEvent { get; set; }
    }

    /// <summary>
    /// Experience is a long while the player level below is an int.
    /// </summary>
    public class PlayerExpChangeEvent : GameEvent
    {
        public long PlayerExp { get; set; }
    }

    public class PlayerLevelChangeEvent : GameEvent
    {
        public int PlayerLevel { get; set; }
    }

    /// <summary>
    /// Derives from CountTimeEvent rather than directly from GameEvent, so it is still a GameEvent
    /// and also carries CurrentTime.
    /// </summary>
    public class PowerUpCountTimeEvent : CountTimeEvent
    {
        public CalreVex.PowerUpType Type { get; set; }
    }

    public class PowerUpUsedEvent : GameEvent
    {
        public int Id { get; set; }
    }

    public class PreviewRewardEvent : GameEvent
    {
        public bool isCallBack { get; set; }
    }

    /// <summary>
    /// A completion flag plus a RewardSource value.
    /// </summary>
    public class RewardVideoPopupEvent : GameEvent
    {
        public bool isCallbackComplete { get; set; }
        public RewardSource rewardSource { get; set; }
    }

    public class SpecialOfferEvent : GameEvent
    {
        public bool IsPurcharseCompleteEvent { get; set; }
        public long CurrentTime { get; set; }
    }

    public class StarChangeEvent : GameEvent
    {
        public int StarCount { get; set; }
        /// <summary>
        /// Only chains to the base parameterless constructor, the same as the implicit one would.
        /// </summary>
        public StarChangeEvent() : base()
        {

        }
    }

    public class TargetEffectFinishEvent : GameEvent
    {

    }

    public class TipRewardEvent : GameEvent
    {
        public bool isTipReward { get; set; }
    }

    #region Tutorial
    /// <summary>
    /// Tutorial messages: three empty signal types plus two that carry a trigger or a step.
    /// </summary>
    public class FinishSwapEvent : GameEvent
    {
    }

    public class Match3TutEvent : GameEvent
    {
        /// <summary>
        /// A public field, not a property like the rest of the file.
        /// </summary>
        public Match3TutorialTrigger trigger;
    }

    public class MoveToTargetEvent : GameEvent
    {
    }

    public class TutorialBtnClickEvent : GameEvent
    {
    }

    public class TutorialEvent : GameEvent
    {
        public int stepChild { get; set; }
    }
    #endregion

    #region WinSeries Message
    /// <summary>
    /// Win-series messages: a countdown value as a long, plus empty start and finish signals.
    /// </summary>
    public class DurationTimeEventMessage : GameEvent
    {
        public long CountDownCurrentEventTime { get; set; }
    }

    public class FinishWinSeriesEventMessage : GameEvent
    {
    }

    public class StartWinSeriesEventMessage : GameEvent
    {
    }
    #endregion
