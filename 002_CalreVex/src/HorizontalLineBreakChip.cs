/*
 * Rocket-style special chip that clears the row through its cell. ExecuteSpecialAbility breaks its
 * own slot, waits waitToFireRocket and then clears the row through the shared LineClearer. It
 * plays left and right effects and, for a player-triggered run, drains the pending special chips.
 * The chip can also count toward a level target and send energy to the bonus panel for score.
 * Show, Disappear and the tutorial-layer overrides make its two extra part renderers follow the
 * main ones.
 */
using System;
using System.Collections;
using DG.Tweening;
using CalreVex;
using UnityEngine;

public class HorizontalLineBreakChip : Chip
{
    [SerializeField] private SpriteRenderer leftPart;
    [SerializeField] private SpriteRenderer rightPart;
    /// <summary>
    /// A cached WaitForSeconds is reused, so no new wait object is created for each firing.
    /// </summary>
    WaitForSeconds waitToFireRocket = WaitUtils.Wait0p12Sec;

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

    public override bool CheckShouldMoveToTarget(bool isCountOnTarget)
    {
        // The chip moves to the target only when three things hold: the caller counts it, the
        // level target includes this chip type, and the level bonus phase is not running.
        return isCountOnTarget && Singleton<GameController>.Instance.TargetController.IsItemInTarget(ChipType.HorizontalLineBreakChip) &&
        !Singleton<GameController>.Instance.LevelBonus.IsInBonus;
    }

    public override void UpdateTargetText()
    {
        // Each chip counts as exactly one toward its target.
        Singleton<BattleUIController>.Instance.LevelInfoIUPanel.UpdateTargetText(1, (byte)ChipType.HorizontalLineBreakChip, 1);
    }

    public override void UpdateTarget()
    {
        Singleton<BattleUIController>.Instance.LevelInfoIUPanel.UpdateTarget(1, (byte)ChipType.HorizontalLineBreakChip, 1);
    }

    public override IEnumerator ExecuteSpecialAbility(bool isActiveByPlayer, ChipType otherChipType = ChipType.None)
    {
        if (Slot != null)
        {
            // Row and column are read from curSlot, taken before the break, so the delayed clear
            // still uses the chip's original cell.
            Slot curSlot = Slot;
            Slot.BreakLogic.Break(SlotBreakCause.Normal, true);

            yield return waitToFireRocket;

            Singleton<GameController>.Instance.LineClearer.ClearLine(curSlot.Col, curSlot.Row, SwipeDirection.Horizontal, SlotBreakCause.Rocket);

            PlayEffect(SwipeDirection.Horizontal);
            if (isActiveByPlayer)
            {
                yield return Singleton<GameController>.Instance.LineClearer.ExecutePendingSpecialChips();
            }
        }
    }

    public override void PlayBreakSound()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.RocketFly, 3f);
    }

    public override void PreviewClearPath(SwipeDirection direction, bool isActiveByPlayer)
    {
        Highlight(true);
    }

    public override void Highlight(bool isHighlight)
    {
        return;
    }

    public override void SetToTutorialLayer()
    {
        base.SetToTutorialLayer();
        leftPart.sortingLayerID = 1580452059;
        rightPart.sortingLayerID = 1580452059;
    }

    public override void ResetToNormalLayer()
    {
        base.ResetToNormalLayer();
        leftPart.sortingLayerID = -1898979859;
        rightPart.sortingLayerID = -1898979859;
    }

    public override SwipeDirection GetRandomDirection()
    {
        // Integer Random.Range excludes 5, so one of the four enum values 1 to 4 is returned.
        return (SwipeDirection)UnityEngine.Random.Range(1, 5);
    }

    private void PlayEffect(SwipeDirection direction)
    {
        PlayBreakSound();
        // Two TurnerEffects fly left and right from the chip, matching the single-row clear.
        Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.TurnerEffect, transform.position).SetInfo(SwipeDirection.ToLeft);
        Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.TurnerEffect, transform.position).SetInfo(SwipeDirection.ToRight);
    }

    public override void AddScore()
    {
        // An energy orb flies to the bonus panel. The charge animation and the RocketPoint score
        // increase happen only when it lands.
        Singleton<GameController>.Instance.EffectController.PlayMoveEffect(EffectType.RainbowEnergyEffect,
        transform.position, Singleton<BattleUIController>.Instance.BonusPanel.GetWorldPosition(), () =>
        {
            Singleton<BattleUIController>.Instance.BonusPanel.PlayRainbowEnergyCharged();
            Singleton<GameController>.Instance.TargetController.InscreaseScore(Singleton<GameController>.Instance.Match3Config.RocketPoint);

        });
    }

    public override void Disappear(float disappearTime)
    {
        base.Disappear(disappearTime);
        animator.enabled = false;
        if (leftPart != null)
        {
            // The parts fade over a fixed 0.3 s, whatever disappearTime is.
            leftPart.DOFade(0, 0.3f);
        }
        if (rightPart != null)
        {
            rightPart.DOFade(0, 0.3f);
        }
    }

    public override void Show(bool isShown, bool immediately = false)
    {
        IsShown = isShown;
        if (isShown)
        {
            if (immediately)
            {
                _renderer.color = _shownColor;
                lightRenderer.color = _shownColor;
                glowRenderer.color = _shownColor;
                leftPart.color = _shownColor;
                rightPart.color = _shownColor;
            }
            else
            {
                // A reveal that is not immediate fades all five renderers over a third of
                // DropTime, for example 0.1 s when DropTime is 0.3.
                lightRenderer.DOFade(1, Singleton<GameController>.Instance.Match3Config.DropTime / 3);
                glowRenderer.DOFade(1, Singleton<GameController>.Instance.Match3Config.DropTime / 3);
                leftPart.DOFade(1, Singleton<GameController>.Instance.Match3Config.DropTime / 3);
                rightPart.DOFade(1, Singleton<GameController>.Instance.Match3Config.DropTime / 3);
                // Only the main renderer's tween restarts the animator. Rebind resets it, then it
                // plays Fall if the chip is still dropping and Idle otherwise.
                _renderer.DOFade(1, Singleton<GameController>.Instance.Match3Config.DropTime / 3).OnComplete(() =>
                {
                    if (animator != null)
                    {
                        animator.enabled = true;
                        animator.Rebind();
                        if (IsDropping)
                        {
                            animator.SetBool(AnimatorParameters.Fall, true);
                        }
                        else
                        {
                            animator.Play(AnimatorParameters.Idle);
                        }
                    }
                });
            }
        }
        else
        {
            // Hiding is instant: the animator is turned off, the animation is reset, and all five
            // renderers are set straight to the hidden colour.
            if (animator != null)
            {
                animator.enabled = false;
            }
            ResetAnimation();
            _renderer.color = _hiddenColor;
            lightRenderer.color = _hiddenColor;
            glowRenderer.color = _hiddenColor;
            leftPart.color = _hiddenColor;
            rightPart.color = _hiddenColor;
        }
    }
}
