/*
 * Special chip that clears a band of breakLineNum parallel lines centred on its cell.
 * ExecuteSpecialAbility picks one of two direction values at random, plays matching rolling-pin
 * effects and clears the band of columns or rows through LineClearer. Its own slot breaks with the
 * Normal cause, other special chips are queued, and everything else breaks with the Rocket cause.
 * It then waits waitSpecialChip and, when player-triggered, drains the queued chips.
 * PreviewClearPath computes the same band from a direction the caller supplies.
 */
using System.Collections;
using CalreVex;
using UnityEngine;

public class MultiLineBreakChip : Chip
{
    /// <summary>
    /// Band width; integer division puts the larger half, num, on the lower side of the chip's
    /// column or row.
    /// </summary>
    [SerializeField] int breakLineNum;

    public override ChipCategory GetChipCategory()
    {
        return ChipCategory.SpeicialChip;
    }

    public override IEnumerator ExecuteSpecialAbility(bool isActiveByPlayer, ChipType otherChipType = ChipType.None)
    {
        int num = this.breakLineNum / 2;
        int curCol = Slot.Col;
        int curRow = Slot.Row;
        // Integer Random.Range(5, 7) yields 5 or 6. The switch acts only if the cast value is
        // Vertical or Horizontal, and the same value picks the effect.
        byte random = (byte)Random.Range(5, 7);
        DoEffect((SwipeDirection)random);
        switch ((SwipeDirection)random)
        {
            case SwipeDirection.Vertical:
                // The band is [Col - num, Col - num + breakLineNum). With breakLineNum 3 and Col
                // 4, num is 1 and columns 3, 4 and 5 are cleared. With breakLineNum 2, columns 3
                // and 4 are cleared, so an even width leans to the lower side.
                int colStartIndex = Slot.Col - num;
                int colEndIndex = Slot.Col - num + breakLineNum;
                ClearMultiLineVertical(curCol, curRow, colStartIndex, colEndIndex, (SwipeDirection)random);
                break;
            case SwipeDirection.Horizontal:
                int RowStartIndex = Slot.Row - num;
                int RowEndIndex = Slot.Row - num + breakLineNum;
                ClearMultiLineHorizontal(curCol, curRow, RowStartIndex, RowEndIndex, (SwipeDirection)random);
                break;
        }

        yield return waitSpecialChip;

        if (isActiveByPlayer)
        {
            yield return Singleton<GameController>.Instance.LineClearer.ExecutePendingSpecialChips();
        }
    }

    public override void Highlight(bool isHighlight)
    {
        return;
    }


    public override void PreviewClearPath(SwipeDirection direction, bool isActiveByPlayer)
    {
        int num = this.breakLineNum / 2;
        int curCol = Slot.Col;
        int curRow = Slot.Row;
        Highlight(true);
        // Vertical-type values preview the column band and horizontal-type values the row band;
        // any other direction previews nothing.
        switch (direction)
        {
            case SwipeDirection.ToTop:
            case SwipeDirection.ToBottom:
            case SwipeDirection.Vertical:
                int colStartIndex = Slot.Col - num;
                int colEndIndex = Slot.Col - num + breakLineNum;
                PreviewMultiLineVertical(curCol, curRow, colStartIndex, colEndIndex, direction);
                break;
            case SwipeDirection.ToLeft:
            case SwipeDirection.ToRight:
            case SwipeDirection.Horizontal:
                int RowStartIndex = Slot.Row - num;
                int RowEndIndex = Slot.Row - num + breakLineNum;
                PreviewMultilineHorizontal(curCol, curRow, RowStartIndex, RowEndIndex, direction);
                break;
        }
    }

    private void PreviewMultilineHorizontal(int curCol, int curRow, int startIndex, int endIndex, SwipeDirection direction)
    {
        for (int i = startIndex; i < endIndex; i++)
        {
            Slot slot = Singleton<GameController>.Instance.GetNormalSlot(curCol, i);
            if (slot == null) continue;
            if (slot.InnerChip != null)
            {

            }
        }
    }

