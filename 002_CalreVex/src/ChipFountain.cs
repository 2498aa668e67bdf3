/*
 * Turns the block into a recharging fountain. Break spends its hit charges without ever destroying
 * the fountain. Once the charges reach zero, CheckGenerateChip picks random simple chips on the
 * field, gives each the configured chip type as NextItemType, flies an effect to it and destroys
 * it on arrival, then refills the charges. Its extra sprites follow the base renderer through
 * fades, resets and sorting-layer changes.
 */
using DG.Tweening;
using CalreVex;
using UnityEngine;
using Random = UnityEngine.Random;

public class ChipFountain : Block
{
    [SerializeField] private SpriteRenderer napSprite;
    [SerializeField] private SpriteRenderer bodySprite;
    [SerializeField] private SpriteRenderer teaLight;
    [SerializeField] private SpriteRenderer bg;
    [SerializeField] private ParticleSystem effect;
    [SerializeField] private Transform effectStartPoint;
    [SerializeField] protected Animator animator;
    
    #region Action Events
    /// <summary>
    /// The count stops at zero instead of going negative, and the fountain is never destroyed here;
    /// the damage sprite updates only while charges remain.
    /// </summary>
    public override int Break(int color = -1, SlotBreakCause breakCause = SlotBreakCause.None)
    {
        PlayBreakSound();
        
        if (curBreakTime > 0)
        {
            curBreakTime--;
            if (curBreakTime > 0)
            {
                DoBreakAnimation();
            }
        }
        
        return curBreakTime;
    }

    public override bool BreakAll()
    {
        curBreakTime = 0;
        // Shows the first broken sprite and fires the Break trigger; it returns false where
        // Block.BreakAll returns true, and nothing is sent to the pooler.
        _renderer.sprite = brokenSpriteList[0];
        animator.SetTrigger(AnimatorParameters.Break);
        return false;
    }

    public override void PlayBreakSound()
    {
        SoundController.Instance.PlayOneShot(breakSound);
    }

    public virtual float CheckGenerateChip()
    {
        float time = 0;
        // Does nothing and returns 0 until Break or BreakAll has used up every charge.
        if (curBreakTime <= 0)
        {
            effect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            animator.SetTrigger(AnimatorParameters.Effect);
            
            effect.Play();
            // Each iteration makes one pick; if no suitable chip is found, that iteration simply
            // produces nothing.
            for (int i = 0; i < Info.chipFountainData.generatedChipQuantity; i++)
            {
                Chip fountainChip;
                int attempts = 0;
                // Draws again while the chip would form a match once turned, or already has the
                // target type; the loop ends when no simple chip is left or the draws run out.
                do
                {
                    if (++attempts > 100) { fountainChip = null; break; }
                    fountainChip = GameController.Instance.GetRandomChipOnField(ChipCategoryMask.SimpleChipMask);
                    if (fountainChip == null)break;
                } while (fountainChip.Slot.MatchingLogic.CanNextItemCreateMatches((ChipColor) Info.chipFountainData.generateChipType) ||
                         (byte)fountainChip.GetChipType() == Info.chipFountainData.generateChipType);
                
                if (fountainChip != null)
                {
                    // The chip takes the fountain's generated type as its NextItemType, then is
                    // destroyed with isCountOnTarget false when the flight lands.
                    fountainChip.NextItemType = Info.chipFountainData.generateChipType;
                    SoundController.Instance.PlayOneShot(SoundType.ResourceReceive);
                    // Only the last flight's duration is kept and returned; the result is 0 if no
                    // chip was chosen.
                    time = GameController.Instance.EffectController.PlayMoveEffect(EffectType.Grass, effectStartPoint.position, fountainChip.transform.position, 
                        () =>
                        {
                            fountainChip.Destroy(false);
                        },0.5f);
                }
            }
            // Refills to totalBreakTime, so DoBreakAnimation then shows sprite totalBreakTime
            // minus one, or the last sprite if the list is shorter.
            curBreakTime = totalBreakTime;   
            DoBreakAnimation();
            
            return time;
        }
        return 0f;
    }

    public override void DoBreakAnimation()
    {
        base.DoBreakAnimation();
    }

    public override void Disappear(float disappearTime)
    {
        // The animator is switched off before the base fade, and the four extra sprites fade over
        // the same time.
        animator.enabled = false;
        base.Disappear(disappearTime);
        napSprite.DOFade(0f,disappearTime);
        bodySprite.DOFade(0, disappearTime);
        teaLight.DOFade(0, disappearTime);
        bg.DOFade(0, disappearTime);
    }

    /// <summary>
    /// Only the base renderer and napSprite get their color, position and scale restored.
    /// </summary>
    public override void ResetAnimation()
    {
        _renderer.color = new Color(1, 1, 1, 1f);
        _renderer.transform.localPosition = Vector3.zero;
        _renderer.transform.localScale = Vector3.one;
        
        napSprite.color = new Color(1, 1, 1, 1f);
        napSprite.transform.localPosition = Vector3.zero;
        napSprite.transform.localScale = Vector3.one;
    }

    public override void SetToTutorialLayer()
    {
        base.SetToTutorialLayer();
        // The extra sprites move to the same sorting layer as the base so they stay drawn together
        // with it.
        napSprite.sortingLayerID = SortingLayer.NameToID("TutorialLayer");
        bodySprite.sortingLayerID = SortingLayer.NameToID("TutorialLayer");
        teaLight.sortingLayerID = SortingLayer.NameToID("TutorialLayer");
        bg.sortingLayerID = SortingLayer.NameToID("TutorialLayer");
    }

    public override void ResetToNormalLayer()
    {
        base.ResetToNormalLayer();
        napSprite.sortingLayerID = SortingLayer.NameToID("Item");
        bodySprite.sortingLayerID = SortingLayer.NameToID("Item");
        teaLight.sortingLayerID = SortingLayer.NameToID("Item");
        bg.sortingLayerID = SortingLayer.NameToID("Item");
    }
    #endregion
}
