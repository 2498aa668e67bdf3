/*
 * Holds one achievement record for Odin serialization; Rewards keeps one list of key-value pairs
 * per group.
 */
using System.Collections.Generic;
using ValtaRa.Utils;
using Sirenix.OdinInspector;
using UnityEngine;

[ShowOdinSerializedPropertiesInInspector]
public class AchievementInfo 
{
	public int Id; 
	public string Name;
	public string Description;
	public int Type;
	public List<int> Param;
	public List<int> Count;
	public List<List<PairIntLong>> Rewards;
}
