/*
 * Describes guest effects, each with an id, text, object type, value, time type and image sprite,
 * kept in a list on one ScriptableObject asset.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class GuestEffectInfo
{
    public int Id;
    public string Name;
    public string Description;
    public int ObjectType;
    public int Value;
    public int TimeType;
    public Sprite Image;
}

public class GuestEffectInfoData : ScriptableObject
{
    public List<GuestEffectInfo> guestEffectInfos = new List<GuestEffectInfo>();
}
