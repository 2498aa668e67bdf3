/*
 * Serializable butterfly settings: four integer counts copied one by one from a parsed
 * JellyfishOptions object into plain fields that LevelSetting can store.
 */
using UnityEngine;
using Xml2CSharp;

[System.Serializable]
public class ButterflyOption
{
    public int BornMovesCount;
    public int RebornMovesCount;
    public int SquidLevelTarget;
    public int MaxOnField;

    public ButterflyOption(JellyfishOptions options)
    {
        BornMovesCount = options.Born_moves_count;
        RebornMovesCount = options.Reborn_moves_count;
        SquidLevelTarget = options.Squid_level_target;
        MaxOnField = options.Max_on_field;
    }
}
