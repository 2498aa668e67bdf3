/*
 * Vertical rocket chip. When triggered it breaks its own slot, plays a die effect, waits, sends
 * two turner effects up and down and clears the whole column through LineClearer. Scoring flies a
 * score effect to the bonus panel and credits RocketPoint on arrival. The rest keeps the top and
 * bottom part sprites in step with the main renderer for showing, hiding, fading and sorting
 * layers.
 */
using System.Collections;
using DG.Tweening;
using CalreVex;
using UnityEngine;

public class VerticalLineBreakChip : Chip
{
    [SerializeField]
    private SpriteRenderer topPart;
    [SerializeField]
    private SpriteRenderer botPart;

    public override ChipCategory GetChipCategory()
    {
        return ChipCategory.SpeicialChip;
    }

    public override void DoMoveToTargetAnimation(System.Action finishedAction = null)
    {
        UpdateTarget();
        UpdateTargetText();
        animator.SetTrigger(AnimatorParameters.Die);
    }

    public override IEnumerator ExecuteSpecialAbility(bool isActiveByPlayer, ChipType otherChipType = ChipType.None)
    {
        // With no slot the chip does nothing.
        if (Slot != null)
        {
            // The slot is cached before Break so the effect position and the column to clear come
            // from the slot the rocket stood in.
            var curSlot = Slot;
            Slot.BreakLogic.Break(SlotBreakCause.Rocket, true);
            Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.RocketDie, curSlot.transform.position);
            yield return waitSpecialChip;
            PlayEffect(SwipeDirection.Vertical);
            Singleton<GameController>.Instance.LineClearer.ClearLine(curSlot.Col, curSlot.Row, SwipeDirection.Vertical, SlotBreakCause.Rocket);
            // Pending special chips set off by the line are run here only on player activation;
            // otherwise this method returns without running them.
            if (isActiveByPlayer)
            {
                yield return Singleton<GameController>.Instance.LineClearer.ExecutePendingSpecialChips();
            }
        }
    }

    public override void PlayBreakSound()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.RocketFly, 3);
    }

    public override void PreviewClearPath(SwipeDirection direction, bool isActiveByPlayer)
    {
        Highlight(true);
    }

    public override void Highlight(bool isHighlight)
    {
        
    }

    /// <summary>
    /// Score is credited only when the moving effect finishes, together with the bonus panel's
    /// energy charge animation.
    /// </summary>
    public override void AddScore()
    {
        Singleton<GameController>.Instance.EffectController
            .PlayMoveEffect(EffectType.ChipScoreLineClear, transform.position,
                Singleton<BattleUIController>.Instance.BonusPanel.GetWorldPosition(), () =>
                {
                    Singleton<BattleUIController>.Instance.BonusPanel.PlayRainbowEnergyCharged();
                    Singleton<GameController>.Instance.TargetController.InscreaseScore(Singleton<GameController>.Instance.Match3Config.RocketPoint);
                });
    }

    public override void SetToTutorialLayer()
    {
        base.SetToTutorialLayer();
        topPart.sortingLayerID = LayerDefine.TutorialTopping;
        botPart.sortingLayerID = LayerDefine.TutorialTopping;
    }
    
    public override void ResetToNormalLayer()
    {
        base.ResetToNormalLayer();
        topPart.sortingLayerID = LayerDefine.NormalBoltTopping;
        botPart.sortingLayerID = LayerDefine.NormalBoltTopping;
    }

    public override SwipeDirection GetRandomDirection()
    {
        // The byte casts widen to int, so the integer Range is used and its upper bound is
        // excluded: ToRight itself is never returned, only values from ToLeft up to the one below
        // it.
        return (SwipeDirection)  Random.Range((byte) (SwipeDirection.ToLeft),(byte) (SwipeDirection.ToRight));
    }

    /// <summary>
    /// Plays the rocket sound and spawns one turner effect going up and one going down.
    /// </summary>
    private void PlayEffect(SwipeDirection direction)
    {
        PlayBreakSound();
        Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.TurnerEffect, transform.position)
            .SetInfo(SwipeDirection.ToTop);
        Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.TurnerEffect, transform.position)
            .SetInfo(SwipeDirection.ToBottom);
    }

    public override void Disappear(float disappearTime)
    {
        base.Disappear(disappearTime);
        // The animator is switched off here and is not restored by this method.
        animator.enabled = false;
        if (topPart != null)
        {
            topPart.DOFade(0, 0.3f);
        }

        if (botPart != null)
        {
            botPart.DOFade(0, 0.3f);
        }
    }

    public override void Show(bool isShown, bool immediately = false)
    {
        IsShown = isShown;
        if (isShown)
        {
            // Immediate showing sets body, light, glow and both parts to the shown colour at once.
            if (immediately)
            {
                _renderer.color = _shownColor;
                lightRenderer.color = _shownColor;
                glowRenderer.color = _shownColor;
                topPart.color     = _shownColor;
                botPart.color     = _shownColor;
            }
            else
            {
                // Every part fades over a third of DropTime; when the body finishes, the animator
                // is re-enabled, rebound and set to Fall while dropping or to Idle otherwise.
                lightRenderer.DOFade(1, Singleton<GameController>.Instance.Match3Config.DropTime / 3);
                glowRenderer.DOFade(1, Singleton<GameController>.Instance.Match3Config.DropTime / 3);
                topPart.DOFade(1, Singleton<GameController>.Instance.Match3Config.DropTime / 3);
                botPart.DOFade(1, Singleton<GameController>.Instance.Match3Config.DropTime / 3);
                _renderer.DOFade(1, Singleton<GameController>.Instance.Match3Config.DropTime / 3).OnComplete((() =>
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
                }));
            }
        }
        else
        {
            if (animator != null)
            {
                animator.enabled = false;
            }
            
            // The hidden colours are applied after ResetAnimation, as the last writes to these
            // renderers.
            ResetAnimation();
            _renderer.color = _hiddenColor;
            lightRenderer.color = _hiddenColor;
            glowRenderer.color = _hiddenColor;
            topPart.color     = _hiddenColor;
            botPart.color     = _hiddenColor;
        }
    }
}
