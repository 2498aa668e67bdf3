/*
 * Returns this chip break effect to the pooler under its chip type.
 */
using UnityEngine;

public class ChipBreakEffect : Effect {
    [SerializeField] CalreVex.ChipType chipType;

    public void DestroyBreakEffect()
    {
        GameController.Instance.Pooler.DestroyChipBreakEffect(chipType, gameObject);
    }
}
