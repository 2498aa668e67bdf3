/*
 * Runs a recurring weekly online event for one player and the two bots that compete with them. On
 * construction it subscribes its callbacks and checks the event when the app opens. It picks this
 * week's event list from a stored timeline start, then finds out from the player's match-3 level
 * and the unbiased clock whether an event window is open. If a window is open, it creates or
 * restores bots and starts the event countdown. If not, it closes any event that ended while the
 * app was shut and counts down to the next start. Four countdown processes carry control onward
 * through their end callbacks, and several values are read from and written to ObscuredPrefs or
 * PlayerPrefs on every access.
 */
using ValtaRa.Process;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using System;
using CalreVex;

public class OnlineEventProfile
{
    #region Logic.

    #region Variable.
    /// <summary>
    /// Player whose Match3Level decides whether an event can start; also handed to bot creation and
    /// league placement.
    /// </summary>
    private PlayerProfile baseProfile;

    /// <summary>
    /// Cache for NumberRocketInBattles; its getter reloads this from ObscuredPrefs on every read.
    /// </summary>
    private int numberRocketInBattles;

    /// <summary>
    /// Wins during a running event, held in memory only; the WinBattleEvent setter broadcasts each
    /// change.
    /// </summary>
    private int numberWinBattle;

    /// <summary>
    /// Absolute time in seconds of bot 1's next point tick, mirrored to ObscuredPrefs through
    /// Bot1NextTimeCountDown.
    /// </summary>
    private int bot1NextTimeCountDown;

    private int bot2NextTimeCountDown;

    /// <summary>
    /// Seconds left on whichever countdown was set up last; the event countdown and the next-event
    /// countdown both read it.
    /// </summary>
    private int onlineEventTimeDuration;

    /// <summary>
    /// Cache for StartTimeOnlineEvent; the property reloads it from ObscuredPrefs on each get.
    /// </summary>
    private int startTimeOnlineEvent;

    /// <summary>
    /// Cache for OnlineEventIsRunning; CheckStartOnlineEvent reads this field directly, so it
    /// reflects the last property get or set.
    /// </summary>
    private bool onlineEventIsRunning;

    /// <summary>
    /// Counts down the running event's remaining seconds; when it ends, the event is closed.
    /// </summary>
    private CountDownProcess onlineCountDownProgress;

    /// <summary>
    /// Counts down to the next event's start; when it ends, the start check runs again.
    /// </summary>
    private CountDownProcess nextOnlineCountDownProgress;

    /// <summary>
    /// Ticks once per bot 1 interval; each end gives bot 1 time-rate points.
    /// </summary>
    private CountDownProcess bot1CountDownProgress;

    /// <summary>
    /// Counts down to the next midnight so bot 2 can gain its day points.
    /// </summary>
    private CountDownProcess bot2CountDownProgress;

    /// <summary>
    /// These event objects are created once and raised again each time, so their fields are
    /// overwritten before every raise.
    /// </summary>
    private NumberRocketChangeEvent numRocketChangeEvent;

    private OnlineCountDownEvent onlineCountDownEvent;

    private WinBattleChangeEvent winBattleChangeEvent;

    private OnlineEventStart onlineEventStart;

    private OnlineEventFinish onlineEventFinish;

    private BotLogicProfile botLogicProfile;

    /// <summary>
    /// One WaitForEndOfFrame shared by the coroutines that delay work to the end of the current
    /// frame.
    /// </summary>
    private WaitForEndOfFrame waitEndOfFrame;

    /// <summary>
    /// Data for the current or last closed event type, set in SetEventData and SetFinishEvent and
    /// indexed by league id for bot info; it stays null until one of them runs.
    /// </summary>
    private OnlineEventDataScripable onlineEventDataScriptable;

    /// <summary>
    /// This week's event list, picked from onlineEventLists.
    /// </summary>
    private List<OnlineEvent> onlineEventList;

    /// <summary>
    /// Start day of the event candidate checked last; the schedule scans set it as a side effect.
    /// </summary>
    private DateTime startEventDay;

    /// <summary>
    /// Holds an absolute end time in seconds: the start day's midnight plus the event's
    /// eventTimeDuration.
    /// </summary>
    private int timeEventDuration;

    /// <summary>
    /// Midnight of the candidate's start day, in seconds.
    /// </summary>
    private int timeStartEvent;

    /// <summary>
    /// Start weekday as an int, with Sunday mapped from 0 to 7 so a Monday-based week runs 1..7;
    /// also passed to bot logic for day points.
    /// </summary>
    private int convertStartDayOfWeekToInt;

    private int indexInEventList;

    /// <summary>
    /// Midnight of the Monday that anchors the weekly rotation, in seconds, kept in sync with
    /// PlayerPrefs START_TIMELINE_EVENT.
    /// </summary>
    private int startTimeLineEvent;
    #endregion

    #region Property.
    /// <summary>
    /// Type of the event closed last by SetFinishEvent; its name is the league key for placement
    /// after OnlineEventType is reset to None.
    /// </summary>
    public CalreVex.OnlineEventType previousOnlineEventType { get; set; }
    #endregion

    #region Func.
    /// <summary>
    /// Runs when the wait for the next event ends, and starts the event only if the level and time
    /// window now match.
    /// </summary>
    private void NextOnlineEventTimeDurationFinish()
    {
        if (CheckStartOnlineEvent((int)baseProfile.Match3Level))
        {
            StartEvent();
        }
    }

