/*
 * Rocket box chip whose destruction does not fire it at once: Destroy takes it out of the
 * controller's rocket box list and enqueues it in RocketBoxController.WaitingToFireSlots, and
 * FireRocket later plays the break sound and Die animation. The remaining members keep the extra
 * bottom, nap and inside-rocket sprites in step with the main renderer for showing, hiding,
 * fading, resetting and layer changes.
 */
using DG.Tweening;
using CalreVex;
using UnityEngine;

public class RocketBoxChip : Chip
{
    [SerializeField] private SpriteRenderer bottom;
    [SerializeField] private SpriteRenderer nap;
    [SerializeField] private SpriteRenderer[] insideRockets;

    public override void Destroy(bool isCountOnTarget = true, bool destroyByRainbow = false,
        bool canNextItemAddScore = true,
        bool isCreateSpecialChip = false, UnityEngine.Vector3 specialChipPos = default)
    {
        Singleton<GameController>.Instance.RocketBoxes.Remove(this);
        RocketBoxController.WaitingToFireSlots.Enqueue(this);
        
        // Score is skipped during the level bonus.
        if (CanAddScore && !Singleton<GameController>.Instance.LevelBonus.IsInBonus)
        {
            AddScore();
        }
        
        // The type must be a key of AllChipGenPercentDict or the indexer throws; chips of a type
        // that never regenerates are also dropped from NonRegenerateChip.
        if (Singleton<GameController>.Instance.AllChipGenPercentDict[Info.itemType] == 0)
            Singleton<GameController>.Instance.NonRegenerateChip.Remove(this);

        if (Block != null)
        {
            Block.Destroy();
        }

        Chip nextItem = null;
        // Runs while Slot is still set; the slot, drop path, next type and next color are cleared
        // only afterwards.
        SetNextItem(ref nextItem,
            false, canNextItemAddScore);

        Slot           = null;
        DropPath.Clear();
        NextItemType  = 0;
        NextItemColor = 0;
        
        if (GetChipCategory() == ChipCategory.SimpleChip)
        {
            Singleton<GameController>.Instance.CountDownSimpleChip(this);
            Singleton<GameController>.Instance.CongratController.AddSimpleChipBreak(transform.position);
        }
        
        if (CheckShouldMoveToTarget(isCountOnTarget))
        {
            DoMoveToTargetAnimation();
        }
    }

    public void FireRocket()
    {
        PlayBreakSound();
        animator.SetTrigger(AnimatorParameters.Die);
    }

    public override void Show(bool isShown, bool immediately = false)
    {
        IsShown = isShown;
        if (isShown)
        {
            // Immediate showing sets every part to the shown colour and normal size in one step.
            if (immediately)
            {
                _renderer.color = _shownColor;
                bottom.color    = _shownColor;
                nap.color       = _shownColor;
                for (int i = 0; i < insideRockets.Length; i++)
                {
                    insideRockets[i].color = _shownColor;
                    insideRockets[i].size  = normalSize;
                }
            }
            else
            {
                // Extra parts fade in over the full DropTime while the main sprite takes a third
                // of it; its completion callback restarts the animator, rebinding it and choosing
                // Fall if dropping or Idle otherwise.
                bottom.DOFade(1, Singleton<GameController>.Instance.Match3Config.DropTime);
                nap.DOFade(1, Singleton<GameController>.Instance.Match3Config.DropTime);
                for (int i = 0; i < insideRockets.Length; i++)
                {
                    insideRockets[i].DOFade(1, Singleton<GameController>.Instance.Match3Config.DropTime);
                }
                _renderer.DOFade(1, Singleton<GameController>.Instance.Match3Config.DropTime/3).OnComplete((() =>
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
            
            // ResetAnimation sets the shown colour, so the hidden colours must be written after it
            // or the box would stay visible.
            ResetAnimation();
            _renderer.color = _hiddenColor;
            bottom.color    = _hiddenColor;
            nap.color       = _hiddenColor;
            for (int i = 0; i < insideRockets.Length; i++)
            {
                insideRockets[i].color = _hiddenColor;
            }
        }
    }

    /// <summary>
    /// Restores colour and size on every part and zeroes the local rotation of bottom and nap.
    /// </summary>
    public override void ResetAnimation()
    {
        _renderer.color = _shownColor;
        _renderer.size  = normalSize;
        bottom.color    = _shownColor;
        bottom.size     = normalSize;
        bottom.transform.localRotation = Quaternion.Euler(Vector3.zero);
        nap.color       = _shownColor;
        nap.size        = normalSize;
        nap.transform.localRotation = Quaternion.Euler(Vector3.zero);
        for (int i = 0; i < insideRockets.Length; i++)
        {
            insideRockets[i].color = _shownColor;
            insideRockets[i].size  = normalSize;
        }
    }

    public override void InstantiateChipBreakEffect()
    {
        // The break effect is chosen from Info.color cast to ChipType, not from the item type.
        Singleton<GameController>.Instance.Pooler.InstantiateChipBreakEffect((ChipType) Info.color, transform.position);
    }

    /// <summary>
    /// After the base disappear, the extra parts fade to zero over 0.3 seconds; bottom and nap are
    /// skipped when unassigned.
    /// </summary>
    public override void Disappear(float disappearTime)
    {
        base.Disappear(disappearTime);
        if (bottom != null)
        {
            bottom.DOFade(0, 0.3f);
        }

        if (nap != null)
        {
            nap.DOFade(0, 0.3f);
        }

        for (int i = 0; i < insideRockets.Length; i++)
        {
            insideRockets[i].DOFade(0, 0.3f);
        }
    }
    
    /// <summary>
    /// Only bottom and nap change layer; the inside rockets keep theirs.
    /// </summary>
    public override void SetToTutorialLayer()
    {
        base.SetToTutorialLayer();
        bottom.sortingLayerID = LayerDefine.TutorialTopping;
        nap.sortingLayerID = LayerDefine.TutorialTopping;
    }
    
    public override void ResetToNormalLayer()
    {
        base.ResetToNormalLayer();
        bottom.sortingLayerID = LayerDefine.NormalBoltTopping;
        nap.sortingLayerID = LayerDefine.NormalBoltTopping;
    }
}
