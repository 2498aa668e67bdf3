/*
 * Editor tool that groups the bot rows of a BombLabBotInfoData asset by LeagueId 1 to 8, exposed
 * as ClassifiedBotInfoDic.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "Classified BombLap Bot Info Data", menuName = "CalreVex/Decoration/Classified Bomblap Bot Info Data", order = 8)]
public class ClassifiedBombLapBotInfoData : SerializedScriptableObject
{
    [SerializeField]
    private BombLabBotInfoData onlineEventBotInfoData;

    [SerializeField]
    private Dictionary<int, List<FireworkShowBotInfo>> classifiedBotInfoDic;
    public Dictionary<int, List<FireworkShowBotInfo>> ClassifiedBotInfoDic
    {
        get { return classifiedBotInfoDic; }
    }

    [ContextMenu("Classify Bot Items")]
    public void ClassifyItem()
    {
        // Rebuilt from scratch on each run, so a stale grouping is replaced entirely.
        classifiedBotInfoDic = new Dictionary<int, List<FireworkShowBotInfo>>(8);

        List<int> leagueId = new List<int>();

        for (int i = 1; i < 9; i++)
        {
            leagueId.Add(i);
        }

        int infoCount = onlineEventBotInfoData.bombLabBotInfos.Count;
        for (int i = 0; i < leagueId.Count; i++)
        {
            List<FireworkShowBotInfo> tempList = new List<FireworkShowBotInfo>();
            tempList.Clear();
            // Rows keep their asset order within a league. For example, rows with LeagueId 1, 3
            // and 1 give key 1 two rows and key 3 one row; rows with a LeagueId outside 1–8 are
            // dropped.
            for (int j = 0; j < infoCount; j++)
            {
                if (onlineEventBotInfoData.bombLabBotInfos[j].LeagueId == leagueId[i])
                {
                    tempList.Add(onlineEventBotInfoData.bombLabBotInfos[j]);
                }
            }

            // Keys run 1 to 8, since i + 1 equals leagueId[i]; a league with no rows maps to an
            // empty list, not a missing key.
            classifiedBotInfoDic.Add(i + 1, tempList);
        }
    }
}
