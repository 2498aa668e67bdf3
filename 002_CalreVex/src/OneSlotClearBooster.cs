/*
 * Booster that clears one slot by calling BreakLogic.BreakEverything(true, false) on it.
 */
using UnityEngine;

public class OneSlotClearBooster : IBooster
{
    public void ExecuteBooster(Slot slot)
    {
        slot.BreakLogic.BreakEverything(true, false);
    }
}
