/*
 * Editor tool that groups EndRankPoint values from the BoomLabInfoData rows by league id 1 to 8,
 * for lookup through ClassifiedBot2InfoDic.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "Classified Bomb lap Bot2 Info Data", menuName = "CalreVex/Decoration/Classified Bomblap Bot2 Bot Info Data", order = 8)]
public class ClassifiedBombLapBot2InfoData : SerializedScriptableObject
{
    [SerializeField]
    private BoomLabInfoData onlineEventInfo;

    [SerializeField]
    private Dictionary<int, List<int>> classifiedBot2InfoDic;
    public Dictionary<int, List<int>> ClassifiedBot2InfoDic
    {
        get { return classifiedBot2InfoDic; }
    }

    [ContextMenu("Classify Bot2 Items")]
    public void ClassifyItem()
    {
        // Running the command again builds a fresh dictionary, so earlier results are replaced
        // rather than merged.
        classifiedBot2InfoDic = new Dictionary<int, List<int>>(8);

        List<int> leagueId = new List<int>();

        for (int i = 1; i < 9; i++)
        {
            leagueId.Add(i);
        }

        int infoCount = onlineEventInfo.boomLabInfos.Count;
        for (int i = 0; i < leagueId.Count; i++)
        {
            List<int> tempList = new List<int>();
            tempList.Clear();
            // Every row whose Id equals the league adds all of its points in order. For example,
            // two rows with Id 2 holding [10, 20] and [30] give key 2 the list [10, 20, 30]. Rows
            // with an Id outside 1–8 are left out.
            for (int j = 0; j < infoCount; j++)
            {
                if (onlineEventInfo.boomLabInfos[j].Id == leagueId[i])
                {
                    for (int k = 0; k < onlineEventInfo.boomLabInfos[j].EndRankPoint.Count; k++)
                    {
                        tempList.Add(onlineEventInfo.boomLabInfos[j].EndRankPoint[k]);
                    }
                }
            }

            // The key i + 1 equals leagueId[i], so keys run 1 to 8. A league with no rows still
            // gets an empty list, so a lookup of any key from 1 to 8 finds an entry.
            classifiedBot2InfoDic.Add(i + 1, tempList);
        }
    }
}