    /// <summary>
    /// Tick of the next-event wait; it only keeps the remaining seconds current and raises nothing.
    /// </summary>
    private void NextOnlineEventTimeDurationUpdate(int currentTime)
    {
        OnlineEventTimeDuration = currentTime;
    }

    /// <summary>
    /// Clears the running flag first, because CheckStartOnlineEvent skips every entry while an
    /// event is running. Its result is ignored, so StartEvent is not called here. A window that
    /// still matches does run SetEventData, which sets the flag again.
    /// </summary>
    private void OnlineEventTimeDurationFinish()
    {
        OnlineEventIsRunning = false;
        CheckStartOnlineEvent((int)baseProfile.Match3Level);
        EventManager.Instance.Raise(onlineEventFinish);
    }

    /// <summary>
    /// On each tick it stores the remaining seconds and broadcasts them through the reused
    /// countdown event.
    /// </summary>
    private void OnlineEventTimeDurationUpdate(int currentTime)
    {
        OnlineEventTimeDuration = currentTime;
        onlineCountDownEvent.CountDownCurrentEventTime = currentTime;
        EventManager.Instance.Raise(onlineCountDownEvent);
    }

    /// <summary>
    /// Bot countdown ticks need no work per second; only their end matters.
    /// </summary>
    private void Bot1TimeDurationUpdate(int current)
    {
    }

    /// <summary>
    /// Starts a new full interval from now before giving the time-rate points, so bot 1 gains
    /// points once per interval while the app runs.
    /// </summary>
    private void Bot1TimeDurationFinish()
    {
        Bot1StartCountDownWhenStartEvent();
        botLogicProfile.Bot1UpdatePointTimeRate();
    }

    private void Bot2TimeDurationUpdate(int current)
    {
    }

    /// <summary>
    /// Gives bot 2 points for the day, then reschedules after the end of the frame, which either
    /// gives points at once or counts down to the next midnight.
    /// </summary>
    private void Bot2TimeDurationFinish()
    {
        botLogicProfile.Bot2UpdatePointByDay(convertStartDayOfWeekToInt);
        GameManager.Instance.StartCoroutine(CrtBot2StartCountDownWhenOpenApp());
    }

    /// <summary>
    /// Raised through the WinBattleEvent setter, so each counted win gives bot 1 match points and
    /// adds the collected item count to the totals.
    /// </summary>
    private void WinBattleEventCallback(WinBattleChangeEvent e)
    {
        botLogicProfile.Bot1UpdatePointPlayInMatch();
        AddItemAndUpdataBotPoint();
    }
    /// <summary>
    /// Lets an event open during play as soon as the level reaches an entry's threshold.
    /// </summary>
    private void MatchThreeLevelChangeCallback(Match3LevelChangeEvent math3Level)
    {
        if (CheckStartOnlineEvent(math3Level.Math3Level))
        {
            StartEvent();
        }
    }

    /// <summary>
    /// Bots are created with the event start time before their timers run. The countdown launch and
    /// the start messages wait until the end of the frame.
    /// </summary>
    private void StartEvent()
    {
        BotLogicProfile.CreateBotInLeague(baseProfile, BotLogicProfile.RandomBotName(), onlineEventDataScriptable.classifiedBotInfoDic[BotLogicProfile.LeagueId], onlineEventDataScriptable.classifiedBot2InfoDic[BotLogicProfile.LeagueId], StartTimeOnlineEvent, convertStartDayOfWeekToInt);
        Bot1StartCountDownWhenStartEvent();
        Bot2StartCountDowWhenStartEvent();
        GameManager.Instance.StartCoroutine(PosMessageOnlineEventStarted());
        GameManager.Instance.StartCoroutine(CrtStartCountDownOnlineEvent(true));
    }

    /// <summary>
    /// Marks the countdown as not finished before raising it, so listeners treat the event as live,
    /// then announces the start.
    /// </summary>
    private IEnumerator PosMessageOnlineEventStarted()
    {
        yield return waitEndOfFrame;
        onlineCountDownEvent.FinishedCountDownEventTime = false;
        EventManager.Instance.Raise(onlineCountDownEvent);
        EventManager.Instance.Raise(onlineEventStart);
    }

    private void Bot1StartCountDownWhenStartEvent()
    {
        // IntervalTime is in hours. Example: 2 gives 2 * 3600 = 7200 s, so the next tick is stored
        // as now + 7200 and a 7200 s countdown launches at the end of the frame.
        var intervalTime = (int)onlineEventDataScriptable.classifiedBotInfoDic[botLogicProfile.LeagueId][0].IntervalTime * TimeUtils.secondsPerHour;
        var systemTime = (int)TimeUtils.ConvertToTimeInSecondLong(UnbiasedTime.Instance.Now());
        Bot1NextTimeCountDown = intervalTime + systemTime;
        GameManager.Instance.StartCoroutine(CrtStartCountDownBot1OnlineEvent(true ,intervalTime));
    }

    private void Bot1StartCountDownWhenStartEventProgress(int intervalTime)
    {
        // The duration is in seconds; the process is handed to the global processor, which runs it
        // and fires the registered callbacks.
        bot1CountDownProgress.SetInfo(intervalTime, 0);
        GameManager.Instance.Processor.LaunchProcess(bot1CountDownProgress);
    }

