/*
 * Counts topping chips that reach exit slots and later turns random newly generated chips into
 * that topping type. CollectTopping destroys toppings found in ExitPointSlots and adds one per
 * item type to needToGenerateChips. SetNewTopping spends those counts on chips in the
 * newGeneratedChip list, which the constructor receives from its caller and this class edits in
 * place. Each count is capped so toppings already on the board plus new ones do not exceed the
 * target's remaining amount.
 */
using System;
using CalreVex;
using System.Collections.Generic;
using System.Linq;
using ValtaRa.Extensions;
using UnityEngine;

public class ToppingController
{
    /// <summary>
    /// Pending toppings per item type, still to be placed on new chips.
    /// </summary>
    private Dictionary<byte, int> needToGenerateChips;
    private GameController levelController;
    private List<Chip> newGeneratedChip;
    private List<byte> toppingKeys;

    public ToppingController(GameController _levelController, List<Chip> _newGeneratedChip)
    {
        levelController = _levelController;

        needToGenerateChips = new Dictionary<byte, int>(20);
        newGeneratedChip = _newGeneratedChip;
        toppingKeys = new List<byte>(10);
    }

    public void SetNewTopping()
    {
        toppingKeys.Clear();
        // Keys are copied first so the loop can write needToGenerateChips values while iterating.
        toppingKeys.AddRangeNoDuplicate(needToGenerateChips.Keys.ToList());
        foreach (var key in toppingKeys)
        {
            if (needToGenerateChips[key] > 0 && levelController.ToppingChip.ContainsKey(key))
            {
                // Example: remaining 5, 3 on the board, 4 pending gives 2 to place; remaining 3
                // with 3 on the board clears the pending count.
                var remainingCount = levelController.TargetController.GetTargetRemainingCount((ChipType)key);
                if (remainingCount == 0 || remainingCount <= levelController.ToppingChip[key])
                {
                    needToGenerateChips[key] = 0;
                    continue;
                }

                if (remainingCount - levelController.ToppingChip[key] < needToGenerateChips[key])
                {
                    needToGenerateChips[key] = remainingCount - levelController.ToppingChip[key];
                }

                // Count is fixed before the loop; failed placements stay pending for a later call.
                var count = needToGenerateChips[key];
                for (var i = 0; i < count; i++)
                {
                    if (SetToppingToRandomChip(key))
                        needToGenerateChips[key] -= 1;
                }
            }
        }
    }

    /// <summary>
    /// Returns true if at least one topping was collected this call.
    /// </summary>
    public bool CollectTopping()
    {
        bool isCollectTopping = false;
        for (int index = 0; index < levelController.ExitPointSlots.Count; index++)
        {
            var slot = levelController.ExitPointSlots[index];

            if (slot.InnerChip != null && slot.InnerChip.GetChipCategory() == ChipCategory.Topping)
            {
                AddToGenerateList(slot.InnerChip.Info.itemType);

                slot.InnerChip.Destroy();
                isCollectTopping = true;
            }
        }

        return isCollectTopping;
    }

    public void AddToGenerateList(byte itemType)
    {
        if (needToGenerateChips.ContainsKey(itemType))
        {
            needToGenerateChips[itemType]++;
        }
        else
        {
            needToGenerateChips.Add(itemType, 1);
        }
    }

    /// <summary>
    /// Picks random chips, retrying up to about 52 times while the pick is already a topping, and
    /// fails on an empty list or a topping pick. The chosen chip gets NextItemType and is destroyed
    /// without animation, and its replacement takes its place in the generator's ChipList and in
    /// newGeneratedChip. The generator is found from the first slot of its drop path.
    /// </summary>
    private bool SetToppingToRandomChip(byte toppingType)
    {
        if (newGeneratedChip.Count <= 0)
            return false;
        var listSize = newGeneratedChip.Count;
        var index = UnityEngine.Random.Range(0, listSize);
        int maxCount = 0;
        while (newGeneratedChip[index].GetChipCategory() == ChipCategory.Topping)
        {
            index = UnityEngine.Random.Range(0, listSize);
            if (maxCount++ > 50)
                break;
        }


        if (newGeneratedChip[index].GetChipCategory() == ChipCategory.Topping)
            return false;

        Chip targetItem = newGeneratedChip[index];

        Chip innerItem = null;
        Slot targetSlot = (Slot)targetItem.DropPath[0];
        targetItem.NextItemType = toppingType;

        targetItem.DestroyWithoutAnimation(ref innerItem);
        if (innerItem != null)
        {
            var itemGenerator = Singleton<GameController>.Instance.FindGeneratePoint(targetSlot);
            if (itemGenerator != null)
            {
                itemGenerator.ChipList.Remove(targetItem);
                itemGenerator.ChipList.Add(innerItem);
            }

            newGeneratedChip.Add(innerItem);
        }
        newGeneratedChip.Remove(targetItem);

        return true;

    }
}
