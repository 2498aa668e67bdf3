/*
 * Moves chips between board slots. It swaps the chips in two slots, and it drops a chip down the
 * board by walking a path of passable slots until no further step is possible. The walk steps
 * straight down, then diagonally, in an order set by a drop direction. Walls stop it, a TeleportIn
 * slot sends it to its paired teleport's slot, and virtual slots are crossed only when a passable
 * normal slot lies below them. SetItemDropTarget runs that walk through GetDropTarget, records the
 * path on the chip, moves the chip to the last slot reached and returns the chip's path length.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Extensions;

public class SlotMoveLogic
{
    private Slot slot;
    /// <summary>
    /// Scratch list shared by both SetItemDropTarget overloads and cleared at the start of each
    /// call, so one drop computation must finish before the next begins.
    /// </summary>
    private List<BaseSlot> tempDropPath = new List<BaseSlot>( 12 );
    private CalreVex.DropDirection previousDirection = CalreVex.DropDirection.Left;

    public SlotMoveLogic( Slot slot )
    {
        this.slot = slot;
    }

    /// <summary>
    /// Exchanges the chips held by this slot and by other.
    /// </summary>
    public void Swap( Slot other )
    {
        // Chip.Swap reports whether this slot's old chip stays; only when it reports false is that
        // chip's Slot back-reference pointed at other.
        bool isOldSlotStayAfter = this.slot.InnerChip.Swap( other.InnerChip );

        if( !isOldSlotStayAfter )
        {
            this.slot.InnerChip.Slot = other;

        }

        // The InnerChip references are swapped in every case, whatever Chip.Swap returned.
        Chip otherChip = this.slot.InnerChip;
        this.slot.InnerChip = other.InnerChip;
        other.InnerChip = otherChip;
    }

    /// <summary>
    /// Returns 0 when nothing moves: no chip, an immovable chip, no reachable slot, or a reachable
    /// slot of type Empty. Otherwise it moves the chip and returns the number of entries in the
    /// chip's DropPath.
    /// </summary>
    public int SetItemDropTarget()
    {
        if( this.slot.InnerChip == null )
        {
            return 0;
        }

        if( !this.slot.IsContainMovableChip() )
        {
            return 0;
        }

        this.tempDropPath.Clear();

        BaseSlot target = this.GetDropTarget( ref tempDropPath );

        if( target == null || target.SlotType == CalreVex.SlotType.Empty )
        {
            return 0;
        }
        else
        {
            // Appends without duplicates to whatever path the chip already holds, so the returned
            // count can include steps from earlier drops. Example: a chip already holding 2 path
            // slots that now falls 3 new slots returns 5.
            this.slot.InnerChip.DropPath.AddRangeNoDuplicate( this.tempDropPath );

            // The cast assumes the last slot reached is a Slot, not another BaseSlot kind.
            Slot slotTarget = ( Slot )target;

            int count = this.slot.InnerChip.DropPath.Count;
            // The target, the chip's back-reference and the source slot are all updated, so the
            // chip is linked only to its new slot.
            slotTarget.InnerChip = this.slot.InnerChip;
            this.slot.InnerChip.Slot = slotTarget;

            this.slot.InnerChip = null;

            return count;
        }
    }

    /// <summary>
    /// Same as the overload above, but the walk follows the given drop direction's priority order
    /// instead of Bottom, Right, Left.
    /// </summary>
    public int SetItemDropTarget( CalreVex.DropDirection dropDirection )
    {
        if( this.slot.InnerChip == null )
        {
            return 0;
        }

        if( !this.slot.IsContainMovableChip() )
        {
            return 0;
        }

        this.tempDropPath.Clear();

        BaseSlot target = this.GetDropTarget( dropDirection, ref tempDropPath );

        if( target == null || target.SlotType == CalreVex.SlotType.Empty )
        {
            return 0;
        }
        else
        {
            this.slot.InnerChip.DropPath.AddRangeNoDuplicate( this.tempDropPath );

            Slot slotTarget = ( Slot )target;

            int count = this.slot.InnerChip.DropPath.Count;
            slotTarget.InnerChip = this.slot.InnerChip;
            this.slot.InnerChip.Slot = slotTarget;

            this.slot.InnerChip = null;

            return count;
        }
    }

    /// <summary>
    /// A virtual slot is resolved to the first slot below its chain of passable virtual slots. Null
    /// comes back if that chain runs off the board, reaches an impassable slot or ends on a virtual
    /// slot; a non-virtual argument is cast and returned unchanged.
    /// </summary>
    private Slot FindNextNormalSlot( BaseSlot slot )
    {
        if( slot.SlotType == CalreVex.SlotType.Virtual )
        {
            BaseSlot curSlot = slot;

            // do-while, so the slot passed in is never itself returned; the search always starts
            // one row down.
            do
            {
                curSlot = curSlot.BottomNeighbor();
            }
            while( curSlot != null &&
                ( curSlot.SlotType == CalreVex.SlotType.Virtual &&
                    curSlot.CanGoThrough() ) );

            if( curSlot == null || !curSlot.CanGoThrough() || curSlot.SlotType == CalreVex.SlotType.Virtual )
            {
                return null;
            }
            else
            {
                return ( Slot )curSlot;
            }

        }
        else
        {
            return ( Slot )slot;
        }
    }

    /// <summary>
    /// Null is rejected; a virtual slot is accepted only if FindNextNormalSlot reaches a passable
    /// normal slot below it; any other slot type is accepted here and left to the caller's
    /// CanGoThrough checks.
    /// </summary>
    private bool IsNextTargetValid( BaseSlot nextTarget )
    {
        if( nextTarget == null )
        {
            return false;
        }

        if( nextTarget.SlotType == CalreVex.SlotType.Virtual )
        {
            BaseSlot normalSlot = this.FindNextNormalSlot( nextTarget );

            if( normalSlot != null )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    // Bottom
    private BaseSlot TryGetDropTargetBottom( BaseSlot curTarget )
    {
        // A bottom wall on the current slot blocks the move, and the result stays null.
        BaseSlot result = null;

        if( !curTarget.HasWall( CalreVex.WallType.Bottom ) )
        {
            if( curTarget.SlotType == CalreVex.SlotType.Normal )
            {
                Slot slot = ( Slot )curTarget;

                // Teleports take precedence over the neighbour below: a TeleportIn slot moves the
                // chip to the paired teleport's slot.
                if( slot.Teleport != null && slot.GetTeleportType() == CalreVex.TeleportType.TeleportIn )
                {
                    result = slot.Teleport.OtherTeleport.Slot;
                }
                else
                {
                    BaseSlot bottomNeighbor = curTarget.BottomNeighbor();

                    if( IsNextTargetValid( bottomNeighbor ) )
                    {
                        result = bottomNeighbor;
                    }
                    else
                    {
                        result = null;

                    }
                }
            }
            else
            {
                // A non-normal slot, such as a virtual one, hands the chip straight to the slot
                // below when it is passable, without the IsNextTargetValid check.
                if( curTarget.CanGoThrough() )
                {
                    result = curTarget.BottomNeighbor();
                }
            }
        }

        return result;
    }

    // Bottom_Left
    private BaseSlot TryGetDropTargetLeft( BaseSlot curTarget )
    {
        BaseSlot result = null;

        if( curTarget.HasWall( CalreVex.WallType.Left ) )// Check Left Wall
        {
            return result;
        }

        BaseSlot left = curTarget.LeftNeighbor();
        if( left != null )
        {
            // The diagonal is closed only when both this slot and its left neighbour have bottom
            // walls. Example: with a bottom wall on this slot alone, a chip can still slide to the
            // bottom-left.
            if( left.HasWall( CalreVex.WallType.Bottom ) && curTarget.HasWall( CalreVex.WallType.Bottom ) )// Check Bottom Wall Of Left Slot
            {
                return result;
            }
        }

        if( curTarget.SlotType == CalreVex.SlotType.Normal )
        {
            Slot slot = ( Slot )curTarget;

            // As in the straight-down case, a TeleportIn slot sends the chip to the teleport exit
            // even when a diagonal move is being tried.
            if( slot.Teleport != null && slot.GetTeleportType() == CalreVex.TeleportType.TeleportIn )
            {
                result = slot.Teleport.OtherTeleport.Slot;
            }
            else
            {
                BaseSlot bottomLeftNeighbor = curTarget.BottomLeftNeighbor();

                if( IsNextTargetValid( bottomLeftNeighbor ) )
                {
                    result = bottomLeftNeighbor;
                }
                else
                {
                    result = null;
                }
            }
        }
        else
        {
            if( curTarget.CanGoThrough() )
            {
                result = curTarget.BottomLeftNeighbor();
            }
        }

        return result;
    }

    // Bottom Right
    private BaseSlot TryGetDropTargetRight( BaseSlot curTarget )
    {
        BaseSlot result = null;

        if( curTarget.HasWall( CalreVex.WallType.Right ) )// Check Right Wall
        {
            return result;
        }

        BaseSlot right = curTarget.RightNeighbor();
        if( right != null )
        {
            // Mirror of the left case: the diagonal is closed only when both this slot and its
            // right neighbour have bottom walls.
            if( right.HasWall( CalreVex.WallType.Bottom ) && curTarget.HasWall( CalreVex.WallType.Bottom ) )// Check Bottom Wall Of Right Slot
            {
                return result;
            }
        }

        if( curTarget.SlotType == CalreVex.SlotType.Normal )
        {
            Slot slot = ( Slot )curTarget;

            if( slot.Teleport != null && slot.GetTeleportType() == CalreVex.TeleportType.TeleportIn )
            {
                result = slot.Teleport.OtherTeleport.Slot;
            }
            else
            {
                BaseSlot bottomRightNeighbor = curTarget.BottomRightNeighbor();

                if( this.IsNextTargetValid( bottomRightNeighbor ) )
                {
                    result = bottomRightNeighbor;
                }
                else
                {
                    result = null;
                }
            }
        }
        else
        {
            if( curTarget.CanGoThrough() )
            {
                result = curTarget.BottomRightNeighbor();
            }
        }

        return result;
    }


    // Type: DROP_DIRECTION

    // Get Next Target along dropDirection
    private BaseSlot GetNextDropTarget( BaseSlot curTarget, CalreVex.DropDirection dropDirection )
    {
        // Bottom tries only straight down. Left tries down, then bottom-left, then bottom-right.
        // Right tries down, then bottom-right, then bottom-left. Each fallback runs only when the
        // earlier try gave null or an impassable slot, and any other direction value gives null.
        BaseSlot result = null;

        switch( dropDirection )
        {
        case CalreVex.DropDirection.Bottom:

            result = this.TryGetDropTargetBottom( curTarget );

            break;

        case CalreVex.DropDirection.Left:


            result = this.TryGetDropTargetBottom( curTarget );

            if( result == null || !result.CanGoThrough() )
            {
                result = this.TryGetDropTargetLeft( curTarget );
            }

            if( result == null || !result.CanGoThrough() )
            {
                result = this.TryGetDropTargetRight( curTarget );
            }


            break;

        case CalreVex.DropDirection.Right:

            result = this.TryGetDropTargetBottom( curTarget );

            if( result == null || !result.CanGoThrough() )
            {
                result = this.TryGetDropTargetRight( curTarget );
            }

            if( result == null || !result.CanGoThrough() )
            {
                result = this.TryGetDropTargetLeft( curTarget );
            }


            break;

        default:

            break;
        }

        // Final guard so that a caller never receives an impassable slot, even when every fallback
        // failed.
        if( result != null && !result.CanGoThrough() )
        {
            result = null;
        }

        return result;
    }

    // Get Drop Target
    public BaseSlot GetDropTarget( CalreVex.DropDirection dropDirection, ref List<BaseSlot> dropPath, bool isFromGeneratedSlot = false )
    {
        BaseSlot target = null;
        BaseSlot curTarget = null;

        // When the chip comes from a generated slot, the walk starts at this slot itself if it is
        // passable, so this slot can be the result; otherwise the walk starts at the next slot.
        if( isFromGeneratedSlot )
        {
            curTarget = this.slot.CanGoThrough() ? this.slot : null;
        }
        else
        {
            curTarget = this.GetNextDropTarget( this.slot, dropDirection );
        }

        while( curTarget != null )
        {
            // Reaching a slot already on the path ends the walk, which stops loops through
            // teleport pairs or left-right zigzags. Slots that were in dropPath before the call
            // also stop it.
            if( dropPath.Contains( curTarget ) )
            {
                break;
            }
            else
            {
                // The result is the last slot newly added. Example: a walk from this slot down
                // through A and then B, where B has a bottom wall, gives the path [A, B] and
                // returns B.
                target = curTarget;

                dropPath.Add( target );

                // Path size is capped. Beyond 100 entries, counting any the caller passed in, the
                // walk gives up and returns null.
                if( dropPath.Count > 100 )
                {
                    Debug.LogWarning( "drop path > 100" );
                    target = null;
                    break;
                }

                curTarget = this.GetNextDropTarget( curTarget, dropDirection );
            }
        }

        return target;
    }

    // Get Drop Target
    public BaseSlot GetDropTarget( ref List<BaseSlot> dropPath, bool isFromGeneratedSlot = false )
    {
        BaseSlot target = null;
        BaseSlot curTarget = null;

        if( isFromGeneratedSlot )
        {
            curTarget = this.slot.CanGoThrough() ? this.slot : null;
        }
        else
        {
            curTarget = this.GetNextDropTarget( this.slot );
        }

        while( curTarget != null )
        {
            if( dropPath.Contains( curTarget ) )
            {
                break;
            }

            target = curTarget;

            dropPath.Add( target );

            if( dropPath.Count > 100 )
            {
                Debug.LogWarning( "drop path > 100" );
                target = null;
                break;
            }

            curTarget = this.GetNextDropTarget( curTarget );
        }

        return target;
    }

    // Direction order: Bottom-Right-Left
    private BaseSlot GetNextDropTarget( BaseSlot curTarget )
    {
        // Fixed priority: straight down, then bottom-right, then bottom-left, each tried only if
        // the earlier result is null or impassable.
        BaseSlot result = null;

        result = this.TryGetDropTargetBottom( curTarget );
        if( result == null || !result.CanGoThrough() )
        {
            result = this.TryGetDropTargetRight( curTarget );
        }
        if( result == null || !result.CanGoThrough() )
        {
            result = this.TryGetDropTargetLeft( curTarget );
        }

        this.previousDirection = CalreVex.DropDirection.Right;

        if( result != null && !result.CanGoThrough() )
        {
            result = null;
        }

        return result;
    }
}
