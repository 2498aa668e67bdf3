/*
 * Enemy block that switches between the Normal, Attack and Stunned states according to how it is
 * hit and a per-turn update. Break never damages it. A combine hit moves a Normal UFO to Attack,
 * while bomb, lawn-mower, rocket, hammer and cleaner hits stun it for extra turns. CoAttack moves
 * it onto a landing slot and breaks that slot's contents. It then breaks the neighbouring free
 * chips that count toward the level target and sets the state back to Normal. UpdatePerTurn counts
 * stun turns down and wakes the UFO when the count reaches zero.
 */
using DG.Tweening;
using CalreVex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ufo : Block
{
    [SerializeField] private Animator animator;
    public EnemyState State { get; private set; } = EnemyState.Normal;
    /// <summary>
    /// The search includes inactive children, so layer and fade changes also reach sprites that are
    /// hidden at Awake.
    /// </summary>
    private SpriteRenderer[] allSprites;
    private int stunTurn;
    /// <summary>
    /// This list is refilled on each attack. Its capacity of 8 matches the eight neighbours that
    /// are checked.
    /// </summary>
    private List<Slot> targetAroundSlots = new List<Slot>(8);

    private void Awake()
    {
        allSprites = GetComponentsInChildren<SpriteRenderer>(true);
    }

    /// <summary>
    /// With an empty body, a destroy request leaves the UFO on the board.
    /// </summary>
    public override void Destroy(bool isCountOnTarget = true, bool destroyBySpecialItem = false, bool canNextItemAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos  = default(Vector3))
    {
        //指针完成避免掉入该方法
    }

    public override int Break(int color = -1, SlotBreakCause breakCause = SlotBreakCause.None)
    {
        switch (breakCause)
        {
            case SlotBreakCause.Combine:
                SetToAttack();
                break;
            case SlotBreakCause.Bomb:
            case SlotBreakCause.LawnMover:
                Stun(2);
                break;
            case SlotBreakCause.Rocket:
            case SlotBreakCause.Hammer:
            case SlotBreakCause.Cleaner:
                Stun(1);
                break;
        }
        // Always returns 0 whatever the cause. Causes that are not listed leave the state
        // unchanged.
        return 0;
    }

    public void UpdatePerTurn()
    {
        switch (State)
        {
            case EnemyState.Attack:
                break;
            case EnemyState.Die:
                break;
            case EnemyState.Normal:
                break;
            case EnemyState.Stunned:
                // A fresh Stun(2) sets the count to 3, so the UFO wakes on the third update. The
                // animator receives each new count.
                stunTurn--;
                animator.SetInteger(AnimatorParameters.StunCount, stunTurn);
                if (stunTurn <= 0)
                {
                    State = EnemyState.Normal;
                    animator.SetTrigger(AnimatorParameters.WakeUp);
                }
                break;
        }
    }

    public override bool BreakAll()
    {
        // Returns false, reporting that BreakAll does not break this block.
        return false;
    }

    public IEnumerator CoAttack(Slot landingSlot)
    {
        yield return WaitUtils.Wait0p5Sec;
        if (Slot != null)
        {
            Slot.InnerBlock.Remove(this);
        }
        // The landing slot's contents are broken before the UFO is added to it, so the UFO is not
        // part of what gets broken.
        landingSlot.BreakLogic.BreakEverything(true, false);
        landingSlot.AddBlock(this);
        Slot = landingSlot;
        transform.position = landingSlot.transform.position;
        GetAroundSlot();
        // The 1.1-second wait runs only when at least one neighbour was hit. The state returns to
        // Normal in either case.
        if (targetAroundSlots.Count > 0)
        {
            for (int i = 0; i < targetAroundSlots.Count; i++)
            {
                CoKillChipEffect(targetAroundSlots[i]);
            }
            yield return WaitUtils.Wait1p1Sec;
        }
        State = EnemyState.Normal;
    }

    private void CoKillChipEffect(Slot targetSlot)
    {
        targetSlot.BreakLogic.Break(SlotBreakCause.UfoKillChipEffect, false, false, default(Vector3));
        Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.UfoKillChipEffect, targetSlot.transform.position);
    }

    private void SetToAttack()
    {
        // Only a Normal UFO can start an attack, so a stunned or already attacking one ignores
        // combine hits.
        if (State == EnemyState.Normal)
            State = EnemyState.Attack;
    }

    public void Stun(int addedStunedTurn)
    {
        State = EnemyState.Stunned;
        animator.SetTrigger(AnimatorParameters.Stun);
        // A first stun starts counting from 1, so on a fresh UFO Stun(1) gives 2 and Stun(2) gives
        // 3. Later stuns add to whatever count remains.
        if (stunTurn == 0)
            stunTurn = 1;
        stunTurn += addedStunedTurn;
        animator.SetInteger(AnimatorParameters.StunCount, stunTurn);
    }

    private bool IsAvaiableToAttack(Slot attackTarget)
    {
        // The checks run in order, so InnerChip is read only after the slot is known to hold a
        // free chip, and ContainsKey guards the dictionary read. A chip qualifies only if its type
        // is a level target and its item type has a positive generation percentage.
        return attackTarget != null
            && attackTarget.IsContainFreeChip()
            && Singleton<GameController>.Instance.TargetController.IsItemInTarget(attackTarget.InnerChip.GetChipType())
            && Singleton<GameController>.Instance.AllChipGenPercentDict.ContainsKey(attackTarget.InnerChip.Info.itemType)
            && Singleton<GameController>.Instance.AllChipGenPercentDict[attackTarget.InnerChip.Info.itemType] > 0;
    }

    /// <summary> 获取自身周围带目标的块，不会超过8个
    /// 
    /// </summary>
    private void GetAroundSlot()
    {
        // Neighbours are tested clockwise from top-left, and the attack hits them in that order.
        targetAroundSlots.Clear();
        //按顺时针
        Slot testSlot;
        testSlot = Slot.TopLeftNormalNeighbor();
        if (IsAvaiableToAttack(testSlot))
        {
            targetAroundSlots.Add(testSlot);
        }
        testSlot = Slot.TopNormalNeighbor();
        if (IsAvaiableToAttack(testSlot))
        {
            targetAroundSlots.Add(testSlot);
        }
        testSlot = Slot.TopRightNormalNeighbor();
        if (IsAvaiableToAttack(testSlot))
        {
            targetAroundSlots.Add(testSlot);
        }
        testSlot = Slot.RightNormalNeighbor();
        if (IsAvaiableToAttack(testSlot))
        {
            targetAroundSlots.Add(testSlot);
        }
        testSlot = Slot.BottomRightNormalNeighbor();
        if (IsAvaiableToAttack(testSlot))
        {
            targetAroundSlots.Add(testSlot);
        }
        testSlot = Slot.BottomNormalNeighbor();
        if (IsAvaiableToAttack(testSlot))
        {
            targetAroundSlots.Add(testSlot);
        }
        testSlot = Slot.BottomLeftNormalNeighbor();
        if (IsAvaiableToAttack(testSlot))
        {
            targetAroundSlots.Add(testSlot);
        }
        testSlot = Slot.LeftNormalNeighbor();
        if (IsAvaiableToAttack(testSlot))
        {
            targetAroundSlots.Add(testSlot);
        }
    }

    public override void SetToTutorialLayer()
    {
        for (int i = 0; i < allSprites.Length; i++)
        {
            allSprites[i].sortingLayerID = Chip.tutorialLayerID;
        }
    }

    public override void ResetToNormalLayer()
    {
        for (int i = 0; i < allSprites.Length; i++)
        {
            allSprites[i].sortingLayerID = Chip.normalLayerID;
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
