/*
 * Holds Halloween reward milestones, each an id, a milestone value and a list of int-long reward
 * pairs, listed in one asset.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class HalloweenRewardInfo
{
    public int Id;
    public int Milestone;
    public List<PairIntLong> Rewards;
}

public class HalloweenRewardInfoData : ScriptableObject
{
    public List<HalloweenRewardInfo> halloweenRewardInfos = new List<HalloweenRewardInfo>();
}
