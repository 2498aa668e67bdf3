/*
 * Schedules local device notifications through EasyMobile's Notifications API when the app quits,
 * choosing delays that move reminders out of night hours. On Start it initializes the service if
 * needed and clears both pending and delivered notifications. SetNotificationApplicationQuit first
 * cancels everything pending, then schedules event-chest or come-back reminders, a daily gift
 * reminder, and free-play and life-recovery reminders. Each reminder takes its text from
 * GameManager's NotificationData, localized with Polyglot, picking the title key or the message
 * key at random. Scheduling helpers return silently, after a log line, when the service is not
 * initialized.
 */
using CalreVex;
using Polyglot;
using UnityEngine;
using EasyMobile;
using System;

public class NotificationLocal : MonoBehaviour
{
    public NotificationRepeat repeatType;

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Both branches end by cancelling pending and clearing delivered notifications; only the Init
    /// call differs.
    /// </summary>
    public void Init()
    {
        if (Notifications.IsInitialized())
        {
            Notifications.CancelAllPendingLocalNotifications();
            Notifications.ClearAllDeliveredNotifications();
        }
        else
        {
            Notifications.Init();
            Notifications.CancelAllPendingLocalNotifications();
            Notifications.ClearAllDeliveredNotifications();
        }

    }

    static bool InitCheck()
    {
        bool initialized = Notifications.IsInitialized();
        if (!initialized)
            Debug.Log("Alert - Please initialize first.");

        return initialized;
    }

    static void ScheduleLocalNotification(NotificationEnum notification, int hour, int minute, int secornd)
    {
        if (!InitCheck())
            return;
        // Enum values map to array slots offset by one, so the first notification sits at index 0.
        // An enum value of 0 would index -1 and throw.
        Notification notificationData = SerializedSingleton<GameManager>.Instance.NotificationData.notifications[(byte)notification - 1];
        NotificationContent content = new NotificationContent();
        // Integer Random.Range excludes its upper bound, so random is 0 or 1. That gives even odds
        // between the localized title key and the message key. The title line is always the
        // product name.
        int random = UnityEngine.Random.Range(0, 2);
        content.title = Application.productName;
        content.body = random == 0 ? Localization.Get(notificationData.title) : Localization.Get(notificationData.message);

        // Callers pass the whole delay as seconds. TimeSpan normalizes it, for example 90000
        // seconds becomes 1 day 1 hour.
        var dateTime = DateTime.Now + new TimeSpan(hour, minute, secornd);

        Notifications.ScheduleLocalNotification(dateTime, content);
    }
    static void ScheduleLocalNotification(NotificationEnum notification, DateTime dateTime)
    {
        if (!InitCheck())
            return;
        Notification notificationData = SerializedSingleton<GameManager>.Instance.NotificationData.notifications[(byte)notification - 1];
        NotificationContent content = new NotificationContent();
        int random = UnityEngine.Random.Range(0, 2);
        content.title = Application.productName;
        content.body = random == 0 ? Localization.Get(notificationData.title) : Localization.Get(notificationData.message);
        Notifications.ScheduleLocalNotification(dateTime, content);
    }
    /// <summary>
    /// Any negative input maps to Saturday (6) and any input above 6 to Sunday (0); 0–6 pass
    /// through. For example -1 gives 6, 7 gives 0, and -3 also gives 6.
    /// </summary>
    static int GetDayOfWeekNotification(int dayOfWeek)
    {
        if (dayOfWeek < 0)
            return (int)DayOfWeek.Saturday;
        else if (dayOfWeek > 6)
            return (int)DayOfWeek.Sunday;
        else return dayOfWeek;
    }
    /// <summary>
    /// Returns true while now is earlier than midnight of the event start day plus
    /// onlinEventTimeDuration. When today's weekday index is below the start day, it uses the
    /// previous week's start day; otherwise it uses this week's.
    /// </summary>
    static bool CheckDayEventStarted()
    {
        var dateTimeNow = DateTime.Now;
        int timeStaredEventSecornd;
        // DayOfWeek runs from Sunday = 0 to Saturday = 6, so "earlier" means a smaller index.
        if ((int)dateTimeNow.DayOfWeek < (int)SerializedSingleton<GameManager>.Instance.gameConfig.dayStartEvent)
        {
            timeStaredEventSecornd = (int)TimeUtils.GetMidnightTimeOfDate(TimeUtils.GetPreviousWeekDay(dateTimeNow, SerializedSingleton<GameManager>.Instance.gameConfig.dayStartEvent)) + SerializedSingleton<GameManager>.Instance.gameConfig.onlinEventTimeDuration;

            if (((int)TimeUtils.ConvertToTimeInSecond(dateTimeNow)) < timeStaredEventSecornd)
                return true;
            else return false;
        }
        else
        {
            timeStaredEventSecornd = (int)TimeUtils.GetMidnightTimeOfDate(TimeUtils.GetThisWeekDay(dateTimeNow, SerializedSingleton<GameManager>.Instance.gameConfig.dayStartEvent)) + SerializedSingleton<GameManager>.Instance.gameConfig.onlinEventTimeDuration;

            if (((int)TimeUtils.ConvertToTimeInSecond(dateTimeNow)) < timeStaredEventSecornd)
                return true;
            else return false;
        }
    }

