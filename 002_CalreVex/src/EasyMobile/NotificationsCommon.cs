using UnityEngine;
using System;

namespace EasyMobile
{
    /// <summary>
    /// Notification options for authorization request on iOS.
    /// </summary>
    [Flags]
    public enum NotificationAuthOptions
    {
        /// <summary>
        /// Flags combine with |; for example Alert | Sound = 5. No member is 0, so an empty set has
        /// no name.
        /// </summary>
        Alert = 0x1 << 0,    // 1
        Badge = 0x1 << 1,    // 2
        Sound = 0x1 << 2     // 4
    }

    /// <summary>
    /// Automatic notification repeat options.
    /// </summary>
    public enum NotificationRepeat
    {
        /// <summary>
        /// None is 0, the default for a notification that does not repeat.
        /// </summary>
        None,
        EveryMinute,
        EveryHour,
        EveryDay,
        EveryWeek
    }

    /// <summary>
    /// Push notification providers.
    /// </summary>
    public enum PushNotificationProvider
    {
        /// <summary>
        /// None is 0, the default when no push provider is set.
        /// </summary>
        None,
        OneSignal,
        Firebase
    }
}
namespace EasyMobile.Internal.Notifications
{
    /// <summary>
    /// The common (remote) notification listener's interface.
    /// </summary>
    interface INotificationListener
    {
        /// <summary>
        /// Raised when the user opens a local notification that originally comes from this listener.
        /// </summary>
        event Action<LocalNotification> LocalNotificationOpened;

        /// <summary>
        /// Raised when the user opens a remote notification that originally comes from this listener.
        /// </summary>
        event Action<RemoteNotification> RemoteNotificationOpened;

        /// <summary>
        /// Gets the listener's name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// The listener's handler for catching a native notification that is delivered when the app is foreground.
        /// </summary>
        /// <value>The native notification from foreground handler.</value>
        NativeNotificationHandler NativeNotificationFromForegroundHandler { get; }

        /// <summary>
        /// The listener's handler for catching a native notification that the user just opened.
        /// </summary>
        /// <value>The native notification from background handler.</value>
        NativeNotificationHandler NativeNotificationFromBackgroundHandler { get; }
    }

    /// <summary>
    /// The unified handler type exclusively used internally in the notification service.
    /// All custom native notification handlers should be cast to this type before
    /// being called. 
    /// </summary>
    internal delegate void NativeNotificationHandler(string data);
    
    /// <summary>
    /// The standard local notification client interface. The local notification client manages
    /// local notifications, as well as triggers related events.
    /// </summary>
    interface ILocalNotificationClient
    {
        /// <summary>
        /// Pairs with IsInitialized, which callers can query before scheduling.
        /// </summary>
        void Init(NotificationsSettings settings, INotificationListener listener);

        bool IsInitialized();

        /// <summary>
        /// Takes an absolute trigger time; the TimeSpan overloads below take a delay instead.
        /// </summary>
        void ScheduleLocalNotification(string id, DateTime triggerDate, NotificationContent content);

        void ScheduleLocalNotification(string id, TimeSpan delay, NotificationContent content);

        /// <summary>
        /// Same as the overload above, plus a NotificationRepeat; None is the value for no repeat.
        /// </summary>
        void ScheduleLocalNotification(string id, TimeSpan delay, NotificationContent content, NotificationRepeat repeat);

        /// <summary>
        /// The result arrives through the callback rather than a return value, so it may come
        /// later.
        /// </summary>
        void GetPendingLocalNotifications(Action<NotificationRequest[]> callback);

        /// <summary>
        /// Uses the id that was passed when scheduling.
        /// </summary>
        void CancelPendingLocalNotification(string id);

        void CancelAllPendingLocalNotifications();

        /// <summary>
        /// Acts on notifications already delivered; pending ones are cleared by the cancel calls.
        /// </summary>
        void RemoveAllDeliveredNotifications();
    }
}
