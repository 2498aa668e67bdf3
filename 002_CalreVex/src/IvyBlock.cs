/*
 * Implements a two-level spreading block whose level is kept in curBreakTime and taken from the
 * item's groundLayer. Above level 1 the block shuts out chips, swaps, drops and neighbour breaks.
 * At level 1, CheckExpand either spreads or grows back a level with even odds. Break reports the
 * IvyBlock target when no levels remain, and each level change drives the animator's LevelUp or
 * LevelDown trigger.
 */
using System;
using CalreVex;
using UnityEngine;
using QuickEngine.Extensions;

public class IvyBlock : ExpandableBlock
{
    [SerializeField] private Animator animator;

    private SpriteRenderer[] allSprites;
    private void Awake()
    {
        // Collects the sprite renderers in children, inactive ones included.
        allSprites = GetComponentsInChildren<SpriteRenderer>(true);
    }
    
    public override void SetInfo(ItemInfo _info)
    {
        base.SetInfo(_info);

        // The ground layer value is the starting level; above 1 plays Idle2, otherwise Idle1.
        curBreakTime = Info.groundLayer;

        if (curBreakTime > 1)
        {
            animator.Play(AnimatorParameters.Idle2);
        }
        else
        {
            animator.Play(AnimatorParameters.Idle1);
        }
    }
    
    public override void SetInfo(byte itemLayer, byte itemType, byte chipColor = 0)
    {
        base.SetInfo(itemLayer,itemType,chipColor);
        
        // Same level setup as the ItemInfo overload, for blocks set up from raw bytes, such as the
        // copies made by Expand.
        curBreakTime = Info.groundLayer;

        if (curBreakTime > 1)
        {
            animator.Play(AnimatorParameters.Idle2);
        }
        else
        {
            animator.Play(AnimatorParameters.Idle1);
        }
    }
    
    
    public override int Break(int color = -1, SlotBreakCause breakCause = SlotBreakCause.None)
    {
        // The base result is the hits left, so 0 means the last level has gone.
        var num =  base.Break(color, breakCause);
        //If destroy -> update target
        if (num == 0)
        {
            GameController.Instance.TargetController.UpdateTarget(ItemLayerType.Ground, (int)ExpectType.IvyBlock, 1);
            GameController.Instance.TargetController.UpdateTargetText(ItemLayerType.Ground, (int)ExpectType.IvyBlock, 1);
        }
        return num;
    }
    
    public override void DoBreakAnimation()
    {
        animator.SetTrigger(AnimatorParameters.LevelDown);
    }
    
    public override bool CheckExpand()
    {
        if (curBreakTime > 1)
        {
            return base.CheckExpand();
        }

        // Random.Range with int bounds returns 0 or 1, so half the time the block tries to spread
        // and otherwise levels up. The level-up path reports true although no slot was taken.
        if (UnityEngine.Random.Range(0, 2) == 0) return base.CheckExpand();
        LevelUp();
        return true;
    }
    
    /// <summary>
    /// Unlike the base version, the copy gets no neighbour sprite and is not added to HoneyBlocks,
    /// and breakSound is played instead of expandSound.
    /// </summary>
    protected override void Expand(BaseSlot checkSlot)
    {
        var slot = (Slot) checkSlot;
        
        var block = GameController.Instance.Pooler.InstantiateBlock((BlockType)Info.itemType, slot.transform.position,
            slot.transform);
        block.Slot = slot;
        block.SetInfo(ItemLayerType.Ground, Info.itemType);

        //Block(this) can stick with the same Chip.
        if (block.IsStickToChip())
        {
            block.transform.parent = slot.InnerChip.transform;
        }
        
        var expandableBlock = (ExpandableBlock) block;
                            
        slot.AddBlock(block);

        SoundController.Instance.PlayOneShot(breakSound);
    }
    
    void LevelUp()
    {
        curBreakTime += 1;
        animator.SetTrigger(AnimatorParameters.LevelUp);
    }
    
    public override bool CanChipDrop()
    {
        if (curBreakTime > 1)
            return false;
        return base.CanChipDrop();
    }

    public override bool CanChipSwap()
    {
        if (curBreakTime > 1)
            return false;
        return base.CanChipSwap();
    }

    /// <summary>
    /// At level 1 any chip category is accepted.
    /// </summary>
    public override bool CanContainChip(ChipCategory chipCategory = ChipCategory.SimpleChip)
    {
        if (curBreakTime > 1)
            return false;
        return true;
    }

    public override bool IsBrokenByNeighbor()
    {
        if (curBreakTime > 1)
            return false;
        return base.IsBrokenByNeighbor();
    }
}
