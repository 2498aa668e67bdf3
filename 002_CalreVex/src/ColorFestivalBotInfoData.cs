/*
 * Defines a color festival bot entry with league, place, starting points, an interval and two
 * int-long pair lists, plus an asset holding a list of bots.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class ColorFestivalBotInfo
{
    public int LeagueId;
    public int Place;
    public int StartPoint;
    public float IntervalTime;
    public List<PairIntLong> AddedTimePointRate;
    public List<PairIntLong> AddedMatchPointRate;
}

public class ColorFestivalBotInfoData : ScriptableObject
{
    /// <summary>
    /// The list element type is FireworkShowBotInfo, whose fields match ColorFestivalBotInfo.
    /// </summary>
    public List<FireworkShowBotInfo> colorFestivalBotInfos = new List<FireworkShowBotInfo>();
}
