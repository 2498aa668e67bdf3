/*
 * Tracks a timed win-series event for one player: a battle win counter, running and finished
 * flags, and two countdowns. One countdown covers the event's remaining time, the other the wait
 * until the next event may open. The constructor wires the countdown callbacks, converts day-based
 * config durations to seconds, loads saved state, then reconciles it with the current UnbiasedTime
 * in CheckTimeLogin. An event normally starts at midnight of its day, runs
 * winSeriesEventTimeDurationSetting seconds, and the next one is due combackEventTimeDuration
 * after it ends. Countdowns launch through GameManager's Processor after the current frame, and
 * changes are announced through EventManager. Flags, counter and start time persist only when
 * SaveFile is called.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using ValtaRa.Process;
using UnityEngine;

public class WinSeriesEventProfile
{
    private PlayerProfile baseProfile;
    private int winSeriesEventStartTime;
    /// <summary>
    /// Holds an absolute time in seconds when read from or written to WIN_SERIES_EVENT_NEXT_TIME.
    /// It holds a remaining duration when passed to the next-time countdown.
    /// </summary>
    private int nextTimeWinSeriesEventTimeDuration;
    private int winSeriesEventTimeDurationSetting;
    private int combackEventTimeDuration;
    private CountDownProcess winSeriesCountDownProgress;
    private CountDownProcess winSeriesCountDownProgressNextTime;
    private FinishWinSeriesEventMessage finishWinSeriesMessage;
    private StartWinSeriesEventMessage startWinSeriesEventMessage;
    private DurationTimeEventMessage durationTimeEventMessage;
    private WaitForEndOfFrame waitEndFrame;
    public int NumberWinSeriesBattle { get; set; }
    public bool WinSeriesEventIsRunning { get; set; }
    public bool WinSeriesEventIsFinish { get; set; }
    /// <summary>
    /// Remaining seconds of the running event, refreshed on every countdown tick.
    /// </summary>
    public int WinSeriesEventTimeDutation { get; set; }

    public WinSeriesEventProfile(PlayerProfile profile)
    {
        baseProfile = profile;
        waitEndFrame = new WaitForEndOfFrame();
        winSeriesCountDownProgress = new CountDownProcess();
        winSeriesCountDownProgressNextTime = new CountDownProcess();
        startWinSeriesEventMessage = new StartWinSeriesEventMessage();
        finishWinSeriesMessage = new FinishWinSeriesEventMessage();
        durationTimeEventMessage = new DurationTimeEventMessage();
        winSeriesCountDownProgress.TimeUpdateCallback += TimeDurationWinSeriesEventUpdate;
        winSeriesCountDownProgress.TerminateCallback += TimeDurationWinSeriesEventFinish;
        winSeriesCountDownProgressNextTime.TimeUpdateCallback += TimeDurationWinSeriesEventNextTimeUpdate;
        winSeriesCountDownProgressNextTime.TerminateCallback += TimeDurationWinSeriesEventNextTimeFinish;
        // Day settings become seconds, for example 2 days becomes 2 × TimeUtils.secondsPerDay. The
        // int cast drops any fractional second.
        winSeriesEventTimeDurationSetting = (int)(SerializedSingleton<GameManager>.Instance.gameConfig.winSeriesEventTimeDurationInDay * TimeUtils.secondsPerDay);
        combackEventTimeDuration = (int)(SerializedSingleton<GameManager>.Instance.gameConfig.comebackNextWinSeriesEventTimeDurationInDay * TimeUtils.secondsPerDay);
        // GetDataFile must run first because CheckTimeLogin reads the flags and start time it
        // loads.
        GetDataFile();
        CheckTimeLogin();
    }

    private IEnumerator CoStartWinSeriesEvent()
    {
        // The countdown launch and the start message wait until the current frame has ended,
        // instead of running inside the caller.
        yield return waitEndFrame;
        winSeriesCountDownProgress.SetInfo(WinSeriesEventTimeDutation, 0);
        SerializedSingleton<GameManager>.Instance.Processor.LaunchProcess(winSeriesCountDownProgress);
        EventManager.Instance.Raise(startWinSeriesEventMessage);
    }

    private IEnumerator CoStartWinSeriesEventNextTime()
    {
        yield return waitEndFrame;
        winSeriesCountDownProgressNextTime.SetInfo(nextTimeWinSeriesEventTimeDuration, 0);
        SerializedSingleton<GameManager>.Instance.Processor.LaunchProcess(winSeriesCountDownProgressNextTime);
    }

    private void GetDataFile()
    {
        // The battle counter uses plain PlayerPrefs while the other values use ObscuredPrefs.
        // SaveFile writes each with the same API it is read with here.
        WinSeriesEventIsRunning = ObscuredPrefs.GetBool(PlayerPrefParams.WIN_SERIES_EVENT_IS_RUNNING);
        WinSeriesEventIsFinish = ObscuredPrefs.GetBool(PlayerPrefParams.WIN_SERIES_EVENT_IS_FINISH);
        winSeriesEventStartTime = ObscuredPrefs.GetInt(PlayerPrefParams.WIN_SERIES_EVENT_START_TIME);
        NumberWinSeriesBattle = PlayerPrefs.GetInt(PlayerPrefParams.NUMBER_WIN_SERIES_BATTLE);
    }

    private void CheckTimeLogin()
    {
        // With no stored start time or a level below the opening level, the counter is zeroed, the
        // event is marked not running, and no countdown starts.
        if (!ObscuredPrefs.HasKey(PlayerPrefParams.WIN_SERIES_EVENT_START_TIME) || !CheckOpenEventMatch3Level())
        {
            ResetWinSeriesEvent();
            WinSeriesEventIsRunning = false;
            return;
        }

        nextTimeWinSeriesEventTimeDuration = ObscuredPrefs.GetInt(PlayerPrefParams.WIN_SERIES_EVENT_NEXT_TIME);
        var dateTimeNow = UnbiasedTime.Instance.Now();
        var currentTimeInSecond = (int)TimeUtils.ConvertToTimeInSecond(dateTimeNow);
        // A running event still inside its window resumes with the remaining seconds. An expired
        // running event either waits for the stored next time or restarts from today's midnight. A
        // stopped event does the same check against the stored next time.
        if (WinSeriesEventIsRunning)
        {
            if (currentTimeInSecond < winSeriesEventStartTime + winSeriesEventTimeDurationSetting)
            {
                // For example, start 1000, duration 86400 and now 50000 leave 37400 seconds.
                WinSeriesEventTimeDutation = winSeriesEventStartTime + winSeriesEventTimeDurationSetting - currentTimeInSecond;
                durationTimeEventMessage.CountDownCurrentEventTime = WinSeriesEventTimeDutation;
                EventManager.Instance.Raise(durationTimeEventMessage);
                SerializedSingleton<GameManager>.Instance.StartCoroutine(CoStartWinSeriesEvent());
            }
            else
            {
                // The start time is restamped to today's midnight before choosing, and is saved in
                // both sub-branches.
                winSeriesEventStartTime = (int)TimeUtils.GetMidnightTimeOfDate(dateTimeNow);
                ObscuredPrefs.SetInt(PlayerPrefParams.WIN_SERIES_EVENT_START_TIME, winSeriesEventStartTime);
                if (currentTimeInSecond < nextTimeWinSeriesEventTimeDuration)
                {
                    WinSeriesEventIsRunning = false;
                    WinSeriesEventIsFinish = true;
                    nextTimeWinSeriesEventTimeDuration = nextTimeWinSeriesEventTimeDuration - currentTimeInSecond;
                    SerializedSingleton<GameManager>.Instance.StartCoroutine(CoStartWinSeriesEventNextTime());
                }
                else
                {
                    WinSeriesEventIsRunning = true;
                    WinSeriesEventIsFinish = false;
                    ResetWinSeriesEvent();
                    WinSeriesEventTimeDutation = winSeriesEventStartTime + winSeriesEventTimeDurationSetting - currentTimeInSecond;
                    // The stored next time is the new event's end plus the comeback wait.
                    nextTimeWinSeriesEventTimeDuration = winSeriesEventStartTime + winSeriesEventTimeDurationSetting + combackEventTimeDuration;
                    ObscuredPrefs.SetInt(PlayerPrefParams.WIN_SERIES_EVENT_NEXT_TIME, nextTimeWinSeriesEventTimeDuration);
                    SerializedSingleton<GameManager>.Instance.StartCoroutine(CoStartWinSeriesEvent());
                }
            }
        }
        else
        {
            var nextTime = ObscuredPrefs.GetInt(PlayerPrefParams.WIN_SERIES_EVENT_NEXT_TIME);
            if (currentTimeInSecond < nextTime)
            {
                nextTimeWinSeriesEventTimeDuration = nextTime - currentTimeInSecond;
                SerializedSingleton<GameManager>.Instance.StartCoroutine(CoStartWinSeriesEventNextTime());
            }
            else
            {
                WinSeriesEventIsRunning = true;
                WinSeriesEventIsFinish = false;
                ResetWinSeriesEvent();
                winSeriesEventStartTime = (int)TimeUtils.GetMidnightTimeOfDate(dateTimeNow);
                ObscuredPrefs.SetInt(PlayerPrefParams.WIN_SERIES_EVENT_START_TIME, winSeriesEventStartTime);
                ObscuredPrefs.SetInt(PlayerPrefParams.WIN_SERIES_EVENT_NEXT_TIME, winSeriesEventStartTime + winSeriesEventTimeDurationSetting + combackEventTimeDuration);
                WinSeriesEventTimeDutation = winSeriesEventStartTime + winSeriesEventTimeDurationSetting - currentTimeInSecond;
                SerializedSingleton<GameManager>.Instance.StartCoroutine(CoStartWinSeriesEvent());
            }
        }
    }

    /// <summary>
    /// Runs when the event countdown ends or is terminated. Before the scheduled end, meaning an
    /// early milestone stop, the next event is set to next midnight plus the comeback wait. For
    /// example, an event cut short on day D reopens at midnight of D+1 plus
    /// combackEventTimeDuration. Otherwise the stored next time is used. Either way it starts the
    /// wait countdown and raises the finish message.
    /// </summary>
    private void TimeDurationWinSeriesEventFinish()
    {
        WinSeriesEventIsRunning = false;
        WinSeriesEventIsFinish = true;
        var dateTimeNow = UnbiasedTime.Instance.Now();
        var currentTimeInSecond = (int)TimeUtils.ConvertToTimeInSecond(dateTimeNow);
        if (currentTimeInSecond < (winSeriesEventStartTime + winSeriesEventTimeDurationSetting))
        {
            var midnightNextDay = (int)TimeUtils.GetMidnightTimeOfDate(dateTimeNow.AddDays(1));
            var nextTime = midnightNextDay + combackEventTimeDuration;
            ObscuredPrefs.SetInt(PlayerPrefParams.WIN_SERIES_EVENT_NEXT_TIME, nextTime);
            nextTimeWinSeriesEventTimeDuration = nextTime - currentTimeInSecond;
        }
        else if (currentTimeInSecond >= (winSeriesEventStartTime + winSeriesEventTimeDurationSetting))
        {
            var nextTime = ObscuredPrefs.GetInt(PlayerPrefParams.WIN_SERIES_EVENT_NEXT_TIME);
            nextTimeWinSeriesEventTimeDuration = nextTime - currentTimeInSecond;
        }
        SerializedSingleton<GameManager>.Instance.StartCoroutine(CoStartWinSeriesEventNextTime());
        EventManager.Instance.Raise(finishWinSeriesMessage);
    }

    /// <summary>
    /// Mirrors each countdown tick into the property and into the duration message listeners
    /// receive.
    /// </summary>
    private void TimeDurationWinSeriesEventUpdate(int current)
    {
        WinSeriesEventTimeDutation = current;
        durationTimeEventMessage.CountDownCurrentEventTime = current;
        EventManager.Instance.Raise(durationTimeEventMessage);
    }

    /// <summary>
    /// When the wait ends and no event is running, the finished flag is cleared and a new event is
    /// started.
    /// </summary>
    private void TimeDurationWinSeriesEventNextTimeFinish()
    {
        if (!WinSeriesEventIsRunning)
        {
            WinSeriesEventIsRunning = false;
            WinSeriesEventIsFinish = false;
            CheckOpenWinSeriesWhenNextTimeFinish();
        }
    }

    void TimeDurationWinSeriesEventNextTimeUpdate(int current)
    {
    }

    /// <summary>
    /// Opens an event only when none is running, the level is high enough and the current cycle is
    /// not finished. The start is stamped at today's midnight, so the event runs the full duration
    /// minus the time already elapsed today.
    /// </summary>
    public void CheckOpenEventWinSeries()
    {
        if (!WinSeriesEventIsRunning && CheckOpenEventMatch3Level() && !WinSeriesEventIsFinish)
        {
            ResetWinSeriesEvent();
            var dateTimeNow = UnbiasedTime.Instance.Now();
            var currentTimeInSecond = (int)TimeUtils.ConvertToTimeInSecondLong(dateTimeNow);
            winSeriesEventStartTime = (int)TimeUtils.GetMidnightTimeOfDate(dateTimeNow);
            ObscuredPrefs.SetInt(PlayerPrefParams.WIN_SERIES_EVENT_START_TIME, winSeriesEventStartTime);
            WinSeriesEventTimeDutation = winSeriesEventStartTime + winSeriesEventTimeDurationSetting - currentTimeInSecond;
            nextTimeWinSeriesEventTimeDuration = winSeriesEventStartTime + winSeriesEventTimeDurationSetting + combackEventTimeDuration;
            ObscuredPrefs.SetInt(PlayerPrefParams.WIN_SERIES_EVENT_NEXT_TIME, nextTimeWinSeriesEventTimeDuration);
            WinSeriesEventIsRunning = true;
            SerializedSingleton<GameManager>.Instance.StartCoroutine(CoStartWinSeriesEvent());
        }
    }

    /// <summary>
    /// Unlike the other start paths, the start is the current second rather than midnight, so the
    /// new event gets the full configured duration.
    /// </summary>
    private void CheckOpenWinSeriesWhenNextTimeFinish()
    {
        ResetWinSeriesEvent();
        var currentTimeInSecond = (int)TimeUtils.ConvertToTimeInSecondLong(UnbiasedTime.Instance.Now());
        winSeriesEventStartTime = currentTimeInSecond;
        ObscuredPrefs.SetInt(PlayerPrefParams.WIN_SERIES_EVENT_START_TIME, currentTimeInSecond);
        WinSeriesEventTimeDutation = winSeriesEventTimeDurationSetting;
        var nextTime = currentTimeInSecond + winSeriesEventTimeDurationSetting + combackEventTimeDuration;
        ObscuredPrefs.SetInt(PlayerPrefParams.WIN_SERIES_EVENT_NEXT_TIME, nextTime);
        WinSeriesEventIsRunning = true;
        SerializedSingleton<GameManager>.Instance.StartCoroutine(CoStartWinSeriesEvent());
    }

    /// <summary>
    /// Once the counter exceeds finishMilestoneWinSeriesEvent, it terminates the event countdown.
    /// That countdown's TerminateCallback is wired to TimeDurationWinSeriesEventFinish.
    /// </summary>
    public void CheckEndWinSeriesEvent()
    {
        if (!WinSeriesEventIsRunning) return;
        if (NumberWinSeriesBattle > SerializedSingleton<GameManager>.Instance.gameConfig.finishMilestoneWinSeriesEvent) winSeriesCountDownProgress.Terminate();
    }

    public void AddWinSeriesEvent(int value = 1)
    {
        // The check runs before adding, so the counter can reach the info count plus value. With 5
        // infos and a counter of 5, it rises to 6 and then stops.
        if (WinSeriesEventIsRunning && NumberWinSeriesBattle <= SerializedSingleton<GameManager>.Instance.winSeriesEventInfoData.winSeriesEventInfos.Count) NumberWinSeriesBattle += value;
    }

    public void ResetWinSeriesEvent()
    {
        NumberWinSeriesBattle = 0;
    }

    public void ResetEvent()
    {
        // Keeps the count of a finished event and zeroes it otherwise.
        if (!WinSeriesEventIsFinish) NumberWinSeriesBattle = 0;
    }

    /// <summary>
    /// True when Match3Level is at or above openWinSeriesEventMatch3Level.
    /// </summary>
    public bool CheckOpenEventMatch3Level()
    {
        if (baseProfile.Match3Level < SerializedSingleton<GameManager>.Instance.gameConfig.openWinSeriesEventMatch3Level) return false;
        return true;
    }

    public void SaveFile()
    {
        // Nothing is saved until a start time key exists. The next-time key is written elsewhere,
        // at scheduling time.
        if (ObscuredPrefs.HasKey(PlayerPrefParams.WIN_SERIES_EVENT_START_TIME))
        {
            PlayerPrefs.SetInt(PlayerPrefParams.NUMBER_WIN_SERIES_BATTLE, NumberWinSeriesBattle);
            ObscuredPrefs.SetBool(PlayerPrefParams.WIN_SERIES_EVENT_IS_RUNNING, WinSeriesEventIsRunning);
            ObscuredPrefs.SetBool(PlayerPrefParams.WIN_SERIES_EVENT_IS_FINISH, WinSeriesEventIsFinish);
            ObscuredPrefs.SetInt(PlayerPrefParams.WIN_SERIES_EVENT_START_TIME, winSeriesEventStartTime);
        }
    }
}
