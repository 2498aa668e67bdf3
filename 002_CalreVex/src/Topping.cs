/*
 * Chip whose only override reports its category as Topping.
 */
using CalreVex;
using TMPro;
using UnityEngine;

public class Topping : Chip
{
    public override ChipCategory GetChipCategory()
    {
        return ChipCategory.Topping;
    }
}
