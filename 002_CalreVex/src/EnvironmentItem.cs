/*
 * Marks an item as indestructible: its Destroy override only logs an error and leaves the object
 * in place.
 */
using DG.Tweening;
using CalreVex;
using UnityEngine;

public class EnvironmentItem : Item
{
    public override void Destroy(bool isCountOnTarget = true, bool destroyBySpecialItem = false,
        bool canNextItemAddScore = true,
        bool isCreateSpecialChip = false, UnityEngine.Vector3 specialChipPos = default)
    {
        Debug.LogError("Environment item can not be destroyed");
    }
}
