/*
 * Rerolls the board's simple chips until no line of three forms and a hint exists, then hands that
 * hint to the idle-wait logic. Shuffle raises IsShufling, regenerates chips through
 * GenerateAllNewChip and asks HintFinder for a playable move. With no move it runs again from the
 * start. Otherwise it copies the hint items into WaitForUserAction without duplicates and resets
 * the finder's list.
 */
using CalreVex;
using ValtaRa.Extensions;
using System.Collections.Generic;
using UnityEngine;

public class Shuffler
{
    private GameController levelController;
    private WaitForUserAction waitForUserAction;
    public Shuffler(GameController _levelController , WaitForUserAction _waitForUserAction)
    {
        levelController = _levelController;
        waitForUserAction = _waitForUserAction;
    }

    public void Shuffle()
    {
        levelController.IsShufling = true;
        GenerateAllNewChip();
        List<Item> hintItems = levelController.HintFinder.FindHint();
        if(hintItems == null)
            Shuffle();
        else
        {
            waitForUserAction.HintItems.Clear();
            waitForUserAction.HintItems.AddRangeNoDuplicate(hintItems);
            levelController.HintFinder.ResetHintList();
        }
        levelController.IsShufling = false;
    }

    private void GenerateAllNewChip()
    {
        for(int i = 0 ; i < levelController.Setting.totalColumns ; i++)
        {
            for(int j = 0 ; j < levelController.Setting.totalRows ; j++)
            {
                Slot slot = levelController.GetNormalSlot(i,j);
                if(slot == null)
                    continue;
                if(!slot.IsContainSelectableChip())
                    continue;
                if(slot.InnerChip.GetChipCategory() != ChipCategory.SimpleChip)
                    continue;
                // Chips of types with a zero generation percentage are left in place.
                if(levelController.AllChipGenPercentDict[slot.InnerChip.Info.itemType] == 0)
                    continue;
                Combine combine = null;
                Chip chip = null;
                // Each reroll destroys the current chip and generates a random one. The new chip
                // is kept only when FindMatches returns a combine with fewer than three items, so
                // a null result also triggers another roll.
                do
                {
                    slot.InnerChip.Destroy(false,false,true,false);
                    chip = levelController.GenerateRandomChip(slot,slot.transform.position);
                    combine = slot.MatchingLogic.FindMatches(FindDirection.Both,3);

                }while(combine == null || combine.Items.Count >= 3);
                // Only the kept chip is counted, not the discarded rolls.
                levelController.CountUptNewSimpleChip(chip);
            }
        }
    }

    /// <summary>
    /// Swaps each non-regenerating chip that is neither a topping nor a special chip with a
    /// different random simple chip, then snaps both transforms onto their new slots. A null draw
    /// ends the whole pass.
    /// </summary>
    private void ChangeNonGenerateChipPosition()
    {
        for(int i = 0; i < levelController.NonRegenerateChip.Count; i++)
        {
            if( levelController.NonRegenerateChip[i].GetChipCategory() != ChipCategory.Topping && levelController.NonRegenerateChip[i].GetChipCategory() != ChipCategory.SpeicialChip)
            {
                Chip randomChip = levelController.GetRandomChipOnField(ChipCategoryMask.SimpleChipMask);
                while(randomChip == levelController.NonRegenerateChip[i])
                    randomChip = levelController.GetRandomChipOnField(ChipCategoryMask.SimpleChipMask);
                if(randomChip == null)
                    break;
                levelController.NonRegenerateChip[i].Slot.MoveLogic.Swap(randomChip.Slot);
                levelController.NonRegenerateChip[i].transform.position = levelController.NonRegenerateChip[i].Slot.transform.position;
                randomChip.transform.position = randomChip.Slot.transform.position;
            }
        }
    }
}
