/*
 * Butterfly chip that climbs one row at a time by swapping with the chip above it. The game
 * controller's Butterflies collection lists it until it is destroyed. ClimbUp plays two crossing
 * swap tweens and commits the logical swap only when the second tween completes. Both destroy
 * paths first remove the chip from that collection. The path without animation flies the butterfly
 * to its level target panel instead of the normal removal when CheckShouldMoveToTarget reports
 * true. The wing renderers follow the body through every layer, sorting order and fade change.
 */
using DG.Tweening;
using UnityEngine;
using CalreVex;
using System;

public class ButterflyChip : Chip
{
    [SerializeField] private SpriteRenderer leftWing;
    [SerializeField] private SpriteRenderer rightWing;
    [SerializeField] private AudioClip appearSound;
    private bool canClimbUp;

    public override void OnEnable()
    {
        base.OnEnable();
    }

    /// <summary>
    /// Returns false only when the chip has no slot or there is no neighbour above. It returns true
    /// even when the upper chip is not swappable or is another butterfly, in which case no swap
    /// happens.
    /// </summary>
    public bool ClimbUp()
    {
        if (Slot == null)
        {
            return false;
        }
        Slot topNeighbor = Slot.TopNormalNeighbor();
        if (topNeighbor == null)
            return false;
        // Butterflies never swap with each other, so two stacked butterflies stay where they are.
        if (topNeighbor.IsContainSwapableChip() && topNeighbor.InnerChip.GetChipType() != ChipType.Butterfly)
        {
            Singleton<SoundController>.Instance.PlayOneShot(breakSound);
            animator.SetTrigger(AnimatorParameters.Effect);
            // Both tweens wait SwapTime and then run for SwapTime. The slot contents change only
            // in the second tween's OnComplete, so with a SwapTime of 0.2 the logical swap lands
            // at about 0.4 seconds.
            Slot.InnerChip.transform.DOMove(topNeighbor.InnerChip.transform.position, Singleton<GameController>.Instance.Match3Config.SwapTime)
                .SetEase(Singleton<GameController>.Instance.Match3Config.SwapEaseType)
                .SetDelay(Singleton<GameController>.Instance.Match3Config.SwapTime);
            topNeighbor.InnerChip.transform.DOMove(Slot.InnerChip.transform.position, Singleton<GameController>.Instance.Match3Config.SwapTime)
                .SetEase(Singleton<GameController>.Instance.Match3Config.SwapEaseType)
                .SetDelay(Singleton<GameController>.Instance.Match3Config.SwapTime)
                .OnComplete(() => 
                {
                    Slot.MoveLogic.Swap(topNeighbor);
                });
        }
        return true;
    }

    public void PlayAppearSound()
    {
        Singleton<SoundController>.Instance.PlayOneShot(appearSound);
    }

    public override void Destroy(bool isCountOnTarget = true, bool destroyByRainbow = false, bool canNextItemAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos = default(Vector3))
    {
        Singleton<SoundController>.Instance.PlayOneShot(breakSound);
        // The chip is dropped from the Butterflies collection before the base destroy runs.
        Singleton<GameController>.Instance.Butterflies.Remove(this);
        base.Destroy(isCountOnTarget, destroyByRainbow, canNextItemAddScore, isCreateSpecialChip, specialChipPos);
    }

    public override void DestroyWithoutAnimation(ref Chip nextItem, bool inheritedDropPath = false, bool canNextItemAddScore = true, bool isNextItemShow = true, bool isCreateByRainbow = false)
    {
        Singleton<GameController>.Instance.Butterflies.Remove(this);
        // When this is true the chip flies to the target, the base removal is skipped and nextItem
        // is left untouched. Otherwise the base method runs with isNextItemShow forced to true and
        // isCreateByRainbow forced to false, whatever values were passed.
        if (CheckShouldMoveToTarget(true))
        {
            DoMoveToTargetAnimation();
        }
        else
        {
            base.DestroyWithoutAnimation(ref nextItem, inheritedDropPath, canNextItemAddScore, true, false);
        }
    }

