// Stand-in for Unity's engine (UnityEngine.Analytics): events are not sent anywhere; each one is recorded in
// Analytics.Recorded (name and parameters) so the Host can print them.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public enum AdvertisingNetwork { None, AdMob, Facebook, UnityAds, Vungle, IronSource, AppLovin, Chartboost }

    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Recorded = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            var data = eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>();
            Recorded.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
            // This always returns Ok and puts no limit on the number of parameters; Unity's
            // CustomEvent reports failures such as TooManyItems when an event has too many
            // parameters.
            return AnalyticsResult.Ok;
        }
    }

    /// <summary>Unity's standard events: each is a custom event with its standard name and parameters.</summary>
    public static class AnalyticsEvent
    {
        static AnalyticsResult Send(string name, IDictionary<string, object> eventData, params (string key, object value)[] std)
        {
            var data = eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>();
            foreach (var (k, v) in std) data[k] = v;
            return Analytics.CustomEvent(name, data);
        }

        public static AnalyticsResult ScreenVisit(string screenName, IDictionary<string, object> eventData = null) =>
            Send("screen_visit", eventData, ("screen_name", screenName));
        public static AnalyticsResult LevelStart(string levelName, IDictionary<string, object> eventData = null) =>
            Send("level_start", eventData, ("level_name", levelName));
        public static AnalyticsResult LevelComplete(string levelName, IDictionary<string, object> eventData = null) =>
            Send("level_complete", eventData, ("level_name", levelName));
        public static AnalyticsResult LevelFail(string levelName, IDictionary<string, object> eventData = null) =>
            Send("level_fail", eventData, ("level_name", levelName));
        public static AnalyticsResult LevelQuit(string levelName, IDictionary<string, object> eventData = null) =>
            Send("level_quit", eventData, ("level_name", levelName));
        public static AnalyticsResult AdComplete(bool rewarded, AdvertisingNetwork network, string placementId = null, IDictionary<string, object> eventData = null) =>
            Send("ad_complete", eventData, ("rewarded", rewarded), ("network", network.ToString()), ("placement_id", placementId));
        public static AnalyticsResult AdSkip(bool rewarded, AdvertisingNetwork network, string placementId = null, IDictionary<string, object> eventData = null) =>
            Send("ad_skip", eventData, ("rewarded", rewarded), ("network", network.ToString()), ("placement_id", placementId));
        public static AnalyticsResult TutorialStart(string tutorialId = null, IDictionary<string, object> eventData = null) =>
            Send("tutorial_start", eventData, ("tutorial_id", tutorialId));
        public static AnalyticsResult TutorialStep(int stepIndex, string tutorialId = null, IDictionary<string, object> eventData = null) =>
            Send("tutorial_step", eventData, ("step_index", stepIndex), ("tutorial_id", tutorialId));
        public static AnalyticsResult TutorialComplete(string tutorialId = null, IDictionary<string, object> eventData = null) =>
            Send("tutorial_complete", eventData, ("tutorial_id", tutorialId));
    }
}
