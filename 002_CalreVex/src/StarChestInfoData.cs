/*
 * Describes star chest rewards by item type, parameter, quantity and an int percentage, kept as a
 * list in one ScriptableObject.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class StarChestInfo
{
    public int Id;
    public int ItemType;
    public int Param;
    public long Quantity;
    public int Percentage;
}

public class StarChestInfoData : ScriptableObject
{
    public List<StarChestInfo> starChestInfos = new List<StarChestInfo>();
}
