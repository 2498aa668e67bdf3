/*
 * Breaks board slots for special-chip effects: single slots, bomb rectangles, straight lines,
 * crosses, multi-width crosses, every chip of one colour, and the whole board. Apart from
 * ClearAllMap, every shape ends in TryClearSlot. TryClearSlot queues any free special chip it
 * meets into pendingSpecialChip before breaking the slot, and adds the break count to ClearChip.
 * ExecutePendingSpecialChips is the coroutine that later drains that queue, so the clear calls
 * come first and the drain follows. Abilities started during the drain can clear more slots and
 * queue more specials, which the same loop picks up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Linq;
using DG.Tweening;
using CalreVex;

public class LineClearer
{
    public int ClearChip { get; set; }
    private int maxCol;
    private int maxRow;
    private GameController levelController;
    /// <summary>
    /// Holds specials found while clearing, in the order they were found. TryToAddSpecialChip keeps
    /// each chip in it at most once, and ExecutePendingSpecialChips empties it.
    /// </summary>
    public Queue<Chip> pendingSpecialChip = new Queue<Chip>();

    private WaitForSeconds waitForBonusGoldEffect;
    /// <summary>
    /// Every method uses the GameController singleton, not the first argument. The bonus-gold wait
    /// is built once from the configured move-effect time and then reused.
    /// </summary>
    public LineClearer(GameController _levelController, int _maxCol, int _maxRow) 
    {
        maxCol = _maxCol;
        maxRow = _maxRow;
        levelController = Singleton<GameController>.Instance;
        ClearChip = 0;
        waitForBonusGoldEffect = new WaitForSeconds(SerializedSingleton<GameManager>.Instance.gameConfig.MoveEffectTime);
    }

    /// <summary>
    /// Returns false and queues nothing when the chip is already queued or no longer sits in a
    /// slot. Contains scans the whole queue, so each add is linear in its length.
    /// </summary>
    public bool TryToAddSpecialChip(Chip specialChip)
    {
        bool exist = pendingSpecialChip.Contains(specialChip);
        bool hadSlot = specialChip.Slot != null;
        if (!exist && hadSlot)
        {
            pendingSpecialChip.Enqueue(specialChip);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes one chip at a time and re-reads Count after every dequeue, so specials queued by a
    /// running ability are handled in the same call. During a level bonus, each chip first sends a
    /// gold-fly effect. Its arrival callback plays the receive effect and sound and grants the
    /// gold, and the chip's ability is then awaited in full. Outside the bonus, abilities are
    /// staggered rather than run one after another.
    /// </summary>
    public IEnumerator ExecutePendingSpecialChips()
    {
        while (pendingSpecialChip.Count > 0)
        {
            Chip specialChip = pendingSpecialChip.Dequeue();

            if (levelController.LevelBonus.IsInBonus)
            {
                levelController.EffectController.PlayMoveEffect(EffectType.ResourceFly, specialChip.transform.position,
                    Singleton<BattleUIController>.Instance.LevelInfoIUPanel.GetGoldPosition(),
                    () =>
                    {
                        Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.TargetBarReceive, Singleton<BattleUIController>.Instance.LevelInfoIUPanel.GetGoldPosition());
                        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ResourceFly);
                        levelController.AddGoldBonusBySpecialItem();
                    });

                yield return specialChip.ExecuteSpecialAbility();
            }
            else 
            {
                // An empty queue here means this chip was the last one known, so its ability is
                // awaited. Anything that ability queues in the meantime keeps the while loop
                // going, so the coroutine does not end early.
                if (pendingSpecialChip.Count <= 0)
                {
                    yield return specialChip.ExecuteSpecialAbility();
                    continue;
                }
                else
                {
                    // Earlier chips run as separate coroutines on the controller and overlap each
                    // other. This loop waits only the short shared delay before taking the next
                    // one.
                    levelController.StartCoroutine(specialChip.ExecuteSpecialAbility());
                    yield return WaitUtils.Wait0p12Sec;
                }
            }
        }

        if (pendingSpecialChip.Count > 0)
        {
            yield return waitForBonusGoldEffect;
        }
    }

    public void TryClearSlot(int col, int row, SlotBreakCause breakCause)
    {
        Slot targetSlot = levelController.GetNormalSlot(col, row);
        TryClearSlot(targetSlot, breakCause);
    }

    /// <summary>
    /// A null slot, such as one GetNormalSlot returned for the coordinate overload, is ignored. A
    /// free special chip is queued before the break so that its ability still fires after the slot
    /// is broken. LawnMover breaks every layer and adds nothing to ClearChip; any other cause adds
    /// the count that Break returns.
    /// </summary>
    public void TryClearSlot(Slot slot, SlotBreakCause breakCause)
    {
        if (slot == null) return;

        if (slot.IsContainFreeChip() && slot.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip)
        {
            TryToAddSpecialChip(slot.InnerChip);
        }

        if (breakCause == SlotBreakCause.LawnMover) {
            slot.BreakLogic.BreakEverything();
            return;
        }
        ClearChip += slot.BreakLogic.Break(breakCause);
    }

    /// <summary>
    /// ChipType.None asks the controller for the simple chip type with the most chips remaining;
    /// any other value is used directly as the key. A key of 0 returns null. The result is a new
    /// set copied from the dictionary entry, so the caller iterates its own collection.
    /// </summary>
    public HashSet<Chip> GetAllChipOfTypeToClear(ChipType type = ChipType.None)
    {
        int mostChipType = 0;
        if (type == ChipType.None)
        {
            mostChipType = levelController.GetMostRemainingChipType();
        }
        else
        {
            mostChipType = (int)type;
        }

        if (mostChipType != 0)
        {
            return new HashSet<Chip>(levelController.RemainingSimpleChipCountDict[mostChipType]);
        }

        return null;
    }

    public void ClearAllChipSet(HashSet<Chip> chipSet, SlotBreakCause breakCause)
    {
        if (chipSet == null || chipSet.Count <= 0)
        {
            return;
        }
        foreach (var chip in chipSet)
        {
            TryClearSlot(chip.Slot, breakCause);
        }
    }

    /// <summary>
    /// Clears the rectangle with half-widths colCount/2 and rowCount/2 around (col, row), skipping
    /// the centre. Integer division makes an even size act like the next odd one: colCount 2 or 3
    /// at col 4 both give columns 3 to 5. A 3x3 call at (4,4) therefore tries eight slots.
    /// </summary>
    public void ClearBombArea(int col, int row, int colCount, int rowCount, SlotBreakCause breakCause = SlotBreakCause.Bomb)
    {
        int fromCol = col - colCount / 2;
        int toCol = col + colCount / 2;
        int fromRow = row - rowCount / 2;
        int toRow = row + rowCount / 2;

        for (int i = fromCol; i <= toCol; i++)
        {
            for (int j = fromRow; j <= toRow; j++)
            {
                if (i != col || j != row)
                {
                    TryClearSlot(i, j, breakCause);
                }
            }
        }
    }

    /// <summary>
    /// Walks the full Setting grid and calls Break directly. Unlike the other shapes, it queues no
    /// specials and leaves ClearChip unchanged.
    /// </summary>
    public void ClearAllMap(SlotBreakCause breakCause)
    {
        for (int i = 0; i < levelController.Setting.totalColumns; i++)
        {
            for (int j = 0; j < levelController.Setting.totalRows; j++)
            {
                Slot slot = levelController.GetNormalSlot(i, j);
                if (slot != null) slot.BreakLogic.Break(breakCause);
            }
        }
    }

    /// <summary>
    /// Both rocket lines start beside (col, row), so the crossing slot itself is not broken here.
    /// </summary>
    public void ClearCross(int col, int row)
    {
        ClearLine(col, row, SwipeDirection.Horizontal, SlotBreakCause.Rocket);
        ClearLine(col, row, SwipeDirection.Vertical, SlotBreakCause.Rocket);
    }

    /// <summary>
    /// First breaks the whole block, centre included, with Dynamite. It then fires rocket lines
    /// outward from the block's edges: up and down in every block column, left and right in every
    /// block row. For example, (5,5) with sizes 3 and 3 clears bands along columns 4 to 6 and rows
    /// 4 to 6, each from board edge to board edge.
    /// </summary>
    public void ClearMultiCross(int col, int row, int colCount, int rowCount)
    {
        int fromCol = col - colCount / 2;
        int toCol = col + colCount / 2;
        int fromRow = row - rowCount / 2;
        int toRow = row + rowCount / 2;

        for (int i = fromCol; i <= toCol; i++)
        {
            for (int j = fromRow; j <= toRow; j++)
            {
                TryClearSlot(i, j, SlotBreakCause.Dynamite);
            }
        }

        for (int i = fromCol; i <= toCol; i++)
        {
            ClearTopLine(i, toRow, SlotBreakCause.Rocket);
            ClearBottomLine(i, fromRow, SlotBreakCause.Rocket);
        }

        for (int i = fromRow; i <= toRow; i++)
        {
            ClearLeftLine(fromCol, i, SlotBreakCause.Rocket);
            ClearRightLine(toCol, i, SlotBreakCause.Rocket);
        }

        // Visual only. Places vertical turner effects at each block column along the centre row,
        // and horizontal ones at each block row along the centre column.
        Vector3 position = Vector3.zero;
        for (int i = fromCol; i <= toCol; i++)
        {
            position = levelController.GetPosition(i, row);
            Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.TurnerEffect, position).SetInfo(SwipeDirection.ToTop);
            Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.TurnerEffect, position).SetInfo(SwipeDirection.ToBottom);
        }

        for (int j = fromRow; j <= toRow; j++)
        {
            position = levelController.GetPosition(col, j);
            Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.TurnerEffect, position).SetInfo(SwipeDirection.ToLeft);
            Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.TurnerEffect, position).SetInfo(SwipeDirection.ToRight);
        }
    }

    /// <summary>
    /// A direction outside the six listed cases clears nothing. Every line starts next to (col,
    /// row) and stops at the board edge.
    /// </summary>
    public void ClearLine(int col, int row, SwipeDirection direction, SlotBreakCause breakCause)
    {
        switch (direction)
        {
            case SwipeDirection.ToLeft:
                ClearLeftLine(col, row, breakCause);
                break;
            case SwipeDirection.ToRight:
                ClearRightLine(col, row, breakCause);
                break;
            case SwipeDirection.ToTop:
                ClearTopLine(col, row, breakCause);
                break;
            case SwipeDirection.ToBottom:
                ClearBottomLine(col, row, breakCause);
                break;
            case SwipeDirection.Vertical:
                ClearVerticalLine(col, row, breakCause);
                break;
            case SwipeDirection.Horizontal:
                ClearHorizontalLine(col, row, breakCause);
                break;
        }
    }

    private void ClearLeftLine(int curCol, int curRow, SlotBreakCause breakCause)
    {
        for (int i = curCol - 1; i >= 0; --i)
        {
            TryClearSlot(i, curRow, breakCause);
        }
    }

    /// <summary>
    /// maxCol is exclusive, so the last column tried is maxCol - 1. The top line bounds rows the
    /// same way with maxRow.
    /// </summary>
    private void ClearRightLine(int curCol, int curRow, SlotBreakCause breakCause)
    {
        for (int i = curCol + 1; i < maxCol; ++i)
        {
            TryClearSlot(i, curRow, breakCause);
        }
    }

    private void ClearTopLine(int curCol, int curRow, SlotBreakCause breakCause)
    {
        for (int i = curRow + 1; i < maxRow; i++)
        {
            TryClearSlot(curCol, i, breakCause);
        }
    }

    private void ClearBottomLine(int curCol, int curRow, SlotBreakCause breakCause)
    {
        for (int i = curRow - 1; i >= 0; --i)
        {
            TryClearSlot(curCol, i, breakCause);
        }
    }

    private void ClearVerticalLine(int col, int row, SlotBreakCause breakCause)
    {
        ClearTopLine(col, row, breakCause);
        ClearBottomLine(col, row, breakCause);
    }

    private void ClearHorizontalLine(int col, int row, SlotBreakCause breakCause)
    {
        ClearLeftLine(col, row, breakCause);
        ClearRightLine(col, row, breakCause);
    }
}
