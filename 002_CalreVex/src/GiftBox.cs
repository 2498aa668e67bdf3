/*
 * Implements a box, set up from the Biscuit item types, that takes one to four hits of any colour.
 * SetInfo sets the hit count and idle clip, and Break lowers the count on every call. At zero the
 * box leaves its slot's block list and reports one BoxType to the target counters. The remaining
 * count picks both the Die clip and the break effect.
 */
using DG.Tweening;
using CalreVex;
using UnityEngine;

public class GiftBox : Block
{
    [SerializeField] private Animator animator;
    [SerializeField] private SpriteRenderer[] parts;
    public override void SetInfo(ItemInfo _info)
    {
        base.SetInfo(_info);

        // Types other than Biscuit to Biscuit4 leave totalBreakTime unchanged before it is copied
        // into curBreakTime.
        switch ((BlockType)Info.itemType)
        {
            case BlockType.Biscuit: 
                animator.Play(AnimatorParameters.Idle1);
                totalBreakTime = 1; 
                break;
            case BlockType.Biscuit2: 
                totalBreakTime = 2;
                animator.Play(AnimatorParameters.Idle2);
                break;
            case BlockType.Biscuit3: 
                totalBreakTime = 3;
                animator.Play(AnimatorParameters.Idle3);
                break;
            case BlockType.Biscuit4: 
                totalBreakTime = 4;
                animator.Play(AnimatorParameters.Idle4);
                break;
        }
        
        curBreakTime = totalBreakTime;
    }

    /// <summary>
    /// With 0 hits left this plays Die1, each higher count up to 4 plays the next clip, and
    /// anything else plays Die6.
    /// </summary>
    public override void DoBreakAnimation()
    {
        if (curBreakTime == 0)
        {
            animator.Play(AnimatorParameters.Die1);
        }
        else if (curBreakTime == 1)
        {
            animator.Play(AnimatorParameters.Die2);
        }
        else if (curBreakTime == 2)
        {
            animator.Play(AnimatorParameters.Die3);
        }
        else if (curBreakTime == 3)
        {
            animator.Play(AnimatorParameters.Die4);
        }
        else if (curBreakTime == 4)
        {
            animator.Play(AnimatorParameters.Die5);
        }
        else
        {
            animator.Play(AnimatorParameters.Die6);
        }
    }
    
    /// <summary>
    /// BoxDieLvl1 is used for the final hit and BoxDie for earlier ones.
    /// </summary>
    public override void InstantiateChipBreakEffect()
    {
        if (curBreakTime == 0)
        {
            GameController.Instance.Pooler.InstantiateBoxBreakEffect(BoxBreakEffectType.BoxDieLvl1,transform.position);
        }
        else
        {
            GameController.Instance.Pooler.InstantiateBoxBreakEffect(BoxBreakEffectType.BoxDie,transform.position);
        }
    }

    /// <summary>
    /// color and breakCause are ignored, so every call is a hit. Returns the count after the hit; a
    /// Biscuit2 returns 1 and then 0.
    /// </summary>
    public override int Break(int color = -1, SlotBreakCause breakCause = SlotBreakCause.None)
    {
        PlayBreakSound();
        curBreakTime -= 1;
        var num = curBreakTime;

        if (curBreakTime <= 0)
        {
            if (Slot != null)
                Slot.InnerBlock.Remove(this);

            // A movable special chip other than a CrossBreaker in the freed slot is added to
            // RemaingSpecialChip.
            if (Slot != null && (Slot.IsContainMovableChip()) &&  Slot.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip  && Slot.InnerChip.GetChipType() != ChipType.CrossBreaker)
            {
                GameController.Instance.RemaingSpecialChip.Add(Slot.InnerChip);
            }
            GameController.Instance.TargetController.UpdateTarget(ItemLayerType.Ground, (int)ExpectType.BoxType, 1);
            GameController.Instance.TargetController.UpdateTargetText(ItemLayerType.Ground, (int)ExpectType.BoxType, 1);
        }

        DoBreakAnimation();
        return num;
    }
    
    public override void Disappear(float disappearTime)
    {
        base.Disappear(disappearTime);
        // The animator is switched off before each non-null part fades over disappearTime.
        animator.enabled = false;
        
        if (parts != null && parts.Length > 0)
        {
            for (var i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                    parts[i].DOFade(0, disappearTime);
            }
        }
    }
}
