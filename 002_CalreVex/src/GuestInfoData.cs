/*
 * Describes guests, each with text, a type, an effect id and parameter, a team, an image and an
 * intro talk id string, listed in one asset.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class GuestInfo
{
    public int Id;
    public string Name;
    public string Description;
    public int Type;
    public int EffectId;
    public int EffectParam;
    public int Team;
    public Sprite Image;
    public string IntroTalkID;
}

public class GuestInfoData : ScriptableObject
{
    public List<GuestInfo> guestInfos = new List<GuestInfo>();
}
