/*
 * Runs a daily timed event for a player profile. A count of match-3 wins, kept in ObscuredPrefs,
 * pays out each OfflineEventInfo tier's rewards when the count reaches that tier's Match value.
 * Each window is held as two stored second values, the current start and the next start, and two
 * CountDownProcess instances drive it: one counts down the open window and the other counts down
 * the wait until a new window opens at midnight. State changes flow through EventManager: the
 * class raises and also listens to NumberWinCampainChangeEvent and OfflineEventFinishEvent, and
 * Match3LevelChangeEvent opens the first window.
 */
using ValtaRa.Process;
using System.Collections.Generic;
using System.Collections;
using CalreVex;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

using System;
/// <summary>
/// Each property getter below rereads storage instead of trusting its field, so values written
/// elsewhere under the same keys are seen at once.
/// </summary>
public class OfflineEventProfileFix
{
    private int numberWinCampain;
    /// <summary>
    /// The setter raises the win event for counts from 1 up to the last tier's Match, ends the
    /// window once the count reaches or passes that value, and only then saves. At exactly the last
    /// tier both happen, so that tier is paid before the window closes. With tiers at 3, 5 and 8,
    /// setting 8 raises the event, which pays tier 8, and ends the window; setting 9 only ends it.
    /// </summary>
    public int NumberWinCampainMode
    {
        get
        {
            return GetNumberWinCampain();
        }
        set
        {
            numberWinCampain = value;
            // The event object is reused for every raise, so listeners must read NumberWinCampain
            // during the call rather than keep the object.
            winCampainChangeEvent.NumberWinCampain = numberWinCampain;
            if (numberWinCampain > 0 && numberWinCampain <= match3WinFinishEvent)
            {
                EventManager.Instance.Raise(winCampainChangeEvent);
            }
            if (numberWinCampain >= match3WinFinishEvent)
            {
                PostMessageOfflineEventFinish();
            }
            SaveNumberWinCampain();
        }
    }

    public bool OfflineEventIsRunning
    {
        get
        {
            GetOfflineEventState();
            return offlineEventRunning;
        }
        set
        {
            offlineEventRunning = value;
            SaveOfflineEventState();
        }
    }
    /// <summary>
    /// This goes through the setter, so zero is saved. While the last tier's Match is positive, no
    /// event is raised and the window is not ended.
    /// </summary>
    public void ResetNumberWinCampain()
    {
        NumberWinCampainMode = 0;
    }

    #region Fields
    PlayerProfile baseProfile;
    /// <summary>
    /// Match value of the last OfflineEventInfo entry; reaching it ends the window.
    /// </summary>
    private int match3WinFinishEvent;    
    private bool isFinishOfflineEvent;
    public bool IsFinishOfflineEvent
    {
        get
        {
            // Stored inverted: 0 means finished and 1 means not finished, and the default of 1
            // makes a missing key read as not finished. Unlike the other state, this uses plain
            // PlayerPrefs.
            isFinishOfflineEvent = PlayerPrefs.GetInt(PlayerPrefParams.IS_FINISH_OFFLINE_EVENT, 1) == 0 ? true : false;
            return isFinishOfflineEvent;
        }
        set
        {
            isFinishOfflineEvent = value;
            PlayerPrefs.SetInt(PlayerPrefParams.IS_FINISH_OFFLINE_EVENT, isFinishOfflineEvent ? 0 : 1);
        }
    }

    /// <summary>
    /// Seconds for the next countdown to run. Each start path sets it, and the coroutines read it a
    /// frame later, so it is the handoff between them.
    /// </summary>
    private int eventTimeDuration;
    private bool offlineEventRunning;
    private NumberWinCampainChangeEvent winCampainChangeEvent;
    OfflineCountDownEvent offlineCountDownEvent;
    /// <summary>
    /// Counts down the open window; its terminate handler decides what comes next.
    /// </summary>
    CountDownProcess offlineCountDownProgress;
    /// <summary>
    /// Counts down the wait before a new window opens; its terminate handler opens one.
    /// </summary>
    CountDownProcess nextOfflineCountDownProgress;
    OfflineEventFinishEvent offlineEventFinishEvent;
    WaitForEndOfFrame waitEndFrame;
    #endregion

