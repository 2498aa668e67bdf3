/*
 * Describes decor slots placed in rooms. Each row gives a room id, slot type, position, layer, a
 * default sprite and size pair, and a clean sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

[System.Serializable]
public class RoomDecorSlotInfo
{
    public int Id;
    public int RoomId;
    public int DecorSlotType;
    public int PosX;
    public int PosY;
    public int Layer;
    public Sprite DefaultImage;
    public PairIntLong DefaultSize;
    public Sprite CleanImage;
}

public class RoomDecorSlotInfoData : ScriptableObject
{
    public List<RoomDecorSlotInfo> roomDecorSlotInfos = new List<RoomDecorSlotInfo>();
}