    public override void DoMoveToTargetAnimation(Action finishedAction = null)
    {
        animator.SetBool(AnimatorParameters.GoToTarget, true);
        UpdateTarget();
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ResourceReceive, 0.4f);
        Vector3 destination = Singleton<BattleUIController>.Instance.LevelInfoIUPanel.GetTargetPosition(GetChipType());
        Vector3 startPostion = transform.position;
        // Depth is zeroed at both ends so the flight stays in the sprite plane.
        destination.z = 0;
        startPostion.z = 0;
        transform.position = startPostion;
        SetLayerForMovingEffect();
        // One random delay of 0 to 0.4 seconds is shared by the trail, the body move and the size
        // pulse, so all three start together.
        float delayTime = UnityEngine.Random.Range(0f, 0.4f);
        Vector3 trailEffectDestination = startPostion;
        trailEffectDestination.y += UnityEngine.Random.Range(-0.5f, 0.5f);
        Transform trailEffect;
        trailEffect = Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.ChipTrail, startPostion).transform;
        trailEffect.DOMove(destination, 1)
            .SetDelay(delayTime)
            .SetEase(Ease.InCubic);
        transform.DOMove(destination, 1)
            .SetDelay(delayTime)
            .SetEase(Ease.InCubic)
            .OnComplete(() =>
        {
            // On arrival the target counter text updates and the destroy finishes. finishedAction
            // runs after FinishDestroyAnimation.
            UpdateTargetText();
            animator.SetBool(AnimatorParameters.GoToTarget, false);
            FinishDestroyAnimation();
            finishedAction?.Invoke();
            Singleton<SoundController>.Instance.PlayOneShot(SoundType.ResourceFly, 0.4f);
            Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.TargetBarReceive, destination);
        });
        // Size pulse: the sprite grows to bigSize over 0.5 seconds, then shrinks back to
        // normalSize over 0.5 seconds, ending with the 1-second move.
        DOTween.To(() => Renderer.size, x => Renderer.size = x, bigSize, 0.5f)
            .SetDelay(delayTime)
            .OnComplete(() => 
            {
                DOTween.To(() => Renderer.size, x => Renderer.size = x, normalSize, 0.5f);
            });
        // The fade to 20% alpha starts 0.4 seconds after the shared delay and lasts 0.5 seconds,
        // so it ends 0.1 seconds before the chip lands.
        _renderer.DOFade(0.2f, 0.5f).SetDelay(delayTime + 0.40f); ;
    }

    public override void InstantiateChipBreakEffect()
    {
        // The break effect is picked by casting the chip's color value to ChipType.
        Singleton<GameController>.Instance.Pooler.InstantiateChipBreakEffect((ChipType)Info.color, transform.position);
    }

    public override void SetLayerForMovingEffect()
    {
        _renderer.sortingLayerID = Chip.movingEffectlayerID;
        // While flying, the body draws at order 98 and the wings at 97 in the moving-effect layer,
        // which keeps the wings behind the body. ResetSpriteLayers restores the same relation
        // using orders 2 and 1.
        _renderer.sortingOrder = 98;
        _renderer.maskInteraction = SpriteMaskInteraction.None;

        leftWing.sortingLayerID = Chip.movingEffectlayerID;
        leftWing.sortingOrder = 97;
        leftWing.maskInteraction = SpriteMaskInteraction.None;

        rightWing.sortingLayerID = Chip.movingEffectlayerID;
        rightWing.sortingOrder = 97;
        rightWing.maskInteraction = SpriteMaskInteraction.None;
    }

    public override void ResetSpriteLayers()
    {
        _renderer.sortingLayerID = Chip.normalLayerID;
        _renderer.sortingOrder = 2;
        _renderer.maskInteraction = SpriteMaskInteraction.None;

        leftWing.sortingLayerID = Chip.normalLayerID;
        leftWing.sortingOrder = 1;
        leftWing.maskInteraction = SpriteMaskInteraction.None;

        rightWing.sortingLayerID = Chip.normalLayerID;
        rightWing.sortingOrder = 1;
        rightWing.maskInteraction = SpriteMaskInteraction.None;
    }

    public override void SetToTutorialLayer()
    {
        base.SetToTutorialLayer();
        leftWing.sortingLayerID = Chip.tutorialLayerID;
        rightWing.sortingLayerID = Chip.tutorialLayerID;
    }

    public override void ResetToNormalLayer()
    {
        base.ResetToNormalLayer();
        leftWing.sortingLayerID = Chip.normalLayerID;
        rightWing.sortingLayerID = Chip.normalLayerID;
    }

    public override void Disappear(float disappearTime)
    {
        base.Disappear(disappearTime);
        leftWing.DOFade(0, disappearTime);
        rightWing.DOFade(0, disappearTime);
    }
}
