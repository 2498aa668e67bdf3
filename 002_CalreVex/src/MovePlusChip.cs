/*
 * Unmatchable, unselectable chip that carries bonus moves. When it is collected,
 * DoMoveToTargetAnimation punches and scales its count text while the text and a trail fly to the
 * target panel. On arrival it adds Info.plusMoveCount to GameController.Moves, raises an
 * UpdateMovesOrTimeEvent with the new total and returns the chip to the pool. AddScore is a second
 * route: it adds the moves at once and flies an energy orb to the move counter.
 */
using System;
using DG.Tweening;
using CalreVex;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MovePlusChip : UnMatchableChip
{
    [SerializeField] private TextMeshPro plusMoveCountTxt;
    /// <summary>
    /// One event instance is reused for every raise; only moveOrTime is overwritten before each
    /// one.
    /// </summary>
    UpdateMovesOrTimeEvent updateMoveData = new UpdateMovesOrTimeEvent();

    public override void SetInfo(ItemInfo _info)
    {
        base.SetInfo(_info);
        plusMoveCountTxt.text = Info.plusMoveCount.ToString();
        // The fly animation moves this text toward the target, so it is re-centred whenever a
        // pooled chip is set up again.
        plusMoveCountTxt.transform.localPosition = Vector3.zero;
    }

    public override void AddScore()
    {
        Singleton<GameController>.Instance.Moves += Info.plusMoveCount;
        Singleton<GameController>.Instance.EffectController.PlayMoveEffect(EffectType.RainbowEnergyEffect, transform.position,
        Singleton<BattleUIController>.Instance.GetMoveTextPosition(), () =>
        {
            this.updateMoveData.moveOrTime = (int)Singleton<GameController>.Instance.Moves;
            EventManager.Instance.Raise(this.updateMoveData);
        });
    }

    public override bool CheckShouldMoveToTarget(bool isCountOnTarget)
    {
        // isCountOnTarget is ignored: any chip with a positive count flies. The break sound plays
        // as a side effect of this check.
        if (Info.plusMoveCount > 0)
        {
            PlayBreakSound();
            return true;
        }
        return false;
    }

    public override void SetLayerForMovingEffect()
    {
        base.SetLayerForMovingEffect();
        plusMoveCountTxt.sortingLayerID = 1217509345;
        plusMoveCountTxt.sortingOrder = 101;
    }

    public override void ResetSpriteLayers()
    {
        // The text is drawn on the renderer's layer at sortingOrder 5, above the chip sprite at 1.
        _renderer.sortingLayerID = -1898979859;
        _renderer.sortingOrder = 1;
        _renderer.maskInteraction = SpriteMaskInteraction.None;

        plusMoveCountTxt.sortingLayerID = -1898979859;
        plusMoveCountTxt.sortingOrder = 5;
    }

    public override void UpdateTargetText()
    {
        Singleton<GameController>.Instance.Moves += Info.plusMoveCount;
        this.updateMoveData.moveOrTime = (int)Singleton<GameController>.Instance.Moves;
        EventManager.Instance.Raise(this.updateMoveData);
    }

    public override void UpdateTarget()
    {

    }

    public override void DoMoveToTargetAnimation(Action finishedAction = null)
    {
        UpdateTarget();
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ResourceReceive, .4f);
        Vector3 destination = Singleton<BattleUIController>.Instance.LevelInfoIUPanel.GetTargetPosition(GetChipType());
        Vector3 startPos = plusMoveCountTxt.transform.position;

        startPos.z = 0;
        destination.z = 0;

        plusMoveCountTxt.transform.position = startPos;
        SetLayerForMovingEffect();
        animator.SetTrigger(AnimatorParameters.Die);

        // Timeline: a 0.5 s punch rotation comes first. Then follows a 1 s InCubic flight, during
        // which the text grows to 2x over 0.5 s, shrinks to 0.6x over the next 0.5 s, and fades to
        // 0.2 alpha from 0.4 s on.
        plusMoveCountTxt.transform.DOPunchRotation(new Vector3(0, 0, 20), .5f, 10, 1).OnComplete(() =>
        {
            Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.ChipTrail, startPos).transform.DOMove(destination, 1f).SetEase(Ease.InCubic);
            plusMoveCountTxt.transform.DOMove(destination, 1f).SetEase(Ease.InCubic).OnComplete(() =>
            {
                // UpdateTargetText adds the moves and raises the event; only after that is the
                // chip handed back to the pool.
                UpdateTargetText();
                Singleton<GameController>.Instance.Pooler.DestroyItem(this);
                Singleton<SoundController>.Instance.PlayOneShot(SoundType.ResourceFly, .4f);
                Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.TargetBarReceive, destination);
            });
            plusMoveCountTxt.transform.DOScale(new Vector3(2, 2, 1), .5f).OnComplete(() =>
            {
                plusMoveCountTxt.transform.DOScale(new Vector3(0.6f, 0.6f, 1), .5f);
            });
            plusMoveCountTxt.DOFade(.2f, .5f).SetDelay(.4f);
        });
    }

    public override void Disappear(float disappearTime)
    {
        base.Disappear(disappearTime);
        plusMoveCountTxt.DOFade(0, disappearTime);
    }

    public override bool IsSelectable()
    {
        return false;
    }

    public override void SetToTutorialLayer()
    {
        base.SetToTutorialLayer();
        plusMoveCountTxt.sortingLayerID = 1580452059;
    }

    public override void ResetToNormalLayer()
    {
        base.ResetToNormalLayer();
        plusMoveCountTxt.sortingLayerID = -1898979859;
    }
}
