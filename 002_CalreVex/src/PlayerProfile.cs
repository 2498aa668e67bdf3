/*
 * Holds the player's lasting state: stars, gold, dollars, tickets, levels, experience, boosters,
 * sound settings, gift and spin timers, and achievement progress. The constructor loads each value
 * from PlayerPrefs or ObscuredPrefs, and most property setters write the new value back right
 * away. The setters for currencies, level, experience, match-3 level and boosters also fill a
 * reused event object and raise it through EventManager. The constructor then builds the
 * sub-profiles, each given this instance, and SaveAll writes out rolling statistics, quit time and
 * each sub-profile's data before flushing both preference stores. The rest scores recent play,
 * turns the score into weighted odds over five LevelDifficult values, and fetches the matching
 * LevelSetting.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System;
using CalreVex;
using Newtonsoft.Json;
using Polyglot;
using System.Text;
using ValtaRa.Extensions;
using ValtaRa.WeightedRandomization;

/// <summary>
/// The constructor reads gameConfig, OnlineGiftInfoData and AchievementInfoData from
/// SerializedSingleton&lt;GameManager&gt;.Instance, so GameManager must be loaded before a profile
/// is created. Several methods reach back through
/// SerializedSingleton&lt;GameManager&gt;.Instance.PlayerProfile instead of this, so they act on
/// whichever profile GameManager holds. Fields of the Obscured types from the anti-cheat library
/// are kept in encoded form in memory and read and written through implicit conversions.
/// </summary>
public class PlayerProfile {

    /// <summary>
    /// Seconds from TimeUtils.ConvertToTimeInSecondLong. Neither this field nor timeOpenApp is used
    /// as a cache: each property getter refreshes it before returning it.
    /// </summary>
    private ObscuredLong timeQuitApp;
    private ObscuredLong timeOpenApp;

    private ObscuredInt starCount;

    private ObscuredLong goldCount;

    private ObscuredLong dollarCount;

    /// <summary>
    /// Each cache is stored under its own key. At load, a positive cache replaces the matching
    /// count and is then cleared, and ResetDollarAndGoldCache zeroes both.
    /// </summary>
    private ObscuredLong goldCache;
    private ObscuredLong dollarCache;

    private ObscuredInt playerLevel;
    private ObscuredInt match3Level;
    private ObscuredLong exp;
    private ObscuredInt watchedVideos;

    /// <summary>
    /// One slot per BoosterType value, filled from keys made of BOOSTER_LIST plus the slot index.
    /// AddBooster indexes with (byte)type, so every BoosterType value must be below the number of
    /// enum members.
    /// </summary>
    private ObscuredInt[] boosterList;

    /// <summary>
    /// Same layout as boosterList, keyed by BOOSTER_GIFT plus the index of each BoosterGifType
    /// value.
    /// </summary>
    private ObscuredInt[] boosterGiftList;

    /// <summary>
    /// Shared by every GetPlayerPrefKey call, which clears it first, so each key is built from
    /// scratch.
    /// </summary>
    private StringBuilder strBuilder;

    /// <summary>
    /// Set by GetRandomLevelInfo to the difficulty picked for the next match-3 level. In test mode
    /// it keeps its previous value.
    /// </summary>
    public LevelDifficult LevelDifficult = LevelDifficult.Normal;

    private ObscuredString playerName;

    private Sprite avatar;

    /// <summary>
    /// Gets or sets the time the application was opened.
    /// </summary>
    /// <value>The time open application.</value>
    public ObscuredLong TimeOpenApp {
        // Each read overwrites the field with the current unbiased time, so the getter always
        // returns "now" and a value given to the setter lasts only until the next read.
        get {
            GetTimeOpenApp();
            return timeOpenApp;
        }
        set {
            timeOpenApp = value;
        }
    }

    private void GetTimeOpenApp() {
        timeOpenApp = (long)TimeUtils.ConvertToTimeInSecondLong (UnbiasedTime.Instance.Now ());
    }

    /// <summary>
    /// Gets or sets the time quit application. only use to save and apply Offline event.
    /// </summary>
    /// <value>The time quit application.</value>
    public ObscuredLong TimeQuitApp {
        // The getter reloads the last stored quit time from ObscuredPrefs on every read. The
        // setter's value is replaced at once by SaveTimeQuitApp, which stores the current unbiased
        // time.
        get {
            GetTimeQuitApp();
            return timeQuitApp;
        }
        set {
            timeQuitApp = value;
            SaveTimeQuitApp();
        }
    }
        

    private void GetTimeQuitApp() {
        timeQuitApp = ObscuredPrefs.GetLong (PlayerPrefParams.QUIT_APP_TIME);
    }

    /// <summary>
    /// SaveAll also calls this, so the stored quit time is the moment of the last save.
    /// </summary>
    private void SaveTimeQuitApp() {
        timeQuitApp = (long)TimeUtils.ConvertToTimeInSecondLong (UnbiasedTime.Instance.Now ());
        ObscuredPrefs.SetLong (PlayerPrefParams.QUIT_APP_TIME, timeQuitApp);
    }

    /// <summary>
    /// Seconds value stored under PLAYER_PREF_LAST_LOGIN_TIME by its property setter.
    /// </summary>
    private ObscuredLong lastTimePlayerLogin;

    /// <summary>
    /// Assigning a new array does not write to prefs. Only AddBoosterGift persists single entries.
    /// </summary>
    public ObscuredInt[] BoosterGiftList{ 
		get { return boosterGiftList;} 
		set {boosterGiftList= value;} 
	}

    private ObscuredInt playerClaimGiftDay;

    private ObscuredInt playerSpinCount;
    private ObscuredLong playerSpinLastTime;
    private ObscuredLong ticketCount;

    /// <summary>
    /// Both values last only for the running session: countDownTimeFree is zeroed in the
    /// constructor and nextSpinTime is never loaded from prefs.
    /// </summary>
    private ObscuredLong countDownTimeFree;
    private DateTime nextSpinTime;

    private ObscuredLong lastTimeOnlineGiftLogin;

    /// <summary>
    /// Stored as a plain float in PlayerPrefs, not ObscuredPrefs. CanculatePointEvaluetionPayUser
    /// divides it by the StackDollar weight.
    /// </summary>
    public float TotalDollarPaidInGame {
        get {
            return totalDollarPaidInGame;
        }
        set {
            totalDollarPaidInGame = value;
            PlayerPrefs.SetFloat(PlayerPrefParams.TOTAL_DOLLAR_PAY_IN_GAME,totalDollarPaidInGame);
        }
    }
    private ObscuredLong getOnlineGiftSeconds;

    public bool IsBuyMove {
        get;
        set;
    }

    /// <summary>
    /// When true, the difficulty score is lowered by one through GetFirstGameInDayValue.
    /// </summary>
    public bool IsFirstGameInDay {
        get;
        set;
    }

    public int VideoCount {
        get;
        set;
    }

    /// <summary>
    /// Compared with gameConfig.lastMatch3 by GetLastGameInDayValue. It is not persisted, so it
    /// restarts at 0 each launch.
    /// </summary>
    public int numberMatch3Count {
        get;
        set;
    }

    /// <summary>
    /// Last score from GetLevelDifficultPoint. GetLevelInfo in test mode reuses this value instead
    /// of recomputing it.
    /// </summary>
    public float levelDifficultyPoint {
        get;
        set;
    }

    public bool isUsedBooster {
        get;
        set;
    }

    /// <summary>
    /// Zeroed and stored under PLAY_MATCH3_LEVEL_COUNT by ResetPlayMatch3LevelCount.
    /// </summary>
    public int playMatch3LevelCount {
        get;
        set;
    }

    public bool isUsedPowerUp {
        get;
        set;
    }

    /// <summary>
    /// Loaded in the constructor, written back by SaveAll, and divided by the StackVideo weight in
    /// the free-user score. The Add and Reset methods below change it only after the decor tutorial
    /// is complete.
    /// </summary>
    public int stackWatchVideoInDay {
        get;
        set;
    }

    /// <summary>
    /// The player decoration profile.
    /// </summary>
    private PlayerDecorationProfile decorationProfile;

    /// <summary>
    /// This and the other sub-profile properties are plain references. The constructor creates each
    /// sub-profile and passes it this profile.
    /// </summary>
    public PlayerDecorationProfile DecorationProfile {
        get {
            return decorationProfile;
        }
        set {
            decorationProfile = value;
        }
    }

    private PlayerLiveProfile liveProfile;

    public PlayerLiveProfile LiveProfile {
        get {
            return liveProfile;
        }
        set {
            liveProfile = value;
        }
    }

    /// <summary>
    /// The power up profile.
    /// </summary>
    private PowerUpProfile powerUpProfile;

    public PowerUpProfile PowerUpProfile {
        get {
            return powerUpProfile;
        }
        set {
            powerUpProfile = value;
        }
    }

    private OnlineEventProfile onlineEventsProfile;

    public OnlineEventProfile OnlineEventsProfile {
        get {
            return onlineEventsProfile;
        }
        set {
            onlineEventsProfile = value;
        }
    }

    /// <summary>
    /// Player Daily Mission Profile
    /// </summary>
    private DailyMissionProfile dailyMissionProfile;

    public DailyMissionProfile DailyMissionProfile {
        get {
            return dailyMissionProfile;
        }
        set {
            dailyMissionProfile = value;
        }
    }

    private AchievementBaseInfo[] achievementBaseInfoList;

    public AchievementBaseInfo[] AchievementBaseInfoList {
        get {
            return achievementBaseInfoList;
        }
        set {
            achievementBaseInfoList = value;
        }
    }

    /// <summary>
    /// Maps an achievement Id to a byte array with one entry per reward of that achievement,
    /// mirrored under ACHIEVEMENT_ITEM_CHILD_STATUS plus the Id.
    /// </summary>
    private Dictionary<int, byte[]> achievementStatus;

    /// <summary>
    /// The player profile of tutorial.
    /// </summary>
    public TutorialProfile TutorialProfile {
        get;
        set;
    }

    /// <summary>
    /// Player Profile of Pirpiggy event
    /// </summary>
    private PiggyBankEventProfile piggyBankEventProfile;

    public PiggyBankEventProfile PiggyBankEventProfile {
        get {
            return piggyBankEventProfile;
        }
        set {
            piggyBankEventProfile = value;
        }
    }

    private DecorHalloweenEventProfile decorHalloweenEventProfile;

    public DecorHalloweenEventProfile DecorHalloweenEventProfile {
        get {
            return decorHalloweenEventProfile;
        }
        set {
            decorHalloweenEventProfile = value;
        }
    }

    /// <summary>
    /// The player mail box profile.
    /// </summary>
    private MailBoxProfile mailBoxProfile;

    public MailBoxProfile MailBoxProfile {
        get {
            return mailBoxProfile;
        }
        set {
            mailBoxProfile = value;
        }
    }

    private ObscuredInt setLanguage;

    /// <summary>
    /// The constructor loads -1 when no language has been stored yet.
    /// </summary>
    public ObscuredInt SetLanguage {
        set {
            setLanguage = value;
            ObscuredPrefs.SetInt (PlayerPrefParams.IS_SET_LANGUAGE_DEFAULT, value);
        }
        get {
            return setLanguage;
        }
    }

    private bool isMusicOn;

    /// <summary>
    /// The setter pushes the flag to SoundController and stores it as 1 or 0. The constructor
    /// assigns the field directly with a default of 1, so loading does not call SoundController and
    /// music starts on.
    /// </summary>
    public bool IsMusicOn {
        get {
            return isMusicOn;
        }
        set {
            isMusicOn = value;
            Singleton<SoundController>.Instance.SetMusicOn (isMusicOn);
            if (isMusicOn) {
                PlayerPrefs.SetInt (PlayerPrefParams.IS_MUSIC_ON, 1);
            } else {
                PlayerPrefs.SetInt (PlayerPrefParams.IS_MUSIC_ON, 0);
            }
        }
    }

    private bool isSoundOn;

    /// <summary>
    /// Same pattern as IsMusicOn: the setter applies the flag to SoundController and stores it as 1
    /// or 0, and sound defaults to on.
    /// </summary>
    public bool IsSoundOn {
        get {
            return isSoundOn;
        }
        set {
            isSoundOn = value;
            Singleton<SoundController>.Instance.SetSoundOn (isSoundOn);
            if (isSoundOn) {
                PlayerPrefs.SetInt (PlayerPrefParams.IS_SOUND_ON, 1);
            } else {
                PlayerPrefs.SetInt (PlayerPrefParams.IS_SOUND_ON, 0);
            }
        }
    }

    private bool isPlayerLevelChange;

    public bool IsPlayerLevelChange {
        get {
            return isPlayerLevelChange;
        }
        set {
            isPlayerLevelChange = value;
        }
    }

    public bool IsVictory {
        get;
        set;
    }

    #region Decor GifChest-Fanpage-Facebook

    /// <summary>
    /// The three flags are stored through ObscuredPrefs. fbUserInfo goes to plain PlayerPrefs as a
    /// string and loads as "" when absent.
    /// </summary>
    private ObscuredBool isLikeFanpage;
    private ObscuredBool isShareFacebook;
    private ObscuredBool isLoginFacebook;
    private string fbUserInfo;
    /// <summary>
    /// Loaded with a default of 0 and rewritten by each assignment to StarChestCount.
    /// </summary>
    private ObscuredInt starChestCount;

    /// <summary>
    /// Gets or sets the number star.
    /// </summary>
    /// <value>The star count.</value>
    public ObscuredInt StarChestCount {
        get {
            return starChestCount;
        }
        set {
            starChestCount = value;
            ObscuredPrefs.SetInt (PlayerPrefParams.PLAYER_PREF_STAR_CHEST_COUNT, starChestCount);
        }
    }

    /// <summary>
    /// Not loaded or saved, so it starts at 0 each launch.
    /// </summary>
    public int NoBoosterPlaytime {
        get;
        set;
    }

    public ObscuredBool IsLikeFanpage {
        get {
            return isLikeFanpage;
        }
        set {
            isLikeFanpage = value;
            ObscuredPrefs.SetBool (PlayerPrefParams.PLAYER_PREF_LIKE_FANPAGE, isLikeFanpage);
        }
    }

    public ObscuredBool IsShareFacebook {
        get {
            return isShareFacebook;
        }
        set {
            isShareFacebook = value;
            ObscuredPrefs.SetBool (PlayerPrefParams.PLAYER_PREF_SHARE_FACEBOOK, isShareFacebook);
        }
    }

    public ObscuredBool IsLoginFacebook {
        get {
            return isLoginFacebook;
        }
        set {
            isLoginFacebook = value;
            ObscuredPrefs.SetBool (PlayerPrefParams.PLAYER_PREF_LOGIN_LOGINFAEBOOK, isLoginFacebook);
        }
    }

    public string FbUserInfo {
        get {
            return fbUserInfo;
        }
        set {
            fbUserInfo = value;
            PlayerPrefs.SetString (PlayerPrefParams.PLAYER_PREF_USER_INFO_FAEBOOK, fbUserInfo);
        }
    }



    #endregion



    #region  Add CheckRecommendGiftChest

    #region Treasures

    private ObscuredBool isShowTipReward;
    public ObscuredBool IsShowTipReward {
        get {
            return isShowTipReward;
        }
        set {
            isShowTipReward = value;
            ObscuredPrefs.SetBool (PlayerPrefParams.PLAYER_PREF_BEGIN_TIP_REWARD, isShowTipReward);
        }
    }

    private ObscuredBool isEndTipReward;
    public ObscuredBool IsEndTipReward {
        get {
            return isEndTipReward;
        }
        set {
            isEndTipReward = value;
            ObscuredPrefs.SetBool (PlayerPrefParams.PLAYER_PREF_END_TIP_REWARD, isEndTipReward);
        }
    }

    /// <summary>
    /// The constructor resets these two and the two Recommend values below, so they last only for
    /// the current session.
    /// </summary>
    public int CloseDecorVideoClickCount {
        get;
        set;
    }

    public bool IsWatchDecorVideoClick {
        get;
        set;
    }

    #endregion

    #region Recommend

    public int CloseRecommentGifClickCount {
        get;
        set;
    }

    public bool CheckIsWinInGame {
        get;
        set;
    }

    #endregion

    #endregion

    #region Online Event - User Pay Group Profile

    /// <summary>
    /// User pay group profile.
    /// </summary>
    private UserPayGroupProfile userPayGroupProfile;

    public UserPayGroupProfile UserPayGroupProfile {
        get {
            return userPayGroupProfile;
        }
        set {
            userPayGroupProfile = value;
        }
    }

    /// <summary>
    /// wintList, buyMoreMoveList, useBoosterList and watchVideoIn5MatchList are read from JSON in
    /// PlayerPrefs by the constructor and written back by SaveAll. ownerdPowerUpList starts empty
    /// in each constructor run and SaveAll does not save it. The score methods sum each list and
    /// multiply the sum by its weight.
    /// </summary>
    public List<int> wintList;

    public List<int> buyMoreMoveList;

    public List<int> useBoosterList;

    public List<int> watchVideoIn5MatchList;

    public List<int> ownerdPowerUpList;

    /// <summary>
    /// Holds the weights for the five difficulties. SetRandomLevelDifficultPecent overwrites all
    /// five before each draw.
    /// </summary>
    WeightedRandomizer<LevelDifficult> randomLevelDiffucult;

    private RewardOnlineProfile rewardOnlineProfile;

    public RewardOnlineProfile RewardOnlineProfile {
        get {
            return rewardOnlineProfile;
        }
        set {
            rewardOnlineProfile = value;
        }
    }

    public OfflineEventProfileFix OfflineEventProfileFix;

    private ObscuredBool isClaimedTutRewardComplete;

    public ObscuredBool IsClaimedTutRewardComplete {
        get {
            return isClaimedTutRewardComplete;
        }
        set {
            isClaimedTutRewardComplete = value;
            ObscuredPrefs.SetBool (PlayerPrefParams.PLAYER_PREF_CLAIMED_TUT_REWARD_COMPLETE, isClaimedTutRewardComplete);
        }
    }

    /// <summary>
    /// Sums a list of integers to calculate Point of Evalution UserPayGroup.
    /// </summary>
    int TotalValueOfIntergerList (List<int> listValue) {
        if (listValue == null) {
            listValue = new List<int> (5);
        }
        int totalValue = 0;
        for (int i = 0; i < listValue.Count; i++) {
            totalValue+=listValue[i];
        }
        return totalValue;
    }

    /// <summary>
    /// Canculates the point evaluetion free of the user.
    /// </summary>
    public float CanculatePointEvaluetionFreeUser (UserEvaluateFreeData userEvaluateFreeData) {
        // Every term is added into one float. For example, with win sum 4 × WinStreak 0.1,
        // buy-move sum 1 × BuyMoreMove 0.2, booster sum 0, power-up sum 0, video sum 2 giving (5 −
        // 2) × 0.05, stackWatchVideoInDay 3 ÷ StackVideo 10, first game of day −1, and no
        // last-game term, the result is 0.4 + 0.2 + 0.15 + 0.3 − 1 = 0.05. With null data it logs
        // and returns 0.
        float result = 0;
        if (userEvaluateFreeData != null) {
            float interWinData = TotalValueOfIntergerList(wintList) * userEvaluateFreeData.WinStreak;
            float interBuyMoreMove = TotalValueOfIntergerList(buyMoreMoveList) * userEvaluateFreeData.BuyMoreMove;
            float interUseBoosterList = TotalValueOfIntergerList(useBoosterList) * userEvaluateFreeData.UseBooster;
            float interOwnerPowerUp = TotalValueOfIntergerList(ownerdPowerUpList) * userEvaluateFreeData.PowerUp;
            // More videos in the list lower this term. A sum of 5 gives 0, and a sum of 0 gives
            // five times the weight.
            float interWatchVideo = (5 - TotalValueOfIntergerList(watchVideoIn5MatchList)) * userEvaluateFreeData.WatchVideolast5Match;
            float interStackVideo = stackWatchVideoInDay/userEvaluateFreeData.StackVideo;
            // Subtracts 1 on the first game of the day and 0 otherwise.
            float firstTimeReward = 0 - GetFirstGameInDayValue();
            float lastTimeReward = 0;
            // GetLastGameInDayValue returns only 0 or 1, so this term is 1 − LastGameInDay when
            // the match count equals gameConfig.lastMatch3, and 0 otherwise.
            if (GetLastGameInDayValue() != 0) {
                lastTimeReward = GetLastGameInDayValue() - userEvaluateFreeData.LastGameInDay;
            }
            result = interWinData +
            interBuyMoreMove +
                interUseBoosterList +
            interOwnerPowerUp +
            interWatchVideo +
            interStackVideo +
            firstTimeReward +
            lastTimeReward;
        } else {
            UnityEngine.Debug.Log("<color=gray>userEvaluateFreeData->is null!</color>");
        }
        return result;

    }

    /// <summary>
    /// Canculates the point evaluetion pay user.
    /// </summary>
    public float CanculatePointEvaluetionPayUser (UserEvaluatePayData userEvaluatePayData) {
        // Same sum as the free-user score, except that the video terms are replaced by a
        // remaining-dollar term and a total-spend term. It reads UserPayGroupProfile, which the
        // constructor creates.
        float result = 0;

        if (userEvaluatePayData != null) {
            float interWinData = TotalValueOfIntergerList(wintList) * userEvaluatePayData.WinStreak;
            float interBuyMoreMove = TotalValueOfIntergerList(buyMoreMoveList) * userEvaluatePayData.BuyMoreMove;
            float interUseBoosterList = TotalValueOfIntergerList(useBoosterList) * userEvaluatePayData.UseBooster;
            float interOwnerPowerUp = TotalValueOfIntergerList(ownerdPowerUpList) * userEvaluatePayData.PowerUp;
            // Takes the gap between the dollars held at the last payment and now, cast to int,
            // subtracts 50, takes the absolute value and multiplies by RemainDollar. For example,
            // last-pay 120 and current 30 give |90 − 50| = 40, while current 100 gives |20 − 50| =
            // 30.
            float interRemainDollar = (Mathf.Abs((int)(UserPayGroupProfile.DollarNumberLastTimePay - (long)DollarCount) - 50)) * userEvaluatePayData.RemainDollar;
            float interStackDollar = TotalDollarPaidInGame / userEvaluatePayData.StackDollar;
            float firstTimeReward = 0 - GetFirstGameInDayValue();
            float lastTimeReward = 0;
            if (GetLastGameInDayValue() != 0) {
                lastTimeReward = GetLastGameInDayValue() - userEvaluatePayData.LastGameInDay;
            }
            result = interWinData +
                interBuyMoreMove +
                interUseBoosterList +
                interOwnerPowerUp +
                interRemainDollar +
                interStackDollar +
                firstTimeReward +
                lastTimeReward;
        } else {
            UnityEngine.Debug.Log("<color=gray>userEvaluatePayData->is null!</color>");
        }
        return result;

    }

    /// <summary>
    /// With the default of 0 the count does not change. The count is not saved, so it resets each
    /// launch.
    /// </summary>
    public void AddNumberMatch3Count (int value = 0) {
        numberMatch3Count += value;

    }

    #region LevelDifficult
    int GetFirstGameInDayValue () {
        if (!IsFirstGameInDay) {
            return 0;
        } else {
            return 1;
        }
    }

    /// <summary>
    /// Returns 1 only when the count exactly equals the configured lastMatch3. Counts above or
    /// below it give 0.
    /// </summary>
    int GetLastGameInDayValue () {
        if (numberMatch3Count != SerializedSingleton<GameManager>.Instance.gameConfig.lastMatch3) {
            return 0;
        } else {
            return 1;
        }
    }

    public void ResetPlayMatch3LevelCount () {
        // Wraps the level into 1..MaximunMatch3Level. For example, Match3Level 57 with a maximum
        // of 50 gives 7 + 1 = 8. The counter is reset only when that wrapped number has an entry
        // in LevelDifficultInfoDict. Integer modulo by a maximum of 0 would throw.
        int t3levelConverture = ((int)Match3Level % SerializedSingleton<GameManager>.Instance.gameConfig.MaximunMatch3Level) + 1;
        if (SerializedSingleton<GameManager>.Instance.classifiedLevelDificultData.LevelDifficultInfoDict.ContainsKey (t3levelConverture)) {
            playMatch3LevelCount = 0;
            PlayerPrefs.SetInt (PlayerPrefParams.PLAY_MATCH3_LEVEL_COUNT, playMatch3LevelCount);
        }
    }

    /// <summary>
    /// The outer key is the level number as a string, and the inner key is the difficulty as a
    /// byte. If the requested difficulty has no setting for that level, the Normal setting is
    /// returned.
    /// </summary>
    public LevelSetting GetLevelInfoInDict (int levelKey, LevelDifficult levelDifficult) {
        LevelSetting result = null;
        if (SerializedSingleton<GameManager>.Instance.levelInfoDict[levelKey.ToString ()].ContainsKey ((byte)levelDifficult)) {
            result = SerializedSingleton<GameManager>.Instance.levelInfoDict[levelKey.ToString ()][(byte)levelDifficult];
        } else {
            result = SerializedSingleton<GameManager>.Instance.levelInfoDict[levelKey.ToString ()][(byte)LevelDifficult.Normal];
        }
        return result;
    }

    float GetLevelDifficultPoint () {
        float resultPoint = 0f;
        // FreeUser, None and FreeSpender use the free-user weights, and Spender uses the pay
        // weights. Any other group type leaves the score at 0.
        switch ((byte)UserPayGroupProfile.UserPayGroupType) {
            case (byte)UserPayGroupType.FreeUser:
            case (byte)UserPayGroupType.None:
            case (byte)UserPayGroupType.FreeSpender:
                resultPoint = CanculatePointEvaluetionFreeUser (SerializedSingleton<GameManager>.Instance.useEvaluateFreeData);
                break;
            case (byte)UserPayGroupType.Spender:
                resultPoint = CanculatePointEvaluetionPayUser (SerializedSingleton<GameManager>.Instance.useEvaluatePayData);
                break;
            default:
                break;
        }
        return resultPoint;
    }

    /// <summary>
    /// Match3Level is zero-based and the level table starts at 1, so level 0 looks up key 1. With
    /// isTest, both the score and the previous LevelDifficult are reused unchanged.
    /// </summary>
    public LevelSetting GetLevelInfo (int match3Level, bool isTest = false) {
        if (!isTest) {
            levelDifficultyPoint = GetLevelDifficultPoint ();
        }


        UnityEngine.Debug.Log ("<color=gray>total point->" + string.Format ("{0:0.00}", levelDifficultyPoint) + "</color>");
        return GetRandomLevelInfo (match3Level + 1, levelDifficultyPoint, isTest);
    }

    /// <summary>
    /// Each band between two thresholds gives odds between its two neighbouring difficulties, and
    /// points at or beyond the outer thresholds fix VeryHard or VeryEasy. Float-to-int casts drop
    /// fractions, so 33.3 and 66.7 become weights 33 and 66.
    /// </summary>
    LevelSetting GetRandomLevelInfo (int levelKey, float levelDifficultyPoint, bool isTest = false) {
        if (!isTest) {
            // Starting from Normal means a score that passes none of the tests below, such as NaN,
            // picks Normal.
            LevelDifficult = LevelDifficult.Normal;
            if (levelDifficultyPoint >= SerializedSingleton<GameManager>.Instance.gameConfig.veryHardLevelPoint) {
                LevelDifficult = LevelDifficult.VeryHard;
            } else if (levelDifficultyPoint >= SerializedSingleton<GameManager>.Instance.gameConfig.hardLevelPoint && levelDifficultyPoint < SerializedSingleton<GameManager>.Instance.gameConfig.veryHardLevelPoint) {
                // resultPercent is 100 times the distance above hardLevelPoint and goes to
                // VeryHard, with the rest to Hard. For example, hard 1.0 and a score of 1.3 give
                // 30 VeryHard and 70 Hard. A band one point wide covers 0 to 100.
                float resultPercent = (levelDifficultyPoint - SerializedSingleton<GameManager>.Instance.gameConfig.hardLevelPoint) * 100;
                float hardPercent = 100 - resultPercent;
                SetRandomLevelDifficultPecent (0, 0, 0, (int)hardPercent, (int)resultPercent);
            } else if (levelDifficultyPoint >= SerializedSingleton<GameManager>.Instance.gameConfig.normalLevelPoint && levelDifficultyPoint < SerializedSingleton<GameManager>.Instance.gameConfig.hardLevelPoint) {
                // A score exactly on normalLevelPoint lands here rather than in the next branch,
                // so it gives 0 Hard and 100 Normal.
                float resultPercent = (levelDifficultyPoint - SerializedSingleton<GameManager>.Instance.gameConfig.normalLevelPoint) * 100;
                float normalPercent = 100 - resultPercent;
                SetRandomLevelDifficultPecent (0, 0, (int)normalPercent, (int)resultPercent, 0);
            } else if (levelDifficultyPoint <= SerializedSingleton<GameManager>.Instance.gameConfig.normalLevelPoint && levelDifficultyPoint > SerializedSingleton<GameManager>.Instance.gameConfig.easyLevelPoint) {
                // The distance below normalLevelPoint, times 100, goes to Easy and the rest to
                // Normal. For example, normal 0 and a score of −0.4 give 40 Easy and 60 Normal.
                float resultPercent = (SerializedSingleton<GameManager>.Instance.gameConfig.normalLevelPoint - levelDifficultyPoint) * 100;
                float easyPercent = 100 - resultPercent;
                SetRandomLevelDifficultPecent (0, (int)resultPercent, (int)easyPercent, 0, 0);
            } else if (levelDifficultyPoint <= SerializedSingleton<GameManager>.Instance.gameConfig.easyLevelPoint && levelDifficultyPoint > SerializedSingleton<GameManager>.Instance.gameConfig.veryEasyLevelPoint) {
                // Uses absolute values. For example, veryEasy −2 and a score of −1.3 give (2 −
                // 1.3) × 100 = 70 Easy and 30 VeryEasy.
                float resultPercent = (Mathf.Abs(SerializedSingleton<GameManager>.Instance.gameConfig.veryEasyLevelPoint) - Mathf.Abs(levelDifficultyPoint)) * 100;
                float veryEasyPercent = 100 - resultPercent;
                SetRandomLevelDifficultPecent ((int)veryEasyPercent, (int)resultPercent, 0, 0, 0);
            } else if (levelDifficultyPoint <= SerializedSingleton<GameManager>.Instance.gameConfig.veryEasyLevelPoint) {
                LevelDifficult = LevelDifficult.VeryEasy;
            }
        }
       
        UnityEngine.Debug.Log("<color=gray>LevelDifficult->" + LevelDifficult + "</color>");
        return GetLevelInfoInDict (levelKey, LevelDifficult);
    }

    /// <summary>
    /// All five weights are written on every call, so weights from an earlier draw never carry
    /// over. A weight of 0 leaves that difficulty out of the draw.
    /// </summary>
    void SetRandomLevelDifficultPecent (int veryEasy, int easy, int normal, int hard, int veryHard) {

        randomLevelDiffucult.AddOrUpdateValue (LevelDifficult.VeryEasy, veryEasy);

        randomLevelDiffucult.AddOrUpdateValue (LevelDifficult.Easy, easy);

        randomLevelDiffucult.AddOrUpdateValue (LevelDifficult.Normal, normal);

        randomLevelDiffucult.AddOrUpdateValue (LevelDifficult.Hard, hard);

        randomLevelDiffucult.AddOrUpdateValue (LevelDifficult.VeryHard, veryHard);

        LevelDifficult = randomLevelDiffucult.GetRandom ();

    }
    #endregion

    /// <summary>
    /// Records 1 if a booster was used and 0 if not, through the AddValueToList extension with a
    /// size of 5 and the decor-tutorial flag of GameManager's profile.
    /// </summary>
    public void AddUsedBoosterList () {
        if (isUsedBooster) {
            useBoosterList.AddValueToList (5,SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete, 1);
        } else {
            useBoosterList.AddValueToList (5, SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete, 0);
        }

    }

    /// <summary>
    /// Before the decor tutorial is complete, this and the three methods below do nothing.
    /// </summary>
    public void AddVideoCountIn5Match (int value = 0) {
        if(TutorialProfile.IsTutorialDecorComplete)
            VideoCount += value;

    }

    public void AddStackVideoInDay (int value = 0) {
        if (TutorialProfile.IsTutorialDecorComplete)
            stackWatchVideoInDay += value;

    }

    public void ResetStackVideoInDay () {
        if (TutorialProfile.IsTutorialDecorComplete)
            stackWatchVideoInDay = 0;

    }

    public void ResetVideoCountIn5Match () {
        if (TutorialProfile.IsTutorialDecorComplete)
            VideoCount = 0;

    }

    /// <summary>
    /// Loads the four rolling lists that SaveAll writes. ownerdPowerUpList is not among them.
    /// </summary>
    void GetStackLevelDifficultPoint () {
        buyMoreMoveList = GetValueItemList (PlayerPrefParams.BUY_MORE_MOVE);
        useBoosterList = GetValueItemList (PlayerPrefParams.USE_BOOSTER);
        watchVideoIn5MatchList = GetValueItemList (PlayerPrefParams.WATCH_VIDEO_IN_5_MATCH);
        wintList = GetValueItemList (PlayerPrefParams.WIN_LOST_IN_5_MATCH);
    }

    /// <summary>
    /// With nothing stored, returns a new empty list with capacity 5. A null list saved as the JSON
    /// text null deserializes back to null, which TotalValueOfIntergerList treats as empty.
    /// </summary>
    public List<int> GetValueItemList (string keyPref) {
        List<int> resultList;
        var stackValue = PlayerPrefs.GetString (keyPref, string.Empty);
        if (stackValue != string.Empty) {
            resultList = JsonConvert.DeserializeObject<List<int>> (stackValue);
        } else {
            resultList = new List<int> (5);

        }
        return resultList;
    }

    /// <summary>
    /// Writes only to the in-memory PlayerPrefs. The data reaches disk when SaveAll calls
    /// PlayerPrefs.Save.
    /// </summary>
    void StackLevelDifficultPoint (string key, string value) {
        PlayerPrefs.SetString (key, value);
    }

    #region Event
    /// <summary>
    /// GameEvent for Dollar
    /// </summary>
    private DollarChangeEvent dollarEvent;
    /// <summary>
    /// GameEvent for Gold
    /// </summary>
    private GoldChangeEvent goldEvent;
    /// <summary>
    /// GameEvent for Star
    /// </summary>
    private StarChangeEvent starEvent;
    /// <summary>
    /// GameEvent for Exp
    /// </summary>
    private PlayerExpChangeEvent playerExpEvent;
    /// <summary>
    /// GameEvent for PlayerLevel
    /// </summary>
    private PlayerLevelChangeEvent playerLevelEvent;
    /// <summary>
    /// GameEvent for Total video watched in day
    /// </summary>
    private TotalWatchVideoInDayEvent totalWatchVideoEvent;
    /// <summary>
    /// GameEvent for Total match3 played in day
    /// </summary>
    private Match3LevelChangeEvent match3LevelEvent;
    /// <summary>
    ///  GameEvent for booster
    /// </summary>
    private BoosterEvent boosterEvent;
    /// <summary>
    /// GameEvent to booster gift
    /// </summary>
    private BoosterGiftEvent boosterGiftEvent;
    #endregion
    #endregion

    #region Properties

    public ObscuredString PlayerName {
        get {
            return playerName;
        }
        set {
            playerName = value;
        }
    }

    public Dictionary<int, byte[]> AchievementStatus {
        get {
            return achievementStatus;
        }
        set {
            achievementStatus = value;
        }
    }

    /// <summary>
    /// Stores the value first and then raises starEvent with it. Gold, dollars, level and
    /// experience follow the same order.
    /// </summary>
    public ObscuredInt StarCount {
        get {
            return starCount;
        }
        set {
            starCount = value;
            ObscuredPrefs.SetInt (PlayerPrefParams.STAR_COUNT, StarCount);
            starEvent.StarCount = StarCount;
            EventManager.Instance.Raise (starEvent);
        }
    }

    public ObscuredLong GoldCount {
        get {
            return goldCount;
        }
        set {
            goldCount = value;
            ObscuredPrefs.SetLong (PlayerPrefParams.GOLD_COUNT, goldCount);
            goldEvent.GoldCount = goldCount;
            EventManager.Instance.Raise (goldEvent);
        }
    }

    public ObscuredLong DollarCount {
        get {
            return dollarCount;
        }
        set {
            dollarCount = value;
            ObscuredPrefs.SetLong (PlayerPrefParams.DOLLAR_COUNT, dollarCount);
            dollarEvent.DollarCount = dollarCount;
            EventManager.Instance.Raise (dollarEvent);
        }
    }

    /// <summary>
    /// Stores the value only and raises no event. DollarCache follows the same pattern.
    /// </summary>
    public ObscuredLong GoldCache {
        get {
            return goldCache;
        }
        set {
            goldCache = value;
            ObscuredPrefs.SetLong (PlayerPrefParams.GOLD_CACHE, goldCache);
        }
    }

    public ObscuredLong DollarCache {
        get {
            return dollarCache;
        }
        set {
            dollarCache = value;
            ObscuredPrefs.SetLong (PlayerPrefParams.DOLLAR_CACHE, dollarCache);
        }
    }

    public ObscuredInt PlayerLevel {
        get {
            return playerLevel;
        }
        set {
            playerLevel = value;
            ObscuredPrefs.SetInt (PlayerPrefParams.PLAYER_LEVEL, PlayerLevel);
            playerLevelEvent.PlayerLevel = PlayerLevel;
            EventManager.Instance.Raise (playerLevelEvent);
        }
    }

    public ObscuredLong Exp {
        get {
            return exp;
        }
        set {
            exp = value;
            ObscuredPrefs.SetLong (PlayerPrefParams.EXP, exp);
            playerExpEvent.PlayerExp = exp;
            EventManager.Instance.Raise (playerExpEvent);
        }
    }

    /// <summary>
    /// Unlike the other counters, this setter raises match3LevelEvent before writing the value to
    /// ObscuredPrefs.
    /// </summary>
    public ObscuredInt Match3Level {
        get {
            return match3Level;
        }
        set {
            match3Level = value;
            match3LevelEvent.Math3Level = match3Level;
            EventManager.Instance.Raise (match3LevelEvent);
            ObscuredPrefs.SetInt (PlayerPrefParams.MATCH3_LEVEL, match3Level);
        }
    }

    /// <summary>
    /// Read-only reference to the live array. Writing to its elements directly skips persistence
    /// and boosterEvent, which AddBooster provides.
    /// </summary>
    public ObscuredInt[] BoosterList {
        get {
            return boosterList;
        }
    }

    public ObscuredInt WatchedVideos {
        get {
            return watchedVideos;
        }
        set {
            watchedVideos = value;
            ObscuredPrefs.SetInt (PlayerPrefParams.WATCHED_VIDEO_COUNT, watchedVideos);
        }
    }
    private float totalDollarPaidInGame;
    /// <summary>
    /// Rejects any change that would leave the total at 0 or below. For example, 2 watched with −2
    /// returns false and changes nothing, and so does 0 with 0. On success it updates the daily
    /// mission count and its pref, raises the daily event, updates the user pay group, and resets
    /// the interstitial timer only when the quantity is positive.
    /// </summary>
    public bool AddWatchedVideos (int quatity = 1) {
        if ((int)(WatchedVideos + quatity) <= 0) {
            return false;
        }
        WatchedVideos = (ObscuredInt)(WatchedVideos + quatity);
        DailyMissionProfile.WatchVideoInDayCount += quatity;
        ObscuredPrefs.SetInt (PlayerPrefParams.WATCH_VIDEO_IN_DAY_COUNT, (int)DailyMissionProfile.WatchVideoInDayCount);
        totalWatchVideoEvent.watchVideoInDay = DailyMissionProfile.WatchVideoInDayCount;
        EventManager.Instance.Raise (totalWatchVideoEvent);
        //Add value total watch video base on User Pay Group
        SerializedSingleton<GameManager>.Instance.PlayerProfile.UserPayGroupProfile.SetVideoUserGroupRuntime ();

        if (quatity > 0) {
            AdsvertiseProfile.ResetInterstitalAdsTime();
        }
        
        return true;

    }

    public ObscuredLong LastTimePlayerLogin {
        get {
            return lastTimePlayerLogin;
        }
        set {
            lastTimePlayerLogin = value;
            ObscuredPrefs.SetLong (PlayerPrefParams.PLAYER_PREF_LAST_LOGIN_TIME, lastTimePlayerLogin);
        }
    }

    public ObscuredLong LastTimeOnlineGiftLogin {
        get {
            return lastTimeOnlineGiftLogin;
        }
        set {
            lastTimeOnlineGiftLogin = value;
            ObscuredPrefs.SetLong (PlayerPrefParams.ONLINE_GIFT_LAST_LOGIN_TIME, lastTimeOnlineGiftLogin);
        }
    }

    /// <summary>
    /// Written at save time by SaveOnlineCoolDownTime and loaded in the constructor with a default
    /// of 0.
    /// </summary>
    public ObscuredLong GetOnlineGiftSeconds {
        get {
            return getOnlineGiftSeconds;
        }
        set {
            getOnlineGiftSeconds = value;
            ObscuredPrefs.SetLong (PlayerPrefParams.GET_ONLINE_GIFT_SECONDS, getOnlineGiftSeconds);
        }
    }

    public ObscuredLong CountDownTimeFree {
        get {
            return countDownTimeFree;
        }
        set {
            countDownTimeFree = value;
        }
    }

    public DateTime NextSpinTime {
        get {
            return nextSpinTime;
        }
        set {
            nextSpinTime = value;
        }
    }

    private int onlineClaimedCount;
    public int OnlineClaimedCount {
        get {
            return onlineClaimedCount;
        }
        set {
            onlineClaimedCount = value;
        }
    }

    /// <summary>
    /// Loaded in the constructor as a zero-filled array of DailyLoginMaxDay entries when nothing is
    /// stored. Only reassigning the property writes it back, so changing an element in place is not
    /// saved.
    /// </summary>
    private byte[] playerDayStatusList;

    public byte[] PlayerDayStatusList {
        get {
            return playerDayStatusList;
        }
        set {
            playerDayStatusList = value;
            ObscuredPrefs.SetByteArray (PlayerPrefParams.PLAYER_PREF_DAILY_GIFT_STATUS, playerDayStatusList);
        }
    }

    /// <summary>
    /// Same pattern as PlayerDayStatusList, sized to the number of online gift entries in
    /// OnlineGiftInfoData.
    /// </summary>
    private byte[] playerOnlineStatusList;

    public byte[] PlayerOnlineStatusList {
        get {
            return playerOnlineStatusList;
        }
        set {
            playerOnlineStatusList = value;
            ObscuredPrefs.SetByteArray (PlayerPrefParams.ONLINE_GIFT_STATUS, playerOnlineStatusList);
        }
    }

    public ObscuredInt PlayerClaimGiftDay {
        get {
            return playerClaimGiftDay;
        }
        set {
            playerClaimGiftDay = value;
            ObscuredPrefs.SetInt (PlayerPrefParams.PLAYER_PREF_DAILY_GIFT_Day, playerClaimGiftDay);
        }
    }

    public ObscuredInt PlayerSpinCount {
        get {
            return playerSpinCount;
        }
        set {
            playerSpinCount = value;
            ObscuredPrefs.SetInt (PlayerPrefParams.PLAYER_PREF_SPIN_COUNT, playerSpinCount);
        }
    }

    public ObscuredLong PlayerSpinLastTime {
        get {
            return playerSpinLastTime;
        }
        set {
            playerSpinLastTime = value;
            ObscuredPrefs.SetLong (PlayerPrefParams.PLAYER_PREF_SPIN_LAST_TIME, playerSpinLastTime);
        }
    }

    public ObscuredLong TicketCount {
        get {
            return ticketCount;
        }
        set {
            ticketCount = value;
            ObscuredPrefs.SetLong (PlayerPrefParams.TICKET_COUNT, ticketCount);
        }
    }

    #endregion

    #region Constructor
    /// <summary>
    /// Most fields are assigned directly rather than through their setters, so loading neither
    /// writes prefs nor raises events. The exception is clearing the caches. The event objects are
    /// created before the sub-profiles, so any setter a sub-profile calls during its construction
    /// finds its event ready.
    /// </summary>
    public PlayerProfile () {

        #region Local Challenge

        // Created before GetStackLevelDifficultPoint, and it is the one scored list that is never
        // loaded from prefs.
        ownerdPowerUpList = new List<int> (5);

        randomLevelDiffucult = new WeightedRandomizer<LevelDifficult> (5, 0);

        GetStackLevelDifficultPoint ();

        stackWatchVideoInDay = PlayerPrefs.GetInt (PlayerPrefParams.STACK_VIDEO_IN_DAY, 0);

        // A missing key defaults to 1, so sound and music start on for a new player.
        this.isSoundOn = PlayerPrefs.GetInt (PlayerPrefParams.IS_SOUND_ON, 1) == 1 ? true : false;
        this.isMusicOn = PlayerPrefs.GetInt (PlayerPrefParams.IS_MUSIC_ON, 1) == 1 ? true : false;

        this.totalDollarPaidInGame = PlayerPrefs.GetFloat(PlayerPrefParams.TOTAL_DOLLAR_PAY_IN_GAME,0);

        #endregion

        this.starCount = ObscuredPrefs.GetInt (PlayerPrefParams.STAR_COUNT, 0);
        this.dollarCache = ObscuredPrefs.GetLong (PlayerPrefParams.DOLLAR_CACHE, 0);
        // A positive cached dollar value takes priority over the stored count at load. The cache
        // is used up here: the count is stored and the cache cleared.
        if (dollarCache > 0) {
            this.dollarCount = dollarCache;
            // Goes through the DollarCache setter, so the zero is also written to ObscuredPrefs.
            this.DollarCache = 0;
            ObscuredPrefs.SetLong (PlayerPrefParams.DOLLAR_COUNT, dollarCount);
        } else {
            this.dollarCount = ObscuredPrefs.GetLong (PlayerPrefParams.DOLLAR_COUNT, 0);
        }

        this.goldCache = ObscuredPrefs.GetLong (PlayerPrefParams.GOLD_CACHE, 0);
        // Same rule as dollars: a positive gold cache replaces the stored gold count at load, and
        // is used up.
        if (goldCache > 0) {
            this.goldCount = goldCache;
            this.GoldCache = 0;
            ObscuredPrefs.SetLong (PlayerPrefParams.GOLD_COUNT, goldCount);
        } else {
            this.goldCount = ObscuredPrefs.GetLong (PlayerPrefParams.GOLD_COUNT, 0);
        }

        // A new player starts at player level 1 and match-3 level 0, which GetLevelInfo turns into
        // level key 1.
        this.playerLevel = ObscuredPrefs.GetInt (PlayerPrefParams.PLAYER_LEVEL, 1);
        this.match3Level = ObscuredPrefs.GetInt (PlayerPrefParams.MATCH3_LEVEL, 0);
        this.exp = ObscuredPrefs.GetLong (PlayerPrefParams.EXP, 0);
        this.watchedVideos = ObscuredPrefs.GetInt (PlayerPrefParams.WATCHED_VIDEO_COUNT, 0);
        this.lastTimePlayerLogin = ObscuredPrefs.GetLong (PlayerPrefParams.PLAYER_PREF_LAST_LOGIN_TIME, 0);
        this.lastTimeOnlineGiftLogin = ObscuredPrefs.GetLong (PlayerPrefParams.ONLINE_GIFT_LAST_LOGIN_TIME, 0);

        this.getOnlineGiftSeconds = ObscuredPrefs.GetLong (PlayerPrefParams.GET_ONLINE_GIFT_SECONDS, 0);

        // GetByteArray returns a zero-filled array of the given length when the key is absent, so
        // a new player gets one unclaimed entry per day or per online gift.
        this.playerDayStatusList = ObscuredPrefs.GetByteArray (PlayerPrefParams.PLAYER_PREF_DAILY_GIFT_STATUS, 0, SerializedSingleton<GameManager>.Instance.gameConfig.DailyLoginMaxDay);

        this.playerOnlineStatusList = ObscuredPrefs.GetByteArray (PlayerPrefParams.ONLINE_GIFT_STATUS, 0, SerializedSingleton<GameManager>.Instance.OnlineGiftInfoData.onlineGiftInfos.Count);

        this.playerClaimGiftDay = ObscuredPrefs.GetInt (PlayerPrefParams.PLAYER_PREF_DAILY_GIFT_Day, 0);

        this.playerSpinCount = ObscuredPrefs.GetInt (PlayerPrefParams.PLAYER_PREF_SPIN_COUNT, 0);
        this.playerSpinLastTime = ObscuredPrefs.GetLong (PlayerPrefParams.PLAYER_PREF_SPIN_LAST_TIME, 0);
        this.ticketCount = ObscuredPrefs.GetLong (PlayerPrefParams.TICKET_COUNT, 0);

        totalWatchVideoEvent = new TotalWatchVideoInDayEvent ();

        this.playerSpinCount = ObscuredPrefs.GetInt (PlayerPrefParams.PLAYER_PREF_SPIN_COUNT, 0);
        this.playerSpinLastTime = ObscuredPrefs.GetLong (PlayerPrefParams.PLAYER_PREF_SPIN_LAST_TIME, 0);
        this.ticketCount = ObscuredPrefs.GetLong (PlayerPrefParams.TICKET_COUNT, 0);
        // −1 marks that no default language has been stored yet.
        this.setLanguage = ObscuredPrefs.GetInt (PlayerPrefParams.IS_SET_LANGUAGE_DEFAULT, -1);
        this.playerSpinCount = ObscuredPrefs.GetInt (PlayerPrefParams.PLAYER_PREF_SPIN_COUNT, 0);
        this.playerSpinLastTime = ObscuredPrefs.GetLong (PlayerPrefParams.PLAYER_PREF_SPIN_LAST_TIME, 0);
        this.ticketCount = ObscuredPrefs.GetLong (PlayerPrefParams.TICKET_COUNT, 0);
        this.countDownTimeFree = 0;
        #region TotalWatch video in day event
        totalWatchVideoEvent = new TotalWatchVideoInDayEvent ();
        #endregion

        //Facebook
        isLikeFanpage = ObscuredPrefs.GetBool (PlayerPrefParams.PLAYER_PREF_LIKE_FANPAGE, false);
        isShareFacebook = ObscuredPrefs.GetBool (PlayerPrefParams.PLAYER_PREF_SHARE_FACEBOOK, false);
        isLoginFacebook = ObscuredPrefs.GetBool (PlayerPrefParams.PLAYER_PREF_LOGIN_LOGINFAEBOOK, false);
        fbUserInfo = PlayerPrefs.GetString (PlayerPrefParams.PLAYER_PREF_USER_INFO_FAEBOOK, "");
        isShowTipReward = ObscuredPrefs.GetBool (PlayerPrefParams.PLAYER_PREF_BEGIN_TIP_REWARD, false);
        isEndTipReward = ObscuredPrefs.GetBool (PlayerPrefParams.PLAYER_PREF_END_TIP_REWARD, false);
        starChestCount = ObscuredPrefs.GetInt (PlayerPrefParams.PLAYER_PREF_STAR_CHEST_COUNT, 0);
        isClaimedTutRewardComplete = ObscuredPrefs.GetBool (PlayerPrefParams.PLAYER_PREF_CLAIMED_TUT_REWARD_COMPLETE, false);

        #region String builder
        strBuilder = new StringBuilder ();
        #endregion

        #region Event
        this.dollarEvent = new DollarChangeEvent ();
        this.goldEvent = new GoldChangeEvent ();
        this.starEvent = new StarChangeEvent ();
        this.playerExpEvent = new PlayerExpChangeEvent ();
        this.playerLevelEvent = new PlayerLevelChangeEvent ();
        this.match3LevelEvent = new Match3LevelChangeEvent ();
        this.boosterEvent = new BoosterEvent ();
        this.boosterGiftEvent = new BoosterGiftEvent ();
        #endregion

        #region Player Profile
        // TutorialProfile is created before the other sub-profiles. The video counters and
        // AddUsedBoosterList read its IsTutorialDecorComplete.
        this.TutorialProfile = new TutorialProfile (this);
        #endregion

        GetBoosterListPlayerPref ();
        GetBoosterGiftListPlayerPref ();

        // The achievement objects are built before their stored status is loaded. Both read
        // AchievementInfoData, in the same order.
        SetAchievementBaseInfo ();
        GetAchievementStatus ();

        this.DecorationProfile = new PlayerDecorationProfile (this);
        this.PowerUpProfile = new PowerUpProfile(this);
        this.LiveProfile = new PlayerLiveProfile (this);
        this.UserPayGroupProfile = new UserPayGroupProfile (this);
        this.DailyMissionProfile = new DailyMissionProfile (this);

        this.LiveProfile = new PlayerLiveProfile (this);
        this.OfflineEventProfileFix = new OfflineEventProfileFix(this);

        this.OnlineEventsProfile = new OnlineEventProfile (this);
        this.PiggyBankEventProfile = new PiggyBankEventProfile (this);
        this.MailBoxProfile = new MailBoxProfile (this);
        this.DecorHalloweenEventProfile = new DecorHalloweenEventProfile (this);

        // AdsProfile also receives gameConfig. AddWatchedVideos later calls it to reset the
        // interstitial timer.
        this.AdsvertiseProfile = new AdsProfile (this, SerializedSingleton<GameManager>.Instance.gameConfig);

        this.WinSeriesEventProfile = new WinSeriesEventProfile (this);

        this.RewardOnlineProfile = new RewardOnlineProfile (this);

        // Session-only UI state, reset on every construction and never persisted.
        IsWatchDecorVideoClick = true;
        CloseDecorVideoClickCount = 0;
        CloseRecommentGifClickCount = 0;
        CheckIsWinInGame = false;
    }
    #endregion

    #region Decor
    private WinSeriesEventProfile winSeriesEventProfile;

    public WinSeriesEventProfile WinSeriesEventProfile {
        get {
            return winSeriesEventProfile;
        }
        set {
            winSeriesEventProfile = value;
        }
    }

    private AdsProfile advertiseProfile;

    /// <summary>
    /// Gets or sets the advertise profile.
    /// </summary>
    /// <value>The advertise profile.</value>
    public AdsProfile AdsvertiseProfile {
        get {
            return advertiseProfile;
        }
        set {
            advertiseProfile = value;
        }
    }
    #endregion

    #region Set AchievementBaseInfo, newPlayerProfile

    /// <summary>
    /// Builds one achievement object per configured entry, at the same index. MakeChipType is split
    /// by its first Param, or 0 if it has none, and horizontal and vertical line breakers both map
    /// to MakeRocketAchievement. A type or parameter with no case leaves its slot null.
    /// </summary>
    private void SetAchievementBaseInfo () {
        achievementBaseInfoList = new AchievementBaseInfo[SerializedSingleton<GameManager>.Instance.AchievementInfoData.achievementInfos.Count];

        for (int i = 0; i < SerializedSingleton<GameManager>.Instance.AchievementInfoData.achievementInfos.Count; i++) {
            var achievementInfo = SerializedSingleton<GameManager>.Instance.AchievementInfoData.achievementInfos[i];

            var param = achievementInfo.Param.Count > 0 ? achievementInfo.Param[0] : 0;

            switch ((AchievementType)achievementInfo.Type) {

                case AchievementType.CollectDecor:

                    achievementBaseInfoList[i] = new CollectDecorAchievement (achievementInfo);

                break;

                case AchievementType.CollectGuest:

                    achievementBaseInfoList[i] = new CollectGuestAchievement (achievementInfo);

                break;

                case AchievementType.CollectVipGuest:

                    achievementBaseInfoList[i] = new CollectGuestVipAchievement (achievementInfo);

                break;

                case AchievementType.MakeChipType:

                    switch ((AchievementParamType)param) {

                        case AchievementParamType.HorizontalLineBreaker:
                        case AchievementParamType.VerticalLineBreaker:
			
						achievementBaseInfoList[i] = new MakeRocketAchievement (achievementInfo);

                        break;

                        case AchievementParamType.BombBreaker:

						achievementBaseInfoList[i] = new MakeBombAchievement (achievementInfo);

                        break;

                        case AchievementParamType.RainbowBreaker:

						achievementBaseInfoList[i] = new MakeRainbowBallAchievement (achievementInfo);

                        break;

                        case AchievementParamType.BreakBox:

						achievementBaseInfoList[i] = new MakeBreakBoxAchievement (achievementInfo);

                        break;

                        case AchievementParamType.TntBarrel:

						achievementBaseInfoList[i] = new MakeTNTAchievement (achievementInfo);

                        break;

                        case AchievementParamType.Dynamite:

						achievementBaseInfoList[i] = new MakeDynamiteAchievement (achievementInfo);

                        break;

                        case AchievementParamType.Gnome:

						achievementBaseInfoList[i] = new MakeGnomeAchievement (achievementInfo);

                        break;
                    }

                break;

                case AchievementType.CollectGuestTeam:

                achievementBaseInfoList[i] = new CollectGuestTeamAchievement (achievementInfo);

                break;

                case AchievementType.UseBooster:

                achievementBaseInfoList[i] = new UseBoosterAchievement (achievementInfo);

                break;
            }

        }
    }

    #endregion

    #region BoosterStatus

    /// <summary>
    /// Each key is BOOSTER_LIST followed by the index digits. For example, index 2 becomes the key
    /// text plus "2", the same key AddBooster writes. A missing key loads as 0.
    /// </summary>
    private void GetBoosterListPlayerPref () {
        int boosterTypeNum = Enum.GetValues (typeof (BoosterType)).Length;
        boosterList = new ObscuredInt[boosterTypeNum];
        for (int i = 0; i < boosterTypeNum; i++) {
            var boosterKey = GetPlayerPrefKey (PlayerPrefParams.BOOSTER_LIST, i.ToString ());
            boosterList[i] = ObscuredPrefs.GetInt (boosterKey, 0);
        }
    }

    /// <summary>
    /// Same scheme as the booster list, using BOOSTER_GIFT and the BoosterGifType count.
    /// </summary>
    private void GetBoosterGiftListPlayerPref () {
        int boosterGiftTypeNum = Enum.GetValues (typeof (BoosterGifType)).Length;
        boosterGiftList = new ObscuredInt[boosterGiftTypeNum];
        for (int i = 0; i < boosterGiftTypeNum; i++) {
            var boosterKey = GetPlayerPrefKey (PlayerPrefParams.BOOSTER_GIFT, i.ToString ());
            boosterGiftList[i] = ObscuredPrefs.GetInt (boosterKey, 0);
        }
    }

    #endregion

    #region Save

    /// <summary>
    /// Saves player Profile info to playerPref.
    /// </summary>
    public void SaveAll () {

        //Canculate varibale for LevelDifficult
        StackLevelDifficultPoint (PlayerPrefParams.BUY_MORE_MOVE, JsonConvert.SerializeObject (buyMoreMoveList));
        StackLevelDifficultPoint (PlayerPrefParams.USE_BOOSTER, JsonConvert.SerializeObject (useBoosterList));
        StackLevelDifficultPoint (PlayerPrefParams.WATCH_VIDEO_IN_5_MATCH, JsonConvert.SerializeObject (watchVideoIn5MatchList));
        StackLevelDifficultPoint (PlayerPrefParams.WIN_LOST_IN_5_MATCH, JsonConvert.SerializeObject (wintList));
        //StackWatchVideoInDay
        PlayerPrefs.SetInt (PlayerPrefParams.STACK_VIDEO_IN_DAY, stackWatchVideoInDay);
        TutorialProfile.PreviousStepWhenQuitApp ();
        DecorHalloweenEventProfile.SaveAll ();
        WinSeriesEventProfile.SaveFile ();
        this.SaveTimeQuitApp ();
        this.LiveProfile.SaveCountDownTime ();
        this.PowerUpProfile.SaveCountDownTime ();
        this.OfflineEventProfileFix.SaveAllData ();
        this.OnlineEventsProfile.SaveAll ();
        this.SaveOnlineCoolDownTime ();
        this.DecorationProfile.Save ();
        NotificationLocal.SetNotificationApplicationQuit ();
        MailBoxProfile.SaveAllMailData ();
        DailyMissionProfile.SetInitDailyLogin ();
        ObscuredPrefs.Save ();
        PlayerPrefs.Save ();
    }

    /// <summary>
    /// Removes the time online coolDown when quit application.
    /// </summary>
    private void SaveOnlineCoolDownTime () {
        // Stores the seconds left until LastTimeOnlineGiftLogin, cut to whole seconds. For
        // example, a time 90.7 s ahead stores 90. A time already past gives a negative number. It
        // acts on GameManager's profile.
        SerializedSingleton<GameManager>.Instance.PlayerProfile.GetOnlineGiftSeconds = (long)((TimeUtils.ConvertToDateTimeLong (SerializedSingleton<GameManager>.Instance.PlayerProfile.LastTimeOnlineGiftLogin) - UnbiasedTime.Instance.Now ()).TotalSeconds);
    }

    /// <summary>
    /// A result of exactly 0 is allowed. For example, gold 100 with −100 succeeds, while −101
    /// returns false with nothing changed. On success the GoldCount setter persists the value and
    /// raises goldEvent.
    /// </summary>
    public bool AddGold (int addedGold) {
        if (goldCount + addedGold < 0)
            return false;
        GoldCount = (ObscuredLong)(GoldCount + addedGold);

        return true;
    }

    /// <summary>
    /// Same rule as AddGold, applied to dollars through the DollarCount setter.
    /// </summary>
    public bool AddDollar (int addedDollar) {
        if (dollarCount + addedDollar < 0)
            return false;
        DollarCount = (ObscuredLong)(DollarCount + addedDollar);

        return true;
    }

    /// <summary>
    /// Same rule as AddGold, but TicketCount only persists and raises no event.
    /// </summary>
    public bool AddTicket (int addedTicket) {
        if (ticketCount + addedTicket < 0)
            return false;
        TicketCount = TicketCount + addedTicket;
        return true;
    }

    /// <summary>
    /// Rejects a result below 0. On success the StarCount setter persists the value and raises
    /// starEvent.
    /// </summary>
    public bool AddStar (int addedStar = 1) {
        if (starCount + addedStar < 0) {
            return false;
        }
        StarCount = (ObscuredInt)(StarCount + addedStar);
        return true;
    }

    /// <summary>
    /// Adds the booster. if value > 0 add booster, else use booster. return false if booster not enought. 
    /// </summary>
    /// <returns></returns>
    public bool AddBooster (BoosterType type, int quantity) {
        // The key is built from the byte value's digits, which match the index digits
        // GetBoosterListPlayerPref used at load, so load and save share keys. For example, 3
        // boosters with −3 succeeds, while −4 returns false.
        var boosterValue = (byte)type;
        if (boosterList[boosterValue] + quantity < 0) {
            return false;
        }
        boosterList[boosterValue] = (ObscuredInt)(boosterList[boosterValue] + quantity);
        var boosterKey = GetPlayerPrefKey (PlayerPrefParams.BOOSTER_LIST, boosterValue.ToString ());
        ObscuredPrefs.SetInt (boosterKey, BoosterList[boosterValue]);
        boosterEvent.type = type;
        boosterEvent.totalQuantity = BoosterList[boosterValue];
        EventManager.Instance.Raise (boosterEvent);
        return true;
    }

    /// <summary>
    /// Adds the booster. if value > 0 add booster, else use booster. return false if booster not enought. 
    /// </summary>
    /// <returns><c>true</c>, if booster was added, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    /// <param name="quantity">Quantity.</param>
    public bool AddBoosterGift (BoosterGifType type, int quantity) {
        // Mirrors AddBooster for gift boosters, with BOOSTER_GIFT keys and boosterGiftEvent.
        var boosterGiftValue = (byte)type;
        if (boosterGiftList[boosterGiftValue] + quantity < 0) {
            return false;
        }
        boosterGiftList[boosterGiftValue] = (ObscuredInt)(boosterGiftList[boosterGiftValue] + quantity);
        var boosterKey = GetPlayerPrefKey (PlayerPrefParams.BOOSTER_GIFT, boosterGiftValue.ToString ());
        ObscuredPrefs.SetInt (boosterKey, BoosterGiftList[boosterGiftValue]);
        boosterGiftEvent.type = type;
        boosterGiftEvent.totalQuantity = BoosterGiftList[boosterGiftValue];
        EventManager.Instance.Raise (boosterGiftEvent);
        return true;
    }

    /// <summary>
    /// Gets the player preference key.
    /// </summary>
    /// <returns>The player preference key.</returns>
    /// <param name="parts">Parts.</param>
    public string GetPlayerPrefKey (params string[] parts) {
        // Joins the parts with no separator. For example, ("KEY", "12") gives "KEY12".
        strBuilder.Clear ();
        for (int i = 0; i < parts.Length; i++) {
            strBuilder.Append (parts[i]);
        }
        return strBuilder.ToString ();
    }

    #endregion

    #region Quest

    /// <summary>
    /// Sends a reward to GameManager's profile by its RewardItemType. Booster uses the gift booster
    /// type and BoosterDefault the standard BoosterType. The Add methods' return values are
    /// ignored, so a negative quantity larger than the balance changes nothing and gives no signal.
    /// </summary>
    public void AddReward (int type, int boosterType, int quantity) {
        var rewardType = (RewardItemType)type;
        switch (rewardType) {
            case RewardItemType.None:
                break;

            case RewardItemType.Guest:

                SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.AddGuestCount (type, quantity);

                break;
            case RewardItemType.Gold:
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AddGold (quantity);
                break;
            case RewardItemType.Dollar:
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AddDollar (quantity);
                break;
            case RewardItemType.Ticket:
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AddTicket (quantity);
                break;
            case RewardItemType.Life:
                SerializedSingleton<GameManager>.Instance.PlayerProfile.LiveProfile.AddLive (quantity);
                break;
            case RewardItemType.Booster:
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBoosterGift ((BoosterGifType)boosterType, quantity);
                break;
            case RewardItemType.BoosterDefault:
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBooster ((BoosterType)boosterType, quantity);
                break;
            default:
                break;
        }
    }

    #endregion

    #region Achevment

    /// <summary>
    /// Loads one byte array per achievement, zero-filled and sized to its reward count when absent.
    /// Dictionary.Add throws if two achievements share an Id.
    /// </summary>
    private void GetAchievementStatus () {
        achievementStatus = new Dictionary<int, byte[]> (SerializedSingleton<GameManager>.Instance.AchievementInfoData.achievementInfos.Count);

        foreach (AchievementInfo info in SerializedSingleton<GameManager>.Instance.AchievementInfoData.achievementInfos) {
            var child_status = ObscuredPrefs.GetByteArray (GetPlayerPrefKey (PlayerPrefParams.ACHIEVEMENT_ITEM_CHILD_STATUS, info.Id.ToString ()), 0, info.Rewards.Count);

            achievementStatus.Add (info.Id, child_status);
        }
    }

    /// <summary>
    /// Returns false for an Id unknown at load and writes nothing. Otherwise it persists the array
    /// and then keeps the same array reference in memory.
    /// </summary>
    public bool SetAchievementStatus (int Id, byte[] status) {
        if (!AchievementStatus.ContainsKey (Id)) {
            return false;
        }
        ObscuredPrefs.SetByteArray (GetPlayerPrefKey (PlayerPrefParams.ACHIEVEMENT_ITEM_CHILD_STATUS, Id.ToString ()), status);
        AchievementStatus[Id] = status;
        return true;
    }
    #endregion
    #region Decoration Status
    /// <summary>
    /// Adds the item by ShopItemType
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="quantityOrPowerId">Quantity or power identifier.</param>
    public void AddItemBuyShop (int key, int quantityOrPowerId) {
        // Sends each shop item to its currency, life or booster method. PowerUpMusic and
        // PowerUpStarDouble change nothing here, and PowerUp passes the number on as a power-up
        // id.
        var decorationType = (ShopItemType)key;
        switch (decorationType) {
            case ShopItemType.Dollar:
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AddDollar (quantityOrPowerId);
                break;
            case ShopItemType.Life:
                SerializedSingleton<GameManager>.Instance.PlayerProfile.LiveProfile.AddLive (quantityOrPowerId);
                break;
            case ShopItemType.TwoBomb:
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBoosterGift (BoosterGifType.TwoBomb, quantityOrPowerId);
                break;
            case ShopItemType.RainBowBall:
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBoosterGift (BoosterGifType.RainbowBall, quantityOrPowerId);
                break;
            case ShopItemType.RainbowBallBomb:
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBoosterGift (BoosterGifType.RainbowBallBomb, quantityOrPowerId);
                break;
            case ShopItemType.ClearOneChip:
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBooster (BoosterType.ClearOneBlock, quantityOrPowerId);
                break;
            case ShopItemType.OneCrossBreak:
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBooster (BoosterType.OneCrossBreakChip, quantityOrPowerId);
                break;
            case ShopItemType.FreeSwitch:
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBooster (BoosterType.FreeSwitch, quantityOrPowerId);
                break;
            case ShopItemType.PowerUpMusic:
            case ShopItemType.PowerUpStarDouble:
                break;
            case ShopItemType.PowerUp:
                this.PowerUpProfile.StartPowerUp (quantityOrPowerId);
                break;

            default:
                break;
        }
    }
    #endregion

    #region Local Challenge

    /// <summary>
    /// Each cache is written only when it is nonzero, so a cleared cache causes no pref write.
    /// </summary>
    public void ResetDollarAndGoldCache () {
        if (GoldCache != 0) {
            GoldCache = 0;
        }
        if (DollarCache != 0) {
            DollarCache = 0;
        }
    }

    #endregion
}
