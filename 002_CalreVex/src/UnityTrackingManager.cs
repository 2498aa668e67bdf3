using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class UnityTrackingManager
{
    /// <summary>
    /// Shared by every instance and reused by every call; each method clears it first, so one
    /// event's parameters are never sent with the next.
    /// </summary>
    static Dictionary<string, object> customParams = new Dictionary<string, object>(5);

    /// <summary>
    /// Generic event with 3 parameters
    /// </summary>
    public void TrackEvent(string _eventName = null, string _paramName1 = null, object _paramValue1 = null, string _paramName2 = null, object _paramValue2 = null, string _paramName3 = null, object _paramValue3 = null)
    {
        // Must run before any Add: the dictionary still holds the previous event's entries, and
        // re-adding one of their names would throw.
        customParams.Clear();

        // A parameter is added only when its name is non-null; a null value is still sent. The
        // same name given twice makes Add throw ArgumentException, and no event is sent.
        if (_paramName1 != null && _paramName1 != null)
            customParams.Add(_paramName1, _paramValue1);
        if (_paramName2 != null && _paramName2 != null)
            customParams.Add(_paramName2, _paramValue2);
        if (_paramName3 != null && _paramName3 != null)
            customParams.Add(_paramName3, _paramValue3);

        // Only the parameters are filtered; _eventName is passed on as given.
        Analytics.CustomEvent(_eventName, customParams);
    }

    public void LevelStartTrackEvent(string _eventName = null, string _paramName1 = null, string _paramValue1 = null, string _paramName2 = null, string _paramValue2 = null)
    {
        customParams.Clear();

        // Same rules as TrackEvent: null names are skipped, a repeated name throws.
        if (_paramName1 != null && _paramName1 != null)
            customParams.Add(_paramName1, _paramValue1);
        if (_paramName2 != null && _paramName2 != null)
            customParams.Add(_paramName2, _paramValue2);

        AnalyticsEvent.LevelStart(_eventName, customParams);
    }

    /// <summary>
    /// Level complete event
    /// </summary>
    /// <param name="_eventName">Level name</param>
    /// <param name="_paramName1">OPTIONAL custom param</param>
    /// <param name="_paramValue1">OPTIONAL param value</param>
    /// <param name="_paramName2">OPTIONAL custom param 2</param>
    /// <param name="_paramValue2">OPTIONAL param value 2</param>
    public void LevelCompleteTrackEvent(string _eventName = null, string _paramName1 = null, string _paramValue1 = null, string _paramName2 = null, string _paramValue2 = null)
    {
        customParams.Clear();

        if (_paramName1 != null && _paramName1 != null)
            customParams.Add(_paramName1, _paramValue1);
        if (_paramName2 != null && _paramName2 != null)
            customParams.Add(_paramName2, _paramValue2);

        AnalyticsEvent.LevelComplete(_eventName, customParams);
    }

    /// <summary>
    /// Level fail event
    /// </summary>
    /// <param name="_eventName">Level name</param>
    /// <param name="_paramName1">OPTIONAL custom param</param>
    /// <param name="_paramValue1">OPTIONAL param value</param>
    /// <param name="_paramName2">OPTIONAL custom param 2</param>
    /// <param name="_paramValue2">OPTIONAL param value 2</param>
    public void LevelFailTrackEvent(string _eventName = null, string _paramName1 = null, string _paramValue1 = null, string _paramName2 = null, string _paramValue2 = null)
    {
        customParams.Clear();

        if (_paramName1 != null && _paramName1 != null)
            customParams.Add(_paramName1, _paramValue1);
        if (_paramName2 != null && _paramName2 != null)
            customParams.Add(_paramName2, _paramValue2);

        AnalyticsEvent.LevelFail(_eventName, customParams);
    }

    /// <summary>
    /// Level Quit event
    /// </summary>
    /// <param name="_eventName">Level name</param>
    /// <param name="_paramName1">OPTIONAL custom param</param>
    /// <param name="_paramValue1">OPTIONAL param value</param>
    /// <param name="_paramName2">OPTIONAL custom param 2</param>
    /// <param name="_paramValue2">OPTIONAL param value 2</param>
    public void LevelQuitTrackEvent(string _eventName = null, string _paramName1 = null, string _paramValue1 = null, string _paramName2 = null, string _paramValue2 = null)
    {
        customParams.Clear();

        if (_paramName1 != null && _paramName1 != null)
            customParams.Add(_paramName1, _paramValue1);
        if (_paramName2 != null && _paramName2 != null)
            customParams.Add(_paramName2, _paramValue2);

        AnalyticsEvent.LevelQuit(_eventName, customParams);
    }

    /// <summary>
    /// End of ad playiung watched to the end
    /// </summary>
    public void AdCompleteTrackEvent(AdvertisingNetwork network, string _paramName1 = null, string _paramValue1 = null, bool isRewarded = true)
    {
        customParams.Clear();

        if (_paramName1 != null && _paramName1 != null)
            customParams.Add(_paramName1, _paramValue1);

        // The placement id is always an empty string; isRewarded defaults to true, so non-rewarded
        // ads must pass false.
        AnalyticsEvent.AdComplete(isRewarded, network, string.Empty, customParams);
    }

    /// <summary>
    /// End of ad playiung, player skipped
    /// </summary>
    public void AdSkipTrackEvent(AdvertisingNetwork network, string _paramName1 = null, string _paramValue1 = null, bool isRewarded = true)
    {
        customParams.Clear();

        if (_paramName1 != null && _paramName1 != null)
            customParams.Add(_paramName1, _paramValue1);

        // Same as AdComplete: empty placement id, rewarded unless told otherwise.
        AnalyticsEvent.AdSkip(isRewarded, network, string.Empty, customParams);
    }

    /// <summary>
    /// Send this event if player visited screen
    /// </summary>
    public void ScreenVisitTrackEvent(string screenName)
    {
        customParams.Clear();

        // Sent with the just-cleared, empty parameter set.
        AnalyticsEvent.ScreenVisit(screenName, customParams);
    }

    /// <summary>
    /// Tutorial step
    /// </summary>
    /// <param name="step">Step nummer</param>
    /// <param name="tutorialId">Tuturial</param>
    public void TutorialStepTrackingEvent(int step, string tutorialId)
    {
        // Tutorial events carry no custom parameters.
        AnalyticsEvent.TutorialStep(step, tutorialId, null);
    }

    /// <summary>
    /// Tutorial start
    /// </summary>
    /// <param name="tutorialId">Tutorial</param>
    public void TutorialStart(string tutorialId)
    {
        AnalyticsEvent.TutorialStart(tutorialId, null);
    }

    /// <summary>
    /// Tutorial complete
    /// </summary>
    /// <param name="tutorialId">Tutorial</param>
    public void TutorialCompelte(string tutorialId)
    {
        AnalyticsEvent.TutorialComplete(tutorialId, null);
    }

    public void IAPTransaction(string transactionContext, float productId, string productPrice)
    {
        customParams.Clear();

        customParams.Add("product_id", productId);
        customParams.Add("product_price", productPrice);
    }
}
