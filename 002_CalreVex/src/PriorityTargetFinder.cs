/*
 * Chooses a board slot for an effect to aim at, guided by the level's goals. Both finders ask
 * TargetController for one uncompleted target and fall back to a random non-empty slot when none
 * remains. Otherwise targetInfo.Type decides how targetInfo.Chip is read: as a ChipType for 1, a
 * BlockType for 2, a GroundType for 4. The finder then returns a random slot holding a matching
 * piece, or null when nothing matches or the id has no case. FindUfoTarget covers fewer chip kinds
 * and adds generation checks. ResetTargetList empties the curTurnTarget slot list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using ValtaRa.Extensions;
using Newtonsoft.Json;
using UnityEngine;
using CalreVex;

public class PriorityTargetFinder
{
    private GameController levelController;
    private List<Slot> curTurnTarget;

    public PriorityTargetFinder(GameController _levelController)
    {
        levelController = _levelController;
        curTurnTarget = new List<Slot>(15);
    }

    public void ResetTargetList()
    {
        curTurnTarget.Clear();
    }

    /// <summary>
    /// Simple colours draw from RemainingSimpleChipCountDict. Other chip goals draw from the
    /// controller's per-kind item lists or from NonRegenerateChip. A target type other than 1, 2 or
    /// 4 returns null.
    /// </summary>
    public Slot FindTargetSlot()
    {
        Target oneUnCompleteTarget = levelController.TargetController.GetOneUnCompleteTarget();
        if (oneUnCompleteTarget == null)
        {
            return levelController.GetRandomNotEmptySlot();
        }

        Slot slot = null;
        if (oneUnCompleteTarget.targetInfo.Type == 1)
        {
            switch ((ChipType) oneUnCompleteTarget.targetInfo.Chip)
            {
                case ChipType.Red:
                case ChipType.Green:
                case ChipType.Purple:
                case ChipType.Yellow:
                case ChipType.Blue:
                    slot = GetRandomSlotContainSimpleChip((ChipType) oneUnCompleteTarget.targetInfo.Chip);
                    break;

                // Pink falls back to a random chip fountain when no pink chip is left.
                case ChipType.Pink:
                    slot = GetRandomSlotContainSimpleChip((ChipType) oneUnCompleteTarget.targetInfo.Chip);
                    if (slot == null)
                    {
                        slot = GetRandomSlotInItemList(levelController.ChipFountainList);
                    }

                    break;

                case ChipType.Acorn:
                    slot = GetRandomSlotInItemList(levelController.Acorns);
                    break;

                case ChipType.DiamondOre:
                    slot = GetRandomSlotInItemList(levelController.DiamondOres);
                    break;

                case ChipType.GummyBall:
                    slot = GetRandomSlotInItemList(levelController.GummyMachines);
                    break;

                // Gnome goals defer to TreasureController, which picks a slot still covered by
                // ground.
                case ChipType.Gnome:
                    slot = levelController.TreasureController.GetRandomCoveredByGroundSlot();
                    break;

                case ChipType.Butterfly:
                    slot = GetRandomSlotInItemList(levelController.Butterflies);
                    break;

                // Lemonade aims below a lemonade chip rather than at it; see GetLemonadeTarget.
                case ChipType.Lemonade:
                    slot = GetLemonadeTarget();
                    break;

                case ChipType.HoneyJar:
                    Chip chip = Singleton<GameController>.Instance.NonRegenerateChip
                        .GetRandomItemInList(10, chip => chip.GetChipType() == ChipType.HoneyJar);
                    slot = chip == null ? null : chip.Slot;
                    break;
            }
        }
        else if (oneUnCompleteTarget.targetInfo.Type == 2)
        {
            switch ((BlockType) oneUnCompleteTarget.targetInfo.Chip)
            {
                // A ColorBox1 goal accepts a block at any of the four ColorBox stages.
                case BlockType.ColorBox1:
                    Block block = Singleton<GameController>.Instance.Blocks
                        .GetRandomItemInList(10,
                            chip => chip.GetBlockType() == BlockType.ColorBox1 ||
                                    chip.GetBlockType() == BlockType.ColorBox2 ||
                                    chip.GetBlockType() == BlockType.ColorBox3 ||
                                    chip.GetBlockType() == BlockType.ColorBox4);
                    slot = block == null ? null : block.Slot;

                    break;
            }
        }
        else if (oneUnCompleteTarget.targetInfo.Type == 4)
        {
            switch ((GroundType) oneUnCompleteTarget.targetInfo.Chip)
            {
                // Ivy draws from the expandable-block controller's ivy list. The null-conditional
                // gives null when no ivy is found.
                case GroundType.Ivy:
                    slot = Singleton<GameController>.Instance.ExpandableBlockController.IvyBlocks
                        .GetRandomItemInList(10, chip => chip.GetGroundType() == GroundType.Ivy)?.Slot;
                    break;
            }
        }

        return slot;
    }

    /// <summary>
    /// Matches FindTargetSlot for simple colours, Pink and Butterfly. It has no block or ground
    /// goals and no Gnome, GummyBall or HoneyJar case, so those return null. Acorn and DiamondOre
    /// are used only when AllChipGenPercentDict holds a positive value for that chip id; otherwise
    /// the break leaves slot null.
    /// </summary>
    public Slot FindUfoTarget()
    {
        Target oneUnCompleteTarget = levelController.TargetController.GetOneUnCompleteTarget();
        if (oneUnCompleteTarget == null)
        {
            return levelController.GetRandomNotEmptySlot();
        }

        Slot slot = null;
        if (oneUnCompleteTarget.targetInfo.Type == 1)
        {
            switch ((ChipType) oneUnCompleteTarget.targetInfo.Chip)
            {
                case ChipType.Red:
                case ChipType.Green:
                case ChipType.Purple:
                case ChipType.Yellow:
                case ChipType.Blue:
                    slot = GetRandomSlotContainSimpleChip((ChipType) oneUnCompleteTarget.targetInfo.Chip);
                    break;

                case ChipType.Pink:
                    slot = GetRandomSlotContainSimpleChip((ChipType) oneUnCompleteTarget.targetInfo.Chip);
                    if (slot == null)
                    {
                        slot = GetRandomSlotInItemList(levelController.ChipFountainList);
                    }

                    break;
                
                case ChipType.Acorn:
                    byte key = oneUnCompleteTarget.targetInfo.Chip;
                    if (!levelController.AllChipGenPercentDict.ContainsKey(key) ||
                        levelController.AllChipGenPercentDict[key] <= 0)
                    {
                        break;
                    }

                    slot = GetRandomSlotInItemList(levelController.Acorns);
                    break;

                case ChipType.DiamondOre:
                    byte key1 = oneUnCompleteTarget.targetInfo.Chip;
                    if (!levelController.AllChipGenPercentDict.ContainsKey(key1) ||
                        levelController.AllChipGenPercentDict[key1] <= 0)
                    {
                        break;
                    }

                    slot = GetRandomSlotInItemList(levelController.DiamondOres);
                    break;

                case ChipType.Butterfly:
                    slot = GetRandomSlotInItemList(levelController.Butterflies);
                    break;

                // Unlike FindTargetSlot, Lemonade here returns the lemonade chip's own slot.
                case ChipType.Lemonade:
                    Chip chip = Singleton<GameController>.Instance.NonRegenerateChip
                        .GetRandomItemInList(10, chip => chip.GetChipType() == ChipType.Lemonade);
                    slot = chip == null ? null : chip.Slot;
                    break;
            }
        }

        return slot;
    }

    /// <summary>
    /// Returns null when the colour has no entry or its collection is empty. Otherwise it picks a
    /// random element with ElementAt, which walks the collection to that position.
    /// </summary>
    private Slot GetRandomSlotContainSimpleChip(ChipType chipType)
    {
        if (chipType < ChipType.Red && chipType > ChipType.Blue)
        {
            return null;
        }

        if (!levelController.RemainingSimpleChipCountDict.ContainsKey((int) chipType))
        {
            return null;
        }

        var simpleChip = levelController.RemainingSimpleChipCountDict[(int) chipType];
        if (simpleChip == null || simpleChip.Count <= 0)
        {
            return null;
        }

        int randIndex = UnityEngine.Random.Range(0, simpleChip.Count);
        return simpleChip.ElementAt(randIndex).Slot;
    }

    /// <summary>
    /// The int overload of Random.Range excludes the maximum, so the index spans 0 to Count - 1;
    /// Count 3 gives 0, 1 or 2.
    /// </summary>
    private Slot GetRandomSlotInItemList<T>(List<T> chipList) where T : Item
    {
        if (chipList == null || chipList.Count <= 0)
        {
            return null;
        }

        int randIndex = UnityEngine.Random.Range(0, chipList.Count);
        return chipList[randIndex].Slot;
    }

    /// <summary>
    /// Returns null when NonRegenerateChip is empty or no lemonade chip is found. Otherwise it
    /// follows BottomNormalNeighbor links to the last normal slot below the chip, and returns null
    /// if the chip already sits there. The result is in the chip's column, at a row drawn by the
    /// int overload of Random.Range between the chip's row - 1 and that end slot's row - 1.
    /// </summary>
    private Slot GetLemonadeTarget()
    {
        if (Singleton<GameController>.Instance.NonRegenerateChip.Count <= 0) return null;
        
        Chip chip = Singleton<GameController>.Instance.NonRegenerateChip.GetRandomItemInList(10 , chip => chip.GetChipType() == ChipType.Lemonade);
        if (chip == null)
        {
            return null;
        }

        Slot bottomSlot = chip.Slot;
        while (bottomSlot.BottomNormalNeighbor() != null)
        {
            bottomSlot = bottomSlot.BottomNormalNeighbor();
        }

        if (bottomSlot == chip.Slot)
        {
            return null;
        }

        int randRow = UnityEngine.Random.Range(chip.Slot.Row - 1, bottomSlot.Row - 1);
        return levelController.GetNormalSlot(chip.Slot.Col, randRow);
    }
}
