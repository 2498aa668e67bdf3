/*
 * Builds a lookup from level number to that level's list of difficulty values, copied from the
 * linked LevelDifficultyInfoData asset by an Inspector context-menu command. Odin serializes the
 * result with this asset, and other code reads it through LevelDifficultInfoDict.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

using ValtaRa.Utils;

[CreateAssetMenu(fileName = "Classified LevelDifficult Info Data", menuName = "CalreVex/Classified LevelDifficult Info Data", order = 9)]
public class ClassifiedLevelDifficultInfoData : SerializedScriptableObject
{
    [SerializeField]
    Dictionary<int, List<int>> levelDifficultInfoDict = new Dictionary<int, List<int>>(10);
    [SerializeField]
    LevelDifficultyInfoData LevelDifficultyInfoData;

    public Dictionary<int, List<int>> LevelDifficultInfoDict
    {
        get
        {
            return levelDifficultInfoDict;
        }
    }

    [ContextMenu("Classified Level Difficult")]
    public void ClassifiedLevelDifficult()
    {
        if (levelDifficultInfoDict == null)
        {
            levelDifficultInfoDict = new Dictionary<int, List<int>>(10);
        }
        // Clearing first makes a rerun rebuild the lookup from scratch instead of keeping levels
        // that are no longer in the source.
        levelDifficultInfoDict.Clear();
        int count = this.LevelDifficultyInfoData.levelDifficultyInfos.Count;
        for (int i = 0; i < count; i++)
        {
            List<int> value = this.LevelDifficultyInfoData.levelDifficultyInfos[i].Difficulties;
            // Only the first row for a level is kept and later rows with the same level are
            // skipped. The stored value is the same List instance held by the source row.
            if (!levelDifficultInfoDict.ContainsKey(this.LevelDifficultyInfoData.levelDifficultyInfos[i].level))
            {
                levelDifficultInfoDict.Add(this.LevelDifficultyInfoData.levelDifficultyInfos[i].level, value);
            }
        }
    }

}
