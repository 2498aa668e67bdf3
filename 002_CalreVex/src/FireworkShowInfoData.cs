/*
 * Defines a firework show league entry with promotion and demotion counts, reward pair lists for
 * first, second, third and fourth-to-tenth place, and end-rank points. ColorFestivalInfoData
 * stores this type too.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class FireworkShowInfo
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

public class FireworkShowInfoData : ScriptableObject
{
    public List<FireworkShowInfo> fireworkShowInfos = new List<FireworkShowInfo>();
}
