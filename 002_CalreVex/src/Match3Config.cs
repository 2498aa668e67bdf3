/*
 * Defines the match-3 tuning asset: animation timings, end-of-level bonuses, point values, blast
 * area sizes for special chips, and thresholds for congratulation messages. Most values are
 * auto-properties marked OdinSerialize. Unity does not serialize properties itself, so Odin stores
 * them in the asset. BlockInfo is a separate serializable record of behaviour flags for one block
 * type.
 */
using System.Collections.Generic;
using DG.Tweening;
using CalreVex;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

#pragma warning disable 0649, 0414

/// <summary>
/// Describes one block type: how many hits break it, and whether it holds a chip that may drop or
/// swap.
/// </summary>
[System.Serializable]
public class BlockInfo
{
  public BlockType type;
  public int breakTime;
  public bool isContainChip;
  public bool canChipDrop;
  public bool canChipSwap;
}

[UnityEngine.CreateAssetMenu(fileName = "Match3 Configuration", menuName = "CalreVex/Match3 Configuration", order = 4)]
public class Match3Config : SerializedScriptableObject
{
  /// <summary>
  /// This default list applies only to newly created assets. A saved asset keeps its own list,
  /// including any order or entries that were removed.
  /// </summary>
  public List<SwipeDirection> ExpandDirections = new List<SwipeDirection> { SwipeDirection.Up, SwipeDirection.Down, SwipeDirection.Right, SwipeDirection.Left };

  #region  Timming
  [Title("Timming")]
  [OdinSerialize]
  public float SwapTime { get; set; }
  /// <summary>
  /// Ease is DOTween's easing enum, used to pick the curve of the swap animation.
  /// </summary>
  [OdinSerialize]
  public Ease SwapEaseType { get; set; }
  [OdinSerialize]
  public float DropTime { get; set; }
  [OdinSerialize]
  public float Gravity { get; set; }
  [OdinSerialize]
  public float WaitShowHintTime { get; set; }
  [OdinSerialize]
  public float SwapPreviewDeltaTime { get; set; }
  [OdinSerialize]
  public float TimeToSwipe { get; set; }
  [OdinSerialize]
  public float ConveyorMoveTime { get; set; }
  [OdinSerialize]
  public float HoneyExpandTime { get; set; }
  #endregion

  #region Level Completed Bonus
  [Title("Level Completed Bonus")]
  [OdinSerialize]
  public int SpecialItemBonusPerTurn { get; set; }
  [OdinSerialize]
  public int PerSpecialItemBonusGold { get; set; }
  [OdinSerialize]
  public int PerSpecialItemBonusTimeInSecs { get; set; }
  /// <summary>
  /// Unity cannot serialize a Dictionary on its own. Odin serialization lets the inspector edit and
  /// save these integer key–value pairs.
  /// </summary>
  [OdinSerialize]
  public Dictionary<int, int> XGoldPercentsDict { get; set; }
  #endregion

  #region  Point
  [Title("Point")]
  [OdinSerialize]
  public int SimpleChipPoint { get; set; }
  [OdinSerialize]
  public int RocketPoint { get; set; }
  [OdinSerialize]
  public int BombPoint { get; set; }
  [OdinSerialize]
  public int DynamitePoint { get; set; }
  [OdinSerialize]
  public int TntBarrelPoint { get; set; }
  #endregion

  #region  Special Chip
  /// <summary>
  /// Each bomb size comes as a Row and Column pair. A change usually means editing both properties
  /// of the pair together.
  /// </summary>
  [Title("Special Chip")]
  [OdinSerialize]
  public int BombClearSmallAreaRow { get; set; }
  [OdinSerialize]
  public int BombClearSmallAreaColumn { get; set; }
  [OdinSerialize]
  public int BombClearBigAreaRow { get; set; }
  [OdinSerialize]
  public int BombClearBigAreaColumn { get; set; }
  [OdinSerialize]
  public int BombClearHugeAreaRow { get; set; }
  [OdinSerialize]
  public int BombClearHugeAreaColumn { get; set; }
  [OdinSerialize]
  public int BombClearLineSmallRow { get; set; }
  [OdinSerialize]
  public int BombClearLineSmallColumn { get; set; }
  [OdinSerialize]
  public int BombClearLineBigRow { get; set; }
  [OdinSerialize]
  public int BombClearLineBigColumn { get; set; }
  #endregion

  #region Congratulation Sentences
  [Title("Congratulation Sentences")]
  [OdinSerialize]
  public int SimpleChipBreakCongrat { get; set; }
  [OdinSerialize]
  public int SpecialChipBreakCongrat { get; set; }
  [OdinSerialize]
  public int SpecialChipMadeCongrat { get; set; }
  [OdinSerialize]
  public int BigTreasureCollectedCongrat { get; set; }
  [OdinSerialize]
  public int SmallTreasureCollectedCongrat { get; set; }
  [OdinSerialize]
  public int ToppingCollectedCongrat { get; set; }
  #endregion

  #region Rocket Box
  [Title("Rocket Box")]
  [OdinSerialize]
  public int RocketPerBox { get; set; }
  #endregion
}
