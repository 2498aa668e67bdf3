/*
 * Holds decor event milestone rows, each an id, a milestone value and a list of int-long reward
 * pairs, in one asset list.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class DecorEventInfo
{
    public int Id;
    public int Milestone;
    public List<PairIntLong> Rewards;
}

public class DecorEventInfoData : ScriptableObject
{
    public List<DecorEventInfo> decorEventInfos = new List<DecorEventInfo>();
}
