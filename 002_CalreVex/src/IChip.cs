/*
 * Contract for board chips covering swapping, dropping, matching and special abilities;
 * ExecuteSpecialAbility returns an IEnumerator so it can run as a coroutine.
 */
using System.Collections;
using CalreVex;
using UnityEngine;

public interface IChip
{
    /// <summary>
    /// nextItem is passed by ref, so an implementation may replace the caller's Chip reference
    /// itself.
    /// </summary>
    void SetNextItem(ref Chip nextItem, bool inheritedDropPath = false,
        bool canAddScore = true, bool inheritedPosition = false, bool isShown = true, bool isCreateByRainbow = false);

    int Drop(bool fromGenPoint = false);

    bool IsMatchable();

    bool IsMovable();

    bool Swap(Chip other);

    void WaitToSwap();

    void AttachToNewSlot(Slot newSlot);

    bool IsNeighborhood(Item other);

    bool CanMatchWith(int otherChipType);

    ChipCategory GetChipCategory();

    ChipType GetChipType();

    void Highlight(bool isHighlight);

    IEnumerator ExecuteSpecialAbility(bool isActiveByPlayer, ChipType otherChipType = ChipType.None);

    SwipeDirection GetRandomDirection();

    void PreviewClearPath(SwipeDirection direction, bool isActiveByPlayer);
}
