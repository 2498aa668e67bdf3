/*
 * Describes quests with quest, sub-quest and talk ids, type, text, room, decor slots, required
 * stars and two sprites, listed in one asset.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class QuestInfo
{
    public int Id;
    public int QuestId;
    public int SubQuestId;
    public int TalkQuestId;
    public int Type;
    public string Description;
    public string SubTaskDescription;
    /// <summary>
    /// ClassifiedRoomQuestInfoData groups quests by this value.
    /// </summary>
    public int RoomId;
    public List<int> RoomDecorSlots;
    public int RequiredStar;
    public Sprite Image;
    public Sprite QuestImg;
}

public class QuestInfoData : ScriptableObject
{
    public List<QuestInfo> questInfos = new List<QuestInfo>();
}
