/*
 * Pairs a quest definition with an anti-cheat obscured done flag. CompareTo orders instances by
 * the quest's SubQuestId, so sorting a list sorts sub-quests by id.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerSubQuestInfo : IComparable<PlayerSubQuestInfo>
{
    public QuestInfo Info { get; set; }

    public ObscuredBool IsDone { get; set; }

    public PlayerSubQuestInfo(QuestInfo info, ObscuredBool isDone)
    {
        Info = info;
        IsDone = isDone;
    }

    public int CompareTo(PlayerSubQuestInfo other)
    {
        return Info.SubQuestId.CompareTo(other.Info.SubQuestId);
    }
}
