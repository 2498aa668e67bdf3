/*
 * Groups decor items by the player level that unlocks them. A context-menu command walks every
 * PlayerLevelInfo and, for each level above 1, collects the DecorItemInfo entries whose
 * RequiredLevel equals that level. Each run replaces the earlier dictionary, and
 * ListDecorByPlayerLevel reads the result.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using ValtaRa.Utils;
using System.Linq;

[CreateAssetMenu(fileName = "ClassifiedPlayerLevelInfoData", menuName = "CalreVex/Player Level Info/Reward", order = 8)]
public class ClassifiedPlayerLevelInfoData : SerializedScriptableObject
{
    [SerializeField]
    PlayerLevelInfoData playerLevelInfoData;
    [SerializeField]
    DecorItemInfoData decorItemInfoData;

    [SerializeField]
    Dictionary<int, List<DecorItemInfo>> listDecorByPlayerLevel;

    public Dictionary<int, List<DecorItemInfo>> ListDecorByPlayerLevel
    {
        get
        {
            return listDecorByPlayerLevel;
        }
    }

    [ContextMenu("Classify List Decor by Player Level, Unlock Room")]
    public void ClassifyQuestByRoom()
    {
        listDecorByPlayerLevel = new Dictionary<int, List<DecorItemInfo>>(this.playerLevelInfoData.playerLevelInfos.Count);
        foreach (PlayerLevelInfo item in playerLevelInfoData.playerLevelInfos)
        {
            if(item.Level > 1)
            {
                if (!listDecorByPlayerLevel.ContainsKey(item.Level))
                {
                    // For example, level 3 gets every decor item with RequiredLevel 3 in source
                    // order, or an empty list if none match. A repeated level above 1 is skipped.
                    List<DecorItemInfo> ds = this.decorItemInfoData.decorItemInfos.Where((x) => x.RequiredLevel == item.Level).ToList();
                    listDecorByPlayerLevel.Add(item.Level, ds);
                }
            } else
            {
                // Levels of 1 or below always get an empty list, and this Add has no duplicate
                // check, so two such rows throw ArgumentException.
                listDecorByPlayerLevel.Add(item.Level, new List<DecorItemInfo>());
            }
            
        }
    }

}
