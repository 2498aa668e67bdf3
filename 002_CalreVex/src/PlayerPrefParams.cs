/*
 * Holds, in one static class, the string keys under which player state is saved to and loaded from
 * the preference store, along with three plain names ("Loading", "GamePlay", "LevelMap") kept
 * beside them. Callers pass a field rather than the literal, as PlayerLiveProfile does with
 * LIVE_COUNT, LIVE_COUNT_DOWN_TIME and LAST_EXIT_TIME through ObscuredPrefs. The slot used is
 * picked by the string value alone. A field can therefore be renamed without touching saved data,
 * but changing a value leaves whatever was stored under the old string out of reach.
 */
using UnityEngine;

/// <summary>
/// Every member is public static and not readonly, so any code may reassign a key at runtime, and
/// all later reads and writes through that field then go to the new slot. No two values here are
/// equal, so each field addresses its own slot; a new key has to keep that true.
/// </summary>
public class PlayerPrefParams
{
    /// <summary>
    /// The cache keys and the count keys below are separate strings ("goldCache" and "gold",
    /// "dollarCache" and "dollar"), so writing one leaves the other's stored value as it was.
    /// </summary>
    public static string GOLD_CACHE = "goldCache";

    public static string DOLLAR_CACHE = "dollarCache";

    public static string STAR_COUNT = "star";

    public static string GOLD_COUNT = "gold";

    public static string DOLLAR_COUNT = "dollar";

    public static string PLAYER_LEVEL = "playerLevel";

    public static string EXP = "exp";

    public static string MATCH3_LEVEL = "match3Level";

    /// <summary>
    /// BOOSTER_LIST and BOOSTER_GIFT differ only by the "_gift" suffix and are still two distinct
    /// slots.
    /// </summary>
    public static string BOOSTER_LIST = "boosters";

    /// <summary>
    /// IS_SOUND_ON, IS_MUSIC_ON and the later SOUND_EFFECT and BACKGROUND_MUSIC are four separate
    /// keys; a write through one pair does not change what the other pair reads back.
    /// </summary>
    public static string IS_SOUND_ON = "isSoundOn";

    public static string IS_MUSIC_ON = "isMusicOn";

    public static string DECOR_ITEM_TIME_RACED = "decorItemTimeRaced";

    public static string DECOR_ITEM_REMAINING = "decorItemRemain";

    public static string DECOR_ITEM_USED = "decorItemUsed";

    public static string WATCHED_VIDEO_COUNT = "watchedVideo";
    
    public static string DECOR_SLOT_STATE = "decorSlotState";

    public static string DECOR_SLOT_CUR_ITEM = "decorSlotItem";

    public static string QUEST_ROOM = "questRoomId";

    public static string QUEST_STATUS = "questStatus";

    public static string BOOSTER_GIFT = "boosters_gift";

    /// <summary>
    /// Field names and stored strings often differ, as here with "highestLevelPassed" and just
    /// below with LAST_LEVEL saved as "recentLevel", so saved data has to be looked up by the
    /// string, not by the field name.
    /// </summary>
    public static string PASSED_HIGHEST_LEVEL = "highestLevelPassed";

    public static string SCORE = "score";

    public static string LAST_LEVEL = "recentLevel";

    public static string LASTEST_SAVED_TIMER = "latestTimerSaved";

    public static string COUNTERED_TIME = "timeCountered";

    /// <summary>
    /// These three keys are read and written by PlayerLiveProfile: LIVE_COUNT through
    /// SetInt/GetInt, LIVE_COUNT_DOWN_TIME as a long of remaining seconds through SetLong/GetLong,
    /// and LAST_EXIT_TIME as a ulong time in seconds through SetULong/GetULong. Any other reader of
    /// them should use the same typed calls.
    /// </summary>
    public static string LIVE_COUNT = "lives";

    public static string LIVE_COUNT_DOWN_TIME = "liveCountDown";

    public static string LAST_EXIT_TIME = "lastExitTime";

    public static string IS_INFINITY_LIVE = "isInfinityLive";

    public static string SOUND_EFFECT = "soundEffect";
    public static string BACKGROUND_MUSIC = "bgMusic";

    public static string INFINITY_LIVE_STATUS = "infinityLiveStatus";

