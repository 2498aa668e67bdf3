/*
 * Defines Love Paradise league entries with promotion and demotion counts, reward pair lists for
 * first, second, third and fourth-to-tenth place, and end-rank points, kept as a list in one
 * asset.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class LoveParadiseInfo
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

public class LoveParadiseInfoData : ScriptableObject
{
    public List<LoveParadiseInfo> loveParadiseInfos = new List<LoveParadiseInfo>();
}