    #region constructor
    public OfflineEventProfileFix(PlayerProfile profile)
    {
        baseProfile = profile;

        offlineEventFinishEvent = new OfflineEventFinishEvent();
        offlineCountDownEvent = new OfflineCountDownEvent();
        winCampainChangeEvent = new NumberWinCampainChangeEvent();
        offlineCountDownProgress = new CountDownProcess();
        nextOfflineCountDownProgress = new CountDownProcess();
        waitEndFrame = new WaitForEndOfFrame();

        List<OfflineEventInfo> offlineEventInfo = GameManager.Instance.OfflineEventInfoData.offlineEventInfos;
        // The last entry's Match ends the window, whatever order the other entries are in. The
        // list must be non-empty, or index Count - 1 throws.
        match3WinFinishEvent = offlineEventInfo[offlineEventInfo.Count - 1].Match;
        RegisterEvent();
        // Restores or restarts the window from stored times as soon as the profile is built.
        CheckTimeLogin();
    }
    #endregion

    #region event metod
    private void RegisterEvent()
    {
        EventManager.Instance.AddListener<Match3LevelChangeEvent>(Match3LevelChangeCallback);
        EventManager.Instance.AddListener<NumberWinCampainChangeEvent>(NumberWinCampainCallback);
        EventManager.Instance.AddListener<OfflineEventFinishEvent>(OfflineEventFinishCallback);

        offlineCountDownProgress.TimeUpdateCallback += OfflineEventTimeUpdate;
        offlineCountDownProgress.TerminateCallback += OfflineEventTimeFinish;

        nextOfflineCountDownProgress.TimeUpdateCallback += NextOfflineEventTimeUpdate;
        nextOfflineCountDownProgress.TerminateCallback += NextOfflinEventTimeFinish;
    }

    /// <summary>
    /// EventManager is a shared singleton, so without this call it keeps delegates to this instance
    /// and its handlers go on firing.
    /// </summary>
    public void RemoveRegisterEvent()
    {
        EventManager.Instance.RemoveListener<Match3LevelChangeEvent>(Match3LevelChangeCallback);
        EventManager.Instance.RemoveListener<NumberWinCampainChangeEvent>(NumberWinCampainCallback);
        EventManager.Instance.RemoveListener<OfflineEventFinishEvent>(OfflineEventFinishCallback);

        offlineCountDownProgress.TimeUpdateCallback -= OfflineEventTimeUpdate;
        offlineCountDownProgress.TerminateCallback -= OfflineEventTimeFinish;

        nextOfflineCountDownProgress.TimeUpdateCallback -= NextOfflineEventTimeUpdate;
        nextOfflineCountDownProgress.TerminateCallback -= NextOfflinEventTimeFinish;
    }
    /// <summary>
    /// Pays only when the count equals a tier's Match exactly, taking the first matching entry. A
    /// jump past a tier, for example through AddNumberWinCampain with a value above 1, pays nothing
    /// for that tier.
    /// </summary>
    private void NumberWinCampainCallback(NumberWinCampainChangeEvent e)
    {
        List<OfflineEventInfo> offlineEventInfos = GameManager.Instance.OfflineEventInfoData.offlineEventInfos;
        for (int i = 0; i < offlineEventInfos.Count; i++)
        {
            if (e.NumberWinCampain == offlineEventInfos[i].Match)
            {
                SetReward(GameManager.Instance.OfflineEventInfoData, i);
                return;
            }
        }
    }
    /// <summary>
    /// Setting reward when Profile win x match
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="indexReward"></param>
    void SetReward(OfflineEventInfoData _data,int indexReward)
    {
        // Each reward is a RewardType key plus a long amount cast to int; keys matching no case
        // are skipped.
        OfflineEventInfo offlineEventInfo = _data.offlineEventInfos[indexReward];
        for(int i = 0; i < offlineEventInfo.Rewards.Count; i++)
        {
            int keyRewardType = offlineEventInfo.Rewards[i].Key;
            long rewardCount = offlineEventInfo.Rewards[i].Value;

            switch ((RewardType)keyRewardType)
            {
                case RewardType.PowerUp:
                    // For PowerUp, the Value is not an amount but the PoweUpTypeEvent id passed to
                    // AddPowerup.
                    long idPW = offlineEventInfo.Rewards[i].Value;
                    AddPowerup((int)idPW);
                    break;
                case RewardType.Gold:
                    baseProfile.AddGold((int)rewardCount);
                    break;
                case RewardType.Dollar:
                    baseProfile.AddDollar((int)rewardCount);
                    break;
                case RewardType.Rainbow:
                    baseProfile.AddBoosterGift(BoosterGifType.RainbowBall, (int)rewardCount);
                    break;
                case RewardType.TwoBomb:
                    baseProfile.AddBoosterGift(BoosterGifType.TwoBomb, (int)rewardCount);
                    break;
                case RewardType.RainbowBomb:
                    baseProfile.AddBoosterGift(BoosterGifType.RainbowBallBomb, (int)rewardCount);
                    break;
                case RewardType.Hammer:
                    baseProfile.AddBooster(BoosterType.ClearOneBlock, (int)rewardCount);
                    break;
            }
        }
    }
    /// <summary>
    /// Maps the three infinite-life ids to StartPowerUp levels 1 to 3 on the GameManager's player
    /// profile rather than baseProfile; any other id does nothing.
    /// </summary>
    void AddPowerup(int keyPowerUP)
    {
        switch ((CalreVex.PoweUpTypeEvent)keyPowerUP)
        {
            case CalreVex.PoweUpTypeEvent.InfinityLifeI:
                GameManager.Instance.PlayerProfile.PowerUpProfile.StartPowerUp(1);
                break;
            case CalreVex.PoweUpTypeEvent.InfinityLifeII:
                GameManager.Instance.PlayerProfile.PowerUpProfile.StartPowerUp(2);
                break;
            case CalreVex.PoweUpTypeEvent.InfinityLifeIII:
                GameManager.Instance.PlayerProfile.PowerUpProfile.StartPowerUp(3);
                break;                
        }
    }
    #endregion
    #region player prefs get
    void SaveOfflineEventState()
    {

        ObscuredPrefs.SetBool(PlayerPrefParams.OFFLINE_EVENT_STATE, offlineEventRunning);
    }
    void GetOfflineEventState()
    {
        // A missing key gives ObscuredPrefs' default of false, so a new profile starts with no
        // window running.
        offlineEventRunning = ObscuredPrefs.GetBool(PlayerPrefParams.OFFLINE_EVENT_STATE);
    }

