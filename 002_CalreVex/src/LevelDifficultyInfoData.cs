/*
 * Lists difficulty values per level. ClassifiedLevelDifficultInfoData turns these rows into a
 * lookup keyed by level.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelDifficultyInfo
{
    public int level;
    public List<int> Difficulties;
}

public class LevelDifficultyInfoData : ScriptableObject
{
    public List<LevelDifficultyInfo> levelDifficultyInfos = new List<LevelDifficultyInfo>();
}
