/*
 * Unmatchable jar chip that leaves a honey block in its cell when destroyed. Destroy starts
 * CoGenHoney with the current slot, then runs the base destroy. One frame later the coroutine
 * spawns a Honey block, attaches it to the slot (or to the slot's chip when the block sticks to
 * chips) and registers it with the ExpandableBlockController. The block is revealed after a
 * further wait. The child sprites are cached so the tutorial-layer and fade overrides reach every
 * part of the jar.
 */
using System;
using System.Collections;
using DG.Tweening;
using CalreVex;
using UnityEngine;

public class HoneyJarChip : UnMatchableChip
{
    SpriteRenderer[] allSprites;
    void Awake()
    {
        // includeInactive, so children that are hidden right now are still re-layered and faded.
        allSprites = GetComponentsInChildren<SpriteRenderer>(includeInactive: true);
    }

    public override void Destroy(bool isCountOnTarget = true, bool destroyByRainbow = false, bool canNextItemAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos = default(Vector3))
    {
        StartCoroutine(CoGenHoney(Slot));
        base.Destroy(isCountOnTarget, destroyByRainbow, canNextItemAddScore, isCreateSpecialChip, specialChipPos);
    }

    IEnumerator CoGenHoney(Slot baseSlot)
    {
        yield return WaitUtils.WaitForFrame;
        Block expandableBlock = Singleton<GameController>.Instance.Pooler.InstantiateBlock(BlockType.Honey, baseSlot.transform.position, baseSlot.transform);
        expandableBlock.Slot = baseSlot;
        expandableBlock.SetInfo(2, 18);
        if (expandableBlock.IsStickToChip())
        {
            expandableBlock.transform.parent = baseSlot.InnerChip.transform;
        }

        // The cast assumes the pooler returns an ExpandableBlock for BlockType.Honey; any other
        // type throws InvalidCastException.
        ExpandableBlock emptyExpandableBlock = (ExpandableBlock)expandableBlock;
        emptyExpandableBlock.SetSprite(true, SwipeDirection.None);
        baseSlot.AddBlock(expandableBlock);
        //  Honey Start
        Singleton<GameController>.Instance.CheckInitExpandableBlockController();
        Singleton<GameController>.Instance.ExpandableBlockController.CheckInitHoney();
        Singleton<GameController>.Instance.ExpandableBlockController.HoneyBlocks.Add(emptyExpandableBlock);
        // The block starts hidden and is shown after the wait only if it is still active, so a
        // block deactivated during the wait stays hidden.
        expandableBlock.Show(false, true);
        yield return WaitUtils.Wait0p9Sec;
        if (expandableBlock.gameObject.activeInHierarchy)
        {
            expandableBlock.Show(true, true);
            Singleton<GameController>.Instance.ExpandableBlockController.SetHoneySprite(false);
        }
    }

    public override void DoMoveToTargetAnimation(Action finishedAction = null)
    {
        UpdateTarget();
        UpdateTargetText();
        animator.SetTrigger(AnimatorParameters.Die);
        if (GetChipCategory() != ChipCategory.SpeicialChip)
        {
            PlayBreakSound();
        }
    }

    IEnumerator CoShowHoneyBlock(GameObject honeyBlock)
    {
        yield return WaitUtils.Wait0p9Sec;
        honeyBlock.SetActive(true);
        Singleton<GameController>.Instance.ExpandableBlockController.SetHoneySprite(false);
    }
    /// <summary>
    /// Empty override, so the jar keeps its sprite layers and animation as they are.
    /// </summary>
    public override void ResetSpriteLayers()
    {

    }

    public override void ResetAnimation()
    {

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
        animator.enabled = false;
        for (int i = 0; i < allSprites.Length; i++)
        {
            allSprites[i].DOFade(0, disappearTime);
        }
    }
}
