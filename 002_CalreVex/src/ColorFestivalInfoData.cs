/*
 * Defines a color festival league entry with promotion and demotion counts, reward pair lists for
 * first, second, third and fourth-to-tenth place, and end-rank points.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class ColorFestivalInfo
{
    public int Id;
    public string Name;
    public int UpLeageCount;
    public int DownLeageCount;
    public List<PairIntLong> FirstPlaceReward;
    public List<PairIntLong> SecondPlaceReward;
    public List<PairIntLong> ThirdPlaceReward;
    public List<PairIntLong> FourToTenPlaceReward;
    public List<int> EndRankPoint;
}

public class ColorFestivalInfoData : ScriptableObject
{
    /// <summary>
    /// Entries are typed FireworkShowInfo, whose fields match ColorFestivalInfo.
    /// </summary>
    public List<FireworkShowInfo> colorFestivalInfos = new List<FireworkShowInfo>();
}