    int GetNumberWinCampain()
    {
        // A missing key gives ObscuredPrefs' default of 0, so a new profile starts with no wins.
        numberWinCampain = ObscuredPrefs.GetInt(PlayerPrefParams.NUMBER_WIN_CAMPAIN);
        return numberWinCampain;
    }
    void SaveNumberWinCampain()
    {
        ObscuredPrefs.SetInt(PlayerPrefParams.NUMBER_WIN_CAMPAIN, numberWinCampain);

    }
    #endregion
    #region Number Win Campain    
    /// <summary>
    /// Add + number win
    /// </summary>
    /// <param name="value"> number of wins to add</param>
    public void AddNumberWinCampain(int value = 1)
    {
        // Wins outside an open window are dropped. The getter rereads storage, so with 4 stored
        // and a value of 1 the setter receives 5.
        if (OfflineEventIsRunning)
        {
            NumberWinCampainMode += value;
        }
    }
    #endregion

    #region event finish event of player
    /// <summary>
    /// Acts only when IsFinishEvent is true; this class raises the event with false when a window
    /// opens, and this handler ignores that. On true it marks the window closed and launches the
    /// main countdown with zero time.
    /// </summary>
    private void OfflineEventFinishCallback(OfflineEventFinishEvent e)
    {
        if (e.IsFinishEvent)
        {
            OfflineEventIsRunning = false;
            offlineCountDownProgress.SetInfo(0, 0);
            GameManager.Instance.Processor.LaunchProcess(offlineCountDownProgress);
        }
    }
    #endregion
    #region Process subject offline event

