using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// The game's own analytics calls, sent as Unity Analytics custom events. UnityTracking sends Unity's
/// standard events (level, tutorial, screen visit) for the same moments.
/// </summary>
public static class TrackingManager
{
    public static readonly UnityTrackingManager UnityTracking = new UnityTrackingManager();

    /// <summary>
    /// Reused by every call; cleared first so one event's parameters never reach the next.
    /// </summary>
    private static readonly Dictionary<string, object> parameters = new Dictionary<string, object>(3);

    /// <summary>
    /// An event with up to three named parameters; a parameter whose name is null is left out, and
    /// a name given twice keeps the later value.
    /// </summary>
    public static void TrackEvent(string eventName, string paramName1 = null, object paramValue1 = null, string paramName2 = null, object paramValue2 = null, string paramName3 = null, object paramValue3 = null)
    {
        parameters.Clear();
        if (paramName1 != null)
            parameters[paramName1] = paramValue1;
        if (paramName2 != null)
            parameters[paramName2] = paramValue2;
        if (paramName3 != null)
            parameters[paramName3] = paramValue3;
        Analytics.CustomEvent(eventName, parameters);
    }

    public static void TrackScreen(string screenName)
    {
        parameters.Clear();
        parameters["screen_name"] = screenName;
        Analytics.CustomEvent("screen_view", parameters);
    }

    /// <summary>
    /// A fact about the player (level reached ...), sent as an event named after the property.
    /// </summary>
    public static void TrackUserProperty(string propertyName, string value)
    {
        parameters.Clear();
        parameters["value"] = value;
        Analytics.CustomEvent(propertyName, parameters);
    }
}
