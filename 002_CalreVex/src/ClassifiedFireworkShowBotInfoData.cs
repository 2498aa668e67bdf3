/*
 * Editor tool that splits the FireworkShowBotInfoData rows into per-league lists keyed 1 to 8,
 * exposed as ClassifiedBotInfoDic.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "Classified Bot Info Data", menuName = "CalreVex/Decoration/Classified Bot Info Data", order = 8)]
public class ClassifiedFireworkShowBotInfoData : SerializedScriptableObject
{
    [SerializeField]
    private FireworkShowBotInfoData onlineEventBotInfoData;
   
    [SerializeField]
    private Dictionary<int, List<FireworkShowBotInfo>> classifiedBotInfoDic;
    public Dictionary<int, List<FireworkShowBotInfo>> ClassifiedBotInfoDic
    {
        get { return classifiedBotInfoDic; }
    }

    [ContextMenu("Classify Bot Items")]
    public void ClassifyItem()
    {
        // Each run starts a new dictionary, so previous classification results are discarded.
        classifiedBotInfoDic = new Dictionary<int, List<FireworkShowBotInfo>>(8);

        List<int> leagueId = new List<int>();

        for (int i = 1; i < 9; i++)
        {
            leagueId.Add(i);
        }

        int infoCount = onlineEventBotInfoData.fireworkShowBotInfos.Count;
        for (int i = 0; i < leagueId.Count; i++)
        {
            List<FireworkShowBotInfo> tempList = new List<FireworkShowBotInfo>();
            tempList.Clear();
            // Within a league, rows stay in asset order. For example, LeagueId values 2, 2 and 7
            // put two rows under key 2 and one under key 7. Any LeagueId outside 1–8 is ignored.
            for (int j = 0; j < infoCount; j++)
            {
                if (onlineEventBotInfoData.fireworkShowBotInfos[j].LeagueId == leagueId[i])
                {
                    tempList.Add(onlineEventBotInfoData.fireworkShowBotInfos[j]);
                }
            }

            // Since i + 1 equals leagueId[i], keys cover 1 to 8, and a league without bots maps to
            // an empty list instead of being absent.
            classifiedBotInfoDic.Add(i + 1, tempList);
        }
    }
}
