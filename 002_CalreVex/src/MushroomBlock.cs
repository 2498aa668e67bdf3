/*
 * Implements a mushroom block whose state sets the hits left: state 1 starts at 2, and any other
 * state at 1. Only the first hit is taken, through Break or BreakAll. At 1 the block counts as
 * broken and further hits do nothing, while Destroy plays its effect and removes it from the slot.
 */
using CalreVex;
using UnityEngine;

public class MushroomBlock:Block
{
    [SerializeField] private Animator animator;

    public override void SetInfo(ItemInfo _info)
    {
        base.SetInfo(_info);
        
        if(Info.mushroomState == 1)
        {
            curBreakTime = 2;
            animator.Play(AnimatorParameters.Idle1);
        }
        else
        {
            curBreakTime = 1;
            animator.Play(AnimatorParameters.Idle2);
        }

    }

    /// <summary>
    /// Plays Die1 and passes the hit to the base class only while more than 1 hit remains;
    /// otherwise returns the count unchanged.
    /// </summary>
    public override int Break(int color = -1, SlotBreakCause breakCause = SlotBreakCause.None)
    {
        if(curBreakTime > 1)
        {
            animator.Play(AnimatorParameters.Die1);
            return base.Break(color,breakCause);
        }
        else
        {
            return curBreakTime;
        }

    }

    public override void DoBreakAnimation()
    {
        animator.Play(AnimatorParameters.Die1);
    }

    /// <summary>
    /// Returns false in both branches, after one Break call when more than 1 hit remains.
    /// </summary>
    public override bool BreakAll()
    {
        if(curBreakTime > 1)
        {
            Break();
            return false;
        }
        else return false;
    }
    
    public bool IsBroken()
    {
        return curBreakTime <= 1;
    }
    
    /// <summary>
    /// Plays the sound, the effect and the Die2 clip, and takes the block out of its slot's list.
    /// </summary>
    public override void Destroy(bool isCountOnTarget = true, bool destroyBySpecialItem = false, bool canNextItemAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos = default)
    {
        PlayBreakSound();

        PlayBreakEffect();
        animator.Play(AnimatorParameters.Die2);
        if (Slot != null)
            Slot.InnerBlock.Remove(this);
    }
}
