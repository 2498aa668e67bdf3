/*
 * Level target tracker: Init, update counts or their text per target and item type, then check
 * completion.
 */
using UnityEngine;

public interface ITargetExecutor
{
    void Init();
    void UpdateTarget(byte targetType, byte itemType, int count);
    void UpdateTargetText(byte targetType, byte itemType, int count);
    bool CheckFinishAllTargets();
    bool CheckFinishAllTargetsEffect();
}