    public static void SetNotificationApplicationQuit()
    {
        // Remove notification
        Notifications.CancelAllPendingLocalNotifications();

        //32, 33 và 34  
        if ((int)SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level > SerializedSingleton<GameManager>.Instance.gameConfig.onlineEventLevelMaximum && CheckDayEventStarted())
        {
            // For players above onlineEventLevelMaximum inside the event window, medal-chest
            // reminders depend on today relative to the start day. With a Monday (1) start, Sunday
            // schedules 24, 48 and 72 hours out, Monday 24 and 48, and Tuesday 24. Any other day
            // schedules one reminder from the wrapped day gap; Friday (5) gives 1-5 = -4, which
            // wraps to 6, so 144 hours.
            var currentDate = System.DateTime.Now;
            var dayStartEvent = (int)SerializedSingleton<GameManager>.Instance.gameConfig.dayStartEvent;
            var dayBeforeDayStartEvent = GetDayOfWeekNotification(dayStartEvent - 1);
            var dayAffterDayStartEvent = GetDayOfWeekNotification(dayStartEvent + 1);
            if ((int)currentDate.DayOfWeek == dayBeforeDayStartEvent)
            {
                // GetHour7hOr11h returns seconds, so the value goes in the seconds argument.
                var secondNO32To33 = GetHour7hOr11h(24);
                ScheduleLocalNotification(NotificationEnum.ReceiveMedalToChest, 0, 0, secondNO32To33);

                var secornd_1_To_2 = GetHour7hOr11h(48);
                ScheduleLocalNotification(NotificationEnum.ReceiveMedalToChest, 0, 0, secornd_1_To_2);

                var secornd_2_To_3 = GetHour7hOr11h(72);
                ScheduleLocalNotification(NotificationEnum.ReceiveMedalToChest, 0, 0, secornd_2_To_3);
            }
            else if ((int)currentDate.DayOfWeek == dayStartEvent)
            {
                var secornd_1_To_2 = GetHour7hOr11h(24);
                ScheduleLocalNotification(NotificationEnum.ReceiveMedalToChest, 0, 0, secornd_1_To_2);

                var secornd_2_To_3 = GetHour7hOr11h(48);
                ScheduleLocalNotification(NotificationEnum.ReceiveMedalToChest, 0, 0, secornd_2_To_3);
            }
            else if ((int)currentDate.DayOfWeek == dayAffterDayStartEvent)
            {
                var secornd_2_To_3 = GetHour7hOr11h(24);
                ScheduleLocalNotification(NotificationEnum.ReceiveMedalToChest, 0, 0, secornd_2_To_3);
            }
            else
            {
                var dayDifferent = GetDayOfWeekNotification(dayStartEvent - (int)currentDate.DayOfWeek);
                var secornd_1_To_2 = GetHour7hOr11h(dayDifferent * 24);
                ScheduleLocalNotification(NotificationEnum.ReceiveMedalToChest, 0, 0, secornd_1_To_2);
            }
        }
        else
        {
            // Outside the event, or below the level limit, three come-back reminders are set at
            // about one, two and three days.
            ScheduleLocalNotification(NotificationEnum.NotComeBackOneDay, 0, 0, GetHour7hOr11h(24));
            ScheduleLocalNotification(NotificationEnum.NotComeBackTwoDays, 0, 0, GetHour7hOr11h(48));
            ScheduleLocalNotification(NotificationEnum.NotComeBackThreeDays, 0, 0, GetHour7hOr11h(72));
        }

        // The daily gift reminder defaults to about 3 hours out. It moves to about 24 hours when
        // no entry in PlayerDayStatusList equals DailyGiftStatus.Unlocked.
        var hour = GetHour7hOr11h(3);
        //number 31
        // If no day has been unlocked
        if (Array.IndexOf(SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerDayStatusList, (byte)DailyGiftStatus.Unlocked) < 0)
        {
            hour = GetHour7hOr11h(24);
        }
        ScheduleLocalNotification(NotificationEnum.ReceiveDailyGiftRewards, 0, 0, hour);

        //number 5
        var totalTimeCountDown = SerializedSingleton<GameManager>.Instance.PlayerProfile.LiveProfile.getTotalCountdownLiveTime();
        // random is 0–9. When both countdowns run, values above 5 (4 of 10) put free play at 1
        // hour and lives at 2 hours. Otherwise the order is reversed, so the two reminders never
        // share an offset.
        int random = UnityEngine.Random.Range(0, 10);

        var isSameTimeNotificationRecoverLiveAndFreePlay = (
            SerializedSingleton<GameManager>.Instance.PlayerProfile.CountDownTimeFree > 0
            ) && (
                totalTimeCountDown > 0
            );

        // Default delay is one hour, shifted out of night hours by GetSecorndAffter1h.
        var secorndContinueFreeTutorial = GetSecorndAffter1h(1);

        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.CountDownTimeFree > 0)
        {
            if (isSameTimeNotificationRecoverLiveAndFreePlay)
            {
                if (random > 5)
                {
                    secorndContinueFreeTutorial = GetSecorndAffter1h(1);
                }
                else
                {
                    secorndContinueFreeTutorial = GetSecorndAffter1h(2);
                }
            }

            ScheduleLocalNotification(NotificationEnum.ContinueFreePlayTutorial, 0, 0, secorndContinueFreeTutorial);
        }

