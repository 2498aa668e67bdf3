/*
 * Tracks a player's piggy bank balance and the timed phases around it, the first-time-purchase
 * bonus progress, and a daily special offer countdown, persisting each value through
 * ObscuredPrefs. Three stored timestamps (reset, collect, buy) decide the piggy bank phase.
 * DetectStatusPiggyBank maps the current time onto them, StartCountDown launches a
 * CountDownProcess to the end of that phase, and PiggyBankCoolDownTimeFinished acts on the phase
 * that ended and repeats the cycle. The special offer runs a separate countdown to each local
 * midnight that restarts itself. State changes reach listeners as PiggyBankEvent,
 * SpecialOfferEvent and FirstTimePurchaseEvent raised through EventManager.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using ValtaRa.Process;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PiggyBankEventProfile
{
    /// <summary>
    /// One countdown serves all three piggy bank phases. Its update and finish handlers are
    /// subscribed on every new instance, and PurcharseCallBack swaps it for a fresh one.
    /// </summary>
    private CountDownProcess piggyBankCountDownProcess;
    
    /// <summary>
    /// A single event object is reused, so fields set for one raise, such as IsBuyTimeEvent, carry
    /// over into later raises until they are overwritten.
    /// </summary>
    private PiggyBankEvent piggyBankEvent;

    private PlayerProfile baseProfile;

    /// <summary>
    /// Set by DetectStatusPiggyBank. StartCountDown and PiggyBankCoolDownTimeFinished branch on it,
    /// so it must be current before either runs.
    /// </summary>
    public CalreVex.PiggyBankStatus piggyBankStatus;

    private GameManager controller;

    //first time purchase
    private FirstTimePurchaseEvent firstTimePurchaseEvent;
    //special offer
    private SpecialOfferEvent specialOfferEvent;
    private CountDownProcess specialOfferCountDownProcess;


    public PiggyBankEventProfile(PlayerProfile playerProfile)
    {
        // Loads into the backing fields rather than the properties, so loading writes nothing back
        // and raises no FirstTimePurchaseEvent. firstTimePurchaseEvent is still null here, so a
        // stored true passed through the IsFirstTimePurchase setter would throw.
        baseProfile = playerProfile;
        currentDollarPiggyBank = ObscuredPrefs.GetInt(PlayerPrefParams.PLAYER_PREF_CURRENT_DOLLAR_PIGGY_BANK, 0);
        isEveryTimeBuy = ObscuredPrefs.GetBool(PlayerPrefParams.PLAYER_PREF_EVERY_TIME_PIGGY_BANK, false);
        resetTimeBank = ObscuredPrefs.GetLong(PlayerPrefParams.PLAYER_PREF_RESET_PIGGY_BANK, 0);
        collectTimePiggyBank = ObscuredPrefs.GetLong(PlayerPrefParams.PLAYER_PREF_COLLECT_TIME_PIGGY_BANK, 0);
        buyTimePiggyBank = ObscuredPrefs.GetLong(PlayerPrefParams.PLAYER_PREF_BUY_TIME_PIGGY_BANK, 0);
        isFirstTimePurchase = ObscuredPrefs.GetBool(PlayerPrefParams.PLAYER_PREF_IS_FIRST_TIME_PURCHASE, false);
        isFirstTimeClaimed = ObscuredPrefs.GetBool(PlayerPrefParams.PLAYER_PREF_IS_FIRST_TIME_PURCHASE_CLAIMED, false);
        firstTimePurcharseIndex = ObscuredPrefs.GetInt(PlayerPrefParams.PLAYER_PREF_IS_FIRST_TIME_PURCHASE_INDEX, 0);
        timeBonusInDay = ObscuredPrefs.GetLong(PlayerPrefParams.PLAYER_PREF_IS_SHOW_BONUS_FIRST_TIME_IN_DAY, 0);

        firstTimePurchaseEvent = new FirstTimePurchaseEvent();
        piggyBankEvent = new PiggyBankEvent();

        piggyBankCountDownProcess = new CountDownProcess();
        piggyBankCountDownProcess.TimeUpdateCallback += PiggyBankCoolDownTimeUpdated;
        piggyBankCountDownProcess.TerminateCallback += PiggyBankCoolDownTimeFinished;

        specialOfferEvent = new SpecialOfferEvent();
        specialOfferCountDownProcess = new CountDownProcess();
        specialOfferCountDownProcess.TimeUpdateCallback += SpecialOfferCoolDownTimeUpdated;
        specialOfferCountDownProcess.TerminateCallback += SpecialOfferCoolDownTimeFinished;


        // Must be assigned before InitPiggyBank below, which reads controller.PiggyBankData and
        // starts its coroutine on controller.
        controller = SerializedSingleton<GameManager>.Instance;

        InitPiggyBank();
        InitBonusFirstTimePurchase();
        
        StartCountdownSpecialOffer();
    }

    #region Private Method

    /// <summary>
    /// Settles the phase from the stored timestamps, then starts the matching countdown.
    /// </summary>
    private void InitPiggyBank()
    {
        DetectStatusPiggyBank();
        controller.StartCoroutine(StartCountDown());
    }

    private void StartCountdownSpecialOffer()
    {
        int countDownTime;
        var time = UnbiasedTime.Instance.Now();
        // Counts down to the next local midnight. Example: at 23:00:00 the span is 3600 seconds,
        // so the countdown is 3600; rounding up makes it end on midnight rather than just before
        // it.
        time = time.AddDays(1);
        System.DateTime endTime = time.Date;
        System.TimeSpan tt = endTime - UnbiasedTime.Instance.Now();
        countDownTime = (int)System.Math.Ceiling(tt.TotalSeconds);

        specialOfferCountDownProcess.SetInfo(countDownTime, 0);
        SerializedSingleton<GameManager>.Instance.Processor.LaunchProcess(specialOfferCountDownProcess);

        // Raised once at the start of each day's countdown, with the purchase-complete flag
        // cleared.
        specialOfferEvent.IsPurcharseCompleteEvent = false;
        EventManager.Instance.Raise(specialOfferEvent);
    }
    /// <summary>
    /// Forwards each tick's remaining value to listeners through the shared SpecialOfferEvent.
    /// </summary>
    private void SpecialOfferCoolDownTimeUpdated(int _currentValue)
    {
        specialOfferEvent.CurrentTime = _currentValue;
        EventManager.Instance.Raise(specialOfferEvent);
    }
    /// <summary>
    /// At midnight, resets the special offer in DailyMissionProfile, replaces the countdown with a
    /// freshly subscribed one, and starts the countdown to the following midnight, so the cycle
    /// repeats each day while the profile lives.
    /// </summary>
    private void SpecialOfferCoolDownTimeFinished()
    {
        SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.ResetSpecialOffer();

        specialOfferCountDownProcess = new CountDownProcess();
        specialOfferCountDownProcess.TimeUpdateCallback += SpecialOfferCoolDownTimeUpdated;
        specialOfferCountDownProcess.TerminateCallback += SpecialOfferCoolDownTimeFinished;

        StartCountdownSpecialOffer();
    }
    /// <summary>
    /// Passes each tick's remaining value to listeners; the same handler serves whichever phase is
    /// counting.
    /// </summary>
    private void PiggyBankCoolDownTimeUpdated(int _currentValue)
    {
        piggyBankEvent.CoolDownBuyTimeEvent = _currentValue;
        EventManager.Instance.Raise(piggyBankEvent);
    }
    /// <summary>
    /// Runs when a phase's countdown ends. piggyBankStatus still holds the phase that just ended,
    /// because DetectStatusPiggyBank is called only after the switch.
    /// </summary>
    private void PiggyBankCoolDownTimeFinished()
    {
        System.DateTime now = UnbiasedTime.Instance.Now();
        switch (piggyBankStatus)
        {
            case CalreVex.PiggyBankStatus.None:
                // End of the reset wait: the balance, which ResetPiggyBank left at -1, becomes 0
                // for the next collect phase.
                CurrentDollarPiggyBank = 0;
                piggyBankEvent.IsBuyTimeEvent = false;
                EventManager.Instance.Raise(piggyBankEvent);
                break;
            // End of collecting: the buy window is announced only if the balance reached
            // PiggyBankData.Min. If it did not, no event is raised here, and the next countdown
            // (CowndownBuyTime) resets the bank.
            case CalreVex.PiggyBankStatus.CollectRunningTime:
                if (SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank >= controller.PiggyBankData.Min)
                {
                    piggyBankEvent.IsBuyTimeEvent = true;
                    EventManager.Instance.Raise(piggyBankEvent);
                }
                break;
            // End of the buy window: listeners get a zero cooldown and a cleared buy flag.
            case CalreVex.PiggyBankStatus.BuyRunningTime:
                piggyBankEvent.CoolDownBuyTimeEvent = 0L;
                piggyBankEvent.IsBuyTimeEvent = false;
                EventManager.Instance.Raise(piggyBankEvent);
                break;
        }
        DetectStatusPiggyBank();
        controller.StartCoroutine(StartCountDown());
    }
    /// <summary>
    /// Counts down to ResetTimeBank. The (int) cast drops the fraction, so 3599.7 seconds becomes
    /// 3599.
    /// </summary>
    private void CowndownResetTime()
    {
        System.DateTime now = UnbiasedTime.Instance.Now();
        double timeCountDown = (TimeUtils.ConvertToDateTimeLong(ResetTimeBank) - now).TotalSeconds;

      
        piggyBankCountDownProcess.SetInfo((int)timeCountDown, 0);
        SerializedSingleton<GameManager>.Instance.Processor.LaunchProcess(piggyBankCountDownProcess);

        piggyBankEvent.IsBuyTimeEvent = false;
        EventManager.Instance.Raise(piggyBankEvent);
    }
    /// <summary>
    /// Counts down to the end of collecting. The event is raised only when it clears a buy flag
    /// left set, so repeated calls do not re-raise it.
    /// </summary>
    private void CowndownCollectTime()
    {
        System.DateTime now = UnbiasedTime.Instance.Now();
        double timeCountDown = (TimeUtils.ConvertToDateTimeLong(CollectTimePiggyBank) - now).TotalSeconds;


        piggyBankCountDownProcess.SetInfo((int)timeCountDown, 0);
        SerializedSingleton<GameManager>.Instance.Processor.LaunchProcess(piggyBankCountDownProcess);
        if (piggyBankEvent.IsBuyTimeEvent)
        {
            piggyBankEvent.IsBuyTimeEvent = false;
            EventManager.Instance.Raise(piggyBankEvent);
        }
    }
    /// <summary>
    /// Counts down the buy window. Unlike the other two phases, it raises no event of its own when
    /// the balance is large enough.
    /// </summary>
    private void CowndownBuyTime()
    {
        System.DateTime now = UnbiasedTime.Instance.Now();

        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank < controller.PiggyBankData.Min)
        {
            // The balance is below PiggyBankData.Min, so the buy window is skipped. ResetPiggyBank
            // moves ResetTimeBank into the future, DetectStatusPiggyBank then picks None, and
            // StartCountDown runs CowndownResetTime.
            ResetPiggyBank();
            DetectStatusPiggyBank();
            controller.StartCoroutine(StartCountDown());
            return;
        }

        double timeCountDown = (TimeUtils.ConvertToDateTimeLong(BuyTimePiggyBank) - now).TotalSeconds;

        piggyBankCountDownProcess.SetInfo((int)timeCountDown, 0);
        SerializedSingleton<GameManager>.Instance.Processor.LaunchProcess(piggyBankCountDownProcess);
    }
    /// <summary>
    /// Yields WaitUtils.WaitForFrame before dispatching, so the countdown is launched after the
    /// calling method has returned, not inside it.
    /// </summary>
    private IEnumerator StartCountDown()
    {
        yield return WaitUtils.WaitForFrame;
        switch (piggyBankStatus)
        {
            case CalreVex.PiggyBankStatus.CollectRunningTime:
                CowndownCollectTime();
                break;
            case CalreVex.PiggyBankStatus.BuyRunningTime:
                CowndownBuyTime();
                break;
            case CalreVex.PiggyBankStatus.None:
                CowndownResetTime();
                break;
        }
    }
    /// <summary>
    /// Picks the first boundary still in the future, checking reset, then collect, then buy, which
    /// is the order in which ResetPiggyBank and the branch below lay them out in time.
    /// </summary>
    private void DetectStatusPiggyBank()
    {
        var now = UnbiasedTime.Instance.Now();

        if ((TimeUtils.ConvertToDateTimeLong(ResetTimeBank) - now).TotalSeconds > 0)
        {
            piggyBankStatus = CalreVex.PiggyBankStatus.None;
        }
        else if ((TimeUtils.ConvertToDateTimeLong(CollectTimePiggyBank) - now).TotalSeconds > 0)
        {
            piggyBankStatus = CalreVex.PiggyBankStatus.CollectRunningTime;
        }
        else
        if ((TimeUtils.ConvertToDateTimeLong(BuyTimePiggyBank) - now).TotalSeconds > 0)
        {
            piggyBankStatus = CalreVex.PiggyBankStatus.BuyRunningTime;
        }
        else
        {
            // All three boundaries have passed, so a new cycle starts now with no reset wait. With
            // CollectTimeInHours 24 and BuyTimeInHours 2 at time T: reset T, collect T+86400 s,
            // buy T+93600 s. Status None makes StartCountDown run a reset countdown of about zero
            // seconds; when it finishes, the None branch zeroes the balance and collecting begins.
            ResetTimeBank = TimeUtils.ConvertToTimeInSecond(now);

            System.DateTime time = now.AddSeconds(controller.PiggyBankData.CollectTimeInHours * 3600);
            CollectTimePiggyBank = TimeUtils.ConvertToTimeInSecond(time);

            BuyTimePiggyBank = TimeUtils.ConvertToTimeInSecond(time.AddSeconds(controller.PiggyBankData.BuyTimeInHours * 3600));
            piggyBankStatus = CalreVex.PiggyBankStatus.None;
        }
    }
    /// <summary>
    /// Starts a cycle after a reset wait and marks the balance as -1. With ResetTimeInHours 1,
    /// CollectTimeInHours 24 and BuyTimeInHours 2 at time T: reset T+3600 s, collect T+90000 s, buy
    /// T+97200 s.
    /// </summary>
    private void ResetPiggyBank()
    {
        System.DateTime now = UnbiasedTime.Instance.Now();
        long resetTimeBank = controller.PiggyBankData.ResetTimeInHours * 3600;
        ResetTimeBank = TimeUtils.ConvertToTimeInSecond(now.AddSeconds(resetTimeBank));
        System.DateTime time = now.AddSeconds(controller.PiggyBankData.CollectTimeInHours * 3600 + resetTimeBank);
        CollectTimePiggyBank = TimeUtils.ConvertToTimeInSecond(time);
        BuyTimePiggyBank = TimeUtils.ConvertToTimeInSecond(time.AddSeconds(controller.PiggyBankData.BuyTimeInHours * 3600));
        CurrentDollarPiggyBank = -1;
    }

    #endregion

    #region PublicMethod
    /// <summary>
    /// After a piggy bank purchase: stops the running countdown and unsubscribes it so it can no
    /// longer call back here. It then resets the bank and restarts in the reset-wait phase with a
    /// new, subscribed countdown.
    /// </summary>
    public void PurcharseCallBack()
    {
        piggyBankCountDownProcess.Terminate();
        piggyBankCountDownProcess.TimeUpdateCallback -= PiggyBankCoolDownTimeUpdated;
        piggyBankCountDownProcess.TerminateCallback -= PiggyBankCoolDownTimeFinished;

        ResetPiggyBank();
        piggyBankCountDownProcess = new CountDownProcess();
        piggyBankCountDownProcess.TimeUpdateCallback += PiggyBankCoolDownTimeUpdated;
        piggyBankCountDownProcess.TerminateCallback += PiggyBankCoolDownTimeFinished;
        DetectStatusPiggyBank();
        controller.StartCoroutine(StartCountDown());
    }
    #endregion
    #region Properties

    /// <summary>
    /// Each write is persisted by the setter. ResetPiggyBank sets -1, and the end of a reset wait
    /// sets 0.
    /// </summary>
    private ObscuredInt currentDollarPiggyBank;
    public ObscuredInt CurrentDollarPiggyBank
    {
        set
        {
            currentDollarPiggyBank = value;
            ObscuredPrefs.SetInt(PlayerPrefParams.PLAYER_PREF_CURRENT_DOLLAR_PIGGY_BANK, currentDollarPiggyBank);
        }
        get
        {
            return currentDollarPiggyBank;
        }
    }





    private ObscuredBool isEveryTimeBuy;
    public ObscuredBool IsEveryTimeBuy
    {
        set
        {
            isEveryTimeBuy = value;
            ObscuredPrefs.SetBool(PlayerPrefParams.PLAYER_PREF_EVERY_TIME_PIGGY_BANK, isEveryTimeBuy);
        }
        get
        {
            return isEveryTimeBuy;
        }
    }




    /// <summary>
    /// Collect, buy and reset times are second-based timestamps converted through TimeUtils, and
    /// each setter writes through to ObscuredPrefs.
    /// </summary>
    private ObscuredLong collectTimePiggyBank;
    public ObscuredLong CollectTimePiggyBank
    {
        set
        {
            collectTimePiggyBank = value;
            ObscuredPrefs.SetLong(PlayerPrefParams.PLAYER_PREF_COLLECT_TIME_PIGGY_BANK, collectTimePiggyBank);
        }
        get
        {
            return collectTimePiggyBank;
        }
    }



    private ObscuredLong buyTimePiggyBank;
    public ObscuredLong BuyTimePiggyBank
    {
        set
        {
            buyTimePiggyBank = value;
            ObscuredPrefs.SetLong(PlayerPrefParams.PLAYER_PREF_BUY_TIME_PIGGY_BANK, buyTimePiggyBank);
        }
        get
        {
            return buyTimePiggyBank;
        }
    }




    /// <summary>
    /// End of the reset wait. DetectStatusPiggyBank treats any future value as the None phase.
    /// </summary>
    private ObscuredLong resetTimeBank;
    public ObscuredLong ResetTimeBank
    {
        set
        {
            resetTimeBank = value;
            ObscuredPrefs.SetLong(PlayerPrefParams.PLAYER_PREF_RESET_PIGGY_BANK, resetTimeBank);
        }
        get
        {
            return resetTimeBank;
        }
    }


    /// <summary>
    /// Persists the flag and raises FirstTimePurchaseEvent only on true; setting false is saved
    /// silently.
    /// </summary>
    private ObscuredBool isFirstTimePurchase;
    public ObscuredBool IsFirstTimePurchase
    {
        get
        {
            return isFirstTimePurchase;
        }
        set
        {
            isFirstTimePurchase = value;
            ObscuredPrefs.SetBool(PlayerPrefParams.PLAYER_PREF_IS_FIRST_TIME_PURCHASE, isFirstTimePurchase);
            if (isFirstTimePurchase == true)
            {
                firstTimePurchaseEvent.IsFinnished = isFirstTimePurchase;
                EventManager.Instance.Raise(firstTimePurchaseEvent);
            }
        }
    }
    /// <summary>
    /// Same pattern as IsFirstTimePurchase: persisted, with the event raised only on true.
    /// </summary>
    private ObscuredBool isFirstTimeClaimed;
    public ObscuredBool IsFirstTimeClaimed
    {
        get
        {
            return isFirstTimeClaimed;
        }
        set
        {
            isFirstTimeClaimed = value;
            ObscuredPrefs.SetBool(PlayerPrefParams.PLAYER_PREF_IS_FIRST_TIME_PURCHASE_CLAIMED, isFirstTimeClaimed);
            if (isFirstTimeClaimed == true)
            {
                firstTimePurchaseEvent.IsClaimed = isFirstTimeClaimed;
                EventManager.Instance.Raise(firstTimePurchaseEvent);
            }
        }
    }
    /// <summary>
    /// Position in timePurchaseData.firstTimePurchases, advanced only by
    /// InitBonusFirstTimePurchase.
    /// </summary>
    private ObscuredInt firstTimePurcharseIndex;
    public ObscuredInt FirstTimePurcharseIndex
    {
        get
        {
            return firstTimePurcharseIndex;
        }
        set
        {
            firstTimePurcharseIndex = value;
            ObscuredPrefs.SetInt(PlayerPrefParams.PLAYER_PREF_IS_FIRST_TIME_PURCHASE_INDEX, firstTimePurcharseIndex);
        }
    }
    /// <summary>
    /// Second-based time before which CheckAndShowBonusPopup returns false. It is pushed to the
    /// next midnight whenever a tier is advanced.
    /// </summary>
    private ObscuredLong timeBonusInDay;
    public ObscuredLong TimeBonusInDay
    {
        get
        {
            return timeBonusInDay;
        }
        set
        {
            timeBonusInDay = value;
            ObscuredPrefs.SetLong(PlayerPrefParams.PLAYER_PREF_IS_SHOW_BONUS_FIRST_TIME_IN_DAY, timeBonusInDay);
        }
    }

    /// <summary>
    /// True when TimeBonusInDay has passed and the current tier is not yet purchased.
    /// </summary>
    public bool CheckAndShowBonusPopup()
    {
        long currentTime = TimeUtils.ConvertToTimeInSecondLong(UnbiasedTime.Instance.Now());
        if ((long)TimeBonusInDay < currentTime && !IsFirstTimePurchase)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves to the next first-time purchase tier once the current one is both purchased and
    /// claimed.
    /// </summary>
    public void InitBonusFirstTimePurchase()
    {
        // Stops at the last tier. With 3 tiers, indices 0 and 1 can advance but 2 cannot; an empty
        // list gives Count - 1 = -1, so nothing advances.
        if ((int)FirstTimePurcharseIndex >= SerializedSingleton<GameManager>.Instance.timePurchaseData.firstTimePurchases.Count - 1)
        {
            return;
        }
        if (IsFirstTimePurchase == true && IsFirstTimeClaimed == true)
        {
            // The index advances first; both flags are then cleared and persisted without events.
            // TimeBonusInDay becomes the value TimeUtils.GetMidnightTimeOfDate gives for tomorrow,
            // hiding the bonus popup until then.
            FirstTimePurcharseIndex = (int)FirstTimePurcharseIndex + 1;
            IsFirstTimePurchase = false;
            IsFirstTimeClaimed = false;
            long timeBonusInDay = TimeUtils.GetMidnightTimeOfDate(UnbiasedTime.Instance.Now().AddDays(1));
            TimeBonusInDay = timeBonusInDay;
        }
    }

    /// <summary>
    /// Rejects the call when the raw amount would take the balance below zero; otherwise it adds
    /// dollar times PiggyBankData.BonusValue and caps the result at 100. Example: balance 95,
    /// dollar 3, BonusValue 2 adds 6, giving 101, which is stored as 100. Balance 10 with dollar
    /// -20 returns false and leaves the balance unchanged.
    /// </summary>
    public bool AddDollarPiggyBank(int dollar)
    {
        if (CurrentDollarPiggyBank + dollar < 0)
        {
            return false;
        }
        int bonusDollar = dollar * controller.PiggyBankData.BonusValue;
        CurrentDollarPiggyBank = CurrentDollarPiggyBank + bonusDollar;
        if (CurrentDollarPiggyBank >= 100)
        {
            CurrentDollarPiggyBank = 100;
        }
        return true;
    }
    #endregion
}