    public static string INFINITY_LIVE_REMAINING_TIME = "infinityLiveRemainningTime";

    /// <summary>
    /// These three values are capitalized single names and do not follow the camel-case key pattern
    /// of the strings around them.
    /// </summary>
    public static string loadingScene = "Loading";
    public static string gamePlay = "GamePlay";
    public static string levelMap = "LevelMap";

    public static string PLAYER_PREF_LAST_LOGIN_TIME = "playerLastLoginTime";
    /// <summary>
    /// The daily gift keys end in "V2"; code reading these fields only sees data saved under
    /// exactly those strings.
    /// </summary>
    public static string PLAYER_PREF_DAILY_GIFT_STATUS = "playerDailyGiftStatusV2";
    public static string PLAYER_PREF_DAILY_GIFT_Day = "playerDailyGiftDayV2";
    public static string PLAYER_PREF_SPIN_COUNT = "playerSpinCount";
    public static string PLAYER_PREF_SPIN_LAST_TIME = "playerSpinLastTime";

    /// <summary>
    /// Each stored string is used exactly as written here, "tikets" included; changing a value
    /// points every reader at a different, empty slot, and the value already saved is no longer
    /// found.
    /// </summary>
    public static string TICKET_COUNT = "tikets";

    public static string WATCH_VIDEO_IN_DAY_COUNT = "playerWatchVideoInDay";

    public static string GUEST_ITEM_ADD_NEW = "GuestItemAddNew";
    public static string GUEST_ITEM_REMAINING = "GuestItemRemaining";
    public static string GUEST_TEAM_STATUS = "GuestTeamStatus";
    public static string GUEST_REWARD_STATUS = "guestVipReward";

    public static string GUEST_REWARD_EVERYDAY = "guestVipRewardEveryDay";

    public static string ONLINE_GIFT_STATUS = "OnlineGiftStatus";
    public static string ONLINE_GIFT_LAST_LOGIN_TIME = "playerOnlineGiftLastLogin";
    public static string GET_ONLINE_GIFT_SECONDS = "playerOnlineGiftSeconds";

    /// <summary>
    /// Every counter in this group has its own string; adding a counter means adding a new unique
    /// value rather than reusing one of these.
    /// </summary>
    public static string ACHIEVEMENT_ITEM_CHILD_STATUS = "achievementItemChildStatus";
    public static string TOTAL_MAKE_ROCKET_COUNT = "totalMakeRocketCount";
    public static string TOTAL_MAKE_BOMB_COUNT = "totalMakeBombCount";
    public static string TOTAL_MAKE_RAINBOWBALL_COUNT = "totalMakeRainbowBallCount";
    public static string TOTAL_USE_BOOSTER_COUNT = "totalUseBoosterCount";
    public static string TOTAL_MAKE_BREAKBOX_COUNT = "totalMakeBREAKBOXCount";
    public static string TOTAL_MAKE_DYNAMITE_COUNT = "totalMakeDynamiteCount";
    public static string TOTAL_MAKE_GNOME_COUNT = "totalMakeGnomeCount";
    public static string TOTAL_MAKE_TNT_COUNT = "totalMakeTNTCount";
    public static string POWER_UP_TIME = "PowerUpTime";
    /// <summary>
    /// POWER_UP_TIME and POWER_UP_ID are two separate slots and are not written together by
    /// anything shown here.
    /// </summary>
    public static string POWER_UP_ID = "PowerUpId";

