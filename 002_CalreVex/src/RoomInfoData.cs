/*
 * Describes rooms by id, name, size, position and background sprite, kept as a list in one
 * ScriptableObject asset.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RoomInfo
{
    public int Id;
    public string Name;
    public int Width;
    public int Height;
    public int PosX;
    public int PosY;
    public Sprite BackgroundImage;
}

public class RoomInfoData : ScriptableObject
{
    public List<RoomInfo> roomInfos = new List<RoomInfo>();
}
