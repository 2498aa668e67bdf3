/*
 * Describes fast-purchase offers, each naming an item id, count, price and money type with display
 * text, kept as a list in one asset.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;


[System.Serializable]
public class FastPurchaseInfo
{
    public int Id;
    public int ItemId;
    public int Count;
    public int Price;
    public int MoneyType;
    public string Description;
    public string Name;
}

public class FastPurchaseInfoData : ScriptableObject
{
    public List<FastPurchaseInfo> fastPurchaseInfos = new List<FastPurchaseInfo>();
}
