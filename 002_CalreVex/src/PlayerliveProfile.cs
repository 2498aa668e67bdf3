/*
 * Keeps the player's lives and the seconds until the next life. Every change to the count is
 * written to ObscuredPrefs under LIVE_COUNT and announced with a LiveCountChangeEvent. The owner
 * drives the countdown through Update, which raises a CountTimeEvent for each elapsed second and
 * grants a life at zero. OnPauseApplication saves the countdown with the exit time on leaving and
 * credits the lives earned meanwhile on return. While an InfinityLive power-up is current, or when
 * one is used, the count is set to the configured maximum and the countdown is cleared.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PlayerLiveProfile
{
    PlayerProfile baseProfile;

    private ObscuredInt liveCount;

    private ObscuredLong liveCountDownTime;

    private LiveCountChangeEvent liveEvent;

    private CountTimeEvent liveTimeCountDownEvent;

    float timer = 0;

    public ObscuredInt LiveCount
    {
        get
        {
            return this.liveCount;
        }

        set
        {
            // Persisting and raising the event come before the cooldown check. A drop below the
            // maximum with no countdown running then starts a full cooldown; for example, with a
            // maximum of 5 and a 30-minute cooldown, going from 5 to 4 sets 1800 seconds.
            liveCount = value;
            ObscuredPrefs.SetInt(PlayerPrefParams.LIVE_COUNT, liveCount);
            liveEvent.LiveCount = liveCount;
            EventManager.Instance.Raise(liveEvent);
            if (liveCount < SerializedSingleton<GameManager>.Instance.gameConfig.liveCountMax && liveCountDownTime <= 0)
            {
                liveCountDownTime = (long)(SerializedSingleton<GameManager>.Instance.gameConfig.liveCoolDownTimeInMins * TimeUtils.secondsPerMinute);
            }
        }
    }

    public ObscuredInt LiveCountDownTime
    {
        get
        {
            return liveCount;
        }
    }

    public ObscuredBool IsInfinityLive
    {
        get
        {
            // Infinite lives depend only on the power-up profile reporting a current InfinityLive
            // id above zero.
            return baseProfile.PowerUpProfile.GetCurrentPowerUpId(CalreVex.PowerUpType.InfinityLive) > 0;
        }
    }

    public PlayerLiveProfile(PlayerProfile baseProfile)
    {
        this.baseProfile = baseProfile;
        // With no stored count the player starts full; the countdown is not loaded here and stays
        // 0 until GetLiveAndCountDown runs on resume.
        this.liveCount = ObscuredPrefs.GetInt(PlayerPrefParams.LIVE_COUNT, SerializedSingleton<GameManager>.Instance.gameConfig.liveCountMax);
        liveEvent = new LiveCountChangeEvent();
        liveTimeCountDownEvent = new CountTimeEvent();
        EventManager.Instance.AddListener<PowerUpUsedEvent>(OnPowerUpUsed);
    }

    public void SaveCountDownTime()
    {
        ObscuredPrefs.SetLong(PlayerPrefParams.LIVE_COUNT_DOWN_TIME, liveCountDownTime);
        // Writes the same pair as the pausing branch of OnPauseApplication; GetLiveAndCountDown
        // later subtracts this exit time from the current unbiased time.
        ObscuredPrefs.SetULong(PlayerPrefParams.LAST_EXIT_TIME, TimeUtils.ConvertToTimeInSecond(UnbiasedTime.Instance.Now()));
    }

    void GetLiveAndCountDown()
    {
        if (IsInfinityLive)
        {
            LiveCount = SerializedSingleton<GameManager>.Instance.gameConfig.liveCountMax;
            liveCountDownTime = 0;
            return;
        }

        if (LiveCount >= SerializedSingleton<GameManager>.Instance.gameConfig.liveCountMax)
        {
            liveCountDownTime = 0;
            return;
        }

        liveCountDownTime = ObscuredPrefs.GetLong(PlayerPrefParams.LIVE_COUNT_DOWN_TIME, 0);
        // A missing exit time defaults to now, so the time away counts as zero.
        ulong lastExitTime = ObscuredPrefs.GetULong(PlayerPrefParams.LAST_EXIT_TIME, TimeUtils.ConvertToTimeInSecond(UnbiasedTime.Instance.Now()));

        ulong differenceBetweenTwoTime = TimeUtils.ConvertToTimeInSecond(UnbiasedTime.Instance.Now()) - lastExitTime;

        long liveCountDownTimeInSecond = liveCountDownTime - (long)differenceBetweenTwoTime;

        if (liveCountDownTimeInSecond <= 0)
        {
            LiveCount++;
            // Each further whole cooldown in the overshoot adds one more life. Example with an
            // 1800-second cooldown: a saved 600 seconds and 2700 seconds away give -2100. The
            // expired countdown adds one life, 2100 / 1800 adds one more, and 300 seconds are
            // already spent on the next.
            long liveIncreased = (long)Mathf.Abs(liveCountDownTimeInSecond) / (long)(SerializedSingleton<GameManager>.Instance.gameConfig.liveCoolDownTimeInMins * TimeUtils.secondsPerMinute);
            // Filling up this way ends the countdown instead of starting another.
            if (LiveCount + (int)liveIncreased >= SerializedSingleton<GameManager>.Instance.gameConfig.liveCountMax)
            {
                LiveCount = SerializedSingleton<GameManager>.Instance.gameConfig.liveCountMax;
                liveCountDownTime = 0;
            }
            else
            {
                LiveCount = LiveCount + (int)liveIncreased;
                // The part of the overshoot left after whole cooldowns is already spent on the next
                // cooldown, so the new remaining time is a cooldown less that part, 1500 seconds in
                // the example above.
                int coolDownInSeconds = SerializedSingleton<GameManager>.Instance.gameConfig.liveCoolDownTimeInMins * TimeUtils.secondsPerMinute;
                liveCountDownTime = (long)(coolDownInSeconds - Mathf.Abs(liveCountDownTimeInSecond) % coolDownInSeconds);
            }
        }
        else
        {
            liveCountDownTime = liveCountDownTimeInSecond;
        }
    }

    void OnLiveCountDownFinish()
    {
        if (IsInfinityLive)
        {
            LiveCount = SerializedSingleton<GameManager>.Instance.gameConfig.liveCountMax;
            liveCountDownTime = 0;
            return;
        }

        // AddLive goes through the setter, which already restarts a full cooldown when the count
        // is still below the maximum; the assignment below sets that same value.
        AddLive(1);
        if (LiveCount < SerializedSingleton<GameManager>.Instance.gameConfig.liveCountMax)
        {
            liveCountDownTime = (long)(SerializedSingleton<GameManager>.Instance.gameConfig.liveCoolDownTimeInMins * TimeUtils.secondsPerMinute);
        }
    }

    public long getTotalCountdownLiveTime()
    {
        // Time left on the life in progress plus one full cooldown for each other missing life.
        // Maximum 5, 2 lives, 600 seconds left and an 1800-second cooldown give 600 + 2 × 1800 =
        // 4200. At full lives the factor is -1, so a zero countdown yields minus one cooldown.
        return (long)liveCountDownTime + (long)((SerializedSingleton<GameManager>.Instance.gameConfig.liveCountMax - liveCount - 1) * (SerializedSingleton<GameManager>.Instance.gameConfig.liveCoolDownTimeInMins * TimeUtils.secondsPerMinute));
    }

    public void OnPauseApplication(bool isPause)
    {
        if (isPause)
        {
            ObscuredPrefs.SetLong(PlayerPrefParams.LIVE_COUNT_DOWN_TIME, liveCountDownTime);
            ObscuredPrefs.SetULong(PlayerPrefParams.LAST_EXIT_TIME, TimeUtils.ConvertToTimeInSecond(UnbiasedTime.Instance.Now()));
        }
        else
        {
            Debug.Log("PlayerProfile OnPauseApplication " + isPause);
            GetLiveAndCountDown();
        }
    }

    public void Update(float deltaTime)
    {
        if (liveCountDownTime > 0)
        {
            // Fractions carry over in timer, and at most one second is taken per call, so a long
            // frame's surplus is spent over the following calls.
            timer += deltaTime;
            if (timer >= 1f)
            {
                timer--;
                liveCountDownTime--;
                liveTimeCountDownEvent.CurrentTime = liveCountDownTime;
                EventManager.Instance.Raise(liveTimeCountDownEvent);
                if (liveCountDownTime <= 0)
                {
                    OnLiveCountDownFinish();
                }
            }
        }
    }

    void OnPowerUpUsed(PowerUpUsedEvent eventData)
    {
        // Event ids are 1-based indexes into powerUpInfos.
        if (SerializedSingleton<GameManager>.Instance.PowerUpData.powerUpInfos[eventData.Id-1].Type == (int)CalreVex.PowerUpType.InfinityLive)
        {
            LiveCount = SerializedSingleton<GameManager>.Instance.gameConfig.liveCountMax;
            liveCountDownTime = 0;
        }
    }

    public bool AddLive(int addedLive)
    {
        if (IsInfinityLive)
            return false;

        // A negative amount is allowed, but it fails and changes nothing if it would go below
        // zero; amounts past the maximum are clamped, so 4 + 3 with a maximum of 5 gives 5.
        if (LiveCount + addedLive < 0)
            return false;
        if (LiveCount + addedLive <= SerializedSingleton<GameManager>.Instance.gameConfig.liveCountMax)
            LiveCount = LiveCount + addedLive;
        else
            LiveCount = SerializedSingleton<GameManager>.Instance.gameConfig.liveCountMax;

        // Reaching the maximum cancels a running countdown. The nested call's AddLive(1) then
        // finds the count full and the countdown 0, so the chain stops there.
        if(LiveCount == SerializedSingleton<GameManager>.Instance.gameConfig.liveCountMax && liveCountDownTime > 0)
        {
            liveCountDownTime = 0;
            OnLiveCountDownFinish();
        }
        return true;
    }
    public bool DecreaseLive(int decreasedLive = 1)
    {
        // Under infinite lives spending succeeds and the count is left as it is.
        if (IsInfinityLive)
            return true;

        // Too few lives fails with the count unchanged; a successful drop goes through the setter,
        // which starts a cooldown if none is running.
        if (LiveCount - decreasedLive < 0)
            return false;
        LiveCount = LiveCount - decreasedLive;
        return true;
    }

}
