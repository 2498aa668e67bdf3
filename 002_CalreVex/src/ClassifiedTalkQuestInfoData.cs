/*
 * Groups talk-quest lines by TalkQuestId. A context-menu command rebuilds talkQuestDict from the
 * linked TalkQuestInfoData, and each list keeps its lines in source order, so one conversation's
 * sentences come out in the order they are listed.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

using ValtaRa.Utils;

[CreateAssetMenu(fileName = "Classified Talk Quest Data", menuName = "CalreVex/Decoration/Classified Talk Quest Data", order = 7)]
public class ClassifiedTalkQuestInfoData : SerializedScriptableObject
{
    [SerializeField]
    TalkQuestInfoData rawTalkQuestInfoData;
    [SerializeField]
    Dictionary<int, List<TalkQuestInfo>> talkQuestDict;

    public Dictionary<int, List<TalkQuestInfo>> TalkQuestDict
    {
        get
        {
            return talkQuestDict;
        }
    }
    [ContextMenu("Classufy Talk Quest Data")]
    public void ClassifyTalkQuestData()
    {
        talkQuestDict = new Dictionary<int, List<TalkQuestInfo>>(10);
        foreach (TalkQuestInfo i in rawTalkQuestInfoData.talkQuestInfos)
        {
            // A new list is started only on the first line of an id, and capacity 10 is not a
            // limit.
            if (!talkQuestDict.ContainsKey(i.TalkQuestId))
            {
                talkQuestDict.Add(i.TalkQuestId, new List<TalkQuestInfo>(10));
            }
            talkQuestDict[i.TalkQuestId].Add(i);
        }
    }
}
