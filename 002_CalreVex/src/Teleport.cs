/*
 * A teleport item linked to its paired teleport through OtherTeleport. SlotMoveLogic uses that
 * link to send falling chips from a TeleportIn slot to the paired slot. Destroying it clears its
 * slot's reference and returns it to the pooler.
 */
using UnityEngine;

public class Teleport : Item
{
    [SerializeField]
    private ParticleSystem particleEffect;

    public Teleport OtherTeleport { get; set; }
	/// <summary>
	/// The teleport kind is read by converting the item info's itemType value to TeleportType.
	/// </summary>
	public CalreVex.TeleportType Type { get { return ( CalreVex.TeleportType )Info.itemType; } }

    public override void Destroy(bool isCountOnTarget = true, bool destroyBySpecialItem = false, bool canAddScore = true,
        bool isCreateSpecialChip = false, Vector3 specialChipPos = default)
    {
        if (Slot != null)
        {
            // The slot's reference is cleared before pooling, so drop logic stops treating that
            // slot as a teleport.
            Slot.Teleport = null;
        }
        Singleton<GameController>.Instance.Pooler.DestroyItem(this);
    }

    public override void Disappear( float disappearTime )
    {
        base.Disappear( disappearTime );
        // Passing true also stops child particle systems, and StopEmittingAndClear removes
        // particles already alive.
        this.particleEffect.Stop( true , ParticleSystemStopBehavior.StopEmittingAndClear );
    }
}
