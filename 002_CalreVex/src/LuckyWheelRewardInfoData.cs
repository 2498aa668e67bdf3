/*
 * Describes lucky wheel rewards by item type, parameter, quantity, name and an int percentage,
 * kept as a list in one ScriptableObject asset.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class LuckyWheelRewardInfo
{
    public int Id;
    public int ItemType;
    public int Param;
    public long Quantity;
    public string Name;
    public int Percentage;
}

public class LuckyWheelRewardInfoData : ScriptableObject
{
    public List<LuckyWheelRewardInfo> luckyWheelRewardInfos = new List<LuckyWheelRewardInfo>();
}
