/*
 * Implements a coloured box on the board that takes one to four hits, counted down in
 * curBreakTime. SetInfo turns the item type into the hit count and idle clip, and turns the chip
 * colour into a pair of break effects. Break lowers the count on hits of a matching colour. At
 * zero the box leaves its slot and the controller's block list and reports itself to the target
 * counters. DoBreakAnimation and InstantiateChipBreakEffect both read the remaining count, so they
 * show the state after the latest hit.
 */
using DG.Tweening;
using CalreVex;
using UnityEngine;

public class ColorBox : Block
{
    [SerializeField] private Animator animator;
    /// <summary>
    /// Sprites faded by Disappear; null entries are skipped.
    /// </summary>
    [SerializeField] private SpriteRenderer[] parts;

    // Lưu loại vụ nổ
    private BoxBreakEffectType breakEffectType;
    /// <summary>
    /// Effect used when no hits remain, while breakEffectType covers every other count. Both keep
    /// their previous value for ChipColor.None or an unlisted colour.
    /// </summary>
    private BoxBreakEffectType breakEffectLevel1;
    
    public override void SetInfo(ItemInfo _info)
    {
        base.SetInfo(_info);

        // Cấu hình số lần phá cho từng loại BlockType
        switch ((BlockType)Info.itemType)
        {
            case BlockType.ColorBox1: 
                animator.Play(AnimatorParameters.Idle1);
                totalBreakTime = 1; 
                break;
            case BlockType.ColorBox2: 
                totalBreakTime = 2;
                animator.Play(AnimatorParameters.Idle2);
                break;
            case BlockType.ColorBox3: 
                totalBreakTime = 3;
                animator.Play(AnimatorParameters.Idle3);
                break;
            case BlockType.ColorBox4: 
                totalBreakTime = 4;
                animator.Play(AnimatorParameters.Idle4);
                break;
        }

        switch ((ChipColor)Info.color)
        {
            case ChipColor.Red:
                breakEffectType = BoxBreakEffectType.RedBoxDie;
                breakEffectLevel1 = BoxBreakEffectType.RedBoxDieLvl1;
                break;
            case ChipColor.Green:
                breakEffectType = BoxBreakEffectType.GreenBoxDie;
                breakEffectLevel1 = BoxBreakEffectType.GreenBoxDieLvl1;
                break;
            case ChipColor.Purple:
                breakEffectType = BoxBreakEffectType.PurpleBoxDie;
                breakEffectLevel1 = BoxBreakEffectType.PurpleBoxDieLvl1;
                break;
            case ChipColor.Yellow:
                breakEffectType = BoxBreakEffectType.YellowBoxDie;
                breakEffectLevel1 = BoxBreakEffectType.YellowBoxDieLvl1;
                break;
            case ChipColor.Pink:
                breakEffectType = BoxBreakEffectType.PinkBoxDie;
                breakEffectLevel1 = BoxBreakEffectType.PinkBoxDieLvl1;
                break;
            case ChipColor.Blue:
                breakEffectType = BoxBreakEffectType.BlueBoxDie;
                breakEffectLevel1 = BoxBreakEffectType.BlueBoxDieLvl1;
                break;
            case ChipColor.None:
            default:
                break;
        }
        
        // Resets the hits left to full, so calling SetInfo again restarts the count.
        curBreakTime = totalBreakTime;
    }
    
    /// <summary>
    /// Returns the hits left. A color of 0 is a query that changes nothing, a negative color (the
    /// default) counts as a hit from any source, and a positive color only hits when it equals the
    /// box's colour. Example: a red ColorBox2 goes from 2 to 1 on Break(-1), from 1 to 0 on a red
    /// Break, and stays the same on a blue one.
    /// </summary>
    public override int Break(int color = -1, SlotBreakCause breakCause = SlotBreakCause.None)
    {
        if (color == 0)
        {
            return curBreakTime;
        }
        
        if (color < 0 || color == Info.color)
        {
            PlayBreakSound(); 
            curBreakTime--;
            DoBreakAnimation();

            // At zero the box removes itself from its slot and from the controller's block list
            // and adds one to the BoxType ground target.
            if (curBreakTime <= 0)
            {
                if (Slot != null) Slot.InnerBlock.Remove(this);
                if (GameController.Instance.Blocks != null) 
                    GameController.Instance.Blocks.Remove(this);
                GameController.Instance.TargetController.UpdateTarget(ItemLayerType.Ground, (int)ExpectType.BoxType, 1);
                GameController.Instance.TargetController.UpdateTargetText(ItemLayerType.Ground, (int)ExpectType.BoxType, 1);
            }

            DoBreakAnimation();
        }
        
        return curBreakTime;
    }
    /// <summary>
    /// Maps hits left to a Die clip: 0 plays Die1, 1 plays Die2 and so on up to 4, which plays
    /// Die5. Any other count, such as a negative one, plays Die6.
    /// </summary>
    public override void DoBreakAnimation()
    {
        if (curBreakTime == 0)
        {
            animator.Play(AnimatorParameters.Die1);
        }
        else if (curBreakTime == 1)
        {
            animator.Play(AnimatorParameters.Die2);
        }
        else if (curBreakTime == 2)
        {
            animator.Play(AnimatorParameters.Die3);
        }
        else if (curBreakTime == 3)
        {
            animator.Play(AnimatorParameters.Die4);
        }
        else if (curBreakTime == 4)
        {
            animator.Play(AnimatorParameters.Die5);
        }
        else
        {
            animator.Play(AnimatorParameters.Die6);
        }
    }
            
    /// <summary>
    /// Uses the colour's Lvl1 effect once the last hit has been taken, and the regular effect for
    /// that colour otherwise.
    /// </summary>
    public override void InstantiateChipBreakEffect()
    {
        if (curBreakTime == 0)
        {
            GameController.Instance.Pooler.InstantiateBoxBreakEffect(breakEffectLevel1,transform.position);
        }
        else
        {
            GameController.Instance.Pooler.InstantiateBoxBreakEffect(breakEffectType,transform.position);
        }
    }

    public override void Disappear(float disappearTime)
    {
        base.Disappear(disappearTime);
        // The animator is switched off before the per-part fades run over disappearTime.
        animator.enabled = false;
        
        if (parts != null && parts.Length > 0)
        {
            for (var i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                    parts[i].DOFade(0, disappearTime);
            }
        }
    }
}
