/*
 * Chip that can be selected but never matched, and that removes acorns from the controller's
 * Acorns list before the base destroy runs.
 */
using CalreVex;
using UnityEngine;

public class UnMatchableChip : Chip
{
   public override bool IsMatchable()
   {
      return false;
   }

   public override ChipCategory GetChipCategory()
   {
      return ChipCategory.UnMatchableChip;
   }

    public override bool IsSelectable()
    {
        return true;
    }

    public override void Destroy(bool isCountOnTarget = true, bool destroyByRainbow = false,
       bool canNextItemAddScore = true,
       bool isCreateSpecialChip = false, UnityEngine.Vector3 specialChipPos = default)
    {
       if (GetChipType() == ChipType.Acorn)
       {
          Singleton<GameController>.Instance.Acorns.Remove(this);
       }
       // Other chip types go straight to the base destroy with the same arguments.
       base.Destroy(isCountOnTarget,destroyByRainbow, canNextItemAddScore,isCreateSpecialChip,specialChipPos);
    }
}
