/*
 * Implements a block that spreads into a neighbouring slot and picks its sprite from which of its
 * eight neighbours hold the same block type. CheckExpand tries directions in random order, and
 * CanExpand rejects walls, missing slots and slots not open to expansion. Expand then spawns a
 * pooled copy in the chosen slot and registers it in the controller's HoneyBlocks list. For the
 * Honey type, Destroy keeps that list and a per-turn broken count in step. GetSprite builds an
 * eight-letter neighbour code and passes it to the sprite collection.
 */
using DG.Tweening;
using CalreVex;
using QuickEngine.Extensions;
using System.Text;
using UnityEngine;
using Random = UnityEngine.Random;

public class ExpandableBlock : Block
{
    [SerializeField] private SpriteRenderer topRenderer;

    /// <summary>
    /// Reused for every neighbour code; the capacity of 10 covers the eight letters built per call.
    /// </summary>
    private StringBuilder strBuilder = new StringBuilder(10);

    /// <summary>
    /// Contains all expand directions of this type (depend on level).
    /// </summary>
    private System.Collections.Generic.List<SwipeDirection> expandDirections;
    
    [SerializeField] protected AudioClip expandSound;

    /// <summary>
    /// White tint at full and at zero alpha, swapped in by Show.
    /// </summary>
    private Color showColor = new Color(1f, 1f, 1f, 1f);
    private Color hideColor = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    /// Returns true once one direction has expanded, so at most one new block is made per call;
    /// false means every direction was blocked. Directions come from the shared config list,
    /// shuffled first so the direction picked varies from call to call.
    /// </summary>
    public virtual bool CheckExpand()
    {
        expandDirections = GameController.Instance.Match3Config.ExpandDirections;
        expandDirections.Shuffle<SwipeDirection>();

        var success = false;

        for (int i = 0; i < expandDirections.Count; i++)
        {
            BaseSlot checkSlot = null;
            success = CanExpand(expandDirections[i], out checkSlot);
            if (success)
            {
                Expand(checkSlot);
                break;
            }
        }

        return success;
    }
    
    protected virtual void Expand(BaseSlot checkSlot)
    {
        // The cast requires the slot found by CanExpand to be a Slot.
        var slot = (Slot) checkSlot;
        
        // The new block copies this block's item type and is parented to the target slot.
        var block = GameController.Instance.Pooler.InstantiateBlock((BlockType)Info.itemType, slot.transform.position,
            slot.transform);
        block.Slot = slot;
        block.SetInfo(ItemLayerType.Ground, Info.itemType);

        //Block(this) can stick with the same Chip.
        if (block.IsStickToChip())
        {
            block.transform.parent = slot.InnerChip.transform;
        }
        
        // The pooled block for this item type must be an ExpandableBlock for this cast to succeed.
        // SetSprite(true) then gives it a neighbour-based sprite and a random bubble on top.
        var expandableBlock = (ExpandableBlock) block;
        expandableBlock.SetSprite(true);
        
        slot.AddBlock(block);
        // Destroy removes Honey blocks from this same list.
        GameController.Instance.ExpandableBlockController.HoneyBlocks.Add(expandableBlock);
        
        SoundController.Instance.PlayOneShot(expandSound);
    }

    /// <summary>
    /// Blocks expansion if either side of the shared edge has a wall; for ToTop, that is a Top wall
    /// on this slot or a Bottom wall on the slot above. checkSlot holds the neighbour even when
    /// false is returned. It stays null for None, Vertical and Horizontal, which fall to default
    /// and return false. Slot must be set, because every direction case reads it.
    /// </summary>
    protected virtual bool CanExpand(SwipeDirection expandDir,out BaseSlot checkSlot)
    {
        checkSlot = null;

        var haveWall = false;

        switch (expandDir)
        {
            case SwipeDirection.ToTop:
                checkSlot = Slot.TopNeighbor();
                haveWall = Slot.HasWall(WallType.Top) ||
                           (checkSlot != null && checkSlot.HasWall(WallType.Bottom));
                break;
            case SwipeDirection.ToBottom:
                checkSlot = Slot.BottomNeighbor();
                haveWall = Slot.HasWall(WallType.Bottom) ||
                           (checkSlot != null && checkSlot.HasWall(WallType.Top));
                break;
            case SwipeDirection.ToLeft:
                checkSlot = Slot.LeftNeighbor();
                haveWall = Slot.HasWall(WallType.Left) ||
                           (checkSlot != null && checkSlot.HasWall(WallType.Right));
                break;
            case SwipeDirection.ToRight:
                checkSlot = Slot.RightNeighbor();
                haveWall = Slot.HasWall(WallType.Right) ||
                           (checkSlot != null && checkSlot.HasWall(WallType.Left));
                break;
            default:
                break;
        }

        return !haveWall && checkSlot != null && checkSlot.IsAvaiableForExpandableBlock();
    }


