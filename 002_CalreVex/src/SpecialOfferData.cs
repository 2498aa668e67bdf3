/*
 * Describes special offers with int-long item pairs, a discount, original and current float prices
 * and a package id, kept as a list in one asset.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;


[System.Serializable]
public class SpecialOffer
{
    public int Id;
    public string Name;
    public List<PairIntLong> Items;
    public int Discount;
    public float OriginalPrice;
    public float Price;
    public string packageId;
}

public class SpecialOfferData : ScriptableObject
{
    public List<SpecialOffer> specialOffers = new List<SpecialOffer>();
}
