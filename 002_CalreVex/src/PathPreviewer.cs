/*
 * Shows, before a move, which slots special chips would clear by placing pooled highlight objects
 * over them. Each slot owns one cell of hightlightArray at index row * maxCol + col, so
 * overlapping paths share one highlight. Special chips met along a path are queued and asked to
 * preview their own paths, which gives chained previews; the queue keeps each chip previewed once.
 * CancelPreview undoes all of it, returning highlights to the pooler and unhighlighting the queued
 * chips. isSet marks whether there is anything to undo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Linq;
using DG.Tweening;
using CalreVex;

public class PathPreviewer
{
    private Queue<Chip> pendingSpecialChip = new Queue<Chip>(15);
    /// <summary>
    /// Fixed at 100 cells, so row * maxCol + col must stay below 100. With maxCol 9, slot (col 8,
    /// row 8) uses index 80.
    /// </summary>
    private GameObject[] hightlightArray = new GameObject[10 * 10];
    private int maxCol;
    private int maxRow;
    private bool isSet;

    public PathPreviewer(int _maxCol, int _maxRow)
    {
        maxCol = _maxCol;
        maxRow = _maxRow;
        isSet = false;
    }

    /// <summary>
    /// A chip already in the queue is skipped, so its PreviewClearPath runs at most once until
    /// CancelPreview empties the queue, even when the chip lies on several paths.
    /// </summary>
    public void TryToPreviewPath(Chip specialChip, SwipeDirection direction)
    {
        bool exist = pendingSpecialChip.Contains(specialChip);
        if (!exist)
        {
            pendingSpecialChip.Enqueue(specialChip);
            specialChip.PreviewClearPath(direction);
        }
    }

    /// <summary>
    /// Sets isSet even when no case matched or nothing was highlighted, so the next CancelPreview
    /// still runs.
    /// </summary>
    public void PreviewPath(int col, int row, SwipeDirection direction)
    {
        switch (direction)
        {
            case SwipeDirection.ToLeft:
                PreviewLeftLine(col, row);
                break;
            case SwipeDirection.ToRight:
                PreviewRightLine(col, row);
                break;
            case SwipeDirection.ToTop:
                PreviewTopLine(col, row);
                break;
            case SwipeDirection.ToBottom:
                PreviewBottomLine(col, row);
                break;
            case SwipeDirection.Vertical:
                PreviewVerticalLine(col, row);
                break;
            case SwipeDirection.Horizontal:
                PreviewHorizontalLine(col, row);
                break;
        }
        isSet = true;
    }

    /// <summary>
    /// Returns early unless a preview was set. Highlights go back through the pooler and their
    /// cells are nulled so the next preview can fill them. Each queued chip is then dequeued and
    /// told to stop highlighting.
    /// </summary>
    public void CancelPreview()
    {
        if (!isSet) return;
        for (int i = 0; i < hightlightArray.Length; i++)
        {
            if (hightlightArray[i] != null)
            {
                Singleton<GameController>.Instance.Pooler.DestroySlotHighlight(hightlightArray[i]);
                hightlightArray[i] = null;
            }
        }

        while (pendingSpecialChip.Count > 0)
        {
            pendingSpecialChip.Dequeue().Highlight(false);
        }
        isSet = false;
    }

    /// <summary>
    /// Uses the same row * maxCol + col index, so a slot already lit by a path is not lit twice.
    /// isSet is left unchanged here.
    /// </summary>
    public void HighlightOneSlot(Slot slot)
    {
        int index = slot.Row * maxCol + slot.Col;
        if (hightlightArray[index] == null)
        {
            GameObject highlightObj = Singleton<GameController>.Instance.Pooler.InstantiateSlotHighlight(slot.transform.position);
            hightlightArray[index] = highlightObj;
        }
    }

    /// <summary>
    /// Walks left from the column beside curCol and skips cells without a normal slot instead of
    /// stopping there. Specials found on horizontal walks preview vertically, and the top and
    /// bottom walks preview them horizontally. Each chained preview therefore runs across the line
    /// that reached it.
    /// </summary>
    private void PreviewLeftLine(int curCol, int curRow)
    {
        for (int i = curCol - 1; i >= 0; --i)
        {
            Slot slot = Singleton<GameController>.Instance.GetNormalSlot(i, curRow);
            if (slot == null) continue;

            if (slot.InnerChip != null && slot.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip)
            {
                TryToPreviewPath(slot.InnerChip, SwipeDirection.Vertical);
            }

            int index = curRow * maxCol + i;
            if (hightlightArray[index] == null)
            {
                GameObject highlightObj = Singleton<GameController>.Instance.Pooler.InstantiateSlotHighlight(slot.transform.position);
                hightlightArray[index] = highlightObj;
            }
        }
    }

    private void PreviewRightLine(int curCol, int curRow)
    {
        for (int i = curCol + 1; i < maxCol; ++i)
        {
            Slot slot = Singleton<GameController>.Instance.GetNormalSlot(i, curRow);
            if (slot == null) continue;

            if (slot.InnerChip != null && slot.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip)
            {
                TryToPreviewPath(slot.InnerChip, SwipeDirection.Vertical);
            }

            int index = curRow * maxCol + i;
            if (hightlightArray[index] == null)
            {
                GameObject highlightObj = Singleton<GameController>.Instance.Pooler.InstantiateSlotHighlight(slot.transform.position);
                hightlightArray[index] = highlightObj;
            }
        }
    }

    private void PreviewTopLine(int curCol, int curRow)
    {
        for (int i = curRow + 1; i < maxRow; i++)
        {
            Slot slot = Singleton<GameController>.Instance.GetNormalSlot(curCol, i);
            if (slot == null) continue;

            if (slot.InnerChip != null && slot.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip)
            {
                TryToPreviewPath(slot.InnerChip, SwipeDirection.Horizontal);
            }
            
            int index = i * maxCol + curCol;
            if (hightlightArray[index] == null)
            {
                GameObject highlightObj = Singleton<GameController>.Instance.Pooler.InstantiateSlotHighlight(slot.transform.position);
                hightlightArray[index] = highlightObj;
            }
        }
    }

    private void PreviewBottomLine(int curCol, int curRow)
    {
        for (int i = curRow - 1; i >= 0; --i)
        {
            Slot slot = Singleton<GameController>.Instance.GetNormalSlot(curCol, i);
            if (slot == null) continue;

            if (slot.InnerChip != null && slot.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip)
            {
                TryToPreviewPath(slot.InnerChip, SwipeDirection.Horizontal);
            }
            
            int index = i * maxCol + curCol;
            if (hightlightArray[index] == null)
            {
                GameObject highlightObj = Singleton<GameController>.Instance.Pooler.InstantiateSlotHighlight(slot.transform.position);
                hightlightArray[index] = highlightObj;
            }
        }
    }

    private void PreviewVerticalLine(int col, int row)
    {
        PreviewTopLine(col, row);
        PreviewBottomLine(col, row);
    }

    private void PreviewHorizontalLine(int col, int row)
    {
        PreviewLeftLine(col, row);
        PreviewRightLine(col, row);
    }

    /// <summary>
    /// Lights twelve cells around (col, row), not the centre: two steps each way along the row and
    /// the column, plus the four diagonals. For (3,3) that is columns 1, 2, 4 and 5 of row 3; rows
    /// 1, 2, 4 and 5 of column 3; and (2,2), (2,4), (4,2), (4,4). Row neighbours chain vertical
    /// previews and column neighbours chain horizontal ones. Diagonals at row - 1 chain horizontal
    /// previews and those at row + 1 chain vertical ones.
    /// </summary>
    public void PreviewBombArea(int col, int row, SwipeDirection direction)
    {
        PreviewSlot(col - 1, row, SwipeDirection.Vertical);
        PreviewSlot(col - 2, row, SwipeDirection.Vertical);
        PreviewSlot(col + 1, row, SwipeDirection.Vertical);
        PreviewSlot(col + 2, row, SwipeDirection.Vertical);

        PreviewSlot(col, row - 1, SwipeDirection.Horizontal);
        PreviewSlot(col, row - 2, SwipeDirection.Horizontal);
        PreviewSlot(col, row + 1, SwipeDirection.Horizontal);
        PreviewSlot(col, row + 2, SwipeDirection.Horizontal);

        PreviewSlot(col - 1, row - 1, SwipeDirection.Horizontal);
        PreviewSlot(col - 1, row + 1, SwipeDirection.Vertical);
        PreviewSlot(col + 1, row - 1, SwipeDirection.Horizontal);
        PreviewSlot(col + 1, row + 1, SwipeDirection.Vertical);
        isSet = true;
    }

    /// <summary>
    /// Skips cells with no normal slot; otherwise the chip check and highlight match the line
    /// walks.
    /// </summary>
    private void PreviewSlot(int col, int row, SwipeDirection direction)
    {
        Slot slot = Singleton<GameController>.Instance.GetNormalSlot(col, row);
        if (slot == null) return;

        if (slot.InnerChip != null && slot.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip)
        {
            TryToPreviewPath(slot.InnerChip, direction);
        }

        int index = row * maxCol + col;
        if (hightlightArray[index] == null)
        {
            GameObject highlightObj = Singleton<GameController>.Instance.Pooler.InstantiateSlotHighlight(slot.transform.position);
            hightlightArray[index] = highlightObj;
        }
    }
}
