/*
 * Runtime goal counter whose remainingCount starts at the level target's Count.
 */
using UnityEngine;

public class Target
{
    public LevelTarget targetInfo;
    public int remainingCount;

    public Target(LevelTarget _targetInfo)
    {
        targetInfo = _targetInfo;
        remainingCount = targetInfo.Count;
    }
}
