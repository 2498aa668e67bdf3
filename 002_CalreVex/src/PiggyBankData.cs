/*
 * Holds the piggy bank settings: name, title, collect, reset and buy times in hours, min and max,
 * a bonus value, a float price and a package id.
 */
using Sirenix.OdinInspector;
using UnityEngine;

using ValtaRa.Utils;

[CreateAssetMenu(fileName = "Classified PiggyBankData", menuName = "CalreVex/Piggy bank", order = 5)]
public class PiggyBankData : SerializedScriptableObject
{
    public string Name;
    public string Title;
    public long CollectTimeInHours;
    public long ResetTimeInHours;
    public long BuyTimeInHours;
    public int Min;
    public int Max;
    public int BonusValue;
    public float Price;
    public string packageId;
}
