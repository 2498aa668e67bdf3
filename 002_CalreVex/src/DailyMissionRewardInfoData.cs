/*
 * ScriptableObject asset holding the daily mission reward rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyMissionRewardInfoData : ScriptableObject 
{
	public List<DailyMissionRewardInfo> dailyMissionRewardInfos = new List<DailyMissionRewardInfo>(); 
}