    public static string WIN_BATTLE_INDAY_COUNT = "winBattleInDayCount";
    public static string DAILY_MISSION_LAST_TIME = "dailyMissionLasttime";
    public static string DAILY_MISSION_DAY = "dailyMissionItemCurrentInDay";
    public static string DAILY_MISSION_STATUS_DAY = "dailyMissionStatusList";
    public static string COLLECT_GUEST_INDAY_COUNT = "collectGuestInDayCount";
    public static string COLLECT_VIP_GUEST_INDAY_COUNT = "collectVipGuestInDayCount";
    public static string USE_BOOSTER_INDAY_COUNT = "useBoosterInDayCount";
    public static string BUY_DECOR_INDAY_COUNT = "buyDecorInDayCount";
    public static string COLLECT_DECOR_INDAY_COUNT = "collectDecorInDayCount";
    public static string DAILY_MISSION_REWARD_STATUS = "dailyMissionRewardStatus";
    public static string MAKE_BOOSTER_CHIP_INDAY_COUNT = "makeBoosterChipInDayCOunt";
    public static string NUMBER_WIN_CAMPAIN = "numberWinCampain";
    public static string OFFLINE_EVENT_TIME = "offlineEventTime";
    public static string QUIT_APP_TIME = "quitAppTime";
    /// <summary>
    /// DAY_FINISH_OFFLINE_EVENT is stored under the bare string "dayFinish", without the event
    /// wording the neighbouring keys carry.
    /// </summary>
    public static string DAY_FINISH_OFFLINE_EVENT = "dayFinish";
    public static string OFFLINE_EVENT_STATE = "offlineEventState";
    public static string OFFLINE_EVENT_START_TIME = "offlineEventStartTime";
    public static string NEXT_OFFLINE_EVENT_START_TIME = "nextOfflineEventStartTime";
    public static string IS_FINISH_OFFLINE_EVENT = "isFinishOfflineEvent";
    public static string START_TIMELINE_EVENT = "startTimelineEvent";
    public static string NUMBER_ROCKET_IN_BATTLES = "numberRocketInBattle";
    public static string ONLINE_EVENT_TIME_DURATION = "onlineEventTimeDuration";
    public static string ONLINE_EVENT_STATE = "onlineEventState";
    public static string LEAGUE_ID = "leagueId";

    public static string BOT1_TIME_COUNT_DOWN = "bot1CountDown";
    /// <summary>
    /// BOT_NAME and BOT_POINT are saved as "namePlace" and "namePoint", not as bot-prefixed
    /// strings.
    /// </summary>
    public static string BOT_NAME = "namePlace";
    public static string BOT_POINT = "namePoint";
    public static string START_TIME_ONLINE_EVENT = "startTimeOnlineEvent";
    public static string ONLINE_EVENT_CLICK = "onlineEventClick";
    public static string ONLINE_EVENT_NAME = "onlineEventName";

    /// <summary>
    /// The tutorial flags are five distinct keys, and "tutorialConplete" has to be matched exactly
    /// as written by anything that reads it.
    /// </summary>
    public static string IS_TUTORIAL_COMPLETE = "tutorialConplete";
    public static string IS_TUTORIAL_RUNNING = "tutorialRunning";
    public static string IS_TUTORIAL_STEP_CHILD = "tutorialStepChild";
    public static string IS_QUIT_TUTORIAL = "isQuitTutorial";
    public static string MATCH3_TUTORIAL_FINISH = "match3TutorialFinish";

    public static string HALLOWEEN_SILVER = "halloweenSilver";
    public static string HALLOWEEN_SILVER_PROGRESS = "halloweenSilverProgress";
    public static string HALLOWEEN_IS_RUNNING = "halloweenEventIsRunning";
    public static string HALLOWEEN_EVENT_START_TIME = "halloweenEventStartTime";
    public static string HALLOWEEN_REWARD_INDEX = "halloweenReward";
    /// <summary>
    /// The halloween keys form a group of six separate slots, including one named for the event
    /// year.
    /// </summary>
    public static string HALLOWEEN_EVENT_YEAR = "halloweenEventYear";

    public static string PLAYER_LEVEL_UP_REWARD = "playerLevelUpReward";

    public static string PLAYER_PREF_SPECIAL_OFFER_TIME = "specialOfferDailyTime";
    public static string PLAYER_PREF_SPECIAL_OFFER_ID = "specialOfferDailyID";
    public static string PLAYER_PREF_SPECIAL_OFFER_STATUS = "specialOfferDailyStatus";

    public static string PLAYER_PREF_CURRENT_DOLLAR_PIGGY_BANK = "currentDollarPiggyBank";
    public static string PLAYER_PREF_EVERY_TIME_PIGGY_BANK = "showEveryTimePiggyBank";
    public static string PLAYER_PREF_COLLECT_TIME_PIGGY_BANK = "showCollectTimePiggyBank";
    public static string PLAYER_PREF_BUY_TIME_PIGGY_BANK = "showBuyTimePiggyBank";
    /// <summary>
    /// The piggy bank keys mix a "current" value with several "show…Time" strings and a
    /// "ResetTime…" string, each a separate slot.
    /// </summary>
    public static string PLAYER_PREF_RESET_PIGGY_BANK = "ResetTimePiggyBank";


