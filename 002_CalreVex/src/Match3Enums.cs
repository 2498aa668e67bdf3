using UnityConstants;

/// <summary>
/// Keys of SlotInfo.itemList, which are item layers (CalreVex.ItemLayer values).
/// </summary>
public enum ItemCategory : byte
{
    Chip = 1,
    Top = 2,
    Under = 3,
    Teleport = 4,
    Treasure = 5,
    Environment = 7,
    Ground = 8,
    Middle = 9,
    Bottom = 10
}

/// <summary>
/// Item layer given to a top block (ItemLayer.Block).
/// </summary>
public enum BlockCategory : byte
{
    Top = 2
}

/// <summary>
/// Item layer given to a ground (ItemLayer.Ground).
/// </summary>
public enum SlotBackgroundType : byte
{
    Blank = 8
}

/// <summary>
/// Item layer given to a chip (ItemLayer.Chip).
/// </summary>
public enum ParentType : byte
{
    Normal = 1
}

public enum BlockColor : byte
{
    None = 0
}

/// <summary>
/// NextItemType of a chip with nothing queued.
/// </summary>
public enum NextChip
{
    None = 0
}

/// <summary>
/// Chip types made by the level-completed bonus (CalreVex.ChipType values).
/// </summary>
public enum SpecialType : byte
{
    Horizontal = 7,
    Cross = 9,
    Vertical = 21,
    Rainbow = 22
}

/// <summary>
/// Target item keys of block goals (CalreVex.BlockType values).
/// </summary>
public enum ExpectType
{
    HoneyBlock = 18,
    BoxType = 23,
    IvyBlock = 28
}

/// <summary>
/// Target item key of the treasure goal (treasures report item 40).
/// </summary>
public enum ItemEnum
{
    Treasure = 40
}

/// <summary>
/// Target type of ground goals (GroundClearance), passed where a byte is expected.
/// </summary>
public static class ModifierType
{
    public const byte TargetCollectGround = 4;
}

public static class ItemName
{
    public const byte IvyGround = 4;
}

/// <summary>
/// Transition ids of the game FSM (GameController).
/// </summary>
public enum StateTransition
{
    ToWaitForUser = 1,
    ToExecutePhase,
    ToPreGameOver,
    ToGameOver
}

/// <summary>
/// Zero-based level numbers, as PlayerProfile.Match3Level stores them.
/// </summary>
public enum Match3Level
{
    Match3Level_1 = 0,
    Match3Level_2,
    Match3Level_3,
    Match3Level_4
}

public enum SortingLayersID
{
    NormalLayerID = SortingLayers.Chip,
    TutorialLayerID = SortingLayers.Tutorial
}

/// <summary>
/// Sorting layer ids for the topping parts of special chips.
/// </summary>
public static class LayerDefine
{
    public const int NormalBoltTopping = SortingLayers.Chip;
    public const int TutorialTopping = SortingLayers.Tutorial;
}