    /// <summary>
    /// For Honey, the block leaves HoneyBlocks and adds one to BrokenHoneyBlockPerTurn before
    /// base.Destroy runs. Afterwards the HoneyBlock target moves only when isCountOnTarget is true,
    /// while the controller's SetHoneySprite(false) runs either way.
    /// </summary>
    public override void Destroy(bool isCountOnTarget = true, bool destroyBySpecialItem = false, bool canNextItemAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos = default)
    {
        if (GetBlockType() == BlockType.Honey)
        {
            GameController.Instance.ExpandableBlockController.HoneyBlocks.Remove(this);
            GameController.Instance.ExpandableBlockController.BrokenHoneyBlockPerTurn++;
        }
        
        base.Destroy(isCountOnTarget,destroyBySpecialItem,canNextItemAddScore);

        if (GetBlockType() == BlockType.Honey)
        {
            if (isCountOnTarget)
            {
                GameController.Instance.TargetController.UpdateTarget(ItemLayerType.Ground, (int)ExpectType.HoneyBlock, 1);
                GameController.Instance.TargetController.UpdateTargetText(ItemLayerType.Ground, (int)ExpectType.HoneyBlock, 1);
            }

            GameController.Instance.ExpandableBlockController.SetHoneySprite(false);
        }
    }

    /// <summary>
    /// Needs Slot to be set, since the neighbour code is built from its column and row.
    /// </summary>
    public virtual Sprite GetSprite()
    {
        return GameManager.Instance.WaterSpriteCollection
            .GetHoneySprite(GetSurroundExpandableBlockInfo(Slot.Col, Slot.Row));
    }

    /// <summary>
    /// With isInit the top renderer also gets a random bubble sprite; the direction argument leads
    /// to no different result.
    /// </summary>
    public void SetSprite(bool isInit = false, SwipeDirection expandDirection = SwipeDirection.None)
    {
        Renderer.sprite = GetSprite();
        if (isInit)
        {
            topRenderer.sprite = GameManager.Instance.WaterSpriteCollection.GetRandomHoneyBubbleSprite();
        }
        else
        {
            switch (expandDirection)
            {
                case SwipeDirection.None:
                    break;
                case SwipeDirection.ToTop:
                    break;
                case SwipeDirection.ToBottom:
                    break;
                case SwipeDirection.ToLeft:
                    break;
                case SwipeDirection.ToRight:
                    break;
                case SwipeDirection.Vertical:
                    break;
                case SwipeDirection.Horizontal:
                    break;
                default:
                    break;
            }
        }
    }
    

    /// <summary>
    /// Walks the eight neighbours with the column offset outer and the row offset inner, skipping
    /// the centre, so the letters follow (c-1,r-1), (c-1,r), (c-1,r+1), (c,r-1), (c,r+1),
    /// (c+1,r-1), (c+1,r), (c+1,r+1). A neighbour gives W if its normal slot holds an inner block
    /// of this item type. It gives E if it is off the board, missing, empty or holding only other
    /// blocks. Example: a single same-type block at (c, r+1) gives EEEEWEEE.
    /// </summary>
    public virtual string GetSurroundExpandableBlockInfo(int col, int row)
    {
        strBuilder.Clear();
        int tempCol;
        int tempRow;
        for (int a = -1; a <= 1; a++)
        {
            for (int b = -1; b <= 1; b++)
            {
                if (a == 0 && b == 0) continue;
                tempCol = col + a;
                tempRow = row + b;

                if (tempCol < 0 || tempCol >= GameController.Instance.Setting.totalColumns || tempRow < 0 ||
                    tempRow >= GameController.Instance.Setting.totalRows)
                {
                    strBuilder.Append("E"); // E: Empty
                }
                else
                {
                    var slot = GameController.Instance.GetNormalSlot(tempCol, tempRow);
                    if (slot != null && slot.InnerBlock != null && slot.InnerBlock.Count > 0)
                    {
                        var isWall = false;
                        for (int i = 0; i < slot.InnerBlock.Count; i++)
                        {
                            if (slot.InnerBlock[i].Info.itemType == Info.itemType)
                            {
                                isWall = true;
                                break;
                            }
                        }

                        if (isWall)
                            strBuilder.Append("W"); // W: Wall
                        else strBuilder.Append("E");
                    }
                    else
                    {
                        strBuilder.Append("E");
                    }
                }
            }
        }

        return strBuilder.ToString();
    }
    
    public override void Disappear(float disappearTime)
    {
        base.Disappear(disappearTime);
        if (topRenderer != null)
        {
            // The top sprite fades over a fixed 0.3 s, not over disappearTime.
            topRenderer.DOFade(0, 0.3f);
        }
    }

    /// <summary>
    /// Sets both renderers to full or zero alpha at once; the immediately argument does not change
    /// this.
    /// </summary>
    public override void Show(bool isShown, bool immediately = false)
    {
        if (isShown)
        {
            _renderer.color = showColor;
            topRenderer.color = showColor;
        }
        else
        {
            _renderer.color = hideColor;
            topRenderer.color = hideColor;
        }
    }
}
