/*
 * Implements an ivy ground tile whose level is kept in curLayer, with level 1 and higher levels
 * showing different idle animations. Each expansion check either levels up a level-1 ivy, by
 * stacking an IvyBranch block on its slot, or lets the base class spread ivy to another slot.
 * Every new ivy is registered in the controller's IvyBlocks list and removed from it on Destroy.
 * Breaking counts down curBreakTime and updates the level target once it reaches zero.
 */
using DG.Tweening;
using UnityEngine;

public class IvyGround : ExpandableGround
{
    [SerializeField]
    Animator animator;
    int curLayer;

    SpriteRenderer[] allSprites;

    #region UNITY

    private void Awake()
    {
        allSprites = GetComponentsInChildren<SpriteRenderer>(true);
    }

    #endregion

    public override void SetInfo(ItemInfo _info)
    {
        base.SetInfo(_info);
        curLayer = Info.groundLayer;
        // curLayer mirrors groundLayer at set-up, and any layer above 1 uses the second idle
        // animation.
        if (Info.groundLayer > 1)
            animator.Play(AnimatorParameters.Idle2);
        else
            animator.Play(AnimatorParameters.Idle1);
    }

    public override void SetInfo(byte itemLayer, byte itemType, byte chipColor = 0)
    {
        base.SetInfo(itemLayer, itemType, chipColor);
        curLayer = Info.groundLayer;
        if (Info.groundLayer > 1)
            animator.Play(AnimatorParameters.Idle2);
        else
            animator.Play(AnimatorParameters.Idle1);
    }

    public override int Break()
    {
        Singleton<SoundController>.Instance.PlayOneShot(breakSound);
        curBreakTime--;
        // tmp holds the count after the decrement. A tile with 2 breaks left returns 1 and plays
        // the level-down trigger, while one with 1 left returns 0 and is destroyed after the close
        // effect and a target update of 1.
        int tmp = curBreakTime;
        Singleton<GameController>.Instance.ExpandableBlockController.BrokenIvyPerTurn++;
        if (curBreakTime <= 0)
        {
            Singleton<GameController>.Instance.Pooler.InstantiateIvyEffect(transform.position).PlayEffect(AnimatorParameters.Close);
            Singleton<GameController>.Instance.TargetController.UpdateTarget(ItemName.IvyGround, Info.itemType, 1);
            Singleton<GameController>.Instance.TargetController.UpdateTargetText(ItemName.IvyGround, Info.itemType, 1);
            Destroy();
            return tmp;
        }
        DoBreakAnimation();
        return tmp;
    }

    public override void Destroy(bool isCountOnTarget = true, bool destroyBySpecialItem = false, bool canNextItemAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos = default)
    {
        Singleton<GameController>.Instance.ExpandableBlockController.IvyBlocks.Remove(this);
        base.Destroy(isCountOnTarget, destroyBySpecialItem, canNextItemAddScore, isCreateSpecialChip, specialChipPos);
    }

    public override void DoBreakAnimation()
    {
        animator.SetTrigger(AnimatorParameters.LevelDown);
    }

    public bool LevelUp()
    {
        // Refuses to grow past level 2, or when the slot already holds any block; in either case
        // it returns false with no sound or animation.
        if (curLayer >= 2)
            return false;
        if (Slot.InnerBlock != null && Slot.InnerBlock.Count > 0)
            return false;

        Block block = Singleton<GameController>.Instance.Pooler.InstantiateBlock(CalreVex.BlockType.IvyBranch, Slot.transform.position, Slot.transform);
        block.Slot = Slot;
        block.SetInfo(2, 28);
        Slot.AddBlock(block);
        
        Singleton<SoundController>.Instance.PlayOneShot(breakSound);
        curLayer++;
        animator.SetTrigger(AnimatorParameters.LevelUp);
        return true;
    }
    public void LevelDown()
    {
        curLayer--;
        animator.SetTrigger(AnimatorParameters.LevelDown);
    }

    public override bool CheckExpand()
    {
        if (curLayer > 1)
            return base.CheckExpand();
        else
        {
            // Random.Range with int bounds excludes the upper bound, so this is a 50/50 pick. The
            // level-up branch reports true even when LevelUp declines.
            if (Random.Range(0, 2) == 0)
                return base.CheckExpand();
            else
            {
                LevelUp();
                return true;
            }
        }
    }

    public override Item Expand(BaseSlot checkSlot)
    {
        IvyGround ivy = (IvyGround)base.Expand(checkSlot);
        if (ivy != null)
        {
            // The new ivy stays hidden until the open effect at the target slot finishes and its
            // callback reactivates it.
            ivy.gameObject.SetActive(false);
            Singleton<GameController>.Instance.ExpandableBlockController.IvyBlocks.Add(ivy);
            Singleton<SoundController>.Instance.PlayOneShot(breakSound);
            Singleton<GameController>.Instance.Pooler.InstantiateIvyEffect(checkSlot.transform.position).PlayEffect(AnimatorParameters.Open, () =>
            {
                ivy.gameObject.SetActive(true);
            });
        }
        return ivy;
    }

    public override void SetToTutorialLayer()
    {
        for (int i = 0; i < allSprites.Length; i++)
        {
            allSprites[i].sortingLayerID = 1580452059;
        }
    }

    public override void ResetToNormalLayer()
    {
        for (int i = 0; i < allSprites.Length; i++)
        {
            allSprites[i].sortingLayerID = -1898979859;
        }
    }

    public override void Disappear(float disappearTime)
    {
        // Stops the animator before fading every child sprite, including those that were inactive
        // when Awake cached them.
        animator.enabled = false;
        for (int i = 0; i < allSprites.Length; i++)
        {
            allSprites[i].DOFade(0f, disappearTime);
        }
    }
}