    /// <summary>
    /// Start new offline event CountDownOfflineEvent
    /// </summary>
    void OfflineEventTimeFinish()
    {
        // Runs when the main countdown ends. The window is first marked closed and finished, and
        // what follows depends on how now compares with the stored next start time, both in
        // seconds.
        OfflineEventIsRunning = false;
        IsFinishOfflineEvent = true;
        // Times in system
        DateTime timeNow = UnbiasedTime.Instance.Now();
        int currentTimeToSave = (int)TimeUtils.ConvertToTimeInSecond(timeNow);

        int offlineEventNextStartTime = ObscuredPrefs.GetInt(PlayerPrefParams.NEXT_OFFLINE_EVENT_START_TIME);
                
        // Only an exact match to the second opens the next window straight away, for the full
        // configured duration and with wins reset.
        if (currentTimeToSave == offlineEventNextStartTime) // check nguoc
        {
            ObscuredPrefs.SetInt(PlayerPrefParams.OFFLINE_EVENT_START_TIME, currentTimeToSave);
            ObscuredPrefs.SetInt(PlayerPrefParams.NEXT_OFFLINE_EVENT_START_TIME, currentTimeToSave + GameManager.Instance.gameConfig.offlineEventTimeDuration);
            eventTimeDuration = GameManager.Instance.gameConfig.offlineEventTimeDuration;
            
            OfflineEventIsRunning = true;
            IsFinishOfflineEvent = false;
            ResetNumberWinCampain();

            GameManager.Instance.StartCoroutine(CouroutineStartOfflineEventCountDown());
        }
        else if (currentTimeToSave > offlineEventNextStartTime) // check het thoi gian cho offline event ngay hom sau
        {
            // Later than the stored next start, so tomorrow's midnight is scheduled and the next
            // countdown waits for it. If now is 80000 s past today's midnight, the wait is 86400 -
            // 80000 = 6400 s.
            int timeAfterMidNight = (int)TimeUtils.GetMidnightTimeOfDate(timeNow.AddDays(1));
            ObscuredPrefs.SetInt(PlayerPrefParams.OFFLINE_EVENT_START_TIME, timeAfterMidNight);
            ObscuredPrefs.SetInt(PlayerPrefParams.NEXT_OFFLINE_EVENT_START_TIME, timeAfterMidNight + GameManager.Instance.gameConfig.offlineEventTimeDuration);

            eventTimeDuration = timeAfterMidNight - currentTimeToSave;
            GameManager.Instance.StartCoroutine(CouroutineStartNextOfflineEventCountDown());
        }
        else
        {
            // Earlier than the stored next start takes the same path as later: the next window
            // opens at tomorrow's midnight.
            int timeAfterMidNight = (int)TimeUtils.GetMidnightTimeOfDate(timeNow.AddDays(1));
            ObscuredPrefs.SetInt(PlayerPrefParams.OFFLINE_EVENT_START_TIME, timeAfterMidNight);
            ObscuredPrefs.SetInt(PlayerPrefParams.NEXT_OFFLINE_EVENT_START_TIME, timeAfterMidNight + GameManager.Instance.gameConfig.offlineEventTimeDuration);
            eventTimeDuration = timeAfterMidNight - currentTimeToSave;
            GameManager.Instance.StartCoroutine(CouroutineStartNextOfflineEventCountDown());
        }
    }
    void PostMessageOfflineEventFinish()
    {
        
        // Called when the win count reaches the finish value. Relaunching the main countdown with
        // zero time ends the window through its terminate handler instead of waiting out the
        // clock.
        offlineCountDownProgress.SetInfo(0, 0);
        GameManager.Instance.Processor.LaunchProcess(offlineCountDownProgress);
    }
    /// <summary>
    /// Offline Event is running - CountDownProcess
    /// HP can show for here Event Count down time
    /// </summary>
    /// <param name="currTime"></param>
    void OfflineEventTimeUpdate(int currTime)
    {
        // On each tick, the same event object is republished with the remaining seconds for
        // listeners such as a countdown display.
        offlineCountDownEvent.CountDownCurrentEvent = currTime;
        EventManager.Instance.Raise(offlineCountDownEvent);
    }
    #endregion

    #region Next offline event

    /// <summary>
    /// Next offline event need show - CountDownProcess
    /// </summary>
    /// <param name="currTime"></param>
    void NextOfflineEventTimeUpdate(int currTime)
    {
    }
    /// <summary>
    /// Start new offline event CountDownOfflineEvent
    /// </summary>
    void NextOfflinEventTimeFinish()
    {
        // The wait before the next window has run out, so a window opens from today's midnight.
        StartCountDownOfflineEvent();
    }
    #endregion subject offline event

