/*
 * Bomb-type chip covering three variants, BombBreaker, Dynamite and TntBarrel. ResetAnimation
 * loads each variant's blast size and score from the game controller's Match3Config.
 * ExecuteSpecialAbility plays the variant's sound and pooled explosion effect, breaks the chip's
 * own slot, waits briefly, then has the line clearer clear a rectangle around that slot.
 * ClearBombArea and AddScore later read the area and point fields that ResetAnimation set. If
 * ResetAnimation has not run, both area fields stay 0 and no area is cleared.
 */
using CalreVex;
using System;
using System.Collections;
using UnityEngine;

public class BombChip : Chip
{
    /// <summary>
    /// Width of the cleared rectangle. It is zero for any chip type other than the three bomb
    /// variants, and ClearBombArea then skips the clear.
    /// </summary>
    private int areaCol;
    private int areaRow;
    /// <summary>
    /// Score that AddScore grants. ResetAnimation does not reset it, so an unmatched chip type
    /// keeps whatever value it had before.
    /// </summary>
    private int bombPoint;
    /// <summary>
    /// Pause between breaking the chip's own slot and clearing the surrounding area.
    /// </summary>
    protected WaitForSeconds waitToExplode = WaitUtils.Wait0p2Sec;

    public override void ResetAnimation()
    {
        // Without a game controller the config cannot be reached, so all three fields keep the
        // values they already had.
        if (Singleton<GameController>.Instance == null)
        {
            return;
        }
        areaCol = 0;
        areaRow = 0;
        // BombBreaker and Dynamite share the small area and differ only in points. TntBarrel uses
        // the big area and its own points.
        switch (GetChipType())
        {
            case ChipType.BombBreaker:
                areaCol = Singleton<GameController>.Instance.Match3Config.BombClearSmallAreaColumn;
                areaRow = Singleton<GameController>.Instance.Match3Config.BombClearSmallAreaRow;
                bombPoint = Singleton<GameController>.Instance.Match3Config.BombPoint;
                break;
            case ChipType.Dynamite:
                areaCol = Singleton<GameController>.Instance.Match3Config.BombClearSmallAreaColumn;
                areaRow = Singleton<GameController>.Instance.Match3Config.BombClearSmallAreaRow;
                bombPoint = Singleton<GameController>.Instance.Match3Config.DynamitePoint;
                break;
            case ChipType.TntBarrel:
                areaCol = Singleton<GameController>.Instance.Match3Config.BombClearBigAreaColumn;
                areaRow = Singleton<GameController>.Instance.Match3Config.BombClearBigAreaRow;
                bombPoint = Singleton<GameController>.Instance.Match3Config.TntBarrelPoint;
                break;
        }
    }

    public override ChipCategory GetChipCategory()
    {
        return ChipCategory.SpeicialChip;
    }

    public override void DoMoveToTargetAnimation(Action finishedAction = null)
    {
        UpdateTarget();
        UpdateTargetText();
        animator.SetTrigger(AnimatorParameters.Die);
    }

    public override IEnumerator ExecuteSpecialAbility(bool isActiveByPlayer, ChipType otherChipType = ChipType.None)
    {
        if (Slot != null)
        {
            // The slot is captured before the break and the wait, so the area clear is centred on
            // the slot the chip held at the start.
            Slot curSlot = Slot;
            PlayEffect();
            Slot.BreakLogic.Break(SlotBreakCause.Bomb, true, false, default(Vector3));
            yield return waitToExplode;
            ClearBombArea(curSlot);
            // Only a player-triggered explosion goes on to run the line clearer's pending special
            // chips. Otherwise the coroutine ends after the area clear.
            if (isActiveByPlayer)
            {
                yield return Singleton<GameController>.Instance.LineClearer.ExecutePendingSpecialChips();
            }
        }
    }

    public override void PlayBreakSound()
    {
        if (GetChipType() == ChipType.BombBreaker)
        {
            Singleton<SoundController>.Instance.PlayOneShot(SoundType.BombBreak);
        }
        else if (GetChipType() == ChipType.TntBarrel)
        {
            Singleton<SoundController>.Instance.PlayOneShot(SoundType.TntBreak);
        }
        else if (GetChipType() == ChipType.Dynamite)
        {
            Singleton<SoundController>.Instance.PlayOneShot(SoundType.DynamiteBreak);
        }
    }

    public override void Highlight(bool isHighlight)
    {
        
    }

    public override void PreviewClearPath(SwipeDirection direction, bool isActiveByPlayer)
    {
        Highlight(true);
    }

    public override SwipeDirection GetRandomDirection()
    {
        return SwipeDirection.Horizontal;
    }

    public override void AddScore()
    {
        // The score is added in the completion callback, only once the bonus-bar effect has
        // reached the bonus panel.
        Singleton<GameController>.Instance.EffectController.PlayMoveEffect(EffectType.BonusBarAdded, transform.position, Singleton<BattleUIController>.Instance.BonusPanel.GetWorldPosition(), () => {
            Singleton<BattleUIController>.Instance.BonusPanel.PlayRainbowEnergyCharged();
            Singleton<GameController>.Instance.TargetController.InscreaseScore(bombPoint);
        }, 0f, false);
    }

    protected void ClearBombArea(Slot curSlot)
    {
        // Both dimensions must be positive. A zero, from an unhandled chip type or from a skipped
        // ResetAnimation, means no area is cleared.
        if (areaRow > 0 && areaCol > 0)
        {
            Singleton<GameController>.Instance.LineClearer.ClearBombArea(curSlot.Col, curSlot.Row, areaCol, areaRow, SlotBreakCause.Bomb);
        }
    }

    private void PlayEffect()
    {
        PlayBreakSound();
        switch (GetChipType())
        {
            case ChipType.BombBreaker:
            case ChipType.Dynamite:
                Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.BombExplosionEffect, transform.position);
                break;
            case ChipType.TntBarrel:
                Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.BigBombExplosion, transform.position);
                break;
        }
    }

    public override void ResetSpriteLayers()
    {
        _renderer.sortingLayerID = Chip.normalLayerID;
        // The light renderer uses order 2 in the same layer as the body at 1, so the light draws
        // on top.
        _renderer.sortingOrder = 1;
        _renderer.maskInteraction = SpriteMaskInteraction.None;
        if (lightRenderer != null)
        {
            lightRenderer.sortingLayerID = Chip.normalLayerID;
            lightRenderer.sortingOrder = 2;
            lightRenderer.maskInteraction = SpriteMaskInteraction.None;
        }
    }
}
