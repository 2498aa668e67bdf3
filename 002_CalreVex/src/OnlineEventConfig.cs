/*
 * Configuration for online events, edited in the Inspector. For each OnlineEventType it holds
 * sprites and popup text. It also holds league icons and nested lists of OnlineEvent schedule
 * entries. It derives from SerializedScriptableObject so Odin can serialize the dictionaries and
 * the list of lists. OnlineEvent is a plain serializable record of the weekday an event starts,
 * the match-3 level it activates at, and its duration.
 */
using System;
using System.Collections.Generic;
using CalreVex;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(
    fileName = "OnlineEvent Config",
    menuName = "CalreVex/OnlineEvent Config",
    order = 8)]
public class OnlineEventConfig : SerializedScriptableObject
{
    [Header("Online event Sprite")]
    public Dictionary<OnlineEventType, Sprite> bannerSpriteDict;
    public Dictionary<OnlineEventType, Sprite> iconEventDict;
    public Dictionary<OnlineEventType, Sprite> onlineEventBgDict;
    public Dictionary<OnlineEventType, Sprite> intructSpriteDict;
    public Dictionary<OnlineEventType, Sprite> eventIconDict;
    
    [Header("Online event text")]
    public Dictionary<OnlineEventType, string> titlePopup;
    public Dictionary<OnlineEventType, string> titleRewardPopup;
    public Dictionary<OnlineEventType, string> contentPopup;

    [Header("League icon")]
    public Sprite[] leagueIconList;

    /// <summary>
    /// Outer list groups schedules, and each inner list holds OnlineEvent entries; Odin serializes
    /// this nesting, which Unity's own serializer cannot.
    /// </summary>
    public List<List<OnlineEvent>> OnlineEventLists;
}

[System.Serializable]
public class OnlineEvent
{
    public OnlineEventType onlineEventType;
    public DayOfWeek dayStartEvent;
    public int match3LevelActiveEvent;
    public int eventTimeDuration;
}
