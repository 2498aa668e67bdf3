/*
 * Serializable chip spawn entry that pairs a chip type with a generation percent. The inspector
 * edits the chipType dropdown while the stored value is the Type byte, and the two change handlers
 * copy each one into the other so they stay in step.
 */
using CalreVex;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class ChipGeneration
{
    /// <summary>
    /// Dropdown source listing every ChipType value, built once for the class.
    /// </summary>
    private static List<ChipType> chipTypesList = Enum.GetValues(typeof(ChipType)).Cast<ChipType>().ToList();

    [SerializeField]
    [ValueDropdown("chipTypesList")]
    [OnValueChanged("OnChipTypeChange")]
    private ChipType chipType;

    [DisableInEditorMode]
    [SerializeField]
    [OnValueChanged("OnChipChanged")]
    public byte Type;

    public int GeneratePercent;

    public ChipGeneration()
    {
    }

    public void OnChipTypeChange()
    {
        Type = (byte)chipType;
    }

    /// <summary>
    /// Called by LevelSetting.OnEnable before OnChipTypeChange, so the dropdown is rebuilt from the
    /// stored byte before the byte is written back.
    /// </summary>
    public void OnChipChanged()
    {
        chipType = (ChipType)Type;
    }
}
