/*
 * Expansion contract: CanExpand reports, through its out parameter, the slot that Expand then
 * takes.
 */
using CalreVex;
using UnityEngine;

public interface IExpanable
{
    bool CheckExpand();

    bool CanExpand(SwipeDirection expandDir, out BaseSlot checkSlot);

    Item Expand(BaseSlot checkSlot);
}