        if (totalTimeCountDown > 0)
        {
            if (isSameTimeNotificationRecoverLiveAndFreePlay)
            {
                if (random <= 5)
                {
                    secorndContinueFreeTutorial = GetSecorndAffter1h(1);
                }
                else
                {
                    secorndContinueFreeTutorial = GetSecorndAffter1h(2);
                }
            }
            // The variable is reused for the lives reminder. When only the lives countdown runs,
            // it keeps the one-hour default.
            ScheduleLocalNotification(NotificationEnum.NotificationRecoverLive, 0, 0, secorndContinueFreeTutorial);
        }
    }

    /// <summary>
    /// Returns addH hours in seconds, but before 06:00 the delay lands addH hours after 06:00 that
    /// day, and at hour 23 after 06:00 the next day. At 03:xx with addH 1 it gives (1+6-3)×3600 =
    /// 14400. At 23:xx it gives (1+30-23)×3600 = 28800. Only whole hours count, so minutes past the
    /// hour shift the actual time.
    /// </summary>
    static int GetSecorndAffter1h(int addH)
    {
        int secorndContinueFreeTutorial = addH * 3600;
        var dateTimeNow = DateTime.Now;
        var timeNowOfDay = dateTimeNow.TimeOfDay;
        var hourNow = timeNowOfDay.Hours;
        //neu bay h < 6h
        if (hourNow < 6)
        {
            //add h
            secorndContinueFreeTutorial = (addH + 6 - hourNow) * 3600;
        }
        //neu bay h sau 22h
        else if (hourNow > 22)
        {
            //add h
            secorndContinueFreeTutorial = (addH + 6 + 24 - hourNow) * 3600;
        }

        return secorndContinueFreeTutorial;
    }

    /// <summary>
    /// Returns _hour hours in seconds from 07:00 onward. Before 07:00 it adds the hours needed to
    /// reach a random hour. For example, at 02:xx with _hour 24 and a random 9, it gives
    /// (24+7)×3600 = 111600.
    /// </summary>
    static int GetHour7hOr11h(int _hour)
    {
        var hour = _hour;
        var dateTimeNow = DateTime.Now;
        var timeNowOfDay = dateTimeNow.TimeOfDay;
        var hourNow = timeNowOfDay.Hours;
        //neu bay h < 7h
        if (hourNow < 7)
        {
            // Integer range with an excluded max, so 7 through 11.
            int randomHour = UnityEngine.Random.Range(7, 12);
            //add h
            hour = _hour + (randomHour - hourNow);
            return hour * 3600;
        }
        //neu bay h sau 23h
        else if (hourNow > 23)
        {
            int randomHour = UnityEngine.Random.Range(12, 23);
            //add h
            hour = _hour + (randomHour - hourNow);
            return hour * 3600;
        }

        return hour * 3600;
    }
}
