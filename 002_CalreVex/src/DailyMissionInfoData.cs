/*
 * ScriptableObject asset holding the list of daily mission rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyMissionInfoData : ScriptableObject
{
	public List<DailyMissionInfo> dailyMissionInfos = new List<DailyMissionInfo>();
}
