/*
 * Serializable content of one grid cell: its position, flags, butterfly birth data, and items held
 * in two byte-keyed dictionaries. Wall-layer items go into wallDict keyed by item type, so a slot
 * can hold several wall types but only one of each. Every other item goes into itemList keyed by
 * its layer, one item per layer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Sirenix.Utilities;

[Serializable]
public class SlotInfo
{
    public int col;
    public int row;

    public bool isExisted;
    public bool isPassable;
    public bool isChipGenerationPoint;
    public ButterflyBornData butterflyBornData;

    [OdinSerialize]
    public Dictionary<byte, ItemInfo> itemList;
    public Dictionary<byte, ItemInfo> wallDict;

    public SlotInfo()
    {
        itemList = new Dictionary<byte, ItemInfo>(4);
        wallDict = new Dictionary<byte, ItemInfo>(4);
    }

    /// <summary>
    /// Stores the palette's own ItemInfo object, not a copy. A repeated wall type is skipped
    /// silently, but a second item on the same non-wall layer makes Dictionary.Add throw an
    /// ArgumentException.
    /// </summary>
    public void AddNewItem(PaletteItem item)
    {
        if (item.itemInfo.layer == (byte)CalreVex.ItemLayer.Wall)
        {
            if (!wallDict.ContainsKey(item.itemInfo.itemType))
            {
                wallDict.Add(item.itemInfo.itemType, item.itemInfo);
            }
        }
        else
        {
            itemList.Add(item.itemInfo.layer, item.itemInfo);
        }
    }

    /// <summary>
    /// Follows the same rules as the palette overload, except that each stored item is a new
    /// ItemInfo copy, so later edits to the argument do not reach the slot.
    /// </summary>
    public void AddNewItem(ItemInfo item)
    {
        if (item.layer == (byte)CalreVex.ItemLayer.Wall)
        {
            if (!wallDict.ContainsKey(item.itemType))
            {
                wallDict.Add(item.itemType, new ItemInfo(item));
            }
        }
        else
        {
            itemList.Add(item.layer, new ItemInfo(item));
        }
    }

    /// <summary>
    /// True only when itemList exists and its Ground layer entry has the Water ground type;
    /// LevelSetting.GetSurroundWaterInfo relies on it.
    /// </summary>
    public bool HasWater()
    {
        return itemList != null && itemList.ContainsKey((byte)CalreVex.ItemLayer.Ground) &&
                        itemList[(byte)CalreVex.ItemLayer.Ground].itemType == (byte)CalreVex.GroundType.Water;
    }

    /// <summary>
    /// Returns an empty string for a slot without layered items, even one that has walls; otherwise
    /// it returns a [col,row] header followed by one indented line per layer.
    /// </summary>
    override public string ToString()
    {
        if (itemList.Count > 0)
        {
            StringBuilder resul = new StringBuilder();
            resul.AppendFormat("[{0},{1}]", col, row).AppendLine();

            foreach (var item in itemList)
            {
                resul.AppendFormat("     Layer {0} : item {1}", ((CalreVex.ItemLayer)item.Value.layer).ToString(), item.Value.itemType).AppendLine();
            }
            return resul.ToString();
        }
        return string.Empty;
    }
}
