/*
 * Holds offline event rows, each an id, a Match value and a list of int-long reward pairs, in one
 * asset list.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class OfflineEventInfo
{
    public int Id;
    public int Match;
    public List<PairIntLong> Rewards;
}

public class OfflineEventInfoData : ScriptableObject
{
    public List<OfflineEventInfo> offlineEventInfos = new List<OfflineEventInfo>();
}