    /// <summary>
    /// Resumes bot 1 after a restart from the stored absolute tick time, catching up on ticks
    /// missed while the app was closed.
    /// </summary>
    private IEnumerator CrtBot1StartCountDownWhenOpenApp()
    {
        yield return WaitUtils.WaitForFrame;
        var systemTime = (int)TimeUtils.ConvertToTimeInSecondLong(UnbiasedTime.Instance.Now());
        var timeCountDown = systemTime - Bot1NextTimeCountDown;

        if (timeCountDown < 0)
        {
            // Tick still ahead. Example: stored 10000 and now 9400 give a countdown of the
            // remaining 600 s.
            var t = Bot1NextTimeCountDown - systemTime;
            GameManager.Instance.StartCoroutine(CrtStartCountDownBot1OnlineEvent(false, t));
        }
        else if (timeCountDown == 0)
        {
            // Exactly due: no points are given here, and one full interval is scheduled from the
            // stored time.
            var intervalTime = (int)onlineEventDataScriptable.classifiedBotInfoDic[botLogicProfile.LeagueId][0].IntervalTime;
            Bot1NextTimeCountDown = Bot1NextTimeCountDown + intervalTime * TimeUtils.secondsPerHour;
            GameManager.Instance.StartCoroutine(CrtStartCountDownBot1OnlineEvent(false, intervalTime * TimeUtils.secondsPerHour));
        }
        else if (timeCountDown > 0)
        {
            // Catch-up. Example: a 1 h interval, stored 10000 and now 17500 advance to 13600,
            // 17200 and 20800 with three point updates, then count down 3300 s.
            while (Bot1NextTimeCountDown < systemTime)
            {
                var intervalTime = (int)onlineEventDataScriptable.classifiedBotInfoDic[botLogicProfile.LeagueId][0].IntervalTime;
                Bot1NextTimeCountDown = Bot1NextTimeCountDown + intervalTime * TimeUtils.secondsPerHour;
                BotLogicProfile.Bot1UpdatePointTimeRate();
            }
            var t = Bot1NextTimeCountDown - systemTime;
            GameManager.Instance.StartCoroutine(CrtStartCountDownBot1OnlineEvent(false, t));
        }
    }
    /// <summary>
    /// Uses the end time from the last schedule scan. If that end is within one day of now (0 to
    /// 86399 s ahead), bot 2 gets day points at once. Otherwise bot 2 waits until the next
    /// midnight.
    /// </summary>
    private void Bot2StartCountDowWhenStartEvent()
    {
        var timeNowDateTime = UnbiasedTime.Instance.Now();
        int timeNowSecond = (int)TimeUtils.ConvertToTimeInSecond(timeNowDateTime);
        var timeStartDayTemp = timeEventDuration - timeNowSecond;
        if (timeStartDayTemp >= 0 && timeStartDayTemp < TimeUtils.secondsPerDay)
        {
            botLogicProfile.Bot2UpdatePointByDay(convertStartDayOfWeekToInt);
        }
        else
        {
            var timeNextDay = (int)TimeUtils.GetMidnightTimeOfDate(timeNowDateTime.AddDays(1));
            // Example: at 23:00 the next midnight is 3600 s away.
            var timeCountDownNextDay = timeNextDay - timeNowSecond;
            bot2CountDownProgress.SetInfo(timeCountDownNextDay, 0);
            GameManager.Instance.Processor.LaunchProcess(bot2CountDownProgress);
        }
    }

    /// <summary>
    /// Defers the bot 2 check to the end of the frame, after the other start-up work.
    /// </summary>
    private IEnumerator CrtBot2StartCountDownWhenOpenApp()
    {
        yield return waitEndOfFrame;
        Bot2StartCountDowWhenStartEvent();
    }

    /// <summary>
    /// First run only: anchors the rotation at midnight of this week's Monday, stores it, and picks
    /// the first list.
    /// </summary>
    private void CheckTimeLineStartEvent()
    {
        var nowDate = TimeUtils.StartOfWeek(UnbiasedTime.Instance.Now(), DayOfWeek.Monday);
        startTimeLineEvent = (int)TimeUtils.GetMidnightTimeOfDate(nowDate);
        PlayerPrefs.SetInt(PlayerPrefParams.START_TIMELINE_EVENT, startTimeLineEvent);
        onlineEventList = onlineEventLists[0];
    }

