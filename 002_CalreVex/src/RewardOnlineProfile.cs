/*
 * Runs two per-day cooldowns for the player, the online gift timer and the lucky spin timer. Each
 * runs as a countdown process launched on GameManager's processor and is reported through one
 * reused event object. The constructor hooks the update and finish callbacks before calling
 * InitOnlineGift and InitLuckySpinCoolDownTime, so the callbacks are attached before either
 * process can start. Both timers reset their daily counters when the stored day differs from the
 * current unbiased date. Both raise a cooldown of -1 with the finished flag false once the day's
 * allowance is used up. Remaining online gift seconds are written back to the player profile on
 * every tick, so a restart on the same day resumes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using ValtaRa.Process;
using UnityEngine;

public class RewardOnlineProfile
{
    private PlayerProfile baseProfile;
    private GameManager controller;
    /// <summary>
    /// The online gift uses CountDownProcessPause while the spin uses CountDownProcess.
    /// </summary>
    private CountDownProcessPause     onlineCountDownProcess;
    private OnlineGiftEvent onlineGiftEvent;
    private CountDownProcess spinCountDownProcess;
    private LuckySpinCountDownEvent luckySpinCountDownEvent;

    public RewardOnlineProfile(PlayerProfile playerProfile)
    {
        baseProfile = playerProfile;
        controller = GameManager.Instance;
        onlineCountDownProcess = new CountDownProcessPause();
        onlineGiftEvent = new OnlineGiftEvent();
        onlineCountDownProcess.TimeUpdateCallback += OnlineGiftCoolDownTimeUpdated;
        onlineCountDownProcess.TerminateCallback += OnlineGiftCoolDownTimeFinished;

        luckySpinCountDownEvent = new LuckySpinCountDownEvent();
        spinCountDownProcess = new CountDownProcess();
        spinCountDownProcess.TimeUpdateCallback += SpinCoolDownTimeUpdated;
        spinCountDownProcess.TerminateCallback += SpinCoolDownTimeFinished;

        InitOnlineGift();
        InitLuckySpinCoolDownTime();
    }

    public void InitLuckySpinCoolDownTime()
    {
        DateTime lastTimeSpin = TimeUtils.ConvertToDateTimeLong(baseProfile.PlayerSpinLastTime);
        int countSpin = (int) baseProfile.PlayerSpinCount;
        int countVideoInDay = (int)baseProfile.DailyMissionProfile.WatchVideoInDayCount;
        DateTime now = UnbiasedTime.Instance.Now();
        long diffSeconds = 0;
        if (lastTimeSpin.Date == now.Date)
        {
            // A spin count at or past the number of cooldown entries means no spins are left
            // today, so -1 is reported and no countdown is launched.
            if (countSpin >= GameManager.Instance.luckyWheelTimeCooldownList.luckyWheelCooldownInfos.Count)
            {
                luckySpinCountDownEvent.CoolDownTimeCurrentEvent = -1;
                luckySpinCountDownEvent.FinishedCooldownTimeEvent = false;
                EventManager.Instance.Raise(luckySpinCountDownEvent);
                return;
            }
            // The cooldown entry is chosen by how many spins were made today. For example, a last
            // spin at 10:00 with an 1800-second entry gives a next spin at 10:30, and a check at
            // 10:10 launches a 1200-second countdown.
            baseProfile.NextSpinTime = lastTimeSpin.AddSeconds(GameManager.Instance.luckyWheelTimeCooldownList.luckyWheelCooldownInfos[countSpin].CoolDownTime);
        }
        else
        {
            // On a new day, both the spin count and the daily video count are reset to zero, and
            // the next spin becomes available immediately.
            countSpin = 0;
            countVideoInDay = 0;
            baseProfile.PlayerSpinCount = countSpin;
            baseProfile.DailyMissionProfile.WatchVideoInDayCount = countVideoInDay;
            baseProfile.NextSpinTime = now;
            luckySpinCountDownEvent.FinishedCooldownTimeEvent = true;
            EventManager.Instance.Raise(luckySpinCountDownEvent);
        }
        if (now >= baseProfile.NextSpinTime)
        {
            diffSeconds = 0;
        }
        else
        {
            var time = (baseProfile.NextSpinTime - now);
            diffSeconds = (long)time.TotalSeconds;
        }

        if (diffSeconds > 0)
        {
            // The countdown takes whole seconds, so a fraction of a second left over is dropped.
            spinCountDownProcess.SetInfo((int)diffSeconds, 0);
            controller.Processor.LaunchProcess(spinCountDownProcess);
        }
        else
        {
            luckySpinCountDownEvent.FinishedCooldownTimeEvent = true;
            EventManager.Instance.Raise(luckySpinCountDownEvent);
        }
    }

    private void SpinCoolDownTimeUpdated(int _currentValue)
    {
        luckySpinCountDownEvent.CoolDownTimeCurrentEvent = _currentValue;
        // The remaining seconds are mirrored into the profile's CountDownTimeFree and reset to 0
        // when the countdown finishes.
        baseProfile.CountDownTimeFree = _currentValue;
        if (luckySpinCountDownEvent.FinishedCooldownTimeEvent)
        {
            luckySpinCountDownEvent.FinishedCooldownTimeEvent = false;
        }
        EventManager.Instance.Raise(luckySpinCountDownEvent);
    }

    private void SpinCoolDownTimeFinished()
    {
        baseProfile.CountDownTimeFree = 0;
        luckySpinCountDownEvent.FinishedCooldownTimeEvent = true;
        EventManager.Instance.Raise(luckySpinCountDownEvent);
    }

    public void InitOnlineGift()
    {
        // Scans from the end for the last entry whose status equals 2, and raises
        // OnlineClaimedCount to that entry's one-based position if the count is lower; an entry at
        // index 3 gives a count of at least 4.
        for (int i = baseProfile.PlayerOnlineStatusList.Length; i > 0; i--)
        {
            if (baseProfile.PlayerOnlineStatusList[i - 1] == 2)
            {
                if (i >= baseProfile.OnlineClaimedCount)
                {
                    baseProfile.OnlineClaimedCount = i;
                }
                break;
            }
        }
        // Online Gif limit login
        SetOnlineGifCoolDownTime();
    }

    private void SetOnlineGifCoolDownTime()
    {
        // The stored value is when the cooldown ends, so the day is taken from when it was set or
        // last saved with time left, or from its end once it had passed.
        DateTime lastTimeLogin = TimeUtils.ConvertToDateTimeLong(baseProfile.LastTimeOnlineGiftLogin - Math.Max(baseProfile.GetOnlineGiftSeconds, 0L));
        DateTime now = UnbiasedTime.Instance.Now();
        long diffSeconds = 0;
        // A different day resets every gift's status and the claimed count, and restarts the
        // cooldown at the first gift's TimeInSecs.
        if (lastTimeLogin.Date != now.Date)
        {
            // The loop runs over the gift info count, so PlayerOnlineStatusList must have at least
            // that many entries.
            for (int i = 0; i < GameManager.Instance.OnlineGiftInfoData.onlineGiftInfos.Count; i++)
            {
                baseProfile.PlayerOnlineStatusList[i] = OnlineGiftStatus.NotReach;
            }
            baseProfile.OnlineClaimedCount = 0;
            diffSeconds = GameManager.Instance.OnlineGiftInfoData.onlineGiftInfos[0].TimeInSecs;
            baseProfile.GetOnlineGiftSeconds = diffSeconds;
            lastTimeLogin = now;
            baseProfile.LastTimeOnlineGiftLogin = TimeUtils.ConvertToTimeInSecondLong(now);
        }
        else
        {
            diffSeconds = baseProfile.GetOnlineGiftSeconds;
        }

        // Stores the moment the cooldown ends. For example, 600 seconds left at time T stores T +
        // 600, which the computation above turns back into T.
        baseProfile.LastTimeOnlineGiftLogin = TimeUtils.ConvertToTimeInSecondLong(now.AddSeconds(diffSeconds));

        // Once every gift is claimed, the timer is disabled with -1 even though a cooldown value
        // was computed and stored above.
        if (baseProfile.OnlineClaimedCount >= GameManager.Instance.OnlineGiftInfoData.onlineGiftInfos.Count)
        {
            // Disable
            onlineGiftEvent.FinishedCooldownTimeOnlineGiftEvent = false;
            onlineGiftEvent.CoolDownOnlineGiftEvent = -1;
            EventManager.Instance.Raise(onlineGiftEvent);
            return;
        }
        if (diffSeconds > 0)
        {
            onlineCountDownProcess.SetInfo((int)diffSeconds, 0);
            controller.Processor.LaunchProcess(onlineCountDownProcess);
        }
        else
        {
            // With no time left, the finish path runs through the same one-frame-delayed coroutine
            // as a completed countdown.
            controller.StartCoroutine(Finished());
        }
    }

    private void OnlineGiftCoolDownTimeUpdated(int _currentValue)
    {
        onlineGiftEvent.CoolDownOnlineGiftEvent = _currentValue;
        if (onlineGiftEvent.FinishedCooldownTimeOnlineGiftEvent)
        {
            onlineGiftEvent.FinishedCooldownTimeOnlineGiftEvent = false;
        }
        EventManager.Instance.Raise(onlineGiftEvent);
        // Saving the remaining seconds on each tick is what lets SetOnlineGifCoolDownTime resume
        // the countdown on the same day.
        baseProfile.GetOnlineGiftSeconds = _currentValue;
    }

    private IEnumerator Finished()
    {
        // The finished event and the status change are deferred by one frame through GameManager's
        // coroutine runner.
        yield return WaitUtils.WaitForFrame;

        onlineGiftEvent.FinishedCooldownTimeOnlineGiftEvent = true;
        EventManager.Instance.Raise(onlineGiftEvent);

        //update status data

        baseProfile.PlayerOnlineStatusList[baseProfile.OnlineClaimedCount] = OnlineGiftStatus.Reach;
        // The gift at position OnlineClaimedCount becomes reachable, and the count itself is not
        // advanced here.
        baseProfile.GetOnlineGiftSeconds = 0;
    }

    private void OnlineGiftCoolDownTimeFinished()
    {
        controller.StartCoroutine(Finished());
    }
}
