/*
 * Holds win series milestones, each an id, a MileStone value and a list of int-long reward pairs,
 * kept in one asset list.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class WinSeriesEventInfo
{
    public int Id;
    public int MileStone;
    public List<PairIntLong> Rewards;
}

public class WinSeriesEventInfoData : ScriptableObject
{
    public List<WinSeriesEventInfo> winSeriesEventInfos = new List<WinSeriesEventInfo>();
}
