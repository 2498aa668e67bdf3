using CalreVex;
using UnityEngine;

/// <summary>
/// A board block that can be broken and that can restrict chip movement.
/// </summary>
public interface IBlock
{
    /// <summary>
    /// A colour of -1 means no specific colour is passed.
    /// </summary>
    int Break(int color = -1, SlotBreakCause breakCause = SlotBreakCause.None);
    bool CanChipSwap();
    bool CanChipDrop();

    // check a block can stack or not?
    bool CanContainChip(ChipCategory chipCategory = ChipCategory.SimpleChip);

    // check if chip attached to it
    bool IsStickToChip();
}
