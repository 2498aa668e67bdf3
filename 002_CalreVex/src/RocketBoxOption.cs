/*
 * Serializable rocket box chance and maximum, copied from a parsed HelpBonusChips entry.
 */
using UnityEngine;
using Xml2CSharp;

[System.Serializable]
public class RocketBoxOption
{
    public int Chance;
    public int Max;

    public RocketBoxOption(HelpBonusChips helpBonusChip)
    {
        Chance = helpBonusChip.Chance;
        Max = helpBonusChip.Max;
    }
}