    private void PreviewMultiLineVertical(int curCol, int curRow, int startIndex, int endIndex, SwipeDirection direction)
    {
        for (int i = startIndex; i < endIndex; i++)
        {
            Slot slot = Singleton<GameController>.Instance.GetNormalSlot(i, curRow);
            if (slot == null) continue;
            if (slot.InnerChip != null)
            {
            }
        }
    }

    /// <summary>
    /// Walks rows startIndex to endIndex - 1 at the chip's column, clearing one line per row in the
    /// given direction.
    /// </summary>
    private void ClearMultiLineHorizontal(int curCol, int curRow, int startIndex, int endIndex, SwipeDirection direction)
    {
        for (int i = startIndex; i < endIndex; i++)
        {
            // ClearLine runs before the slot check, so a row with no normal slot at curCol still
            // has its line cleared.
            Singleton<GameController>.Instance.LineClearer.ClearLine(curCol, i, direction, SlotBreakCause.Rocket);
            Slot slot = Singleton<GameController>.Instance.GetNormalSlot(curCol, i);
            if (slot == null) continue;
            if (slot.InnerChip != null)
            {
                // The chip's own cell breaks with the Normal cause. Other special chips go to
                // LineClearer's queue instead of breaking, and the rest break with the Rocket
                // cause.
                if (i == curRow)
                {
                    slot.InnerChip.Slot.BreakLogic.Break(SlotBreakCause.Normal, true);
                    continue;
                }
                else
                {
                    if (slot.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip)
                    {
                        Singleton<GameController>.Instance.LineClearer.TryToAddSpecialChip(slot.InnerChip);
                        continue;
                    }
                    else
                    {
                        slot.BreakLogic.Break(SlotBreakCause.Rocket, false);
                        continue;
                    }
                }

            }
        }
    }

    /// <summary>
    /// Mirror of the horizontal clear: walks columns at the chip's row, and the chip's own column
    /// is the one broken normally.
    /// </summary>
    private void ClearMultiLineVertical(int curCol, int curRow, int startIndex, int endIndex, SwipeDirection direction)
    {
        for (int i = startIndex; i < endIndex; i++)
        {
            Singleton<GameController>.Instance.LineClearer.ClearLine(i, curRow, direction, SlotBreakCause.Rocket);
            Slot slot = Singleton<GameController>.Instance.GetNormalSlot(i, curRow);
            if (slot == null) continue;
            if (slot.InnerChip != null)
            {
                if (i == curCol)
                {
                    slot.InnerChip.Slot.BreakLogic.Break(SlotBreakCause.Normal, true);
                    continue;
                }
                else
                {
                    if (slot.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip)
                    {
                        Singleton<GameController>.Instance.LineClearer.TryToAddSpecialChip(slot.InnerChip);
                        continue;
                    }
                    else
                    {
                        slot.BreakLogic.Break(SlotBreakCause.Rocket, false);
                        continue;
                    }
                }
            }
        }
    }

    public override SwipeDirection GetRandomDirection()
    {
        // Returns one of the enum values 1 to 4, since the upper bound 5 is excluded.
        return (SwipeDirection)Random.Range(1, 5);
    }

    /// <summary>
    /// A single-direction value fires one rolling-pin effect; Horizontal fires left and right, and
    /// Vertical fires top and bottom.
    /// </summary>
    private void DoEffect(SwipeDirection direction)
    {
        switch (direction)
        {
            case SwipeDirection.ToTop:
            case SwipeDirection.ToBottom:
            case SwipeDirection.ToLeft:
            case SwipeDirection.ToRight:
                Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.RollingPinEffect, transform.position).SetInfo(direction);
                break;
            case SwipeDirection.Horizontal:
                Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.RollingPinEffect, transform.position).SetInfo(SwipeDirection.ToLeft);
                Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.RollingPinEffect, transform.position).SetInfo(SwipeDirection.ToRight);
                break;
            case SwipeDirection.Vertical:
                Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.RollingPinEffect, transform.position).SetInfo(SwipeDirection.ToTop);
                Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.RollingPinEffect, transform.position).SetInfo(SwipeDirection.ToBottom);
                break;
        }

    }
}
