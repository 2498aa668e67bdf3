/*
 * Describes guest teams by id, name, type and dollar bonus, kept as a list in one ScriptableObject
 * asset.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GuestTeamInfo
{
    public int Id;
    public string Name;
    public int Type;
    public int BonusDollar;
}

public class GuestTeamInfoData : ScriptableObject
{
    public List<GuestTeamInfo> guestTeamInfos = new List<GuestTeamInfo>();
}