    #region Logic check offline Event
    /// <summary>
    /// Check offline event by level match3 current
    /// </summary>
    /// <param name="match3Level"></param>
    void Match3LevelChangeCallback(Match3LevelChangeEvent match3Level)
    {        
        // Opens the very first window, but only when none is running, the level is above
        // offlineEventLevelMaximum, and the finished flag is unset. That holds on a new profile,
        // because the flag's default reads as not finished. Once any window has ended, the flag
        // blocks this path, and later windows open through the countdowns.
        if (!OfflineEventIsRunning
            && match3Level.Math3Level > GameManager.Instance.gameConfig.offlineEventLevelMaximum
            && !IsFinishOfflineEvent)
        {
            OfflineEventIsRunning = true;
            offlineEventFinishEvent.IsFinishEvent = false;
            EventManager.Instance.Raise(offlineEventFinishEvent);
            DateTime timeNow = UnbiasedTime.Instance.Now();
            int currentTimeMidNight = (int)TimeUtils.GetMidnightTimeOfDate(timeNow);

            // The next start is today's midnight plus the duration, the current start is the
            // actual moment now, and the countdown runs the full duration from now.
            ObscuredPrefs.SetInt(PlayerPrefParams.NEXT_OFFLINE_EVENT_START_TIME, currentTimeMidNight + GameManager.Instance.gameConfig.offlineEventTimeDuration);
            ObscuredPrefs.SetInt(PlayerPrefParams.OFFLINE_EVENT_START_TIME, (int)TimeUtils.ConvertToTimeInSecond(timeNow));

            eventTimeDuration = GameManager.Instance.gameConfig.offlineEventTimeDuration;
            GameManager.Instance.StartCoroutine(CouroutineStartOfflineEventCountDown());
        }
    }
    /// <summary>
    /// Event offline run
    /// </summary>
    void CheckTimeLogin()
    {
        // A value of 0 means no window was ever stored; nothing is resumed, and the level callback
        // opens the first window later.
        int serverTimeData = GetTimeStartEvent();
        if (serverTimeData != 0)
        {
            if (OfflineEventIsRunning)
            {
                // Time in system
                DateTime timeNow = UnbiasedTime.Instance.Now();
                int currentTimeToSave = (int)TimeUtils.ConvertToTimeInSecond(timeNow);
                // Resume only while the window is still open and the level is above the threshold;
                // otherwise a fresh window is opened from today's midnight.
                if (currentTimeToSave < serverTimeData + GameManager.Instance.gameConfig.offlineEventTimeDuration // check truoc khi het thoi gian
                    && baseProfile.Match3Level > GameManager.Instance.gameConfig.offlineEventLevelMaximum)
                {
                    // Remaining seconds of the stored window: with start 1000, duration 86400 and
                    // now 50000, the result is 1000 + 86400 - 50000 = 37400. It is published
                    // before the countdown launches so listeners get a value at once.
                    eventTimeDuration = serverTimeData + GameManager.Instance.gameConfig.offlineEventTimeDuration - currentTimeToSave;
                    offlineCountDownEvent.CountDownCurrentEvent = eventTimeDuration;
                    EventManager.Instance.Raise(offlineCountDownEvent);
                    GameManager.Instance.StartCoroutine(CouroutineStartOfflineEventCountDown());
                }
                else // check het thoi gian cho offline event nay
                {
                    // The stored window has expired or the level is too low, so a new window opens
                    // from today's midnight with wins reset. Its remaining time counts from
                    // midnight, not from now.
                    OfflineEventIsRunning = true;
                    IsFinishOfflineEvent = false;
                    ResetNumberWinCampain();
                    int midnight = (int)TimeUtils.GetMidnightTimeOfDate(timeNow);
                    ObscuredPrefs.SetInt(PlayerPrefParams.OFFLINE_EVENT_START_TIME, midnight);
                    ObscuredPrefs.SetInt(PlayerPrefParams.NEXT_OFFLINE_EVENT_START_TIME, midnight + GameManager.Instance.gameConfig.offlineEventTimeDuration);
                    eventTimeDuration = midnight + GameManager.Instance.gameConfig.offlineEventTimeDuration - currentTimeToSave;
                    EventManager.Instance.Raise(offlineCountDownEvent);
                    GameManager.Instance.StartCoroutine(CouroutineStartOfflineEventCountDown());                    
                }

            }
            else// chua kich hoat
            {
                // No window is running, so the finished flag is set, which stops the level
                // callback from opening one. The code then waits or opens a window by comparing
                // now with the stored next start.
                OfflineEventIsRunning = false;
                IsFinishOfflineEvent = true;
                DateTime timeNow = UnbiasedTime.Instance.Now();
                DateTime timeTomorow = timeNow.AddDays(1);                
                int timeNowToInt = (int)TimeUtils.ConvertToTimeInSecond(timeNow);
                int offlineEventNextStartTime = ObscuredPrefs.GetInt(PlayerPrefParams.NEXT_OFFLINE_EVENT_START_TIME);
                // Before the stored next start: wait until tomorrow's midnight and store that as
                // the next start.
                if (timeNowToInt < offlineEventNextStartTime)
                {
                    int timeAfterMidNight = (int)TimeUtils.GetMidnightTimeOfDate(timeTomorow);
                    eventTimeDuration = timeAfterMidNight - timeNowToInt;
                    ObscuredPrefs.SetInt(PlayerPrefParams.NEXT_OFFLINE_EVENT_START_TIME, timeAfterMidNight);
                    GameManager.Instance.StartCoroutine(CouroutineStartNextOfflineEventCountDown());
                }
                else if (timeNowToInt > offlineEventNextStartTime)
                {
                    // Past the stored next start: open a window from today's midnight, as in the
                    // expired-window case. When now equals the stored next start to the second,
                    // neither branch runs and no countdown is launched.
                    OfflineEventIsRunning = true;
                    IsFinishOfflineEvent = false;
                    ResetNumberWinCampain();
                    int midnight = (int)TimeUtils.GetMidnightTimeOfDate(timeNow);
                    ObscuredPrefs.SetInt(PlayerPrefParams.OFFLINE_EVENT_START_TIME, midnight);
                    ObscuredPrefs.SetInt(PlayerPrefParams.NEXT_OFFLINE_EVENT_START_TIME, midnight + GameManager.Instance.gameConfig.offlineEventTimeDuration);
                    eventTimeDuration = midnight + GameManager.Instance.gameConfig.offlineEventTimeDuration - timeNowToInt;
                    EventManager.Instance.Raise(offlineCountDownEvent);
                    GameManager.Instance.StartCoroutine(CouroutineStartOfflineEventCountDown());
                }
            }
        }
    }

