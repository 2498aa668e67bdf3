/*
 * Tracks one timed power-up slot per PowerUpType value, keeping for each slot the active power-up
 * id (0 when none) and its remaining seconds, both stored through ObscuredPrefs under per-player
 * keys. On construction and on resume, the slots are reloaded and the seconds since the last
 * recorded exit are subtracted, which clears any slot that ran out. StartPowerUp fills a free slot
 * from GameManager's power-up data. Update counts active slots down once per accumulated second
 * and raises a per-slot event on each tick, and SaveCountDownTime writes the state back when the
 * application pauses.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using ValtaRa.Extensions;
using CalreVex;
using System;
using UnityEngine;

public class PowerUpProfile
{
    /// <summary>
    /// Slot i holds power-up type i + 1, so every lookup below converts a type to an index by
    /// subtracting 1; values are remaining seconds.
    /// </summary>
    private ObscuredLong[] powerUpCountDownTimeArr;
    private ObscuredInt[] curPowerUpIdArr;
    private PowerUpCountTimeEvent[] countTimeEventArr;
    private PlayerProfile baseProfile;
    private PowerUpUsedEvent powerUpUsedEvent;
    private int powerUpLength;
    /// <summary>
    /// Holds the fraction of a second not yet spent on a countdown tick.
    /// </summary>
    private float timer = 0;
    public PowerUpProfile(PlayerProfile baseProfile)
    {
        this.baseProfile = baseProfile;
        powerUpUsedEvent = new PowerUpUsedEvent();
        // The slot count is the number of PowerUpType values, so adding an enum value adds a slot.
        powerUpLength = Enum.GetValues(typeof(PowerUpType)).Length;
        powerUpCountDownTimeArr = new ObscuredLong[powerUpLength];
        curPowerUpIdArr = new ObscuredInt[powerUpLength];
        countTimeEventArr = new PowerUpCountTimeEvent[powerUpLength];
        GetPowerUpCountDownTime();
    }

    private void GetPowerUpCountDownTime()
    {
        var key = string.Empty;
        // The exit time defaults to the current time, so a missing value gives a gap of zero and
        // the loaded countdowns are kept as stored.
        ulong lastQuitMaxValue = ObscuredPrefs.GetULong(PlayerPrefParams.LAST_EXIT_TIME, TimeUtils.ConvertToTimeInSecond(UnbiasedTime.Instance.Now()));
        var currentTimeMaxValue = TimeUtils.ConvertToTimeInSecond(UnbiasedTime.Instance.Now());
        var diff = (long)(currentTimeMaxValue - lastQuitMaxValue);
        for (int i = 0; i < powerUpLength; i++)
        {
            key = baseProfile.GetPlayerPrefKey(new string[] { PlayerPrefParams.POWER_UP_TIME, i.ToString() });
            powerUpCountDownTimeArr[i] = ObscuredPrefs.GetLong(key, (long)0);
            key = baseProfile.GetPlayerPrefKey(new string[] { PlayerPrefParams.POWER_UP_ID, i.ToString() });
            curPowerUpIdArr[i] = ObscuredPrefs.GetInt(key, 0);
            countTimeEventArr[i] = new PowerUpCountTimeEvent();
            countTimeEventArr[i].Type = (PowerUpType)(byte)(i + 1);
            if (curPowerUpIdArr[i] > 0)
            {
                // Only slots with an active id are aged by the offline gap; for example, 3600
                // stored seconds after 1000 seconds away leaves 2600, and 3600 seconds away clears
                // the slot.
                var time = (long)powerUpCountDownTimeArr[i] - diff;
                if (time <= 0)
                {
                    powerUpCountDownTimeArr[i] = 0;
                    curPowerUpIdArr[i] = 0;
                }
                else
                {
                    powerUpCountDownTimeArr[i] = time;
                }
            }
        }
    }
    public bool IsOwnedPowerUp()
    {
        foreach(var i in curPowerUpIdArr)
        {
            Debug.Log($"<color=gray>->{i}</color>");
        }
        return false;
    }
    public int GetCurrentPowerUpId(PowerUpType powerupType)
    {
        // Returns 0 when no power-up of this type is running.
        return curPowerUpIdArr[(byte)powerupType - 1];
    }

    public int GetCurrentTimePowerup(PowerUpType powerupType)
    {
        // CurrentTime is refreshed only by Update ticks, so right after loading or starting it
        // holds whatever a new event carries.
        return (int)countTimeEventArr[(byte)powerupType -1].CurrentTime;
    }

    public bool IsInfinity(int powerUpId)
    {
        // Power-up infos are indexed by id - 1; the result is true while any power-up of the same
        // type is active, not only this id.
        var powerUpInfo = GameManager.Instance.PowerUpData.powerUpInfos[powerUpId - 1];
        if(curPowerUpIdArr[powerUpInfo.Type - 1] <= 0)
        {
            return false;
        }
        return true;
    }


    public bool StartPowerUp(int powerUpId)
    {
        var powerUpInfo = GameManager.Instance.PowerUpData.powerUpInfos[powerUpId - 1];

        // An occupied slot is not stacked or extended; the power-up goes to the mailbox instead
        // and the call reports false.
        if (curPowerUpIdArr[powerUpInfo.Type - 1] > 0)
        {
            baseProfile.MailBoxProfile.AddMailPowerUp((PoweUpTypeEvent)(byte)powerUpInfo.Id, powerUpInfo.Name, powerUpInfo.AffectedTimeInHours);
            return false;
        }
        curPowerUpIdArr[powerUpInfo.Type - 1] = powerUpInfo.Id;
        // Only the id is written at once; the remaining time reaches ObscuredPrefs only through
        // SaveCountDownTime.
        ObscuredPrefs.SetInt(baseProfile.GetPlayerPrefKey(new string[] { PlayerPrefParams.POWER_UP_ID, (powerUpInfo.Type - 1).ToString() }), powerUpInfo.Id);
        // For example, AffectedTimeInHours of 2 gives 2 × secondsPerHour = 7200 seconds.
        long secondTime = powerUpInfo.AffectedTimeInHours * TimeUtils.secondsPerHour;
        powerUpCountDownTimeArr[powerUpInfo.Type - 1] = secondTime;
        countTimeEventArr[powerUpInfo.Type - 1] = new PowerUpCountTimeEvent();
        countTimeEventArr[powerUpInfo.Type - 1].Type = (PowerUpType)(byte)powerUpInfo.Type;
        // The same event instance is reused for every start, with only its Id overwritten.
        powerUpUsedEvent.Id = powerUpInfo.Id;
        EventManager.Instance.Raise(powerUpUsedEvent);
        return true;
    }

    public void SaveCountDownTime()
    {
        var key = string.Empty;
        for (int i = 0; i < powerUpCountDownTimeArr.Length; i++)
        {
            ObscuredPrefs.SetLong(baseProfile.GetPlayerPrefKey(new string[] { PlayerPrefParams.POWER_UP_TIME, i.ToString() }), powerUpCountDownTimeArr[i]);
            ObscuredPrefs.SetInt(baseProfile.GetPlayerPrefKey(new string[] { PlayerPrefParams.POWER_UP_ID, i.ToString() }), curPowerUpIdArr[i]);
        }
    }

    private void OnCountDownFinish(int index)
    {
        curPowerUpIdArr[index] = 0;
        powerUpCountDownTimeArr[index] = 0;
    }

    public void OnPauseApplication(bool isPause)
    {
        if (isPause)
        {
            // Pausing saves the current state, and resuming reloads it through
            // GetPowerUpCountDownTime, which subtracts the time away again and recreates the
            // per-slot events.
            SaveCountDownTime();
        }
        else
        {
            GetPowerUpCountDownTime();
        }
    }

    public ObscuredInt[] CurPowerUpIdArr
    {
        get
        {
            return curPowerUpIdArr;
        }
    }
    public void Update(float deltaTime)
    {
        timer += deltaTime;
        if(timer >= 1)
        {
            // Subtracting 1 instead of resetting keeps the remainder, so a 1.3 total leaves 0.3.
            // At most one second is ticked per call, so a deltaTime of 2.5 leaves 1.5 for the next
            // call.
            timer--;
            for (int i = 0; i < powerUpCountDownTimeArr.Length; i++)
            {
                if ((long)powerUpCountDownTimeArr[i] > 0)
                {
                    powerUpCountDownTimeArr[i]--;
                    countTimeEventArr[i].CurrentTime = powerUpCountDownTimeArr[i];
                    EventManager.Instance.Raise(countTimeEventArr[i]);
                    // A slot that reaches 0 has its id cleared as well, after the final tick event
                    // has been raised with CurrentTime 0.
                    if ((long)powerUpCountDownTimeArr[i] <= 0)
                    {
                         OnCountDownFinish(i);
                    }
                }
            }
        }          
    }
    public void AddUserEvaluatePowerupList()
    {
        // The last argument is Item2 when the base profile's isUsedPowerUp is set and Item1
        // otherwise; the other arguments are the same in both branches.
        if (baseProfile.isUsedPowerUp)
            GameManager.Instance.PlayerProfile.ownerdPowerUpList.AddValueToList(5, GameManager.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete,(int) CalreVex.User_Test_Method.Item2);
        else
            GameManager.Instance.PlayerProfile.ownerdPowerUpList.AddValueToList(5, GameManager.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete, (int)CalreVex.User_Test_Method.Item1
                );
    }
}
