/*
 * Models a board block that takes a set number of hits, tracked in curBreakTime. OnEnable and
 * Reset load that count from totalBreakTime, or from Info.groundLayer for an ivy branch. Break
 * spends one hit per call: while hits remain it swaps in a damage sprite, and on the last hit it
 * leaves its slot through Destroy and runs type-specific follow-ups such as target and ivy
 * bookkeeping. BreakAll skips the count and returns the block straight to the pooler. The
 * serialized flags and the category list tell the board whether a chip may swap, drop, match or
 * sit on this block.
 */
using System.Collections.Generic;
using CalreVex;
using UnityEngine;

// Item with interaction ability with chip, e.g. breakable block
public class Block : Item, IBlock
{
    /// <summary>
    /// Hits needed to break the block; Reset and OnEnable copy it into curBreakTime, except for ivy
    /// branches.
    /// </summary>
    [SerializeField] protected int totalBreakTime;
    /// <summary>
    /// Hits still remaining; Break counts it down and the block is destroyed once it reaches zero
    /// or below.
    /// </summary>
    protected int curBreakTime;
    [SerializeField] protected bool canContainChip;
    
    [SerializeField] protected bool canChipSwap;
    [SerializeField] protected bool canChipDrop;
    [SerializeField] protected bool breakByNeighbor;
    [SerializeField] protected bool isChipMatchable;
    [SerializeField] protected bool isStickToChip;

    [SerializeField] protected List<Sprite> brokenSpriteList;
    
    /// <summary>
    /// Byte values of ChipCategory that CanContainChip accepts, in addition to the canContainChip
    /// flag being set.
    /// </summary>
    [SerializeField, HideInInspector] protected List<byte> chipCategoryList;

    public List<byte> ChipCategoryList {
        get => chipCategoryList;
        set => chipCategoryList = value;
    }
    public bool CanContainChipX => canContainChip;

    [SerializeField] protected AudioClip breakSound;

    public void Reset()
    {
        curBreakTime = totalBreakTime;
    }
    
    public CalreVex.BlockType GetBlockType()
    {
        // Info.itemType stores the block type as a byte, so the cast reads it straight back as the
        // enum.
        return (CalreVex.BlockType) Info.itemType;
    }

    public override void Destroy(bool isCountOnTarget = true, bool destroyBySpecialItem = false, bool canNextItemAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos = default)
    {
        if (this.Slot != null)
        {
            // Detaches the block from its slot's InnerBlock collection before the pooler reclaims
            // it.
            this.Slot.InnerBlock.Remove(this);    
        }

        if (IsBox())
        {
            // Every box type listed in IsBox adds one to the player's broken-box tally.
            GameManager.Instance.PlayerProfile.DecorationProfile.AddBreakBox();
        }
        
        GameController.Instance.Pooler.DestroyItem(this);
    }

    public void Swap(Block other)
    {
        // Only the Slot references are exchanged; neither slot's InnerBlock collection is touched
        // here.
        Slot tmp = this.Slot;
        this.Slot = other.Slot;
        other.Slot = tmp;
    }

    // virtual function can overload
    public virtual int Break(int color = -1, SlotBreakCause breakCause = SlotBreakCause.None)
    {
        // Returns the hits left after this one; with totalBreakTime 3, successive calls return 2,
        // 1 and 0, and the third call destroys the block.
        PlayBreakSound();
        
        curBreakTime--;
        int breakTime = curBreakTime;
        
        if (curBreakTime <= 0)
        {
            // Destroy removes the block from Slot.InnerBlock, while the checks below still read
            // this.Slot to inspect the chip that was under it.
            Destroy();

            if (this.Slot != null && this.Slot.IsContainMovableChip() && this.Slot.InnerChip.GetChipCategory() ==
                ChipCategory.SpeicialChip && this.Slot.InnerChip.GetChipType() != ChipType.CrossBreaker)
            {
                // A special chip other than a cross breaker that is left in the slot is added to
                // RemaingSpecialChip.
                GameController.Instance.RemaingSpecialChip.Add(this.Slot.InnerChip);
            }

            if (Info.itemType == (byte) CalreVex.BlockType.MetalBox)
            {
                // Breaking a metal box counts one toward the source-destroy target for metal
                // boxes.
                GameController.Instance.TargetController.UpdateTarget((int)TargetType.SourceDestroy, (byte)CalreVex.SourceType.MetalBox, 1);
            }

            if (GetBlockType() == CalreVex.BlockType.IvyBranch)
            {
                // An ivy branch expects ivy ground beneath it; breaking the branch counts one more
                // broken ivy for this turn and lowers that ground by one level.
                if (Slot.GroundBlock != null && Slot.GroundBlock is IvyGround)
                {
                    GameController.Instance.ExpandableBlockController.BrokenIvyPerTurn++;
                    ((IvyGround)Slot.GroundBlock).LevelDown();
                }
                else
                {
                    Debug.LogError($"Slot has IvyBranch but DO NOT has Ivy Ground");
                }
                
            }
        }
        else
        {
            // The damage sprite is shown only while hits remain, which also keeps the sprite index
            // in DoBreakAnimation at zero or above.
            DoBreakAnimation();
        }
        // Runs after the decrement, so PlayBreakEffect sees the remaining count.
        PlayBreakEffect();
        return breakTime;
    }

