/*
 * Flags enum where each mask is 1 shifted by its ChipCategory value, for example Topping 3 gives
 * 8, so masks can be OR-ed.
 */
using System;

namespace CalreVex
{
    [Flags]
    public enum ChipCategoryMask : int
    {
        None                   = 0,
        SimpleChipMask         = 1 << (int)ChipCategory.SimpleChip,
        SpeicialChipMask       = 1 << (int)ChipCategory.SpeicialChip,
        ToppingMask            = 1 << (int)ChipCategory.Topping,
        EnemyMask              = 1 << (int)ChipCategory.Enemy,
    }
}
