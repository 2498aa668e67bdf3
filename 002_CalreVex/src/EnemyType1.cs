/*
 * An enemy that moves by swapping places with a random neighbouring slot. It tweens both chips
 * over the configured SwapTime and SwapEaseType, and it reports true only when a swap took place.
 */
using DG.Tweening;
using CalreVex;
using UnityEngine;

public class EnemyType1 : Enemy
{
    WaitForSeconds waitToSwap;

    public override void SetInfo(ItemInfo _info)
    {
        base.SetInfo(_info);
        waitToSwap = new WaitForSeconds(GameController.Instance.Match3Config.SwapTime);
    }

    protected override bool Move() 
    {
        bool hasMoved = false;
        Slot availableSlot;
        // If its own slot can hold a simple chip, it picks a nearby block; otherwise it picks a
        // nearby slot that can hold an enemy.
        if (Slot.CanContainChip(ChipCategory.SimpleChip))
        {
            availableSlot = Slot.GetRandomNearbyAvaiableBlock();
        }
        else
        {
            availableSlot = Slot.GetRandomNearbyAvaiableSlot(ChipCategory.Enemy);
        }
        
        if (availableSlot != null)
        {
            // The target slot may be empty, in which case only the enemy's own chip is tweened.
            if (availableSlot.InnerChip != null)
            {
                availableSlot.InnerChip.transform.DOMove(Slot.transform.position, GameController.Instance.Match3Config.SwapTime).SetEase(GameController.Instance.Match3Config.SwapEaseType);
            }

            this.Slot.InnerChip.transform.DOMove(availableSlot.transform.position, GameController.Instance.Match3Config.SwapTime).SetEase(GameController.Instance.Match3Config.SwapEaseType);
            
            // The logical swap happens immediately, while both tweens are still running toward
            // their new slots.
            Slot.MoveLogic.Swap(availableSlot);
            hasMoved = true;
        }

        return hasMoved;
    }
}
