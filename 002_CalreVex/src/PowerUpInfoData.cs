/*
 * Describes power-ups by id, text, duration in hours, type, parameter and level, kept as a list in
 * one ScriptableObject asset.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PowerUpInfo
{
    public int Id;
    public string Name;
    public string Description;
    public int AffectedTimeInHours;
    public int Type;
    public int Param;
    public int Level;
}

public class PowerUpInfoData : ScriptableObject
{
    public List<PowerUpInfo> powerUpInfos = new List<PowerUpInfo>();
}
