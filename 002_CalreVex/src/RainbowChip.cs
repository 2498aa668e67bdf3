/*
 * Special chip that draws light beams to other chips and then acts on them. ExecuteSpecialAbility
 * lights every chip of the swapped type one after another, waits, withdraws the beams and clears
 * those chips before breaking its own slot and running pending special chips.
 * SetLightToGenSpecialChips instead turns each lit chip into a special chip and queues it. The
 * lightEffects list is shared state: each lighting pass clears it, and CancelLightToChip finishes
 * whatever it holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using CalreVex;
using UnityEngine;

public class RainbowChip : Chip
{
    private List<RainbowLightEffect> lightEffects   = new List<RainbowLightEffect>(20);
    private WaitForSeconds           waitForAllLighting = WaitUtils.Wait0p5Sec;
    private WaitForSeconds           waitForLightingPerChip = WaitUtils.Wait0p05Sec;

    [SerializeField]
    private SpriteRenderer glow2;
    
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

    /// <summary>
    /// Does nothing unless the player triggered it or the level bonus is running. If no chip of
    /// otherChipType is found, the beam steps are skipped but the rainbow still breaks its slot.
    /// </summary>
    public override IEnumerator ExecuteSpecialAbility(bool isActiveByPlayer, ChipType otherChipType = ChipType.None)
    {
        if (!isActiveByPlayer && !Singleton<GameController>.Instance.LevelBonus.IsInBonus)
            yield break;
        
        animator.SetBool(AnimatorParameters.ConnectChip, true);
        var curSlot = Slot;
        var chipSet = Singleton<GameController>.Instance.LineClearer.GetAllChipOfTypeToClear(otherChipType);
        if (chipSet is {Count: > 0})
        {
            yield return StartCoroutine(SetLightToAllChips(chipSet));
            yield return waitSpecialChip;
            yield return StartCoroutine(CancelLightToChip());
            Singleton<GameController>.Instance.LineClearer.ClearAllChipSet(chipSet, SlotBreakCause.Rainbow);
        }

        animator.SetBool(AnimatorParameters.ConnectChip, false);
        Slot.BreakLogic.Break(SlotBreakCause.Rainbow, true);
        yield return Singleton<GameController>.Instance.LineClearer.ExecutePendingSpecialChips();
    }

    private IEnumerator SetLightToAllChips(HashSet<Chip> chipSet)
    {
        lightEffects.Clear();
        // Adds the number of targeted chips to the online event profile before any beam is drawn.
        SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.AddNumberColorFestivalBattles(chipSet.Count);
        foreach (var chip in chipSet)
        {
            // Each beam's finish callback plays the receive effect and hint animation on its
            // target chip; beams start one waitForLightingPerChip interval apart.
            SetLightToChip(chip, ()=>
            {
                chip.ShowRainbowLightReceiveEffect();
                chip.PlayHintAnim();
            });
            yield return waitForLightingPerChip;
        }
        
        yield return waitForAllLighting;
    }

    public override void InstantiateChipBreakEffect()
    {
        Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.RainbowDie, transform.position);
    }

    public IEnumerator SetLightToGenSpecialChips(HashSet<Chip> chipSet, ChipType specialChip)
    {
        lightEffects.Clear();

        foreach (var chip in chipSet)
        {
            // Rocket box chips get no beam and are not converted.
            if (chip.GetChipType() == ChipType.RocketBox)
                continue;
            
            SetLightToChip(chip, () =>
            {
                ReplaceChipBySpecial(chip, specialChip);
            });
            yield return waitForLightingPerChip;
        }
        
        // The final wait only happens when at least one beam was created, so a set made only of
        // rocket boxes returns at once.
        if (lightEffects.Count > 0)
            yield return waitForAllLighting;
    }

    private void ReplaceChipBySpecial(Chip chip, ChipType speicalChip)
    {
        var curSlot = chip.Slot;
        // Either line breaker request becomes a random orientation for each chip, so a converted
        // set mixes horizontal and vertical breakers.
        if (speicalChip is ChipType.HorizontalLineBreaker or ChipType.VerticalLineBreaker)
        {
            chip.NextItemType = GetRandomHorizontalOrVerticalBreaker();
        }
        else
        {
            chip.NextItemType = (byte) speicalChip;
        }

        Chip nextChip = null;
        // The slot is read before this call; afterwards the chip now in that slot is taken from
        // InnerChip and queued with TryToAddSpecialChip.
        chip.DestroyWithoutAnimation(ref nextChip, true, false, true, true);
        Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.RainbowActiveSpecialChip, curSlot.transform.position);
        Singleton<GameController>.Instance.LineClearer.TryToAddSpecialChip(curSlot.InnerChip);
    }

    private byte GetRandomHorizontalOrVerticalBreaker()
    {
        // The integer overload excludes the upper bound, so value is 0 or 1 and each orientation
        // has an equal chance.
        var value = UnityEngine.Random.Range(0, 2);
        return value == 1 ? (byte) ChipType.VerticalLineBreaker : (byte)ChipType.HorizontalLineBreaker;
    }

    private void SetLightToChip(Chip chip, Action finishCallback)
    {
        var go         = Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.RainbowLight, transform.position);
        var lightEffect = go.GetComponent<RainbowLightEffect>();
        // The beam starts at the rainbow, is 0.63 wide and as long as the distance to the target,
        // and is turned along the unit vector toward it.
        lightEffect.SetSize(0.63f, Vector3.Distance(transform.position, chip.transform.position));
        lightEffect.SetRotation((chip.transform.position - transform.position).normalized);
        lightEffect.StartEffect(chip, finishCallback);
        // Kept so CancelLightToChip can finish this beam later.
        lightEffects.Add(lightEffect);
    }

    public IEnumerator CancelLightToChip()
    {
        for (int i = 0; i < lightEffects.Count; i++)
        {
            lightEffects[i].FinishEffect();
        }
        yield return waitForAllLighting;
    }

    public override void PlayBreakSound()
    {
        Singleton<SoundController>.Instance.PlayOneShot(breakSound);
    }

    /// <summary>
    /// Raises the sprites to the effect orders before the GoToTarget trigger fires.
    /// </summary>
    public void PlayUltimateAnimation()
    {
        SetEffectLayer();
        animator.SetTrigger(AnimatorParameters.GoToTarget);
    }

    public override void Highlight(bool isHighlight)
    {
    }

    public override void PreviewClearPath(SwipeDirection direction, bool isActiveByPlayer)
    {
        Highlight(true);
    }

    /// <summary>
    /// Always Horizontal; nothing here is random.
    /// </summary>
    public override SwipeDirection GetRandomDirection()
    {
        return SwipeDirection.Horizontal;
    }

    private void PlayEffect()
    {
        // Spawns four turner effects at this position, one toward each side.
        Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.TurnerEffect, transform.position)
            .SetInfo(SwipeDirection.ToLeft);
        Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.TurnerEffect, transform.position)
            .SetInfo(SwipeDirection.ToRight);
        Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.TurnerEffect, transform.position)
            .SetInfo(SwipeDirection.ToTop);
        Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.TurnerEffect, transform.position)
            .SetInfo(SwipeDirection.ToBottom);
    }
    
    public override void ResetSpriteLayers()
    {
        // Normal layering keeps the body at order 1 under its glows at 3; SetEffectLayer lifts
        // them to 35 and 36, still keeping the glows one step above the body.
        _renderer.sortingLayerID = LayerDefine.NormalBoltTopping;
        _renderer.sortingOrder = 1;
        
        glow2.sortingLayerID = LayerDefine.NormalBoltTopping;
        glow2.sortingOrder = 3;
        
        lightRenderer.sortingLayerID = LayerDefine.NormalBoltTopping;
        lightRenderer.sortingOrder = 3;
        
        glowRenderer.sortingLayerID        = LayerDefine.NormalBoltTopping;
        glowRenderer.sortingOrder       = 3;
        
        circleGlowRenderer.sortingLayerID        = LayerDefine.NormalBoltTopping;
        circleGlowRenderer.sortingOrder       = 3;
    }

    private void SetEffectLayer()
    {
        _renderer.sortingOrder       = 35;
        glow2.sortingOrder = 36;
        lightRenderer.sortingOrder = 36;
        glowRenderer.sortingOrder = 36;
        circleGlowRenderer.sortingOrder = 36;
    }
}
