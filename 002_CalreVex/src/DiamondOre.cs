/*
 * Unmatchable ore chip that can be neither selected nor swapped and may carry diamonds toward a
 * level target. SetInfo picks its sprite from Info.diamondCount. When it is collected,
 * DoMoveToTargetAnimation counts the target at once and flies an orb to the target panel, which
 * refreshes the target text when it lands. Destroy removes the chip from
 * GameController.DiamondOres before the base destroy runs.
 */
using System;
using CalreVex;
using UnityEngine;

public class DiamondOre : UnMatchableChip
{
    [SerializeField] private AudioClip flyToTargetSound;
    [SerializeField] private Sprite[] stateSprites;

    public override void SetInfo(ItemInfo _info)
    {
        base.SetInfo(_info);
        // With no diamonds, sprite 0 is used. Otherwise a random sprite from index 1 up is chosen;
        // the integer Random.Range excludes its upper bound, so 4 sprites give 1, 2 or 3.
        if (this.Info.diamondCount <= 0)
        {
            Renderer.sprite = this.stateSprites[0];
        }
        else
        {
            int id = UnityEngine.Random.Range(1, this.stateSprites.Length);
            Renderer.sprite = stateSprites[id];
        }
    }
    public override bool IsSelectable()
    {
        return false;
    }

    public override bool IsSwapable()
    {
        return false;
    }

    public override void UpdateTargetText()
    {
        // Ores without diamonds never touch the target panel, and the amount passed is
        // diamondCount rather than 1.
        if (Info.diamondCount > 0)
        {
            Singleton<BattleUIController>.Instance.LevelInfoIUPanel.UpdateTargetText(1, (byte)this.GetChipType(), Info.diamondCount);
        }
    }

    public override void UpdateTarget()
    {
        if (Info.diamondCount > 0)
        {
            Singleton<BattleUIController>.Instance.LevelInfoIUPanel.UpdateTarget(1, (byte)this.GetChipType(), Info.diamondCount);

        }
    }

    public override void DoMoveToTargetAnimation(Action finishedAction = null)
    {
        animator.SetTrigger(AnimatorParameters.Die);
        PlayBreakSound();
        if (Info.diamondCount > 0)
        {
            // The target is counted before the flight starts; the text is refreshed only in the
            // orb's arrival callback.
            UpdateTarget();
            Singleton<SoundController>.Instance.PlayOneShot(flyToTargetSound, .4f);
            Vector3 destination = Singleton<BattleUIController>.Instance.LevelInfoIUPanel.GetTargetPosition(ChipType.DiamondOre);
            destination.z = 0f;

            Singleton<GameController>.Instance.EffectController.PlayMoveEffect(EffectType.DiamondOrbSmall, transform.position,
            destination, () =>
            {
                UpdateTargetText();
                Singleton<SoundController>.Instance.PlayOneShot(SoundType.ResourceFly, .4f);
            }, 0f, true);

        }
    }

    public override void Destroy(bool isCountOnTarget = true, bool destroyByRainbow = false, bool canNextItemAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos = default(Vector3))
    {
        Singleton<GameController>.Instance.DiamondOres.Remove(this);
        base.Destroy(isCountOnTarget, destroyByRainbow, canNextItemAddScore, isCreateSpecialChip, specialChipPos);
    }
}
