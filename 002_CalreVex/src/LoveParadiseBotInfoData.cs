/*
 * Defines Love Paradise bot entries with league, place, starting points, an interval and two
 * int-long pair lists, collected in one asset list.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class LoveParadiseBotInfo
{
    public int LeagueId;
    public int Place;
    public int StartPoint;
    public float IntervalTime;
    public List<PairIntLong> AddedTimePointRate;
    public List<PairIntLong> AddedMatchPointRate;
}

public class LoveParadiseBotInfoData : ScriptableObject
{
    public List<LoveParadiseBotInfo> loveParadiseBotInfos = new List<LoveParadiseBotInfo>();
}
