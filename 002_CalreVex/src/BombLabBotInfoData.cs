/*
 * ScriptableObject asset holding bot rows as a FireworkShowBotInfo list.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombLabBotInfoData : ScriptableObject
{
	public List<FireworkShowBotInfo> bombLabBotInfos = new List<FireworkShowBotInfo>();
}
