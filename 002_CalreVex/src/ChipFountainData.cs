/*
 * Serializable chip fountain settings: which chip type byte it generates and how many. ItemInfo's
 * copy constructor clones it through the copy constructor, so two items never share one instance.
 */
using System;
using UnityEngine;

using CalreVex;

[Serializable]
public class ChipFountainData
{
    [HideInInspector]
    public byte generateChipType;
    public int generatedChipQuantity;

    public ChipFountainData() { }
    public ChipFountainData(ChipFountainData other)
    {
        this.generateChipType = other.generateChipType;
        this.generatedChipQuantity = other.generatedChipQuantity;
    }
}
