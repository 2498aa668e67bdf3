// Stand-in for Easy Mobile's local notifications (EasyMobile): scheduled notifications are kept in
// Notifications.PendingLocalNotifications (fire time + content) for the Host and tests to read; nothing is shown.
using System;
using System.Collections.Generic;

namespace EasyMobile
{
    public class NotificationContent
    {
        public string title;
        public string body;
    }

    /// <summary>A scheduled (pending) local notification.</summary>
    public class NotificationRequest
    {
        public string id;
        public NotificationContent content;
        public DateTime nextTriggerDate;
        public NotificationRepeat repeat;
    }

    /// <summary>A delivered local notification the user opened (named by the game's listener interface only).</summary>
    public class LocalNotification { }

    /// <summary>A delivered push notification (named by the game's listener interface only).</summary>
    public class RemoteNotification { }

    /// <summary>Notification module settings (named by the game's client interface only).</summary>
    public class NotificationsSettings { }

    public static class Notifications
    {
        private static bool initialized;
        private static int nextId;

        /// <summary>Host/test view of what is scheduled, in scheduling order.</summary>
        public static readonly List<NotificationRequest> PendingLocalNotifications = new List<NotificationRequest>();

        public static void Init() => initialized = true;

        public static bool IsInitialized() => initialized;

        public static string ScheduleLocalNotification(DateTime triggerDate, NotificationContent content, NotificationRepeat repeat = NotificationRepeat.None)
        {
            var request = new NotificationRequest { id = (++nextId).ToString(), content = content, nextTriggerDate = triggerDate, repeat = repeat };
            PendingLocalNotifications.Add(request);
            return request.id;
        }

        public static string ScheduleLocalNotification(TimeSpan delay, NotificationContent content, NotificationRepeat repeat = NotificationRepeat.None) =>
            ScheduleLocalNotification(DateTime.Now + delay, content, repeat);

        public static void CancelAllPendingLocalNotifications() => PendingLocalNotifications.Clear();

        public static void ClearAllDeliveredNotifications() { }
    }
}
