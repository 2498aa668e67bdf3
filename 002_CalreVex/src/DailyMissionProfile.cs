/*
 * Keeps one player's daily missions, per-day progress counters, daily-login day statuses and a
 * once-a-day special offer, storing each value in ObscuredPrefs. The constructor loads the saved
 * counters and then runs a fixed sequence: it builds the booster and reward dictionaries, rerolls
 * five missions if the calendar day changed, loads the statuses for today's ids, builds the
 * mission objects, refreshes the offer and updates the login-day statuses. Most counter setters
 * save the new value and raise a reusable event through EventManager when the value is positive.
 * The Add helpers refuse any change that would leave a total at zero or below. Day changes are
 * found by comparing dates taken from UnbiasedTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using CalreVex;
using UnityEngine;

public class DailyMissionProfile
{
    /// <summary>
    /// Seconds value converted through TimeUtils; ResetDailyMissionInfo compares its date with
    /// today's date to decide whether to reroll missions.
    /// </summary>
    private ObscuredLong dailyMissionLastTime;
    /// <summary>
    /// Keyed by mission id; a value of 2 is what DailyMissionRewardCompleteCount counts, and other
    /// values are stored as given.
    /// </summary>
    public Dictionary<int, int> dailyMissionsStatus;
    /// <summary>
    /// Keyed by reward id from DailyMissionRewardInfoData; SetDailyMissionsRewardStatus only
    /// accepts keys already present here.
    /// </summary>
    public Dictionary<int, int> dailyMissionsRewardStatus;
    /// <summary>
    /// Keyed by chip type as an int; GetBoosterChipInDayCount fills at most three keys
    /// (HorizontalLineBreaker, BombBreaker, RainbowBreaker).
    /// </summary>
    public Dictionary<int, int> makeBoosterInDayCount;
    private ObscuredInt winBattleInDayCount;
    /// <summary>
    /// Each counter owns a single event instance whose field is overwritten before every raise, so
    /// listeners receive the same object each time.
    /// </summary>
    private TotalWinBattleInDayEvent totalWinBattleEvent;
    private ObscuredInt collectGuestInDayCount;
    private ObscuredInt collectVipGuestInDayCount;
    private ObscuredInt useBoosterInDayCount;
    private ObscuredInt dailyMissionRewardCompleteCount;
    private ObscuredInt buyDecorInDayCount;
    private ObscuredInt collectDecorInDayCount;
    private ObscuredInt watchVideoInDayCount;

    /// <summary>
    /// Has one slot per entry of DailyMissionsInDay and is filled by SetDailyMissionBaseList.
    /// </summary>
    public DailyMissionBase[] DailyMissionBaseList { set; get; }

    private TotalMakeBoosterInDayEvent totalMakeBoosterInDayEvent;

    private TotalUseBoosterInDayEvent totalUseBoosterInDayEvent;

    private TotalBuyDecorItemInDayEvent totalBuyDecorItemInDayEvent;

    private TotalCollectDecorItemDictInDayEvent totalCollectDecorItemInDayEvent;

    private DailyMissionCompleteRewardInDayEvent dailyMissionCompleteRewardEvent;

    private TotalGuestInDayEvent totalGuestInDayEvent;

    private TotalVipGuestInDayEvent totalVipGuestInDayEvent;
    private PlayerProfile baseProfile;
    /// <summary>
    /// Today's mission ids stored as bytes, so only ids from 0 to 255 survive saving and the later
    /// Contains checks.
    /// </summary>
    public byte[] dailyMissionsInDay;

    private ObscuredLong dailySpecialOfferLastTime;

    private ObscuredInt specialOfferId;

    private ObscuredInt specialOfferStatus;

    private ObscuredBool isShowSpecialOfferRandomInDay;

    public bool CheckIsShowSpecialOfferOpenApp { set; get; }


    public DailyMissionProfile(PlayerProfile playerProfile)
    {
        baseProfile = playerProfile;
        CheckIsShowSpecialOfferOpenApp = true;
        // The trailing 5 is the length of the fallback array returned when nothing has been stored
        // under this key yet.
        dailyMissionsInDay = ObscuredPrefs.GetByteArray(PlayerPrefParams.DAILY_MISSION_DAY,
            default,
            5);
        watchVideoInDayCount = ObscuredPrefs.GetInt(PlayerPrefParams.WATCH_VIDEO_IN_DAY_COUNT, 0);
        winBattleInDayCount = ObscuredPrefs.GetInt(PlayerPrefParams.WIN_BATTLE_INDAY_COUNT, 0);
        dailyMissionLastTime = ObscuredPrefs.GetLong(PlayerPrefParams.DAILY_MISSION_LAST_TIME, 0);
        collectGuestInDayCount = ObscuredPrefs.GetInt(PlayerPrefParams.COLLECT_GUEST_INDAY_COUNT, 0);
        collectVipGuestInDayCount = ObscuredPrefs.GetInt(PlayerPrefParams.COLLECT_VIP_GUEST_INDAY_COUNT, 0);
        useBoosterInDayCount = ObscuredPrefs.GetInt(PlayerPrefParams.USE_BOOSTER_INDAY_COUNT, 0);
        buyDecorInDayCount = ObscuredPrefs.GetInt(PlayerPrefParams.BUY_DECOR_INDAY_COUNT, 0);
        collectDecorInDayCount = ObscuredPrefs.GetInt(PlayerPrefParams.COLLECT_DECOR_INDAY_COUNT, 0);
        dailySpecialOfferLastTime = ObscuredPrefs.GetLong(PlayerPrefParams.PLAYER_PREF_SPECIAL_OFFER_TIME, 0);
        specialOfferId = ObscuredPrefs.GetInt(PlayerPrefParams.PLAYER_PREF_SPECIAL_OFFER_ID, 0);
        specialOfferStatus = ObscuredPrefs.GetInt(PlayerPrefParams.PLAYER_PREF_SPECIAL_OFFER_STATUS, 0);
        totalMakeBoosterInDayEvent = new TotalMakeBoosterInDayEvent();

        dailyMissionCompleteRewardEvent = new DailyMissionCompleteRewardInDayEvent();

        totalCollectDecorItemInDayEvent = new TotalCollectDecorItemDictInDayEvent();

        totalBuyDecorItemInDayEvent = new TotalBuyDecorItemInDayEvent();

        totalUseBoosterInDayEvent = new TotalUseBoosterInDayEvent();

        totalWinBattleEvent = new TotalWinBattleInDayEvent();

        totalGuestInDayEvent = new TotalGuestInDayEvent();

        totalVipGuestInDayEvent = new TotalVipGuestInDayEvent();
        // Order matters: the booster and reward dictionaries must exist before
        // ResetDailyMissionInfo resets them. Without the booster dictionary the reset would fail
        // on a null dictionary, and without reward keys its status writes would be refused.
        GetBoosterChipInDayCount();
        GetDailyMissionsRewardStatus();
        // Runs before GetDailyMissionsStatus so that, on a new day, the status dictionary is
        // rebuilt from the freshly rolled ids rather than yesterday's.
        ResetDailyMissionInfo();
        GetDailyMissionsStatus();
        SetDailyMissionBaseList();
        ResetSpecialOffer();
        SetInitDailyLogin();
    }

    public ObscuredBool IsShowSpecialOfferRandomInDay
    {
        get => isShowSpecialOfferRandomInDay;
        set
        {
            isShowSpecialOfferRandomInDay = value;
            ObscuredPrefs.SetBool(PlayerPrefParams.PLAYER_PREF_SHOW_OFFER_RANDOM_INDAY,
                isShowSpecialOfferRandomInDay);
        }
    }

    public ObscuredInt WatchVideoInDayCount
    {
        get => watchVideoInDayCount;
        set
        {
            watchVideoInDayCount = value;
            ObscuredPrefs.SetInt(PlayerPrefParams.WATCH_VIDEO_IN_DAY_COUNT, watchVideoInDayCount);
        }
    }

    public byte[] DailyMissionsInDay
    {
        get => dailyMissionsInDay;
        set
        {
            dailyMissionsInDay = value;
            ObscuredPrefs.SetByteArray(PlayerPrefParams.DAILY_MISSION_DAY, dailyMissionsInDay);
        }
    }


    public ObscuredLong DailyMissionLastTime
    {
        get => dailyMissionLastTime;
        set
        {
            dailyMissionLastTime = value;
            ObscuredPrefs.SetLong(PlayerPrefParams.DAILY_MISSION_LAST_TIME, dailyMissionLastTime);
        }
    }

    public ObscuredLong DailySpecialOfferLastTime
    {
        get => dailySpecialOfferLastTime;
        set
        {
            dailySpecialOfferLastTime = value;
            ObscuredPrefs.SetLong(PlayerPrefParams.PLAYER_PREF_SPECIAL_OFFER_TIME, dailySpecialOfferLastTime);
        }
    }

    public ObscuredInt SpecialOfferStatus
    {
        get => specialOfferStatus;
        set
        {
            specialOfferStatus = value;
            ObscuredPrefs.SetInt(PlayerPrefParams.PLAYER_PREF_SPECIAL_OFFER_STATUS, specialOfferStatus);
        }
    }

    public ObscuredInt SpecialOfferId
    {
        get => specialOfferId;
        set
        {
            specialOfferId = value;
            ObscuredPrefs.SetInt(PlayerPrefParams.PLAYER_PREF_SPECIAL_OFFER_ID, specialOfferId);
        }
    }

    public ObscuredInt WinBattleInDayCount
    {
        get => winBattleInDayCount;
        set
        {
            winBattleInDayCount = value;
            totalWinBattleEvent.winBattleInDay = winBattleInDayCount;
            ObscuredPrefs.SetInt(PlayerPrefParams.WIN_BATTLE_INDAY_COUNT, winBattleInDayCount);
            // A count of zero, as written during a daily reset, is saved without notifying
            // listeners.
            if (winBattleInDayCount > 0) EventManager.Instance.Raise(totalWinBattleEvent);
        }
    }

    /// <summary>
    /// Example: with 0 wins, a value of -1 gives 0 + -1 &lt;= 0 and returns false unchanged, while
    /// a value of 1 stores 1, raises the event and returns true.
    /// </summary>
    public bool AddWinBattleInDayCount(int value)
    {
        if (WinBattleInDayCount + value <= 0) return false;
        WinBattleInDayCount += value;
        return true;
    }

    public Dictionary<int, int> DailyMissionsStatus
    {
        set => dailyMissionsStatus = value;
        get => dailyMissionsStatus;
    }

    /// <summary>
    /// Rebuilds the dictionary from the saved id array, reading each status from prefs. Add throws
    /// if the same id appears twice in the array, for instance several unused zero slots.
    /// </summary>
    private void GetDailyMissionsStatus()
    {
        dailyMissionsStatus = new Dictionary<int, int>(5);
        for (var i = 0; i < dailyMissionsInDay.Length; i++)
        {
            var status = ObscuredPrefs.GetInt(baseProfile.GetPlayerPrefKey(PlayerPrefParams.DAILY_MISSION_STATUS_DAY,
                dailyMissionsInDay[i].ToString()));
            dailyMissionsStatus.Add(dailyMissionsInDay[i], status);
        }
    }

    /// <summary>
    /// Saves first, then adds or overwrites the entry, so unlike the reward version it accepts any
    /// id and always returns true.
    /// </summary>
    public bool SetDailyMissionsStatus(int Id, int status)
    {
        ObscuredPrefs.SetInt(baseProfile.GetPlayerPrefKey(PlayerPrefParams.DAILY_MISSION_STATUS_DAY, Id.ToString()),
            status);
        DailyMissionsStatus[Id] = status;

        return true;
    }

    public ObscuredInt DailyMissionRewardCompleteCount
    {
        // Recounts every time from DailyMissionsStatus, so the stored field only mirrors the
        // number of entries whose status equals 2.
        get
        {
            dailyMissionRewardCompleteCount = 0;
            foreach (var keyValuePair in DailyMissionsStatus)
                if (keyValuePair.Value == 2)
                    dailyMissionRewardCompleteCount++;
            return dailyMissionRewardCompleteCount;
        }
        // The assigned value reaches listeners only through the event; the next get recounts and
        // replaces it.
        set
        {
            dailyMissionRewardCompleteCount = value;
            dailyMissionCompleteRewardEvent.rewardCompleteCount = dailyMissionRewardCompleteCount;
            if (dailyMissionRewardCompleteCount > 0)
                EventManager.Instance.Raise(dailyMissionCompleteRewardEvent);
        }
    }

    /// <summary>
    /// Example: with two missions at status 2 and count 1, the check sees 3 &gt; 0, the setter
    /// receives 3 and raises 3, but a later get returns 2 again until a status changes.
    /// </summary>
    public bool AddDailyMissionRewardComplete(int count)
    {
        if (DailyMissionRewardCompleteCount + count <= 0) return false;
        DailyMissionRewardCompleteCount += count;
        return true;
    }

    public ObscuredInt UseBoosterInDayCount
    {
        get => useBoosterInDayCount;
        set
        {
            useBoosterInDayCount = value;
            totalUseBoosterInDayEvent.useBoosterInDay = useBoosterInDayCount;
            ObscuredPrefs.SetInt(PlayerPrefParams.USE_BOOSTER_INDAY_COUNT, useBoosterInDayCount);
            // Like the other counters, a zero written during the daily reset is saved without
            // raising the event.
            if (useBoosterInDayCount > 0)
                EventManager.Instance.Raise(totalUseBoosterInDayEvent);
        }
    }

    public ObscuredInt BuyDecorInDayCount
    {
        get => buyDecorInDayCount;
        set
        {
            buyDecorInDayCount = value;
            ObscuredPrefs.SetInt(PlayerPrefParams.BUY_DECOR_INDAY_COUNT, buyDecorInDayCount);
            if (buyDecorInDayCount > 0)
            {
                EventManager.Instance.Raise(totalBuyDecorItemInDayEvent);
                totalBuyDecorItemInDayEvent.buyDecorItemInDay = BuyDecorInDayCount;
                EventManager.Instance.Raise(totalBuyDecorItemInDayEvent);
            }
        }
    }

    public ObscuredInt CollectDecorInDayCount
    {
        get => collectDecorInDayCount;
        set
        {
            collectDecorInDayCount = value;
            totalCollectDecorItemInDayEvent.collectDecorItemInDay = collectDecorInDayCount;
            ObscuredPrefs.SetInt(PlayerPrefParams.COLLECT_DECOR_INDAY_COUNT, collectDecorInDayCount);
            if (collectDecorInDayCount > 0)
                EventManager.Instance.Raise(totalCollectDecorItemInDayEvent);
        }
    }

    public ObscuredInt CollectGuestInDayCount
    {
        get => collectGuestInDayCount;
        set
        {
            collectGuestInDayCount = value;
            totalGuestInDayEvent.guestInDayCount = collectGuestInDayCount;
            ObscuredPrefs.SetInt(PlayerPrefParams.COLLECT_GUEST_INDAY_COUNT, collectGuestInDayCount);
            if (collectGuestInDayCount > 0) EventManager.Instance.Raise(totalGuestInDayEvent);
        }
    }

    public ObscuredInt CollectVipGuestInDayCount
    {
        get => collectVipGuestInDayCount;
        set
        {
            collectVipGuestInDayCount = value;
            totalVipGuestInDayEvent.guestVipInDayCount = collectVipGuestInDayCount;
            ObscuredPrefs.SetInt(PlayerPrefParams.COLLECT_VIP_GUEST_INDAY_COUNT, collectVipGuestInDayCount);
            if (collectVipGuestInDayCount > 0) EventManager.Instance.Raise(totalVipGuestInDayEvent);
        }
    }

    /// <summary>
    /// Picks a new random offer at most once per day: the stored offer time must be at or before
    /// today's midnight.
    /// </summary>
    public void ResetSpecialOffer()
    {
        var currentTime = UnbiasedTime.Instance.Now();
        var lastTimePlayerLogin = (long)dailySpecialOfferLastTime;
        var dateMidNight = (long)TimeUtils.GetMidnightTimeOfDate(currentTime);
        // Example: an offer saved at 09:00 yesterday is earlier than today's midnight, so a new
        // offer is drawn; one saved after midnight today is kept.
        if (lastTimePlayerLogin <= dateMidNight)
        {
            // The offer list must hold at least one entry, since index 0 is read even when the
            // count is zero.
            var specialOfferRandom =
                new System.Random().Next(0, GameManager.Instance.SpecialOfferData.specialOffers.Count);
            var specialOffer = GameManager.Instance.SpecialOfferData.specialOffers[specialOfferRandom];
            // The saved time is updated only when an offer is actually assigned, so a null entry
            // leaves the check true for the next call.
            if (specialOffer != null)
            {
                DailySpecialOfferLastTime = TimeUtils.ConvertToTimeInSecondLong(currentTime);
                SpecialOfferId = specialOffer.Id;
                SpecialOfferStatus = 0;
            }
        }
    }

    /// <summary>
    /// Runs a coin flip, stores its result in the persisted flag and returns an offer only on the
    /// winning side; otherwise it returns null.
    /// </summary>
    private SpecialOffer GetSpecialOfferByVideoUser()
    {
        var random = new System.Random();
        SpecialOffer specialOffer = null;
        // Range on ints excludes the upper bound, giving 0 to 9; five of those ten values are
        // even, so the flag is set about half the time.
        var coinPins = UnityEngine.Random.Range(0, 10);
        IsShowSpecialOfferRandomInDay = coinPins % 2 == 0;
        if (IsShowSpecialOfferRandomInDay)
        {
            var price = GameManager.Instance.SpecialOfferData.specialOffers[0].Price;

            for (var i = 0; i < GameManager.Instance.SpecialOfferData.specialOffers.Count; i++)
                if (price <= GameManager.Instance.SpecialOfferData.specialOffers[i].Price)
                    price = GameManager.Instance.SpecialOfferData.specialOffers[i].Price;
            var filteredList = GameManager.Instance.SpecialOfferData.specialOffers.Where(x => x.Price <= price);
            if (filteredList.ToList().Count > 0)
            {
                var randomIndex = random.Next(0, filteredList.ToList().Count);
                specialOffer = filteredList.ToList()[randomIndex];
            }
        }

        return specialOffer;
    }

    /// <summary>
    /// Builds a candidate list from offer prices compared with the amount of the player's last
    /// payment, then returns one candidate at random, or null if none qualify.
    /// </summary>
    private SpecialOffer GetSpecialOfferByPaidUser()
    {
        var random = new System.Random();
        SpecialOffer specialOffer = null;
        var userPayDollarsList = (float)baseProfile.UserPayGroupProfile.UserPayDollarLastTime;
        var priceDifferenceTimePay = Math.Abs(userPayDollarsList -
                                              GameManager.Instance.SpecialOfferData.specialOffers[0].Price);
        var choiceOffers = new List<SpecialOffer>();
        // Adds an offer when its distance from the last payment is at least the largest distance
        // seen so far, starting from the first offer. Example: payment 5 with prices 4, 10, 1 adds
        // 4 (distance 1) and 10 (distance 5), but skips 1 (distance 4 < 5).
        for (var i = 0; i < GameManager.Instance.SpecialOfferData.specialOffers.Count; i++)
            if (priceDifferenceTimePay <= Math.Abs(
                    userPayDollarsList - GameManager.Instance.SpecialOfferData.specialOffers[i].Price))
            {
                priceDifferenceTimePay = Math.Abs(userPayDollarsList -
                                                  GameManager.Instance.SpecialOfferData.specialOffers[i].Price);
                choiceOffers.Add(GameManager.Instance.SpecialOfferData.specialOffers[i]);
            }

        if (choiceOffers.Count > 0)
        {
            var randomIndex = random.Next(0, choiceOffers.Count);
            specialOffer = choiceOffers[randomIndex];
        }

        choiceOffers = null;
        return specialOffer;
    }

    /// <summary>
    /// Runs only on a new calendar day: it rolls five random missions and sets every mission,
    /// reward and counter back to zero. Each reset value is saved.
    /// </summary>
    public void ResetDailyMissionInfo()
    {
        var currentDateTime = UnbiasedTime.Instance.Now();
        if (TimeUtils.ConvertToDateTimeLong(dailyMissionLastTime).Date != currentDateTime.Date)
        {
            var random = new System.Random();
            var ids = new byte[5];
            DailyMissionsStatus = new Dictionary<int, int>(5);
            // Sorting by a fresh random key shuffles the mission data; Take(5) then keeps up to
            // five missions, so with fewer in the data the remaining byte slots stay 0.
            var dailyMissions = GameManager.Instance.DailyMissionInfoData.dailyMissionInfos.OrderBy(x => random.Next())
                .Take(5).ToArray();
            for (var i = 0; i < dailyMissions.Length; i++)
            {
                // The id goes into the byte array while its status is saved as 0 under the full
                // int id.
                ids[i] = (byte)dailyMissions[i].Id;
                SetDailyMissionsStatus(dailyMissions[i].Id, 0);
            }

            // Every reward id is set back to 0, which requires GetDailyMissionsRewardStatus to
            // have already created the keys.
            for (var i = 0; i < GameManager.Instance.DailyMissionRewardInfoData.dailyMissionRewardInfos.Count; i++)
            {
                var dailyMissionReward = GameManager.Instance.DailyMissionRewardInfoData.dailyMissionRewardInfos[i];
                SetDailyMissionsRewardStatus(dailyMissionReward.Id, 0);
            }

            // Needs makeBoosterInDayCount built beforehand, since it walks that dictionary's keys.
            ResetBoosterChipInDayCount();
            // The properties save the zeros; they raise no progress event for a count of zero.
            WatchVideoInDayCount = 0;
            BuyDecorInDayCount = 0;
            CollectDecorInDayCount = 0;
            UseBoosterInDayCount = 0;
            CollectGuestInDayCount = 0;
            CollectVipGuestInDayCount = 0;
            // Written to the field directly, so no reward-complete event is raised here.
            dailyMissionRewardCompleteCount = 0;
            // Stamping today's time means later calls on the same day skip this whole block.
            DailyMissionLastTime = TimeUtils.ConvertToTimeInSecondLong(currentDateTime);
            WinBattleInDayCount = 0;

            // Assigned last through the property, which saves the new id array that
            // GetDailyMissionsStatus and SetDailyMissionBaseList read next.
            DailyMissionsInDay = ids;
        }
    }

    /// <summary>
    /// Creates one mission object for each data entry whose id is among today's ids, working
    /// through the mission data in its own order rather than the order of the stored ids.
    /// </summary>
    private void SetDailyMissionBaseList()
    {
        var i = 0;
        DailyMissionBaseList = new DailyMissionBase[DailyMissionsInDay.Length];
        for (var j = 0; j < GameManager.Instance.DailyMissionInfoData.dailyMissionInfos.Count; j++)
        {
            var dailyMissionInfo = GameManager.Instance.DailyMissionInfoData.dailyMissionInfos[j];
            // The id is cast to byte to match the stored array, so an id above 255 compares by its
            // low byte.
            if (DailyMissionsInDay.Contains((byte)dailyMissionInfo.Id))
            {
                var status = dailyMissionInfo.Param.Count > 0 ? dailyMissionInfo.Param[0] : 0;
                // A type outside these eight cases leaves its slot null.
                switch ((AchievementType)(byte)dailyMissionInfo.Type)
                {
                    case AchievementType.BuyDecor:
                        DailyMissionBaseList[i] = new BuyDecorInDayDailyMission(dailyMissionInfo);
                        break;
                    case AchievementType.WatchVideo:
                        DailyMissionBaseList[i] = new WatchVideoInDayDailyMission(dailyMissionInfo);
                        break;
                    case AchievementType.WinBattle:
                        DailyMissionBaseList[i] = new WinBattleInDayDailyMission(dailyMissionInfo);
                        break;
                    case AchievementType.CollectDecor:
                        DailyMissionBaseList[i] = new CollectDecorDailyMission(dailyMissionInfo);
                        break;
                    case AchievementType.CollectGuest:
                        DailyMissionBaseList[i] = new GuestInDayDailyMission(dailyMissionInfo);
                        break;
                    case AchievementType.CollectVipGuest:
                        DailyMissionBaseList[i] = new VipGuestInDayDailyMission(dailyMissionInfo);
                        break;
                    case AchievementType.MakeChipType:
                        DailyMissionBaseList[i] = new MakeBoosterInDayDailyMission(dailyMissionInfo);
                        break;
                    case AchievementType.UseBooster:
                        DailyMissionBaseList[i] = new UseBoosterInDayDailyMission(dailyMissionInfo);
                        break;
                }

                // Advances for every matching id, including unmatched types, so each slot keeps
                // its position in the list.
                i++;
            }
        }
    }

    #region Dictionary

    public Dictionary<int, int> DailyMissionsRewardStatus
    {
        set => dailyMissionsRewardStatus = value;
        get => dailyMissionsRewardStatus;
    }

    /// <summary>
    /// The dictionary holds one entry per reward id, and each value is read from prefs with a
    /// default of 0.
    /// </summary>
    private void GetDailyMissionsRewardStatus()
    {
        dailyMissionsRewardStatus =
            new Dictionary<int, int>(GameManager.Instance.DailyMissionRewardInfoData.dailyMissionRewardInfos.Count);
        foreach (var dailyMissionRewardInfo in GameManager.Instance.DailyMissionRewardInfoData.dailyMissionRewardInfos)
        {
            var value = ObscuredPrefs.GetInt(baseProfile.GetPlayerPrefKey(PlayerPrefParams.DAILY_MISSION_REWARD_STATUS,
                dailyMissionRewardInfo.Id.ToString()), 0);
            dailyMissionsRewardStatus.Add(dailyMissionRewardInfo.Id, value);
        }

        DailyMissionsRewardStatus = dailyMissionsRewardStatus;
    }

    public bool SetDailyMissionsRewardStatus(int Id, int status)
    {
        // An unknown id is refused without touching prefs.
        if (!DailyMissionsRewardStatus.ContainsKey(Id)) return false;
        ObscuredPrefs.SetInt(
            baseProfile.GetPlayerPrefKey(PlayerPrefParams.DAILY_MISSION_REWARD_STATUS, Id.ToString()), status);
        DailyMissionsRewardStatus[Id] = status;
        return true;
    }

    public Dictionary<int, int> MakeBoosterInDayCount
    {
        get => makeBoosterInDayCount;
        set => makeBoosterInDayCount = value;
    }

    /// <summary>
    /// Reads saved make-booster counts for the chip types used by MakeChipType missions, with the
    /// chip type taken from the mission's first parameter (0 when there are no parameters).
    /// </summary>
    private void GetBoosterChipInDayCount()
    {
        makeBoosterInDayCount = new Dictionary<int, int>(3);
        for (var i = 0; i < GameManager.Instance.DailyMissionInfoData.dailyMissionInfos.Count; i++)
        {
            var dailyMissionInfo = GameManager.Instance.DailyMissionInfoData.dailyMissionInfos[i];
            var type = dailyMissionInfo.Param.Count > 0 ? dailyMissionInfo.Param[0] : 0;
            var missionType = (AchievementType)(byte)dailyMissionInfo.Type;
            if (missionType == AchievementType.MakeChipType)
            {
                var chipType = (ChipType)type;
                switch (chipType)
                {
                    case ChipType.HorizontalLineBreaker:
                    {
                        // When a chip type was already added by an earlier mission, continue moves
                        // on to the next mission and no second read is made.
                        if (makeBoosterInDayCount.ContainsKey(type)) continue;
                        var count = ObscuredPrefs.GetInt(
                            baseProfile.GetPlayerPrefKey(PlayerPrefParams.MAKE_BOOSTER_CHIP_INDAY_COUNT,
                                type.ToString()), 0
                        );
                        makeBoosterInDayCount.Add(type, count);
                        break;
                    }
                    case ChipType.BombBreaker:
                    {
                        if (makeBoosterInDayCount.ContainsKey(type)) continue;
                        var count = ObscuredPrefs.GetInt(
                            baseProfile.GetPlayerPrefKey(PlayerPrefParams.MAKE_BOOSTER_CHIP_INDAY_COUNT,
                                type.ToString()), 0
                        );
                        makeBoosterInDayCount.Add(type, count);
                        break;
                    }
                    case ChipType.RainbowBreaker:
                    {
                        if (!makeBoosterInDayCount.ContainsKey(type))
                        {
                            var count = ObscuredPrefs.GetInt(
                                baseProfile.GetPlayerPrefKey(PlayerPrefParams.MAKE_BOOSTER_CHIP_INDAY_COUNT,
                                    type.ToString()), 0
                            );
                            makeBoosterInDayCount.Add(type, count);
                        }

                        break;
                    }
                }
            }
        }

        MakeBoosterInDayCount = makeBoosterInDayCount;
    }

    /// <summary>
    /// Sets each booster count to 0 both in prefs and in memory; the keys stay the same.
    /// </summary>
    private void ResetBoosterChipInDayCount()
    {
        // Each ElementAt call runs a new enumeration, so writing a value between calls never
        // happens during a live enumeration.
        for (var i = 0; i < makeBoosterInDayCount.Keys.Count; i++)
        {
            var keyId = makeBoosterInDayCount.Keys.ElementAt(i);
            ObscuredPrefs.SetInt(
                baseProfile.GetPlayerPrefKey(PlayerPrefParams.MAKE_BOOSTER_CHIP_INDAY_COUNT, keyId.ToString()),
                0);
            makeBoosterInDayCount[keyId] = 0;
        }

        MakeBoosterInDayCount = makeBoosterInDayCount;
    }

    /// <summary>
    /// Runs on each load: on a new calendar day it opens the next login day, then it always stamps
    /// the current time as the last login.
    /// </summary>
    public void SetInitDailyLogin()
    {
        //Thời gian cập nhập login lần cuối
        var lastTimePlayerLogin = TimeUtils.ConvertToDateTimeLong(baseProfile.LastTimePlayerLogin);
        //Trạng thái các ngày
        var playerDayStatus = baseProfile.PlayerDayStatusList;
        //Thời gian hiện tại
        var currentDate = UnbiasedTime.Instance.Now();
        //Nếu ngày cập nhập cuối khác ngày hiện tại, thì mở khóa nút nhận phần quà tiếp theo của ngày daily login
        if (lastTimePlayerLogin.Date != currentDate.Date)
        {
            // Once the decor tutorial is complete, a new day marks the first game of the day and
            // resets the daily video stack.
            if (baseProfile.TutorialProfile.IsTutorialDecorComplete)
            {
                baseProfile.IsFirstGameInDay = true;
                baseProfile.ResetStackVideoInDay();
            }


            // Missing a whole day resets the streak. Example: last login on day 1 and now day 3
            // gives Days = 2 > 1, so every day status goes back to 0 and the loop below opens day
            // 0.
            if ((currentDate.Date - lastTimePlayerLogin.Date).Days > 1)
                for (var i = 0; i < GameManager.Instance.gameConfig.DailyLoginMaxDay; i++)
                    playerDayStatus[i] = 0;
            // When the final day holds 2 it goes back to 1, and the loop below then stops at it,
            // leaving that day open again.
            if (playerDayStatus[GameManager.Instance.gameConfig.DailyLoginMaxDay - 1] == 2)
                playerDayStatus[GameManager.Instance.gameConfig.DailyLoginMaxDay - 1] = 1;
            // Stops at the first day already at 1; otherwise the first day at 0 or below becomes
            // 1. Example: statuses 2, 2, 0, 0 become 2, 2, 1, 0.
            for (var i = 0; i < playerDayStatus.Length; i++)
            {
                if (playerDayStatus[i] == 1) break;
                //Nếu ngày trước ngày ngày nhận chưa được nhận thì sẽ kiểm tra để bắt đầu nhận
                if (playerDayStatus[i] <= 0)
                {
                    playerDayStatus[i] = 1;
                    break;
                }
            }
        }

        //Thời gian login cuối được cập nhập
        baseProfile.LastTimePlayerLogin = TimeUtils.ConvertToTimeInSecondLong(currentDate);
        baseProfile.PlayerDayStatusList = playerDayStatus;
    }

    /// <summary>
    /// The key must be one that GetBoosterChipInDayCount created; any other key throws
    /// KeyNotFoundException on the first lookup.
    /// </summary>
    public bool AddBoosterInDayCount(int keyId, int value)
    {
        if (MakeBoosterInDayCount[keyId] + value <= 0) return false;
        MakeBoosterInDayCount[keyId] += value;
        ObscuredPrefs.SetInt(
            baseProfile.GetPlayerPrefKey(PlayerPrefParams.MAKE_BOOSTER_CHIP_INDAY_COUNT, keyId.ToString()),
            MakeBoosterInDayCount[keyId]);

        // The event carries the updated count for this chip type only, together with the type
        // itself.
        totalMakeBoosterInDayEvent.makeBoosterInDay = MakeBoosterInDayCount[keyId];
        totalMakeBoosterInDayEvent.type = (ChipType)keyId;

        EventManager.Instance.Raise(totalMakeBoosterInDayEvent);
        return true;
    }

    /// <summary>
    /// Behaves like the single-argument overload: it refuses any change that would leave the count
    /// at zero or below.
    /// </summary>
    public bool AddBuyDecorInDayCount(int key, int value)
    {
        if (BuyDecorInDayCount + value <= 0) return false;
        BuyDecorInDayCount += value;
        return true;
    }

    /// <summary>
    /// With the default of 1, each call adds one purchase and raises the buy-decor event through
    /// the property.
    /// </summary>
    public bool AddBuyDecorInDayCount(int value = 1)
    {
        if (BuyDecorInDayCount + value <= 0) return false;
        BuyDecorInDayCount += value;
        return true;
    }
    #endregion
}
