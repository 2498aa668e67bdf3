/*
 * Multi-hit ground that counts hits down from totalBreakTime, swapping to a more broken sprite on
 * each hit and, when the count reaches zero, reporting a collected-ground target and destroying
 * itself.
 */
using System.Collections.Generic;
using DG.Tweening;
using CalreVex;
using UnityEngine;

public class Ground : Item
{
    [SerializeField]
    protected int       totalBreakTime;
    protected   int     curBreakTime;
    [SerializeField]
    protected List<Sprite>   brokenSpriteList;
    [SerializeField]
    protected AudioClip      breakSound;

    public override void Destroy(bool isCountOnTarget = true, bool destroyBySpecialItem = false,
        bool canNextItemAddScore = true,
        bool isCreateSpecialChip = false, UnityEngine.Vector3 specialChipPos = default)
    {
        if (Slot != null)
        {
            Slot.GroundBlock = null;
            // The controller is passed the column and row of this ground after GroundBlock is
            // cleared.
            Singleton<GameController>.Instance.CheckRevealTreasures(Slot.Col,Slot.Row);
        }
        Singleton<GameController>.Instance.Pooler.DestroyItem(this);
    }

    /// <summary>
    /// Uses curBreakTime - 1 as the sprite index and falls back to the last sprite when the list is
    /// shorter. Example: with 4 hits and 2 sprites, the first hit leaves 3, index 2 is out of
    /// range, so the last sprite shows.
    /// </summary>
    public virtual void DoBreakAnimation()
    {
        if (curBreakTime - 1 < brokenSpriteList.Count)
        {
            _renderer.sprite = brokenSpriteList[curBreakTime-1];
        }
        else
        {
            _renderer.sprite = brokenSpriteList[brokenSpriteList.Count - 1];
        }
    }

    public void Reset()
    {
        curBreakTime = totalBreakTime;
    }

    /// <summary>
    /// Returns the hits left after this one; 0 or less means the target was updated and the ground
    /// destroyed.
    /// </summary>
    public virtual int Break()
    {
        Singleton<SoundController>.Instance.PlayOneShot(breakSound);
        Singleton<GameController>.Instance.Pooler.InstantiateGroundBreakEffect(GroundType.TunerGround1, transform.position);
        curBreakTime--;
        var result = curBreakTime;
        if (curBreakTime <= 0 )
        {
            Singleton<GameController>.Instance.TargetController.UpdateTarget(ModifierType.TargetCollectGround, Info.itemType, 1);
            Singleton<GameController>.Instance.TargetController.UpdateTargetText(ModifierType.TargetCollectGround, Info.itemType,1);
            Destroy();
            return result;
        }

        DoBreakAnimation();
        return result;
    }

    public GroundType GetGroundType()
    {
        return (GroundType) Info.itemType;
    }

    /// <summary>
    /// Re-enabling the object restores the full hit count.
    /// </summary>
    private void OnEnable()
    {
        curBreakTime = totalBreakTime;
    }
}
