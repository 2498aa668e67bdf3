/*
 * Groups quests by RoomId through a context-menu command that rebuilds roomQuestDict from the
 * linked QuestInfoData, keeping each room's quests in source order. A second context-menu command
 * walks the grouped quests and logs the Id and Description of each quest lacking an Image or
 * QuestImg sprite. It needs the grouping to have run first, or roomQuestDict is null.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

using ValtaRa.Utils;

[CreateAssetMenu(fileName = "ClassifiedRoomQuestData", menuName = "CalreVex/Decoration/Classified Room Quest", order = 6)]
public class ClassifiedRoomQuestInfoData : SerializedScriptableObject
{
    [SerializeField]
    QuestInfoData questData;
    [SerializeField]
    Dictionary<int, List<QuestInfo>> roomQuestDict;

    public Dictionary<int, List<QuestInfo>> RoomQuestDict
    {
        get
        {
            return roomQuestDict;
        }
    }

    [ContextMenu("Classify Quest by room")]
    public void ClassifyQuestByRoom()
    {
        roomQuestDict = new Dictionary<int, List<QuestInfo>>(30);

        foreach (QuestInfo item in questData.questInfos)
        {
            if (!roomQuestDict.ContainsKey(item.RoomId))
            {
                // A room's list is created on its first quest, and 15 is only the initial
                // capacity.
                roomQuestDict.Add(item.RoomId, new List<QuestInfo>(15));
            }
            roomQuestDict[item.RoomId].Add(item);


        }
    }
    [ContextMenu("Show image null")]

    private void Show()
    {
        // Keys are read as 1 through Count, so room ids must run from 1 without gaps. With rooms
        // 1, 2 and 4, the loop asks for key 3 and throws KeyNotFoundException.
        for (int i = 1; i <= roomQuestDict.Count; i++)
        {

            for (int j = 0; j < roomQuestDict[i].Count; j++)
            {
                // A quest missing both sprites produces two log lines.
                if (roomQuestDict[i][j].Image == null)
                {
                    Debug.Log("<color=gray>Id->" + roomQuestDict[i][j].Id + ",Name->" + roomQuestDict[i][j].Description + "</color>");
                }
                if (roomQuestDict[i][j].QuestImg == null)
                {
                    Debug.Log("<color=gray>Id->" + roomQuestDict[i][j].Id + ",Name->" + roomQuestDict[i][j].Description + "</color>");

                }
            }
        }
    }

}