    /// <summary>
    /// The order matters: the timeline must exist before the list is chosen, and the stored event
    /// type is restored before CheckStartOnlineEvent compares it in SetEventData.
    /// </summary>
    private void CheckOnlineEventWhenOpenApp()
    {
        if (!PlayerPrefs.HasKey(PlayerPrefParams.START_TIMELINE_EVENT))
        {
            CheckTimeLineStartEvent();
        }

        GetOnlineEventList();
        OnlineEventType = (CalreVex.OnlineEventType)PlayerPrefs.GetInt(PlayerPrefParams.ONLINE_EVENT_NAME);

        if (CheckStartOnlineEvent((int)baseProfile.Match3Level))
        {
            // A stored first bot name shows that saved bot data exists, so bots and timers are
            // restored. Otherwise new bots are created just as StartEvent does.
            if (PlayerPrefs.HasKey(PlayerPrefParams.BOT_NAME + 1))
            {
                BotLogicProfile.GetDataBotInLeagueWhenOpenApp(onlineEventDataScriptable.classifiedBotInfoDic[botLogicProfile.LeagueId], onlineEventDataScriptable.classifiedBot2InfoDic[BotLogicProfile.LeagueId]);
                GameManager.Instance.StartCoroutine(CrtBot1StartCountDownWhenOpenApp());
                GameManager.Instance.StartCoroutine(CrtBot2StartCountDownWhenOpenApp());
                BotLogicProfile.Bot2UpdatePointByDay(convertStartDayOfWeekToInt);
            }
            else
            {
                BotLogicProfile.CreateBotInLeague(baseProfile, BotLogicProfile.RandomBotName(), onlineEventDataScriptable.classifiedBotInfoDic[BotLogicProfile.LeagueId], onlineEventDataScriptable.classifiedBot2InfoDic[BotLogicProfile.LeagueId], StartTimeOnlineEvent, convertStartDayOfWeekToInt);
                Bot1StartCountDownWhenStartEvent();
                Bot2StartCountDowWhenStartEvent();
            }
            GameManager.Instance.StartCoroutine(CrtStartCountDownOnlineEvent(true));
        }
        else
        {
            // No open window. A stored type means an event ended while the app was closed, so it
            // is closed after the next countdown has been scheduled.
            if (OnlineEventType != CalreVex.OnlineEventType.None)
            {
                GetTimeNextEventAndStartCountdown();
                SetFinishEvent();
            }
            else
            {
                GetTimeNextEventAndStartCountdown();
            }
        }
    }

    private void GetOnlineEventList()
    {
        startTimeLineEvent = PlayerPrefs.GetInt(PlayerPrefParams.START_TIMELINE_EVENT);
        // The rotation covers one week per configured list. Outside that span, the list is picked
        // by wrapped week count and the timeline is moved to this week's Monday.
        var timeFinishEvent = startTimeLineEvent + TimeUtils.secondPerWeek * GameManager.Instance.onlineEventConfig.OnlineEventLists.Count;
        if (timeNowDay < startTimeLineEvent || timeNowDay > timeFinishEvent)
        {
            // Picks which weekly list applies by whole weeks elapsed since the stored timeline
            // start, wrapped by the list count. Example: 3 lists, now 9 weeks after start → 9 % 3
            // = 0; a clock moved back before the start wraps from the end: 1 week before → 2.
            var index = ((int)(timeNowDay - startTimeLineEvent) / TimeUtils.secondPerWeek % onlineEventLists.Count + onlineEventLists.Count) % onlineEventLists.Count;
            onlineEventList = onlineEventLists[index];
            var nowDate = TimeUtils.StartOfWeek(UnbiasedTime.Instance.Now(), DayOfWeek.Monday);
            startTimeLineEvent = (int)TimeUtils.GetMidnightTimeOfDate(nowDate);
            PlayerPrefs.SetInt(PlayerPrefParams.START_TIMELINE_EVENT, startTimeLineEvent);
        }
        // Picks the list whose week strictly contains now. Example: eight days after the start
        // gives i = 1. At an exact week boundary no week matches and the earlier pick stays.
        for (int i = 0; i < onlineEventLists.Count; i++)
        {
            if (timeNowDay > (startTimeLineEvent + i * TimeUtils.secondPerWeek) && timeNowDay < (startTimeLineEvent + (i + 1) * TimeUtils.secondPerWeek))
            {
                onlineEventList = onlineEventLists[i];
                break;
            }
        }
    }

    /// <summary>
    /// Skips the launch while the event countdown is already running; isFrame delays it until the
    /// end of the frame.
    /// </summary>
    private IEnumerator CrtStartCountDownOnlineEvent(bool isFrame)
    {
        if(onlineCountDownProgress.State == ProcessState.STARTED)
        {
            yield break;
        }
        if (isFrame)
        {
            yield return waitEndOfFrame;
            StartCountDownOnlineEvent();
        }
        else
        {
            StartCountDownOnlineEvent();
        }
    }

    /// <summary>
    /// Same guard and delay as the event countdown, for the wait until the next event.
    /// </summary>
    private IEnumerator CrtStartCountDownNextOnlineEvent(bool isFrame)
    {
        if (nextOnlineCountDownProgress.State == ProcessState.STARTED)
        {
            yield break;
        }
        if (isFrame)
        {
            yield return waitEndOfFrame;
            StartCountDownNextOnlineEvent();
        }
        else
        {
            StartCountDownNextOnlineEvent();
        }
    }

    /// <summary>
    /// Launches bot 1's countdown, after the end of the frame when isFrame is true.
    /// </summary>
    private IEnumerator CrtStartCountDownBot1OnlineEvent(bool isFrame, int intervalTime)
    {
        if (isFrame)
        {
            yield return waitEndOfFrame;
            Bot1StartCountDownWhenStartEventProgress(intervalTime);
        }
        else
        {
            Bot1StartCountDownWhenStartEventProgress(intervalTime);
        }
    }

    /// <summary>
    /// Cancels the next-event wait so the two countdowns never run together, then counts down the
    /// event's remaining seconds.
    /// </summary>
    private void StartCountDownOnlineEvent()
    {
        nextOnlineCountDownProgress.Cancel();
        onlineCountDownProgress.SetInfo(OnlineEventTimeDuration, 0);
        GameManager.Instance.Processor.LaunchProcess(onlineCountDownProgress);
    }

    /// <summary>
    /// Reads the shared OnlineEventTimeDuration, so callers set it to the seconds until the start
    /// first.
    /// </summary>
    private void StartCountDownNextOnlineEvent()
    {
        nextOnlineCountDownProgress.SetInfo(OnlineEventTimeDuration, 0);
        GameManager.Instance.Processor.LaunchProcess(nextOnlineCountDownProgress);
    }

