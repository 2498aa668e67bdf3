/*
 * Serializable level goal whose stored data is the Type byte, the Chip byte and Count, while
 * private enum fields drive the Odin dropdowns. Choosing a target type or a chip, block or ground
 * kind writes the byte through the matching handler; OnTypeChanged and OnChipChanged go the other
 * way and rebuild the enums from the bytes. The Chip byte is shared, so the same number is read as
 * a ChipType, a BlockType or a GroundType depending on targetType.
 */
using CalreVex;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class LevelTarget
{
    /// <summary>
    /// Static dropdown sources, each listing every value of its enum, built once for the class.
    /// </summary>
    static List<TargetType> targetTypesList = Enum.GetValues(typeof(TargetType)).Cast<TargetType>().ToList();
    static List<ChipType> chipTypesList = Enum.GetValues(typeof(ChipType)).Cast<ChipType>().ToList();
    static List<BlockType> blockTypeList = Enum.GetValues(typeof(BlockType)).Cast<BlockType>().ToList();
    static List<GroundType> groundTypeList = Enum.GetValues(typeof(GroundType)).Cast<GroundType>().ToList();

    [SerializeField]
    [ValueDropdown("targetTypesList")]
    [OnValueChanged("OnTargetTypechange")]
    private TargetType targetType;

    [SerializeField]
    [ValueDropdown("chipTypesList")]
    [OnValueChanged("OnChipTypeChange")]
    [ShowIf("IsItemCollection", true)]
    private ChipType chipType;

    [SerializeField]
    [ValueDropdown("blockTypeList")]
    [OnValueChanged("OnBlockTypeChange")]
    [ShowIf("IsBlockClearance", true)]
    private BlockType blockType;

    [SerializeField]
    [ValueDropdown("groundTypeList")]
    [OnValueChanged("OnGroundTypeChange")]
    [ShowIf("IsGroundClearance", true)]
    private GroundType groundType;

    [SerializeField]
    [DisableInEditorMode]
    [OnValueChanged("OnTypeChanged")]
    public byte Type;

    [SerializeField]
    [DisableInEditorMode]
    [OnValueChanged("OnChipChanged")]
    public byte Chip;

    [SerializeField]
    public int Count;

    [SerializeField]
    public string Description;

    public LevelTarget() { }
    /// <summary>
    /// Copies only the three stored values; Description and the enums stay at their defaults until
    /// OnTypeChanged and OnChipChanged run.
    /// </summary>
    public LevelTarget(LevelTarget other)
    {
        Type = other.Type;
        Chip = other.Chip;
        Count = other.Count;
    }

    /// <summary>
    /// Each dropdown handler also logs the new byte in gray to the Unity console.
    /// </summary>
    void OnTargetTypechange()
    {
        Type = (byte)targetType;
        Debug.Log("<color=gray>->" + Type + "</color>");
    }

    void OnChipTypeChange()
    {
        Chip = (byte)chipType;
        Debug.Log("<color=gray>Chip type->" + Chip + "</color>");
    }

    void OnBlockTypeChange()
    {
        Chip = (byte)blockType;
        Debug.Log("<color=gray>Block->" + Chip + "</color>");
    }

    void OnGroundTypeChange()
    {
        Chip = (byte)groundType;
        Debug.Log("<color=gray>Ground->" + Chip + "</color>");
    }

    public void OnTypeChanged()
    {
        targetType = (TargetType)Type;
    }

    /// <summary>
    /// Reads targetType, so OnTypeChanged must run first; any other target type leaves every enum
    /// unchanged. For example, ItemCollection with Chip 2 sets chipType to (ChipType)2.
    /// </summary>
    public void OnChipChanged()
    {
        switch (targetType)
        {
            case TargetType.ItemCollection:
                chipType = (ChipType)Chip;
                break;
            case TargetType.BlockClearance:
                blockType = (BlockType)Chip;
                break;
            case TargetType.GroundClearance:
                groundType = (GroundType)Chip;
                break;
        }

    }

    /// <summary>
    /// ShowIf conditions that show only the dropdown matching the current target type.
    /// </summary>
    bool IsItemCollection()
    {
        return targetType == TargetType.ItemCollection;
    }

    bool IsBlockClearance()
    {
        return targetType == TargetType.BlockClearance;
    }

    bool IsGroundClearance()
    {
        return targetType == TargetType.GroundClearance;
    }
}
