/*
 * Enemy whose move destroys a random simple or special chip, takes that chip's slot and position,
 * empties its old slot and sets ChangeToExecution.
 */
using UnityEngine;
using CalreVex;
using DG.Tweening;

public class EnemyType3 : Enemy
{
    protected override bool Move()
    {

        Chip chipTarget = GameController.Instance.GetRandomChipOnField(ChipCategoryMask.SimpleChipMask | ChipCategoryMask.SpeicialChipMask);
        if (chipTarget == null)
        {
            Debug.Log("no simple chip on field");
            return false;
        }

        Slot slotTmp = chipTarget.Slot;
        // The old slot is kept here because Slot is reassigned before the old slot is emptied.
        Slot slot = Slot;
        chipTarget.Destroy();
        slotTmp.InnerChip = this;
        Slot = slotTmp;
        transform.position = slotTmp.transform.position;
        slot.InnerChip = null;
        ChangeToExecution = true;
                                         
        return true;
    }


}