    public static string IS_SET_LANGUAGE_DEFAULT = "setLanguageDefault";


    public static string PLAYER_PREF_IS_FIRST_TIME_PURCHASE = "playerIsFirstTimePurhcase";
    public static string PLAYER_PREF_IS_FIRST_TIME_PURCHASE_CLAIMED = "playerIsFirstTimePurhcaseClaimed";
    public static string PLAYER_PREF_IS_FIRST_TIME_PURCHASE_INDEX = "playerIsFirstTimePurhcaseIndex";

    public static string PLAYER_PREF_IS_SHOW_BONUS_FIRST_TIME_IN_DAY = "playerIsShowBonusFirstTimeInDay";

    public static string WIN_SERIES_EVENT_START_TIME = "winSeriesEventStartTime";
    public static string WIN_SERIES_EVENT_IS_RUNNING = "winSeriesEventIsRunning";
    public static string WIN_SERIES_EVENT_IS_FINISH = "winSeriesEventIsFinish";
    public static string WIN_SERIES_EVENT_NEXT_TIME = "winSeriesEventNextTime";
    public static string NUMBER_WIN_SERIES_BATTLE = "numberWinSeriesBattle";

    public static string PLAYER_PREF_LIKE_FANPAGE = "playerlikeFanpage";
    public static string PLAYER_PREF_SHARE_FACEBOOK = "playerShareFacebook";
    public static string PLAYER_PREF_LOGIN_LOGINFAEBOOK = "playerLoginFacebbok";
    public static string PLAYER_PREF_USER_INFO_FAEBOOK = "playerUserInfoFacebbok";
    public static string LEVEL_HARD_FIRST_TIME = "levelHardFirstTime";
    /// <summary>
    /// LEVEL_SUPER_HARD_FIRST_TIME is saved as "levelInsaneFirstTime", so its stored string does
    /// not echo the field name.
    /// </summary>
    public static string LEVEL_SUPER_HARD_FIRST_TIME = "levelInsaneFirstTime";
    public static string PLAYER_PREF_BEGIN_TIP_REWARD = "playerBeginTipReward";
    public static string PLAYER_PREF_END_TIP_REWARD = "playerEndTipReward";

    public static string PLAYER_PREF_STAR_CHEST_COUNT = "playerStarChest";

    public static string PLAYER_PREF_SHOW_WATCH_VIDEO_AFFTER_3_TIME = "playerShowWatchVideoAffter3Minute";

    public static string PLAYER_PREF_USER_PAY_GROUP_TYPE = "playerUserPayGroupType";
    public static string PLAYER_PREF_USER_PAY_GROUP_START_TIME = "playerUserPayGroupStartTime";
    public static string PLAYER_PREF_USER_PAY_DOLLAR_LAST_TIME = "playerUserPayDollarLastTime";
    public static string PLAYER_PREF_SHOW_OFFER_RANDOM_INDAY = "playerUserShowOfferRandomInDay";

    public static string PLAYER_PREF_CLAIMED_TUT_REWARD_COMPLETE = "playerClaimedTutRewardComplete";

    public static string CONTINENT = "continent";

    public static string DOLLAR_NUMBER_LAST_TIME_PAY = "dollarNumberLastTimePay";
    public static string TOTAL_DOLLAR_PAY_IN_GAME = "totalDollarPayInGame";

    public static string BUY_MORE_MOVE = "buyMoreMove";
    public static string USE_BOOSTER = "useBooster";
    public static string WATCH_VIDEO_IN_5_MATCH = "watchVideoIn5Match";
    public static string STACK_VIDEO_IN_DAY = "stackVideoInDay";
    public static string WIN_LOST_IN_5_MATCH = "winLostIn5Match";

    /// <summary>
    /// The last key, which keeps the same camel-case pattern as most of the others.
    /// </summary>
    public static string PLAY_MATCH3_LEVEL_COUNT = "playMatch3LevelCount";
}
