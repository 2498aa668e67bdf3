/*
 * Lets a ground tile spread one step into a neighbouring slot. CheckExpand tries the configured
 * directions in shuffled order, CanExpand tests each one, and Expand spawns a copy of this ground
 * type into the first slot that passes, so each call grows at most one tile.
 */
using System.Collections.Generic;
using ValtaRa.Extensions;
using CalreVex;

public class ExpandableGround : Ground , IExpanable
{
    private List<SwipeDirection> expandDirections;

    /// <summary>
    /// A wall on either shared edge blocks the move, whether it sits on this slot or on the facing
    /// side of the neighbour. Directions other than the four listed leave checkSlot null, so the
    /// result is false.
    /// </summary>
    public virtual bool CanExpand(SwipeDirection expandDir, out BaseSlot checkSlot)
    {
        checkSlot = null;
        var hasWall = false;
        switch (expandDir)
        {
            case SwipeDirection.ToTop:
                checkSlot = Slot.TopNeighbor();
                hasWall = Slot.HasWall(WallType.Top) || (checkSlot != null &&
                                                       checkSlot.HasWall(WallType.Bottom));
                break;
            case SwipeDirection.ToBottom:
                checkSlot = Slot.BottomNeighbor();
                hasWall = Slot.HasWall(WallType.Bottom) || (checkSlot != null &&
                                                          checkSlot.HasWall(WallType.Top));
                break;
            case SwipeDirection.ToLeft:
                checkSlot = Slot.LeftNeighbor();
                hasWall = Slot.HasWall(WallType.Left) || (checkSlot != null &&
                                                        checkSlot.HasWall(WallType.Right));
                break;
            case SwipeDirection.ToRight:
                checkSlot = Slot.RightNeighbor();
                hasWall = Slot.HasWall(WallType.Right) || (checkSlot != null &&
                                                         checkSlot.HasWall(WallType.Left));
                break;
        }
        return !hasWall && checkSlot != null && checkSlot.IsAvaiableForExpandableGround();
    }

    public virtual bool CheckExpand()
    {
        expandDirections = Singleton<GameController>.Instance.Match3Config.ExpandDirections;
        expandDirections.Shuffle();
        var hasExpanded = false;
        for (var i = 0; i < expandDirections.Count; i++)
        {
            BaseSlot checkSlot = null;
            hasExpanded = CanExpand(expandDirections[i], out checkSlot);
            if (hasExpanded)
            {
                Expand(checkSlot);
                break;
            }
        }
        return hasExpanded;
    }

    /// <summary>
    /// checkSlot must be a Slot; the new ground gets this ground's item type, a Blank background
    /// and the slot as parent, and is registered as that slot's GroundBlock.
    /// </summary>
    public virtual Item Expand(BaseSlot checkSlot)
    {
        var slot = checkSlot as Slot;
        var ground = Singleton<GameController>.Instance.Pooler.InstantiateGround(Info.itemType,slot.transform.position, slot.transform) as Ground;
        ground.Slot = slot;
        ground.SetInfo((byte) SlotBackgroundType.Blank, Info.itemType);
        slot.GroundBlock = ground;
        return ground;
    }
}
