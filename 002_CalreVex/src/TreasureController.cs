/*
 * Places multi-cell treasures inside an allowed area, computes their world centre and removes them
 * once revealed. CanPlaceTreasure tries area cells in random order as the bottom-left corner. For
 * each cell, PlaceTreasureAt tries both orientations in random order, and PlaceTreasure checks
 * that every covered cell lies in the area. CalculateTreasurePositon uses the chosen orientation
 * to find the top-right cell and averages the two slot positions. TreasureList is filled from
 * outside and is read by the reveal and covered-slot methods.
 */
using System;
using CalreVex;
using System.Collections.Generic;
using System.Linq;
using QuickEngine.Extensions;
using UnityEngine;

public class TreasureController
{
    private GameController levelController;
    private List<Vector2Int> areaRandomPosList;
    private List<Treasure> tempRevealTreasures;

    public List<Treasure> TreasureList { get; set; }

    public TreasureController(GameController levelController)
    {
        this.levelController = levelController;
        TreasureList = new List<Treasure>(10);
        tempRevealTreasures = new List<Treasure>(5);
    }

    /// <summary>
    /// On failure it returns false and leaves both ref values untouched; on success they hold the
    /// first fitting corner and its orientation.
    /// </summary>
    public bool CanPlaceTreasure(ItemInfo treasureInfo, ref Vector2Int leftBotPos,
        ref TreasurePlaceDirecton direction)
    {
        //initial random pos
        System.Random rand = new System.Random();
        // Ordering by fresh random keys gives a random visiting order of the area cells.
        areaRandomPosList = treasureInfo.treasureData.area.OrderBy(item => { return rand.Next(); }).ToList();
        TreasurePlaceDirecton resultDirection = TreasurePlaceDirecton.None;
        for (int index = 0; index < areaRandomPosList.Count; index++)
        {
            resultDirection = PlaceTreasureAt(treasureInfo.treasureData.area, areaRandomPosList[index],
                treasureInfo.treasureData.size);
            if (resultDirection != TreasurePlaceDirecton.None)
            {
                leftBotPos = areaRandomPosList[index];
                direction = resultDirection;
                break;
            }
        }

        return resultDirection != TreasurePlaceDirecton.None;
    }

    /// <summary>
    /// Horizontal keeps size as given, width x and height y, while Vertical swaps them. A (3,2)
    /// treasure covers 3 wide by 2 tall horizontally and 2 wide by 3 tall vertically.
    /// </summary>
    private TreasurePlaceDirecton PlaceTreasureAt(List<Vector2Int> area, Vector2Int leftDownPos, Vector2Int size)
    {
        TreasurePlaceDirecton finalResult = TreasurePlaceDirecton.None;
        var randDirecition = UnityEngine.Random.Range(0, 2) == 0;
        Vector2Int horizontalSize = Vector2Int.zero;
        horizontalSize.x = size.y;
        horizontalSize.y = size.x;

        if (randDirecition)
        {
            //horizontal
            if (PlaceTreasure(area, leftDownPos, size))
            {
                finalResult = TreasurePlaceDirecton.Horizontal;
            }
            else
            {
                //vertical
                if (PlaceTreasure(area, leftDownPos, horizontalSize))
                {
                    finalResult = TreasurePlaceDirecton.Vertical;
                }
            }
        }
        else
        {
            if (PlaceTreasure(area, leftDownPos, horizontalSize))
            {
                finalResult = TreasurePlaceDirecton.Vertical;
            }
            else
            {
                if (PlaceTreasure(area, leftDownPos, size))
                {
                    finalResult = TreasurePlaceDirecton.Horizontal;
                }
            }
        }

        return finalResult;
    }


    //input: size: width and height (not an index)
    //  leftDownPos: an area index
    private bool PlaceTreasure(List<Vector2Int> area, Vector2Int leftDownPos, Vector2Int size)
    {
        // Every cell of the rectangle from leftDownPos must be in area, found by linear
        // List.Contains; a size with a zero side passes trivially.
        Vector2Int testedPos = Vector2Int.zero;
        var canPlace = true;
        for (int index = 0; index < size.x; index++)
        {
            for (int yIndex = 0; yIndex < size.y; yIndex++)
            {
                testedPos.x = leftDownPos.x + index;
                testedPos.y = leftDownPos.y + yIndex;
                if (!area.Contains(testedPos))
                {
                    canPlace = false;
                    break;
                }
            }

            if (!canPlace)
                break;
        }

        return canPlace;
    }

    /// <summary>
    /// Example: corner (2,1), size (3,2), horizontal gives top-right (4,2), and the result is the
    /// midpoint of those two slots; direction None leaves top-right at (0,0).
    /// </summary>
    public Vector3 CalculateTreasurePositon(ItemInfo treasureInfo, Vector2Int leftBotPos,
        TreasurePlaceDirecton directon)
    {
        Vector2Int rightTopPos = Vector2Int.zero;
        if (directon == TreasurePlaceDirecton.Horizontal)
        {
            rightTopPos.x = leftBotPos.x + treasureInfo.treasureData.size.x - 1;
            rightTopPos.y = leftBotPos.y + treasureInfo.treasureData.size.y - 1;
        }
        else if (directon == TreasurePlaceDirecton.Vertical)
        {
            rightTopPos.x = leftBotPos.x + treasureInfo.treasureData.size.y - 1;
            rightTopPos.y = leftBotPos.y + treasureInfo.treasureData.size.x - 1;
        }

        return (levelController.Slots[leftBotPos.x, leftBotPos.y].transform.position +
                levelController.Slots[rightTopPos.x, rightTopPos.y].transform.position) / 2;
    }

    public void CheckRevealTreasure(int col, int row)
    {
        // Matches are gathered first and removed afterwards so TreasureList is not changed while
        // it is being scanned.
        tempRevealTreasures.Clear();
        for (int index = 0; index < TreasureList.Count; index++)
        {
            if (TreasureList[index].IsRevealed(col, row))
            {
                tempRevealTreasures.Add(TreasureList[index]);
            }
        }

        if (tempRevealTreasures.Count > 0)
        {
            for (int index = 0; index < tempRevealTreasures.Count; index++)
            {
                tempRevealTreasures[index].Destroy(false);
                TreasureList.Remove(tempRevealTreasures[index]);
            }
        }
    }

    /// <summary>
    /// Shuffles the list and returns the first non-null covered slot, or null when no treasure has
    /// one or the list is empty.
    /// </summary>
    public Slot GetRandomCoveredByGroundSlot()
    {
        int randIndex = UnityEngine.Random.Range(0, TreasureList.Count);
        TreasureList.Shuffle();
        Slot slot = null;

        for (byte index = 0; index < TreasureList.Count; index++)
        {
            slot = TreasureList[index].GetCoverdSlot();
            if (slot != null)
                break;
        }

        return slot;
    }
}