    /// <summary>
    /// Loop all onlineEvent and check
    /// </summary>
    /// <param name="math3Level"></param>
    private bool CheckStartOnlineEvent(long math3Level)
    {
        // Checks each entry whose level threshold is met, and only while no event runs. For each,
        // the last week's and this week's start days are tried, and the first window that matches
        // wins. The window runs from 20 s before the start midnight to the end time.
        for (int i = 0; i < onlineEventList.Count; i++)
        {
            if (onlineEventList[i].match3LevelActiveEvent <= math3Level && !onlineEventIsRunning)
            {
                // DayOfWeek.Sunday is 0; mapping it to 7 puts Sunday at the end of a Monday-based
                // week.
                convertStartDayOfWeekToInt = onlineEventList[i].dayStartEvent == DayOfWeek.Sunday ? 7 : (int)onlineEventList[i].dayStartEvent;

                // The previous start day is tried first, so an event that began last week and is
                // still open is found. Example: a Saturday start with a three-day duration still
                // covers Monday.
                GetStartAndFinishEventTime(TimeUtils.GetPreviousWeekDay(nowDay, (DayOfWeek)convertStartDayOfWeekToInt), i);
                if (timeNowDay <= timeEventDuration && timeNowDay >= (timeStartEvent - deltaTime))
                {
                    SetEventData(i);
                    return true;
                }

                GetStartAndFinishEventTime(TimeUtils.GetThisWeekDay(nowDay, (DayOfWeek)convertStartDayOfWeekToInt), i);
                if (timeNowDay <= timeEventDuration && timeNowDay >= (timeStartEvent - deltaTime))
                {
                    SetEventData(i);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Sets startEventDay, timeStartEvent and timeEventDuration, which the caller and SetEventData
    /// read straight after.
    /// </summary>
    private void GetStartAndFinishEventTime(DateTime dateTime, int index)
    {
        startEventDay = dateTime;
        timeStartEvent = (int)TimeUtils.GetMidnightTimeOfDate(startEventDay);
        timeEventDuration = timeStartEvent + onlineEventList[index].eventTimeDuration;
    }

    private void SetEventData(int index)
    {
        // A different event type still stored is closed first, with placement done and its bot
        // keys deleted, before the switch.
        if(OnlineEventType != CalreVex.OnlineEventType.None && OnlineEventType != onlineEventList[index].onlineEventType)
        {
            SetFinishEvent();
            botLogicProfile.DeleteKeyBotData();
        }
        OnlineEventType = onlineEventList[index].onlineEventType;
        PlayerPrefs.SetInt(PlayerPrefParams.ONLINE_EVENT_NAME, (int)OnlineEventType);

        BotLogicProfile.GetLeagueId(OnlineEventType.ToString());

        StartTimeOnlineEvent = timeStartEvent;
        // Example: end 100000 and now 96400 leave a countdown of 3600 s.
        OnlineEventTimeDuration = timeEventDuration - timeNowDay;
        OnlineEventIsRunning = true;
        onlineEventDataScriptable = GameManager.Instance.OnlineEventData.onlineEventDataDict[OnlineEventType];
    }

    /// <summary>
    /// The league id and data have to load while OnlineEventType still names the closed event.
    /// previousOnlineEventType is set before the placement calls, which use it as the league name.
    /// FinishOnlineEventOpenApp flags the close for later reading.
    /// </summary>
    private void SetFinishEvent()
    {
        FinishOnlineEventOpenApp = true;
        OnlineEventIsRunning = false;
        BotLogicProfile.GetLeagueId(OnlineEventType.ToString());
        onlineEventDataScriptable = GameManager.Instance.OnlineEventData.onlineEventDataDict[OnlineEventType];
        BotLogicProfile.GetDataBotInLeagueWhenOpenApp(onlineEventDataScriptable.classifiedBotInfoDic[botLogicProfile.LeagueId], onlineEventDataScriptable.classifiedBot2InfoDic[BotLogicProfile.LeagueId]);

        previousOnlineEventType = OnlineEventType;
        OnlineEventType = CalreVex.OnlineEventType.None;
        PlayerPrefs.SetInt(PlayerPrefParams.ONLINE_EVENT_NAME, (int)OnlineEventType);

        botLogicProfile.DeleteBotData();
        PlayerPrefs.DeleteKey(PlayerPrefParams.ONLINE_EVENT_CLICK);
        CheckPlayerPlace();
        GetTopOnlineEvent();
        CheckUpdownLeague();
    }

    /// <summary>
    /// Uses this week's list and takes the first entry whose start midnight is still ahead. If
    /// every start this week has passed, no countdown starts.
    /// </summary>
    private void GetTimeNextEventAndStartCountdown()
    {
        GetOnlineEventListOfWeek();
        for (int i = 0; i < onlineEventList.Count; i++)
        {
            convertStartDayOfWeekToInt = onlineEventList[i].dayStartEvent == DayOfWeek.Sunday ? 7 : (int)onlineEventList[i].dayStartEvent;
            startEventDay = TimeUtils.GetThisWeekDay(nowDay, (DayOfWeek)convertStartDayOfWeekToInt);

            timeStartEvent = (int)TimeUtils.GetMidnightTimeOfDate(startEventDay);

            if (timeNowDay < timeStartEvent)
            {
                OnlineEventTimeDuration = timeStartEvent - timeNowDay;
                GameManager.Instance.StartCoroutine(CrtStartCountDownNextOnlineEvent(true));
                OnlineEventIsRunning = false;
                return;
            }
        }
    }

    private void GetOnlineEventListOfWeek()
    {
        // Whole weeks since the timeline start, modulo the list count. Example: 3 lists and 4
        // weeks give index 1.
        var index = (int)(timeNowDay - startTimeLineEvent) / TimeUtils.secondPerWeek % onlineEventLists.Count;
        onlineEventList = onlineEventLists[index];
    }

    private void StartCountDownWhenOutEvent(int index)
    {
        // Only acts while the next-event countdown has not terminated, and schedules only if this
        // week's start is still ahead.
        if (nextOnlineCountDownProgress.State != ProcessState.TERMINATED)
        {
            OnlineEventIsRunning = false;
            convertStartDayOfWeekToInt = onlineEventList[index].dayStartEvent == System.DayOfWeek.Sunday ? 7 : (int)onlineEventList[index].dayStartEvent;
            startEventDay = TimeUtils.GetThisWeekDay(nowDay, (DayOfWeek)convertStartDayOfWeekToInt);

            var timeStart = (int)TimeUtils.GetMidnightTimeOfDate(startEventDay);
            if (timeNowDay < timeStart)
            {
                OnlineEventTimeDuration = timeStart - timeNowDay;
                GameManager.Instance.StartCoroutine(CrtStartCountDownNextOnlineEvent(false));
            }
        }
    }

    #region League.
    public void CheckPlayerPlace()
    {
        // Passes the closed event's name, so previousOnlineEventType has to be set first.
        botLogicProfile.UpDownLeaguePlayer(baseProfile, onlineEventDataScriptable.fireworkShowInfos, previousOnlineEventType.ToString());
    }

    public void CheckUpdownLeague()
    {
        botLogicProfile.CheckLeaguePlayerPlace(baseProfile, BotLogicProfile.PlayerPlaceInLeague, onlineEventDataScriptable.fireworkShowInfos, previousOnlineEventType.ToString());
    }

    public int TopOnlineEvent { get; set; }

    public int LeagueIdReward { get; set; }

    /// <summary>
    /// Turns the zero-based league place into a one-based rank and maps it to a tier with config
    /// thresholds. Example: TOP1 = 1, TOP2 = 3, place 2 gives rank 3, which is tier 2. A rank past
    /// every range leaves TopOnlineEvent as it was.
    /// </summary>
    private void GetTopOnlineEvent()
    {
        LeagueIdReward = BotLogicProfile.LeagueId;
        var placeInLeague = BotLogicProfile.PlayerPlaceInLeague;
        placeInLeague = ++placeInLeague;
        if (placeInLeague <= GameManager.Instance.gameConfig.TOP1_ONLINE_EVENT)
        {
            TopOnlineEvent = 1;
            return;
        }

        if (placeInLeague > GameManager.Instance.gameConfig.TOP1_ONLINE_EVENT && placeInLeague <= GameManager.Instance.gameConfig.TOP2_ONLINE_EVENT)
        {
            TopOnlineEvent = 2;
            return;
        }

        if (placeInLeague > GameManager.Instance.gameConfig.TOP2_ONLINE_EVENT && placeInLeague <= GameManager.Instance.gameConfig.TOP3_ONLINE_EVENT)
        {
            TopOnlineEvent = 3;
            return;
        }

        if (placeInLeague >= GameManager.Instance.gameConfig.top4OnlineEvent[0] && placeInLeague <= GameManager.Instance.gameConfig.top4OnlineEvent[1])
        {
            TopOnlineEvent = 4;
            return;
        }
    }
    #endregion

    #region Event Define.
    /// <summary>
    /// Items picked up in the current match; AddItemAndUpdataBotPoint adds them to the totals.
    /// </summary>
    public int CollectedItemInMatchCount { get; set; }

    /// <summary>
    /// Each Add method counts items only while its own event type is active, so pickups for other
    /// events are ignored.
    /// </summary>
    public void AddNumberRocketInBattles(int number = 1)
    {
        if (OnlineEventType == CalreVex.OnlineEventType.FireworkShow)
        {
            AddItemInMatch(number);
        }
    }

    public void AddNumberBombInBattles(int number = 1)
    {
        if (OnlineEventType == CalreVex.OnlineEventType.BombLap)
        {
            AddItemInMatch(number);
        }
    }

    public void AddNumberColorFestivalBattles(int number = 1)
    {
        if (OnlineEventType == CalreVex.OnlineEventType.ColorFestival)
        {
            AddItemInMatch(number);
        }
    }
    public void AddNumberLoveParadise(int number = 1)
    {
        if (OnlineEventType == CalreVex.OnlineEventType.LoveParadise)
        {
            AddItemInMatch(number);
        }
    }

    public void AddItemAndUpdataBotPoint()
    {
        // Adds to the total, which the setter persists, and to the last entry in the bot list,
        // then broadcasts the new total.
        NumberRocketInBattles += CollectedItemInMatchCount;
        botLogicProfile.BotListLogicProfile[botLogicProfile.BotListLogicProfile.Count - 1].CurrentPoint += CollectedItemInMatchCount;
        PostNumberRocketChangeEvent();
    }

    private void AddItemInMatch(int number)
    {
        CollectedItemInMatchCount += number;
    }

    public void AddWinBattleEvent(int number = 1)
    {
        // Wins count only while an event runs; the setter raises WinBattleChangeEvent, which this
        // class also listens for.
        if (OnlineEventIsRunning)
        {
            WinBattleEvent += number;
        }
    }

    public void ResetNumberRocketInBattles()
    {
        // Resets the total and the last bot-list entry's points, then broadcasts zero.
        NumberRocketInBattles = 0;
        BotLogicProfile.BotListLogicProfile[botLogicProfile.BotListLogicProfile.Count - 1].CurrentPoint = NumberRocketInBattles;
        PostNumberRocketChangeEvent();
    }

    private void PostNumberRocketChangeEvent()
    {
        // Copies the current total into the reused event before raising it.
        numRocketChangeEvent.NumberRocket = NumberRocketInBattles;
        EventManager.Instance.Raise(numRocketChangeEvent);
    }
    #endregion

    public void SaveAll()
    {
        // Bot league data is saved only during an event; the rocket count is always saved.
        if (OnlineEventIsRunning)
        {
            BotLogicProfile.SaveBotLeagueData();
        }
        SaveNumberRocketInBattles();
    }
    #endregion

    #region Property.
    public OnlineEventDataScripable OnlineEventDataScripable
    {
        get
        {
            return onlineEventDataScriptable;
        }
    }

    /// <summary>
    /// Held in memory; SetEventData, SetFinishEvent and the open-app check read and write it
    /// through PlayerPrefs ONLINE_EVENT_NAME.
    /// </summary>
    [ShowInInspector]
    [PropertyOrder(1)]
    public CalreVex.OnlineEventType OnlineEventType { get; set; }

    [HideInInspector]
    [PropertyOrder(2)]
    public BotLogicProfile BotLogicProfile { get { return botLogicProfile; } }

    /// <summary>
    /// Set when an event is closed; nothing here clears it.
    /// </summary>
    public bool FinishOnlineEventOpenApp { get; set; }

    /// <summary>
    /// Every get reloads from ObscuredPrefs and every set saves, so the stored value always wins
    /// over the field.
    /// </summary>
    [ShowInInspector]
    [PropertyOrder(0)]
    public int StartTimeOnlineEvent
    {
        get
        {
            GetStartTimeOnlineEvent();
            return startTimeOnlineEvent;
        }
        set
        {
            startTimeOnlineEvent = value;
            SetStartTimeOnlineEvent();
        }
    }

    /// <summary>
    /// Same reload-on-get, save-on-set pattern for bot 1's absolute tick time.
    /// </summary>
    [ShowInInspector]
    [PropertyOrder(3)]
    public int Bot1NextTimeCountDown
    {
        get
        {
            Bot1GetNextTimeCountDown();
            return bot1NextTimeCountDown;
        }
        set
        {
            bot1NextTimeCountDown = value;
            Bot1SetNextTimeCountDown();
        }
    }

    /// <summary>
    /// Kept in memory only, with no storage access on get or set.
    /// </summary>
    public int OnlineEventTimeDuration
    {
        get
        {
            return onlineEventTimeDuration;
        }
        set
        {
            onlineEventTimeDuration = value;
        }
    }

    /// <summary>
    /// Reads go to storage each time; writes persist at once.
    /// </summary>
    [ShowInInspector]
    [PropertyOrder(3)]
    public int NumberRocketInBattles
    {
        get
        {
            return GetNumberRocketInBattles();
        }
        set
        {
            numberRocketInBattles = value;
            SaveNumberRocketInBattles();
        }
    }

    /// <summary>
    /// Reads reload the stored flag; writes persist it at once.
    /// </summary>
    [ShowInInspector]
    [PropertyOrder(4)]
    public bool OnlineEventIsRunning
    {
        get
        {
            GetOnlineEventState();
            return onlineEventIsRunning;
        }
        set
        {
            onlineEventIsRunning = value;
            SaveOnlineEventState();
        }
    }

    /// <summary>
    /// Every assignment raises the change event, even one that keeps the same value.
    /// </summary>
    public int WinBattleEvent
    {
        get
        {
            return numberWinBattle;
        }
        set
        {
            numberWinBattle = value;
            EventManager.Instance.Raise(winBattleChangeEvent);
        }
    }
    #endregion

    #endregion

    #region GetSet.

    #region Func.
    /// <summary>
    /// The helpers below copy fields to and from ObscuredPrefs under PlayerPrefParams keys.
    /// </summary>
    private void GetStartTimeOnlineEvent()
    {
        startTimeOnlineEvent = ObscuredPrefs.GetInt(PlayerPrefParams.START_TIME_ONLINE_EVENT);
    }

    private void SetStartTimeOnlineEvent()
    {
        ObscuredPrefs.SetInt(PlayerPrefParams.START_TIME_ONLINE_EVENT, startTimeOnlineEvent);
    }

    private void Bot1GetNextTimeCountDown()
    {
        bot1NextTimeCountDown = ObscuredPrefs.GetInt(PlayerPrefParams.BOT1_TIME_COUNT_DOWN);
    }

    private void Bot1SetNextTimeCountDown()
    {
        ObscuredPrefs.SetInt(PlayerPrefParams.BOT1_TIME_COUNT_DOWN, bot1NextTimeCountDown);
    }

    private void GetOnlineEventState()
    {
        onlineEventIsRunning = ObscuredPrefs.GetBool(PlayerPrefParams.ONLINE_EVENT_STATE);
    }

    private void SaveOnlineEventState()
    {
        ObscuredPrefs.SetBool(PlayerPrefParams.ONLINE_EVENT_STATE, onlineEventIsRunning);
    }

    private void GetOnlineEventTimeDuration()
    {
        onlineEventTimeDuration = ObscuredPrefs.GetInt(PlayerPrefParams.ONLINE_EVENT_TIME_DURATION, 0);
    }

    private void SaveOnlineEventTimeDuration()
    {
        ObscuredPrefs.SetLong(PlayerPrefParams.ONLINE_EVENT_TIME_DURATION, onlineEventTimeDuration);
    }

    private void SetOnlineEventTimeDuration()
    {
        // Loads the default duration from the game config into the in-memory value.
        OnlineEventTimeDuration = GameManager.Instance.gameConfig.onlinEventTimeDuration;
    }

    private int GetNumberRocketInBattles()
    {
        numberRocketInBattles = ObscuredPrefs.GetInt(PlayerPrefParams.NUMBER_ROCKET_IN_BATTLES, 0);
        return numberRocketInBattles;
    }

    private void SaveNumberRocketInBattles()
    {
        ObscuredPrefs.SetInt(PlayerPrefParams.NUMBER_ROCKET_IN_BATTLES, numberRocketInBattles);
    }
    #endregion
    #endregion

    #region Register.
    /// <summary>
    /// The event lists are fixed at construction time; nowDay and timeNowDay read the clock each
    /// time, so every schedule check below compares against the current moment.
    /// </summary>
    private List<List<OnlineEvent>> onlineEventLists = GameManager.Instance.onlineEventConfig.OnlineEventLists;
    /// <summary>
    /// Reads the unbiased clock on every access, so two reads in one method can differ.
    /// </summary>
    DateTime nowDay => UnbiasedTime.Instance.Now();
    /// <summary>
    /// Tolerance in seconds: an event counts as started up to this long before its start midnight.
    /// </summary>
    int deltaTime = 20;
    int timeNowDay => (int)TimeUtils.ConvertToTimeInSecond(UnbiasedTime.Instance.Now());
    /// <summary>
    /// Processes and events are created before RegisterEvent subscribes to them.
    /// CheckOnlineEventWhenOpenApp runs last because it may launch processes whose callbacks must
    /// already be attached. The field initializer above needs GameManager.Instance to exist.
    /// </summary>
    public OnlineEventProfile(PlayerProfile baseProfile)
    {
        this.baseProfile = baseProfile; //Init.
        onlineCountDownProgress = new CountDownProcess();
        nextOnlineCountDownProgress = new CountDownProcess();
        bot1CountDownProgress = new CountDownProcess();
        bot2CountDownProgress = new CountDownProcess();
        numRocketChangeEvent = new NumberRocketChangeEvent();
        onlineCountDownEvent = new OnlineCountDownEvent();
        winBattleChangeEvent = new WinBattleChangeEvent();
        onlineEventStart = new OnlineEventStart();
        onlineEventFinish = new OnlineEventFinish();
        botLogicProfile = new BotLogicProfile();
        waitEndOfFrame = new WaitForEndOfFrame();
        RegisterEvent();
        CheckOnlineEventWhenOpenApp();
    }
    #endregion

    #region Event.
    private void RegisterEvent()
    {
        EventManager.Instance.AddListener<Match3LevelChangeEvent>(MatchThreeLevelChangeCallback);
        EventManager.Instance.AddListener<WinBattleChangeEvent>(WinBattleEventCallback);
        onlineCountDownProgress.TimeUpdateCallback += OnlineEventTimeDurationUpdate;
        onlineCountDownProgress.TerminateCallback += OnlineEventTimeDurationFinish;
        nextOnlineCountDownProgress.TimeUpdateCallback += NextOnlineEventTimeDurationUpdate;
        nextOnlineCountDownProgress.TerminateCallback += NextOnlineEventTimeDurationFinish;
        bot1CountDownProgress.TimeUpdateCallback += Bot1TimeDurationUpdate;
        bot1CountDownProgress.TerminateCallback += Bot1TimeDurationFinish;
        bot2CountDownProgress.TimeUpdateCallback += Bot2TimeDurationUpdate;
        bot2CountDownProgress.TerminateCallback += Bot2TimeDurationFinish;
    }

    public void RemoveEventListener()
    {
        // Detaches every subscription so the shared EventManager and the processes stop calling
        // this instance.
        EventManager.Instance.RemoveListener<Match3LevelChangeEvent>(MatchThreeLevelChangeCallback);
        EventManager.Instance.RemoveListener<WinBattleChangeEvent>(WinBattleEventCallback);
        onlineCountDownProgress.TimeUpdateCallback -= OnlineEventTimeDurationUpdate;
        onlineCountDownProgress.TerminateCallback -= OnlineEventTimeDurationFinish;
        nextOnlineCountDownProgress.TimeUpdateCallback -= NextOnlineEventTimeDurationUpdate;
        nextOnlineCountDownProgress.TerminateCallback -= NextOnlineEventTimeDurationFinish;
        bot1CountDownProgress.TimeUpdateCallback -= Bot1TimeDurationUpdate;
        bot1CountDownProgress.TerminateCallback -= Bot1TimeDurationFinish;
        bot2CountDownProgress.TimeUpdateCallback -= Bot2TimeDurationUpdate;
        bot2CountDownProgress.TerminateCallback -= Bot2TimeDurationFinish;
    }
    #endregion
}
