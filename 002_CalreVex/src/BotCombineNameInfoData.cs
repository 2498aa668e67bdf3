/*
 * ScriptableObject asset listing the Prefix and Suffix entries for bot names.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotCombineNameInfoData : ScriptableObject 
{
	public List<BotCombineNameInfo> botCombineNameInfos = new List<BotCombineNameInfo>();
}
