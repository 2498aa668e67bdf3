/*
 * Describes decor slot types by id, name, width, height, required level and code string, kept as a
 * list in a ScriptableObject.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DecorSlotInfo
{
    public int Id;
    public string Name;
    public int Width;
    public int Height;
    public int RequiredLevel;
    public string Code;
}

public class DecorSlotInfoData : ScriptableObject
{
    public List<DecorSlotInfo> decorSlotInfos = new List<DecorSlotInfo>();
}
