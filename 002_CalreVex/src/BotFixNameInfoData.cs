/*
 * ScriptableObject asset holding the list of whole bot names.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotFixNameInfoData : ScriptableObject 
{
	public List<BotFixNameInfo> botFixNameInfos = new List<BotFixNameInfo>();
}
