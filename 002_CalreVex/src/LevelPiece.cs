/*
 * Grid cell component for the level editor: row, column, a generation-point flag, item and wall
 * palette dictionaries keyed by byte, and point lists. ExecuteInEditMode runs its Unity callbacks
 * inside the editor, and PieceInfoChanged lets listeners subscribe to change notices that report a
 * column and row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Sirenix.OdinInspector;

[Serializable]
[ExecuteInEditMode]
public class LevelPiece : SerializedMonoBehaviour
{
    public int row;
    public int col;

    [OnValueChanged("OnValueChanged")]
    public bool isChipGenerationPoint;

    public Dictionary<byte, PaletteItem> itemList;
    public Dictionary<byte, PaletteItem> wallDict;

    public List<Vector2Int> chipGeneratePointList;
    public List<Vector2Int> exitPointList;
    public List<Vector2Int> buttflyBornPointList;

    public delegate void PieceInfoChangedDelegate(int col, int row);
    public event PieceInfoChangedDelegate PieceInfoChanged;
}
