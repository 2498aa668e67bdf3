/*
 * Defines a firework show bot entry with league, place, starting points, an interval and two
 * int-long pair lists, plus an asset listing them. ColorFestivalBotInfoData also lists this type.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class FireworkShowBotInfo
{
    public int LeagueId;
    public int Place;
    public int StartPoint;
    public float IntervalTime;
    public List<PairIntLong> AddedTimePointRate;
    public List<PairIntLong> AddedMatchPointRate;
}

public class FireworkShowBotInfoData : ScriptableObject
{
    public List<FireworkShowBotInfo> fireworkShowBotInfos = new List<FireworkShowBotInfo>();
}
