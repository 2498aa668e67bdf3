/*
 * Special chip that clears both the row and the column through its own cell. ExecuteSpecialAbility
 * plays four outward cleaner effects and breaks its own slot. It then has the shared LineClearer
 * clear the horizontal and vertical lines with the Rocket cause and waits the inherited
 * waitSpecialChip. For a player-triggered run it finally drains the special chips those clears
 * queued.
 */
using System.Collections;
using CalreVex;
using Spine.Unity;
using UnityEngine;

public class CrossBreakChip : Chip
{
    /// <summary>
    /// Optional Spine animation; SetInfo drives it only when it is assigned in the inspector.
    /// </summary>
    [SerializeField] private SkeletonAnimation cleanerAnim;

    public override void OnEnable()
    {
        base.OnEnable();

    }

    public override void SetInfo(ItemInfo _info)
    {
        base.SetInfo(_info);
        // Each time the chip is set up, the appear clip plays once on track 0, with loop false.
        if (cleanerAnim != null)
        {
            cleanerAnim.state.SetAnimation(0, "appear", false); //<= Set animation Appear
        }
    }

    public override ChipCategory GetChipCategory()
    {
        return ChipCategory.SpeicialChip;
    }

    public override IEnumerator ExecuteSpecialAbility(bool isActiveByPlayer, ChipType otherChipType = ChipType.None)
    {
        // Slot is copied before the break so that both ClearLine calls use the cell the chip held
        // when the ability began.
        var tempSlot = Slot;

        PlayEffect();
        Slot.BreakLogic.Break(SlotBreakCause.Normal, true);
        Singleton<GameController>.Instance.LineClearer.ClearLine(tempSlot.Col, tempSlot.Row, SwipeDirection.Horizontal, SlotBreakCause.Rocket);
        Singleton<GameController>.Instance.LineClearer.ClearLine(tempSlot.Col, tempSlot.Row, SwipeDirection.Vertical, SlotBreakCause.Rocket);

        yield return waitSpecialChip;
        // Only a player-triggered run drains LineClearer's pending special chips here; any other
        // run leaves them queued.
        if (isActiveByPlayer)
        {
            yield return Singleton<GameController>.Instance.LineClearer.ExecutePendingSpecialChips();
        }
    }

    public override void Highlight(bool isHighlight)
    {
        return;
    }

    public override void PlayBreakSound()
    {
        Singleton<SoundController>.Instance.PlayOneShot(breakSound);
    }

    public override void PreviewClearPath(SwipeDirection direction, bool isActiveByPlayer)
    {
        Highlight(true);
    }

    public override SwipeDirection GetRandomDirection()
    {
        return SwipeDirection.Horizontal;
    }

    /// <summary>
    /// Fires one cleaner effect in each of the four directions from the chip's position, matching
    /// the cross-shaped clear.
    /// </summary>
    void PlayEffect()
    {
        Singleton<SoundController>.Instance.PlayOneShot(breakSound, 2f);
        Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.CleanerEffect, transform.position).SetInfo(SwipeDirection.ToLeft);
        Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.CleanerEffect, transform.position).SetInfo(SwipeDirection.ToRight);
        Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.CleanerEffect, transform.position).SetInfo(SwipeDirection.ToTop);
        Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.CleanerEffect, transform.position).SetInfo(SwipeDirection.ToBottom);
    }
}
