/*
 * Editor tool that gathers the EndRankPoint values of the FireworkShowInfoData rows under league
 * ids 1 to 8, read through ClassifiedBot2InfoDic.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "Classified Bot2 Info Data", menuName = "CalreVex/Decoration/Classified Bot2 Info Data", order = 6)]
public class ClassifiedFireworkShowBot2InfoData : SerializedScriptableObject
{
    [SerializeField]
    private FireworkShowInfoData onlineEventInfo;

    [SerializeField]
    private Dictionary<int, List<int>> classifiedBot2InfoDic;
    public Dictionary<int, List<int>> ClassifiedBot2InfoDic
    {
        get { return classifiedBot2InfoDic; }
    }

    [ContextMenu("Classify Bot2 Items")]
    public void ClassifyItem()
    {
        // A new dictionary is made on every run, so rerunning after a data edit replaces the old
        // grouping rather than adding to it.
        classifiedBot2InfoDic = new Dictionary<int, List<int>>(8);

        List<int> leagueId = new List<int>();

        for (int i = 1; i < 9; i++)
        {
            leagueId.Add(i);
        }

        int infoCount = onlineEventInfo.fireworkShowInfos.Count;
        for (int i = 0; i < leagueId.Count; i++)
        {
            List<int> tempList = new List<int>();
            tempList.Clear();
            // Points from every matching row are appended in row order. For example, rows with Id
            // 5 holding [4, 8] and then [12] give key 5 the list [4, 8, 12]. A row whose Id is
            // outside 1–8 adds nothing.
            for (int j = 0; j < infoCount; j++)
            {
                if (onlineEventInfo.fireworkShowInfos[j].Id == leagueId[i])
                {
                    for (int k = 0; k < onlineEventInfo.fireworkShowInfos[j].EndRankPoint.Count; k++)
                    {
                        tempList.Add(onlineEventInfo.fireworkShowInfos[j].EndRankPoint[k]);
                    }
                }
            }

            // The key equals leagueId[i], running from 1 to 8; a league without rows still gets an
            // empty list, so every key in that range exists.
            classifiedBot2InfoDic.Add(i + 1, tempList);
        }
    }
}
