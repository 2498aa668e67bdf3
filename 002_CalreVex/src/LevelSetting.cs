/*
 * Level asset created from the CalreVex asset menu: grid size, difficulty, mode, move or time
 * limit, chip spawn list, targets, orders, optional butterfly and rocket box settings, and the
 * slot grid with conveyor, teleport and special point data. Slots form a flat row-major array
 * addressed as col + row * totalColumns. After loading, OnEnable rebuilds the inspector enums of
 * each target and chip entry from their stored bytes.
 */
using CalreVex;
using ValtaRa;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Level Setting", menuName = "CalreVex/Level Setting", order = 2)]
[ShowOdinSerializedPropertiesInInspector]
public class LevelSetting : SerializedScriptableObject
{
    [OnValueChanged("OnChangeValue")]
    public string id;
    [OnValueChanged("OnChangeValue")]

    public int totalColumns;
    [OnValueChanged("OnChangeValue")]

    public int totalRows;
    [HideInInspector]
    public GravityDirection gravitiyDirection;
    [OnValueChanged("OnChangeValue")]
    public LevelDifficult levelDifficult = LevelDifficult.Normal;
    public GameMode gameMode = GameMode.Move;
    public GameStage gameStage = GameStage.Normal;
    [OnValueChanged("OnChangeValue")]
    [ShowIf("MoveMode", true)]
    public int limitMoves;
    [OnValueChanged("OnChangeValue")]
    [ShowIf("TimeMode", true)]
    public float limitTime;

    [HideInInspector]
    public bool HaveLawnMover;

    [HideInInspector]
    public List<int> starPoint;

    [SerializeField]
    public List<ChipGeneration> chipList;

    private ValueChangeCallback valueChange = new ValueChangeCallback();

    [SerializeField]
    public List<LevelTarget> targets;

    [HideInInspector]
    public List<LevelOrder> orders;

    public bool HaveButterflyData;
    [SerializeField]
    [ShowIf("IsHaveButterflyData", true)]
    public ButterflyOption butterflyData;

    public bool HaveRocketBoxData;
    [SerializeField]
    [ShowIf("IsHaveRocketBoxOption", true)]
    public RocketBoxOption rocketBoxData;


    /// <summary>
    /// NonSerialized keeps Unity from serializing the array, while OdinSerialize has Odin store it;
    /// GetSurroundWaterInfo expects totalColumns * totalRows entries.
    /// </summary>
    [NonSerialized, OdinSerialize, HideInInspector]
    public SlotInfo[] slots;
    [HideInInspector]
    public Dictionary<int, List<Vector2Int>> conveyorList;
    [HideInInspector]
    public List<Vector2Int> chipGeneratePointList;
    [HideInInspector]
    public List<Vector2Int> exitPointList;
    [HideInInspector]
    public List<Vector2Int> butterflyBornPointList;
    [HideInInspector]
    public Dictionary<int, Utils.Pair<Vector2Int, Vector2Int>> teleportDict;

    /// <summary>
    /// Builds an eight-letter neighbor mask: W for a slot with water ground, E for a cell off the
    /// grid, an empty slot or a slot without water. The outer loop runs x from -1 to 1 and the
    /// inner loop y from -1 to 1, skipping the center, so the order is
    /// (-1,-1),(-1,0),(-1,1),(0,-1),(0,1),(1,-1),(1,0),(1,1). A cell in column 0 always starts with
    /// EEE, because column -1 lies off the grid.
    /// </summary>
    public string GetSurroundWaterInfo(int col, int row)
    {
        string result = string.Empty;
        int tempCol;
        int tempRow;

        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                if (x != 0 || y != 0)
                {
                    tempCol = col + x;
                    tempRow = row + y;
                    // The bounds are checked before the array is indexed, and && stops early, so
                    // edge cells never read outside the array and a null slot counts as E.
                    if (tempCol >= 0 && tempCol < totalColumns && tempRow >= 0 && tempRow < totalRows
                        && slots[tempCol + tempRow * totalColumns] != null && slots[tempCol + tempRow * totalColumns].HasWater())
                    {
                        result += "W";
                    }
                    else
                    {
                        result += "E";
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// OnTypeChanged runs before OnChipChanged because OnChipChanged chooses its enum by
    /// targetType, which OnTypeChanged sets.
    /// </summary>
    private void OnEnable()
    {
        if (targets != null)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                targets[i].OnTypeChanged();
                targets[i].OnChipChanged();
            }
        }

        // For chip entries the enum is first rebuilt from the stored byte, then the same value is
        // written back into Type.
        if(chipList != null)
        {
            for (int i = 0; i < chipList.Count; i++)
            {
                chipList[i].OnChipChanged();
                chipList[i].OnChipTypeChange();
            }
        }
        
    }
}