    public virtual bool BreakAll()
    {
        PlayBreakSound();
        
        // BreakAll bypasses Destroy, so the slot detachment and box tally in Destroy do not run on
        // this path.
        curBreakTime = 0;
        PlayBreakEffect();
        GameController.Instance.Pooler.DestroyItem(this);
        return true;
    }

    public override void PlayBreakSound()
    {
        CalreVex.BlockType blockType = GetBlockType();
        // Brick3 and metal box pass 2f as a second argument to PlayOneShot; every other type uses
        // the one-argument call.
        if (blockType == CalreVex.BlockType.Brick3 || blockType == CalreVex.BlockType.MetalBox)
        {
            SoundController.Instance.PlayOneShot(breakSound, 2f);
        }
        else
        {
            SoundController.Instance.PlayOneShot(breakSound);    
        }
    }

    public virtual void PlayBreakEffect()
    {
        switch (GetBlockType())
        {
            case CalreVex.BlockType.ChainLock1:
                GameController.Instance.Pooler.InstantiateBlockBreakEffect(CalreVex.BlockType.ChainLock1,transform.position);
                break;
            case CalreVex.BlockType.ChainLock2:
                // A two-layer chain lock shows its own effect while a hit remains and the
                // single-lock effect on its final break.
                if (curBreakTime >= 1)
                {
                    GameController.Instance.Pooler.InstantiateBlockBreakEffect(CalreVex.BlockType.ChainLock2,transform.position);
                }
                else
                {
                    GameController.Instance.Pooler.InstantiateBlockBreakEffect(CalreVex.BlockType.ChainLock1,transform.position);
                }
                break;
            case CalreVex.BlockType.CoconutTopping1:
            case CalreVex.BlockType.CoconutTopping2:
                // Both coconut toppings reuse the diamond ore chip break effect; block types not
                // listed in this switch show no effect.
                GameController.Instance.Pooler.InstantiateChipBreakEffect(CalreVex.ChipType.DiamondOre, transform.position);
                break;
            case CalreVex.BlockType.Walnut:
                GameController.Instance.Pooler.InstantiateBlockBreakEffect(CalreVex.BlockType.Walnut, transform.position);
                break;
            case CalreVex.BlockType.Honey:
                GameController.Instance.Pooler.InstantiateBlockBreakEffect(CalreVex.BlockType.Honey, transform.position);
                break;
        }
    }

    public virtual void DoBreakAnimation()
    {
        // The sprite index is remaining hits minus one, clamped to the last sprite; with 3 sprites
        // and 2 hits left it shows index 1, and with 5 hits left it shows index 2.
        if (curBreakTime - 1 < brokenSpriteList.Count)
        {
            _renderer.sprite = brokenSpriteList[curBreakTime - 1];   
        }
        else
        {
            _renderer.sprite = brokenSpriteList[brokenSpriteList.Count - 1];
        }
    }

    // check if chip can swap with it
    public virtual bool CanChipSwap()
    {
        return canChipSwap;
    }
    
    // check if chip can drop through it
    public virtual bool CanChipDrop()
    {
        return canChipDrop;
    }
    
    // check if block can contain chip
    public virtual bool CanContainChip(ChipCategory chipCategory = ChipCategory.SimpleChip)
    {
        // Needs both the canContainChip flag and a matching entry in chipCategoryList; by default
        // the question is about simple chips.
        return canContainChip && chipCategoryList.Contains((byte) chipCategory);
    }
    
    // check if chip is get stuck
    public bool IsStickToChip()
    {
        return isStickToChip;
    }

    // check if it need to be broken when neighbor is cleared 
    public virtual bool IsBrokenByNeighbor()
    {
        return breakByNeighbor;
    }
    
    // check if chip can create match on it
    public bool IsChipMatchable()
    {
        return isChipMatchable;
    }
    
    // check if it is a box
    public bool IsBox()
    {
        // Eight block types count as boxes, including the ice and honey variants.
        return Info.itemType == (byte)CalreVex.BlockType.MetalBox || Info.itemType == (byte)CalreVex.BlockType.WoodBox
                                                                       || Info.itemType == (byte)CalreVex.BlockType.RatanBox ||Info.itemType == (byte)CalreVex.BlockType.IceBox
                                                                       || Info.itemType == (byte)CalreVex.BlockType.WoodBoxWithIce ||Info.itemType == (byte)CalreVex.BlockType.RatanBoxWithIce
                                                                       || Info.itemType == (byte)CalreVex.BlockType.MetalBoxWithHoney ||Info.itemType == (byte)CalreVex.BlockType.WoodBoxWithHoney;

    }

    /// <summary>
    /// Empty here; subclasses may override it.
    /// </summary>
    public virtual void Show(bool isShown, bool immediately = false)
    {
        
    }
    
    private void OnEnable() 
    {
        if (GetBlockType() == CalreVex.BlockType.IvyBranch)
        {
            // An ivy branch takes its hit count from Info.groundLayer instead of totalBreakTime.
            curBreakTime = Info.groundLayer;
        }
        else
        {
            curBreakTime = totalBreakTime;
        }
    }
}
