/*
 * Holds lucky wheel cooldown rows, each an id with a long cooldown time, in one ScriptableObject
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LuckyWheelCooldownInfo
{
    public int Id;
    public long CoolDownTime;
}

public class LuckyWheelCooldownInfoData : ScriptableObject
{
    public List<LuckyWheelCooldownInfo> luckyWheelCooldownInfos = new List<LuckyWheelCooldownInfo>();
}
