/*
 * Describes in-app purchase packages with type, name, int-long item pairs, a float price and a
 * package id string, kept as a list in one asset.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class IapPackageInfo
{
    public int Id;
    public int PackageType;
    public string Name;
    public List<PairIntLong> Items;
    public float Price;
    public string packageId;
}

public class IapPackageInfoData : ScriptableObject
{
    public List<IapPackageInfo> iapPackageInfos = new List<IapPackageInfo>();
}
