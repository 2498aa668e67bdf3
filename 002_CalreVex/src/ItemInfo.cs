/*
 * Serializable description of one item on a grid slot: a layer byte, an item type byte and a
 * color, plus extra values that the Odin inspector shows only when the matching ShowIf condition
 * holds. SlotInfo stores these objects either in its wall dictionary or in its layer dictionary.
 * Treasure, lawn mower and fountain data are nested objects, and the copy constructor clones each
 * one, so an edited copy leaves its source untouched.
 */
using System;

using UnityEngine;

using Sirenix.OdinInspector;
using CalreVex;

[Serializable]
public class ItemInfo
{
    [HideInInspector]
    public byte layer;
    [HideInInspector]
    public byte itemType;
    [HideInInspector]
    public int color;
    private ValueChangeCallback valueChange = new ValueChangeCallback();

    [ShowIf("IsTreasure", true)]
    public TreasureData treasureData;
    [ShowIf("IsLawnMover", true)]
    public LawnMoverData lawnMoverData;
    [ShowIf("IsChipFountain", true)]
    public ChipFountainData chipFountainData;

    [ShowIf("IsTeleport", true)]
    [OnValueChanged("OnValueChange")]
    public int teleportId;

    [ShowIf("IsMovePlus", true)]
    [OnValueChanged("OnValueChange")]
    public int plusMoveCount;

    [ShowIf("IsDiamondOre", true)]
    [OnValueChanged("OnValueChange")]
    public int diamondCount;
    [ShowIf("IsGroundLayer", true)]
    [OnValueChanged("OnValueChange")]
    [DisableIf("IsIvyItem")]
    public int groundLayer;

    [ShowIf("IsMushroomLayer", true)]
    [OnValueChanged("OnValueChange")]
    public int mushroomState;

    [ShowIf("IsConveyorBelt", true)]
    [OnValueChanged("OnValueChange")]
    public int conveerId;

    [OnValueChanged("OnValueChange")]
    [ShowIf("IsConveyorBelt", true)]
    public int conveerStep;

    public ItemInfo() { }
    /// <summary>
    /// Copies every public value; each nested data object is cloned only when the source has one,
    /// otherwise the copy's field stays null.
    /// </summary>
    public ItemInfo(ItemInfo other)
    {
        layer = other.layer;
        itemType = other.itemType;
        color = other.color;
        teleportId = other.teleportId;
        plusMoveCount = other.plusMoveCount;
        diamondCount = other.diamondCount;
        groundLayer = other.groundLayer;
        mushroomState = other.mushroomState;
        conveerId = other.conveerId;
        conveerStep = other.conveerStep;
        if (other.treasureData != null)
        {
            treasureData = new TreasureData(other.treasureData);
        }

        if (other.chipFountainData != null)
        {
            chipFountainData = new ChipFountainData(other.chipFountainData);
        }

        if (other.lawnMoverData != null)
        {
            lawnMoverData = new LawnMoverData(other.lawnMoverData);
        }
    }

    /// <summary>
    /// Sets groundLayer to 1 and mushroomState to 0. Item types 0 through 6 replace the given color
    /// with the item type itself: itemType 3 with color 5 gives color 3, while itemType 7 with
    /// color 5 keeps color 5.
    /// </summary>
    public ItemInfo(byte _layer, byte _itemType, byte _chipColor)
    {
        layer = _layer;
        itemType = _itemType;
        color = _chipColor;
        groundLayer = 1;
        mushroomState = 0;

        if (_itemType >= 0 && _itemType <= 6)
        {
            color = _itemType;
        }
    }

    /// <summary>
    /// Makes the same assignments as the three-argument constructor on an existing instance;
    /// teleportId, plusMoveCount, diamondCount, the conveyor values and the nested data objects
    /// keep their old values.
    /// </summary>
    public void SetInfo(byte _layer, byte _itemType, byte _chipColor)
    {
        layer = _layer;
        itemType = _itemType;
        color = _chipColor;
        groundLayer = 1;
        mushroomState = 0;

        if (_itemType >= 0 && _itemType <= 6)
        {
            color = _itemType;
        }
    }
}
