/*
 * Holds daily login gift rows, each tying a day to an item type, parameter and quantity, with
 * IsRandom and Percent fields, listed in one asset.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class DailyLoginGiftInfo
{
    public int Day;
    public int IsRandom;
    public int Percent;
    public int ItemType;
    public int Param;
    public long Quantity;
    public string Name;
}

public class DailyLoginGiftInfoData : ScriptableObject
{
    public List<DailyLoginGiftInfo> dailyLoginGiftInfos = new List<DailyLoginGiftInfo>();
}
