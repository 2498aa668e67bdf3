/*
 * Implements a board cell that holds nothing: it refuses every chip category, has no wall or
 * teleport, and answers false to every content and expansion query, so board logic never places,
 * matches, swaps or expands into it. CanGoThrough is the only query whose answer varies, and it
 * simply returns the IsPassable flag that is set from outside.
 */
using DG.Tweening;
using UnityEngine;

public class EmptySlot : BaseSlot
{
    public override bool CanContainChip(CalreVex.ChipCategory chipCat)
    {
        return false;
    }

    public override bool CanGoThrough()
    {
        return this.IsPassable;
    }

    /// <summary>
    /// This override declares no default, so disappearTime falls back to 0.3 only when the call
    /// goes through a BaseSlot reference. The fade is a DOTween alpha tween down to zero.
    /// </summary>
    public override void Disappear(float disappearTime)
    {
        _renderer.DOFade(0f, disappearTime);
    }

    public override CalreVex.TeleportType GetTeleportType()
    {
        return CalreVex.TeleportType.None;
    }

    public override bool HasWall(CalreVex.WallType bottom)
    {
        return false;
    }

    public override void Init()
    {
        SlotType = CalreVex.SlotType.Empty;
    }

    public override bool IsAvaiableForExpandableBlock()
    {
        return false;
    }

    public override bool IsAvaiableForExpandableGround()
    {
        return false;
    }

    public override bool IsAvaiableForLanding()
    {
        return false;
    }

    public override bool IsBlockCanContainEnemy()
    {
        return false;
    }

    public override bool IsContainMatchableChip()
    {
        return false;
    }

    public override bool IsContainMovableChip()
    {
        return false;
    }

    public override bool IsContainSameChipType(BaseSlot other)
    {
        return false;
    }

    public override bool IsContainSelectableChip()
    {
        return false;
    }

    public override bool IsContainSwapableChip()
    {
        return false;
    }

    public override bool IsOutTeleportOf(BaseSlot curPoint)
    {
        return false;
    }

    public override bool IsSeparateByWall(Slot other)
    {
        return false;
    }
}