    /// <summary>
    /// Opening step for the wait-countdown path: resets wins, tells listeners a window started with
    /// IsFinishEvent false, stores today's midnight as the start, and uses the full configured
    /// duration for the countdown.
    /// </summary>
    void StartCountDownOfflineEvent()
    {
        ResetNumberWinCampain();

        offlineEventFinishEvent.IsFinishEvent = false;
        EventManager.Instance.Raise(offlineEventFinishEvent);

        OfflineEventIsRunning = true;

        int midnight = (int)TimeUtils.GetMidnightTimeOfDate(UnbiasedTime.Instance.Now());

        ObscuredPrefs.SetInt(PlayerPrefParams.OFFLINE_EVENT_START_TIME, midnight);
        ObscuredPrefs.SetInt(PlayerPrefParams.NEXT_OFFLINE_EVENT_START_TIME, midnight + GameManager.Instance.gameConfig.offlineEventTimeDuration);

        eventTimeDuration = GameManager.Instance.gameConfig.offlineEventTimeDuration;
        GameManager.Instance.StartCoroutine(CouroutineStartOfflineEventCountDown());
    }
    #endregion

    #region coroutine
    IEnumerator CouroutineStartOfflineEventCountDown()
    {
        // Setup waits for the end of the frame and reads eventTimeDuration only then. If two start
        // paths run in one frame, both launches use the last value written.
        yield return waitEndFrame;
        offlineCountDownProgress.SetInfo(eventTimeDuration, 0);
        GameManager.Instance.Processor.LaunchProcess(offlineCountDownProgress);
    }

    IEnumerator CouroutineStartNextOfflineEventCountDown()
    {
        // Same end-of-frame deferral for the wait countdown, with the same shared duration field.
        yield return waitEndFrame;
        nextOfflineCountDownProgress.SetInfo(eventTimeDuration, 0);
        GameManager.Instance.Processor.LaunchProcess(nextOfflineCountDownProgress);
    }
    #endregion
    #region Hepler
    /// <summary>
    /// Gettime startEnvet
    /// </summary>
    private int GetTimeStartEvent()
    {
        // Returns 0 when the start-time key is absent, which CheckTimeLogin treats as no stored
        // window.
        if (OfflineEventHasExists())
        {
            return ObscuredPrefs.GetInt(PlayerPrefParams.OFFLINE_EVENT_START_TIME);
        }
        return default;
    }

    /// <summary>
    /// Exist event
    /// </summary>
    private bool OfflineEventHasExists()
    {
        if (!ObscuredPrefs.HasKey(PlayerPrefParams.OFFLINE_EVENT_START_TIME))
        {
            return false;
        }
        return true;
    }
    public void SaveAllData()
    {

    }
    #endregion
}
