/*
 * Defines first-time purchase bundles, each with a name, a title and a list of int-long item
 * pairs, held in one asset list.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class FirstTimePurchase
{
    public string Name;
    public string Title;
    public List<PairIntLong> Items;
}

public class FirstTimePurchaseData : ScriptableObject
{
    public List<FirstTimePurchase> firstTimePurchases = new List<FirstTimePurchase>();
}
