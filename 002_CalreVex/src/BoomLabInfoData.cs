/*
 * ScriptableObject asset storing league rows as a FireworkShowInfo list, read by
 * ClassifiedBombLapBot2InfoData.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoomLabInfoData : ScriptableObject
{
	public List<FireworkShowInfo> boomLabInfos = new List<FireworkShowInfo>();
}
