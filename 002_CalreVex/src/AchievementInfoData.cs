/*
 * Stores the achievement table as an Odin-serialized asset. It adds an editor context-menu command
 * that formats each achievement's id and its reward groups as text.
 */
using System.Collections.Generic;
using ValtaRa.Utils;
using UnityEngine;
using System.Text;
using Sirenix.OdinInspector;

public class AchievementInfoData : SerializedScriptableObject
{
    [ContextMenu("Print reward data")]
    public void PrintRewardData()
    {
        StringBuilder sb = new StringBuilder();
        foreach (var info in achievementInfos)
        {
            // The builder is cleared at the start of each achievement, so its text covers only the
            // current one.
            sb.Clear();
            sb.AppendFormat("id {0}", info.Id).AppendLine();
            // Rewards must be non-null for every achievement, or this loop throws; the index i
            // becomes the printed reward id.
            for (int i = 0; i < info.Rewards.Count; i++)
            {
                sb.AppendFormat("reward id {0}", i).AppendLine();
                foreach (var reward in info.Rewards[i])
                {
                    sb.AppendFormat("item: {0}:{1}", reward.Key, reward.Value).AppendLine();
                }
            }
        }
    }
	public List<AchievementInfo> achievementInfos = new List<AchievementInfo>();
}
