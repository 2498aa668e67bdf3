/*
 * Describes decor items, with slot type, several prices, build time, unlock requirements, room
 * slots, guest pairs and visual assets, stored as a list in one asset.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class DecorItemInfo
{
    public int Id;
    public int DecorSlotType;
    public string Name;
    public int GoldPrice;
    public float dollarPrice;
    public int VideoPrice;
    public int eventPrice;
    public int eventId;
    public int CompleteTime;
    /// <summary>
    /// ClassifiedPlayerLevelInfoData groups items by matching this value exactly against each
    /// player level.
    /// </summary>
    public int RequiredLevel;
    public int RequiredUnlockRoom;
    public List<int> RoomDecorSlots;
    public List<PairIntLong> Guests;
    public Sprite Image;
    public GameObject Prefab;
    public Sprite Icon;
}

public class DecorItemInfoData : ScriptableObject
{
    public List<DecorItemInfo> decorItemInfos = new List<DecorItemInfo>();
}
