/*
 * Describes online gifts, each tying a time in seconds to a reward type, parameter and quantity,
 * kept as a list in one asset.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class OnlineGiftInfo
{
    public int Id;
    public int TimeInSecs;
    public int RewardType;
    public int Param;
    public int RewardQuantity;
}

public class OnlineGiftInfoData : ScriptableObject
{
    public List<OnlineGiftInfo> onlineGiftInfos = new List<OnlineGiftInfo>();
}
