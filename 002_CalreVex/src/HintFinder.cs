/*
 * Searches the board for one swap that would line up three chips of the same type, and returns
 * those three chips as a hint. FindHint walks normal slots from the last row and column backwards.
 * For each slot holding a swappable, non-special chip it runs eight shape checks, and each check
 * fills its own Hint taken from hintPooler. Every check ends in CheckMatchPattern, which adds the
 * three chips of the shape or nothing. Hints that got chips are kept in matches, empty ones go
 * straight back to the pool, and ResetHintList later returns the kept ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintFinder
{
    /// <summary>
    /// Source of the board size and of the slot lookup by column and row.
    /// </summary>
    private GameController levelController;
    /// <summary>
    /// Hints found by the current search. FindHint picks one of them at random, and ResetHintList
    /// returns them all to hintPooler.
    /// </summary>
    private List<Hint> matches;
    /// <summary>
    /// Per-slot scratch hints, one for each of the eight shape checks. They are taken afresh from
    /// the pool for every slot scanned.
    /// </summary>
    private Hint matches1;
    private Hint matches2;
    private Hint matches3;
    private Hint matches4;
    private Hint matches5;
    private Hint matches6;
    private Hint matches7;
    private Hint matches8;

    private MemoryPool<Hint> hintPooler;

    public HintFinder(GameController _levelController)
    {
        levelController = GameController.Instance;
        // Created with 20. Each scanned slot takes eight Hints and gives back the ones that stay
        // empty, so only hints holding a pattern stay checked out.
        hintPooler = new MemoryPool<Hint>(20);
        matches = new List<Hint>(20);
    }

    /// <summary>
    /// Returns the three chips of one possible move, or null when no scanned shape matches
    /// anywhere. The returned list belongs to a Hint still held in matches, so use it before
    /// ResetHintList gives that Hint back to the pool.
    /// </summary>
    public List<Item> FindHint()
    {
        matches.Clear();
        // Rows are scanned from the highest index down. Because of the break after each row, the
        // hints come from the first row, in this order, that has any.
        for (int rowIndex = (levelController.Setting.totalRows - 1); rowIndex >= 0; rowIndex--)
        {
            for (int colIndex = (levelController.Setting.totalColumns - 1); colIndex >= 0; colIndex--)
            {
                var slot = levelController.GetNormalSlot(colIndex, rowIndex);
                if (slot == null)
                    continue;
                if (!slot.IsContainSwapableChip())
                    continue;
                // A special chip is never used as the first slot of a pattern.
                if (slot.InnerChip == null
                    || slot.InnerChip.GetChipCategory() == CalreVex.ChipCategory.SpeicialChip)
                    continue;

                // Each of the eight checks writes into its own Hint, so one slot can add up to
                // eight hints, one per shape.
                matches1 = hintPooler.Get();
                matches2 = hintPooler.Get();
                matches3 = hintPooler.Get();
                matches4 = hintPooler.Get();
                matches5 = hintPooler.Get();
                matches6 = hintPooler.Get();
                matches7 = hintPooler.Get();
                matches8 = hintPooler.Get();

                CheckHorizontal1(slot, ref matches1);
                CheckHorizontal2(slot, ref matches2);
                CheckHorizontal3(slot, ref matches3);
                CheckHorizontal4(slot, ref matches4);
                CheckVertical1(slot, ref matches5);
                CheckVertical2(slot, ref matches6);
                CheckVertical3(slot, ref matches7);
                CheckVertical4(slot, ref matches8);

                // A Hint that got no chips goes back to the pool at once. One that did is kept in
                // matches until ResetHintList.
                if (!matches1.IsEmpty())
                {
                    matches.Add(matches1);
                    PrintPotentialMove(matches1);
                }
                else
                {
                    hintPooler.Free(matches1);
                }

                if (!matches2.IsEmpty())
                {
                    matches.Add(matches2);
                    PrintPotentialMove(matches2);
                }
                else
                {
                    hintPooler.Free(matches2);
                }

                if (!matches3.IsEmpty())
                {
                    matches.Add(matches3);
                    PrintPotentialMove(matches3);
                }
                else
                {
                    hintPooler.Free(matches3);
                }

                if (!matches4.IsEmpty())
                {
                    matches.Add(matches4);
                    PrintPotentialMove(matches4);
                }
                else
                {
                    hintPooler.Free(matches4);
                }

                if (!matches5.IsEmpty())
                {
                    matches.Add(matches5);
                    PrintPotentialMove(matches5);
                }
                else
                {
                    hintPooler.Free(matches5);
                }

                if (!matches6.IsEmpty())
                {
                    matches.Add(matches6);
                    PrintPotentialMove(matches6);
                }
                else
                {
                    hintPooler.Free(matches6);
                }

                if (!matches7.IsEmpty())
                {
                    matches.Add(matches7);
                    PrintPotentialMove(matches7);
                }
                else
                {
                    hintPooler.Free(matches7);
                }

                if (!matches8.IsEmpty())
                {
                    matches.Add(matches8);
                    PrintPotentialMove(matches8);
                }
                else
                {
                    hintPooler.Free(matches8);
                }
            }

            // Stops after the first row that produced a hint. Example: with 9 rows, if row 8 gives
            // nothing and row 7 gives two hints, rows 6 to 0 are never scanned and the pick below
            // is between those two.
            if (matches.Count > 0)
                break;
        }

        if (matches.Count > 0)
        {
            // Unity's integer Random.Range excludes the upper bound, so index is always a valid
            // position in matches.
            var index = UnityEngine.Random.Range(0, matches.Count);
            return matches[index].ItemList;
        }

        return null;
    }

    /// <summary>
    /// Returns every kept hint to the pool and empties matches. Call it once the list from FindHint
    /// is no longer needed.
    /// </summary>
    public void ResetHintList()
    {
        if (matches.Count > 0)
        {
            for (int i = 0; i < matches.Count; ++i)
            {
                hintPooler.Free(matches[i]);
            }
            matches.Clear();
        }
    }

    private void PrintPotentialMove(Hint hint)
    {
    }

    /// <summary>
    /// The slot and its right neighbor are two of a row. The third chip sits diagonally below-left
    /// or above-left and would complete the row by moving into the left neighbor, which must exist
    /// and hold a swappable chip. Below-left is tried first, and above-left only if that gave
    /// nothing.
    /// </summary>
    private void CheckHorizontal1(Slot slot, ref Hint hint)
    {
        var rightSlot = slot.RightNormalNeighbor();
        if (rightSlot == null)
            return;

        if (slot.LeftNeighbor() == null)
            return;

        if (!slot.LeftNeighbor().IsContainSwapableChip())
            return;

        var bottomLeftSlot = slot.BottomLeftNormalNeighbor();
        if (bottomLeftSlot != null
            && !bottomLeftSlot.IsSeparateByWall(slot)
            && bottomLeftSlot.IsContainSwapableChip())
        {
            CheckMatchPattern(slot, rightSlot, bottomLeftSlot, ref hint);
        }

        if (!hint.IsEmpty())
            return;

        var topLeftSlot = slot.TopLeftNormalNeighbor();

        if (topLeftSlot != null
            && !topLeftSlot.IsSeparateByWall(slot.LeftNormalNeighbor())
            && topLeftSlot.IsContainSwapableChip())
        {
            CheckMatchPattern(slot, rightSlot, topLeftSlot, ref hint);
        }
    }

    /// <summary>
    /// The slot and its right neighbor are two of a row. The third chip sits just below or above
    /// the slot two to the right, and would complete the row by moving into that slot, which must
    /// hold a swappable chip.
    /// </summary>
    private void CheckHorizontal2(Slot slot, ref Hint hint)
    {
        var rightSlot = slot.RightNormalNeighbor();
        if (rightSlot == null)
            return;

        var rightRightSlot = rightSlot.RightNormalNeighbor();
        if (rightRightSlot == null)
            return;

        if (!rightRightSlot.IsContainSwapableChip())
            return;

        var bottomRightSlot = rightSlot.BottomRightNormalNeighbor();
        if (bottomRightSlot != null
            && !bottomRightSlot.IsSeparateByWall(rightRightSlot)
            && bottomRightSlot.IsContainSwapableChip())
        {
            CheckMatchPattern(slot, rightSlot, bottomRightSlot, ref hint);
        }

        if (!hint.IsEmpty())
            return;

        var topRightSlot = rightSlot.TopRightNormalNeighbor();
        if (topRightSlot != null
            && !topRightSlot.IsSeparateByWall(rightRightSlot)
            && topRightSlot.IsContainSwapableChip())
        {
            CheckMatchPattern(slot, rightSlot, topRightSlot, ref hint);
        }
    }

    /// <summary>
    /// Gap shapes along the row. First: the slot, its right neighbor and the slot three to the
    /// right, with the chip two to the right as the one to swap. Failing that: the slot two to the
    /// left, with the left neighbor as the gap.
    /// </summary>
    private void CheckHorizontal3(Slot slot, ref Hint itemList)
    {
        var rightSlot = slot.RightNormalNeighbor();
        if (rightSlot == null)
            return;

        var rightRightSlot = rightSlot.RightNormalNeighbor();
        if (rightRightSlot != null && rightRightSlot.IsContainSwapableChip())
        {
            var rightRightRightSlot = rightRightSlot.RightNormalNeighbor();
            if (rightRightRightSlot != null
                && !rightRightRightSlot.IsSeparateByWall(rightRightSlot)
                && rightRightRightSlot.IsContainSwapableChip())
            {
                CheckMatchPattern(slot, rightSlot, rightRightRightSlot, ref itemList);
            }

            if (!itemList.IsEmpty())
                return;
        }

        if (slot.LeftNeighbor() != null && slot.LeftNeighbor().IsContainSwapableChip())
        {
            var leftLeftSlot = slot.LeftNormalNeighbor().LeftNormalNeighbor();
            if (leftLeftSlot != null
                && !leftLeftSlot.IsSeparateByWall(slot.LeftNormalNeighbor())
                && leftLeftSlot.IsContainSwapableChip())
            {
                CheckMatchPattern(slot, rightSlot, leftLeftSlot, ref itemList);
            }
        }
    }

    /// <summary>
    /// Here the slot's own chip is the one that moves. Swapped with the chip below, it lands
    /// between the bottom-left and bottom-right chips and makes a row of three there. The same is
    /// then tried with the row above. Corner slots may be null, and CheckMatchPattern rejects that
    /// case.
    /// </summary>
    private void CheckHorizontal4(Slot slot, ref Hint hint)
    {
        if (slot.IsContainSwapableChip() == false)
            return;

        var leftBottomSlot = slot.BottomLeftNormalNeighbor();
        var rightBottomSlot = slot.BottomRightNormalNeighbor();
        var bottomSlot = slot.BottomNormalNeighbor();
        if (bottomSlot != null
            && bottomSlot.IsContainSwapableChip()
            && !slot.IsSeparateByWall(bottomSlot))
        {
            CheckMatchPattern(slot, leftBottomSlot, rightBottomSlot, ref hint);
        }

        if (!hint.IsEmpty())
            return;

        var leftTopSlot = slot.TopLeftNormalNeighbor();
        var rightTopSlot = slot.TopRightNormalNeighbor();
        var topSlot = slot.TopNormalNeighbor();
        if (topSlot != null
            && topSlot.IsContainSwapableChip()
            && !slot.IsSeparateByWall(topSlot))
        {
            CheckMatchPattern(slot, leftTopSlot, rightTopSlot, ref hint);
        }
    }

    /// <summary>
    /// Column form of CheckHorizontal1. The slot and the slot above are two of a column, and a chip
    /// at bottom-left or bottom-right would finish it by moving into the slot below.
    /// </summary>
    private void CheckVertical1(Slot slot, ref Hint hint)
    {
        var topSlot = slot.TopNormalNeighbor();
        if (topSlot == null)
            return;

        var bottomSlot = slot.BottomNormalNeighbor();
        if (bottomSlot == null)
            return;

        if (!bottomSlot.IsContainSwapableChip())
            return;

        var leftBottomSlot = slot.BottomLeftNormalNeighbor();
        if (leftBottomSlot != null
            && !leftBottomSlot.IsSeparateByWall(bottomSlot)
            && leftBottomSlot.IsContainSwapableChip())
        {
            CheckMatchPattern(slot, topSlot, leftBottomSlot, ref hint);
        }

        if (!hint.IsEmpty())
            return;

        var rightBottomSlot = slot.BottomRightNormalNeighbor();
        if (rightBottomSlot != null
            && !rightBottomSlot.IsSeparateByWall(bottomSlot)
            && rightBottomSlot.IsContainSwapableChip())
        {
            CheckMatchPattern(slot, topSlot, rightBottomSlot, ref hint);
        }
    }

    /// <summary>
    /// The slot and the slot above are two of a column. The third chip sits left or right of the
    /// slot two above, and would finish the column by moving into it.
    /// </summary>
    private void CheckVertical2(Slot slot, ref Hint hint)
    {
        var topSlot = slot.TopNormalNeighbor();
        if (topSlot == null)
            return;

        var topTopSlot = topSlot.TopNormalNeighbor();
        if (topTopSlot == null)
            return;

        if (!topTopSlot.IsContainSwapableChip())
            return;

        var leftTopSlot = topSlot.TopLeftNormalNeighbor();
        if (leftTopSlot != null
            && !leftTopSlot.IsSeparateByWall(topTopSlot)
            && leftTopSlot.IsContainSwapableChip())
        {
            CheckMatchPattern(slot, topSlot, leftTopSlot, ref hint);
        }

        if (!hint.IsEmpty())
            return;

        var rightTopSlot = topSlot.TopRightNormalNeighbor();
        if (rightTopSlot != null
            && !rightTopSlot.IsSeparateByWall(topTopSlot)
            && rightTopSlot.IsContainSwapableChip())
        {
            CheckMatchPattern(slot, topSlot, rightTopSlot, ref hint);
        }
    }

    /// <summary>
    /// Gap shapes along the column. First: the slot, the slot above and the slot three above, with
    /// the one two above as the gap. Failing that: the slot two below, with the one below as the
    /// gap. Both need the slot above to exist.
    /// </summary>
    private void CheckVertical3(Slot slot, ref Hint hint)
    {
        var topSlot = slot.TopNormalNeighbor();
        if (topSlot == null)
            return;

        var topTopSlot = topSlot.TopNormalNeighbor();
        if (topTopSlot != null && topTopSlot.IsContainSwapableChip())
        {
            var topTopTopSlot = topSlot.TopNormalNeighbor().TopNormalNeighbor();
            if (topTopTopSlot != null
                && !topTopTopSlot.IsSeparateByWall(topTopSlot)
                && topTopTopSlot.IsContainSwapableChip())
            {
                CheckMatchPattern(slot, topSlot, topTopTopSlot, ref hint);
            }

            if (!hint.IsEmpty())
                return;
        }

        var bottomSlot = slot.BottomNormalNeighbor();
        if (bottomSlot != null && bottomSlot.IsContainSwapableChip())
        {
            var bottomBottomSlot = bottomSlot.BottomNormalNeighbor();
            if (bottomBottomSlot != null
                && !bottomBottomSlot.IsSeparateByWall(bottomSlot)
                && bottomBottomSlot.IsContainSwapableChip())
            {
                CheckMatchPattern(slot, topSlot, bottomBottomSlot, ref hint);
            }
        }
    }

    /// <summary>
    /// Column form of CheckHorizontal4. The slot would swap with its left neighbor and land between
    /// the top-left and bottom-left chips. If that finds nothing, it tries the right neighbor,
    /// landing between the top-right and bottom-right chips.
    /// </summary>
    private void CheckVertical4(Slot slot, ref Hint hint)
    {
        if (slot.IsContainSwapableChip() == false)
            return;

        var leftTopSlot = slot.TopLeftNormalNeighbor();
        var leftBottomSlot = slot.BottomLeftNormalNeighbor();
        var leftSlot = slot.LeftNormalNeighbor();
        if (leftSlot != null
            && leftSlot.IsContainSwapableChip()
            && !leftSlot.IsSeparateByWall(slot))
        {
            CheckMatchPattern(slot, leftTopSlot, leftBottomSlot, ref hint);
        }

        if (!hint.IsEmpty())
            return;

        var rightTopSlot = slot.TopRightNormalNeighbor();
        var rightBottomSlot = slot.BottomRightNormalNeighbor();
        var rightSlot = slot.RightNormalNeighbor();
        if (rightSlot != null
            && rightSlot.IsContainSwapableChip()
            && !rightSlot.IsSeparateByWall(slot))
        {
            CheckMatchPattern(slot, rightTopSlot, rightBottomSlot, ref hint);
        }
    }

    /// <summary>
    /// Adds the chips of all three slots only when slot2 and slot3 exist, hold the same chip type
    /// as slot1, and all three chips are matchable. Every check returns once its hint is non-empty,
    /// so a single check adds these three chips at most once.
    /// </summary>
    private void CheckMatchPattern(Slot slot1, Slot slot2, Slot slot3, ref Hint hint)
    {
        if (slot2 != null && slot2.IsContainSameChipType(slot1)
            && slot3 != null && slot3.IsContainSameChipType(slot1)
            && slot1.IsContainMatchableChip() && slot2.IsContainMatchableChip() && slot3.IsContainMatchableChip())
        {
            hint.ItemList.Add(slot1.InnerChip);
            hint.ItemList.Add(slot2.InnerChip);
            hint.ItemList.Add(slot3.InnerChip);
        }
    }
}
