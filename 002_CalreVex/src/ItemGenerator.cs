/*
 * Spawns new chips at a generator slot. Each GenerateChipWithPath call creates a random chip,
 * gives it a drop path, assigns it to its target slot and collects it in ChipList.
 * SetGeneratedChipPosition then stages every chip collected since the last Reset above the
 * generator and reports the longest path. Reset empties the list for the next batch.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Extensions;

public class ItemGenerator
{
    private int colDropMax;
    private Vector3 chipAppearPos;
    public Slot Slot { get; set; }
    public List<Chip> ChipList { get; private set; }
    public bool IsFinishChipGen { get; set; }

    public ItemGenerator(Slot _slot)
    {
        this.Slot = _slot;
        this.ChipList = new List<Chip>(30);

        this.chipAppearPos = this.Slot.transform.position;
        // Chips are revealed half a slot above the generator cell, while SetGeneratedChipPosition
        // first places them a full slot above it.
        this.chipAppearPos.y += GameController.Instance.SlotSize.y / 2f;
    }

    public void Reset()
    {
        this.colDropMax = 0;
        this.ChipList.Clear();
    }

    /// <summary>
    /// Trả về col.
    /// </summary>
    public int Col()
    {
        return this.Slot.Col;
    }

    public bool GenerateChipWithPath(Slot dropTarget, List<BaseSlot> path)
    {
        if (path == null)
            return false;

        Chip chip = Singleton<GameController>.Instance.GenerateRandomChip();
        chip.DropPath.AddRangeNoDuplicate(path);

        //Cộng level up cho chip khi được sinh ra
        Singleton<GameController>.Instance.CountUptNewSimpleChip(chip);

        dropTarget.InnerChip = chip;
        chip.Slot = dropTarget;
        ChipList.Add(chip);

        chip.Show(false);
        return true;
    }

    public int SetGeneratedChipPosition()
    {
        int dropMax = 0;
        if (ChipList.Count == 0)
            return 0;
        for (int i = 0; i < ChipList.Count; i++)
        {
            Vector3 pos = Slot.transform.position;
            pos.y += GameController.Instance.SlotSize.y;
            // Tracks the longest drop path, e.g. paths of 3 and 5 slots give 5; an empty list
            // returns 0.
            dropMax = ChipList[i].DropPath.Count > dropMax ? ChipList[i].DropPath.Count : dropMax;
            ChipList[i].transform.position = pos;

            ChipList[i].SetShownPos(chipAppearPos);
            ChipList[i].Show(false);
        }
        return dropMax;
    }
}
