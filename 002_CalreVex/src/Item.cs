/*
 * Base for anything placed on a board slot: it keeps the owning Slot, an ItemInfo descriptor and
 * next-item bytes. Subclasses must implement destruction, and may override the no-op animation,
 * sound and hint hooks. Fading and tutorial layering act on the single serialized renderer.
 */
using DG.Tweening;
using UnityEngine;

public abstract class Item : MonoBehaviour
{
    [SerializeField]
    protected SpriteRenderer _renderer;

    public Slot Slot { get; set; }
    public ItemInfo Info { get; set; } = new ItemInfo();
    public byte NextItemType { get; set; }
    public byte NextItemColor { get; set; }

    public abstract void Destroy(bool isCountOnTarget = true, bool destroyBySpecialItem = false, bool canAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos = new Vector3());

    public SpriteRenderer Renderer => _renderer;

    public bool IsInSameRowOrSameColumn(Item other)
    {
        return Slot.Row == other.Slot.Row || Slot.Col == other.Slot.Col;
    }

    public virtual void SetInfo(ItemInfo _info)
    {
        Info = _info;
    }

    /// <summary>
    /// Updates the existing Info in place when there is one. A new ItemInfo is allocated only when
    /// Info is null, which happens only if null was assigned.
    /// </summary>
    public virtual void SetInfo(byte itemLayer, byte itemType, byte chipColor = (byte)0)
    {
        if (Info == null)
            Info = new ItemInfo(itemLayer, itemType, chipColor);

        else
            Info.SetInfo(itemLayer, itemType, chipColor);
    }

    public virtual void ResetAnimation() { }

    public virtual void DoMoveToTargetAnimation(System.Action finishedAction = null) { }

    public virtual void InstantiateChipBreakEffect() { }

    public virtual void Disappear(float disappearTime)
    {
        _renderer.DOFade(0f, disappearTime);
    }

    public virtual void PlayBreakSound() { }

    public virtual void PlayHintAnim() { }

    public virtual void CancelHint() { }

    /// <summary>
    /// Moves the renderer to a fixed sorting layer by ID; ResetToNormalLayer below switches it back
    /// to the other fixed layer.
    /// </summary>
    public virtual void SetToTutorialLayer()
    {
        _renderer.sortingLayerID = 1580452059;
    }

    public virtual void ResetToNormalLayer()
    {
        _renderer.sortingLayerID = -1898979859;
    }
}
