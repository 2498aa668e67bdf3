/*
 * Asset that maps each OnlineEventType to a bundle of firework show data. It has two private
 * helpers that group FireworkShowInfo and FireworkShowBotInfo records under integer keys 1 through
 * 8. Both helpers scan the whole input once per key, so the cost is eight passes over the list.
 * Every key gets a list, even an empty one. Records whose id falls outside 1–8 land in no list.
 */
using System.Collections.Generic;
using CalreVex;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(
    fileName = "OnlineEventData",
    menuName = "CalreVex/OnlineEventData",
    order = 9)]
public class OnlineEventData : SerializedScriptableObject
{
    private BoomLabInfoData bombLapInfoData;
    private BombLabBotInfoData bombLapBotInfoData;
    
    private FireworkShowInfoData fireworkShowData;
    private FireworkShowBotInfoData fireworkShowBotData;
    
    private ColorFestivalInfoData colorFestivalInfoData;
    private ColorFestivalBotInfoData colorFestivalBotData;

    private LoveParadiseInfoData loveParadiseInfoData;
    private LoveParadiseBotInfoData loveParadiseBotData;
    
    /// <summary>
    /// Looked up by OnlineEventType; each value pairs raw firework show infos with their grouped
    /// forms.
    /// </summary>
    public Dictionary<OnlineEventType, OnlineEventDataScripable> onlineEventDataDict;

    /// <summary>
    /// Groups bots by LeagueId. idDic[i] is i+1 and the key added is also i+1, so a bot with
    /// LeagueId 3 goes under key 3 (idDic[2] == 3, key 2+1). Input order is kept within each list.
    /// A bot whose LeagueId is not 1–8 is dropped, and a league with no bots still gets an empty
    /// list.
    /// </summary>
    private Dictionary<int, List<FireworkShowBotInfo>> ClassifiedBot1(List<FireworkShowBotInfo> fireworkShowBotInfos)
    {
        Dictionary<int, List<FireworkShowBotInfo>> fireworkShowBotDic = new Dictionary<int, List<FireworkShowBotInfo>>(10);
        List<int> idDic = new List<int>();
        for (int i = 1; i < 9; i++)
        {
            idDic.Add(i);
        }

        var fwInfoLength = fireworkShowBotInfos.Count;
        for (int i = 0; i < idDic.Count; i++)
        {
            List<FireworkShowBotInfo> tempBotInfos = new List<FireworkShowBotInfo>();
            tempBotInfos.Clear();
            for (int typeIndex = 0; typeIndex < fwInfoLength; typeIndex++)
            {
                if (fireworkShowBotInfos[typeIndex].LeagueId == idDic[i])
                {
                    tempBotInfos.Add(fireworkShowBotInfos[typeIndex]);
                }
            }

            fireworkShowBotDic.Add(i+1, tempBotInfos);
        }

        return fireworkShowBotDic;
    } 
    
    /// <summary>
    /// For each Id from 1 to 8, concatenates the EndRankPoint values of every FireworkShowInfo with
    /// that Id into one list under the same key. If two infos share Id 2 with points [10, 20] and
    /// [30], key 2 gets [10, 20, 30].
    /// </summary>
    private Dictionary<int,List<int>> ClassifiedBot2(List<FireworkShowInfo> fireworkShowInfos)
    {
        Dictionary<int,List<int>> fireworkShowInfoDic = new Dictionary<int, List<int>>();
        List<int> idDic = new List<int>();
        for (int i = 1; i < 9; i++)
        {
            idDic.Add(i);
        }

        var fwInfoLength = fireworkShowInfos.Count;
        for (int i = 0; i < idDic.Count; i++)
        {
            List<int> tempBotInfos = new List<int>();
            tempBotInfos.Clear();
            for (int typeIndex = 0; typeIndex < fwInfoLength; typeIndex++)
            {
                if (fireworkShowInfos[typeIndex].Id == idDic[i])
                {
                    for (int endRankIndex = 0; endRankIndex < fireworkShowInfos[typeIndex].EndRankPoint.Count; endRankIndex++)
                    {
                        tempBotInfos.Add(fireworkShowInfos[typeIndex].EndRankPoint[endRankIndex]);
                    }
                }
            }

            fireworkShowInfoDic.Add(i+1, tempBotInfos);
        }

        return fireworkShowInfoDic;
    } 
}

[System.Serializable]
public class OnlineEventDataScripable
{
    /// <summary>
    /// Holds the ungrouped firework show records for one event type.
    /// </summary>
    public List<FireworkShowInfo> fireworkShowInfos;
    /// <summary>
    /// Same shape as ClassifiedBot1's result: league key to the bots in that league.
    /// </summary>
    public Dictionary<int, List<FireworkShowBotInfo>> classifiedBotInfoDic;
    /// <summary>
    /// Same shape as ClassifiedBot2's result: id key to the concatenated end rank points.
    /// </summary>
    public Dictionary<int, List<int>> classifiedBot2InfoDic;
}
