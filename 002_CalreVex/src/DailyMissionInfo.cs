/*
 * Serializable daily mission row: type with integer parameters, a single target count and reward
 * pairs.
 */
using System.Collections.Generic;
using ValtaRa.Utils;

[System.Serializable]
public class DailyMissionInfo
{
	public int Id;
	public string Name;
	public string Description;
	public int Type;
	public List<int> Param;
	public int Count;
	public List<PairIntLong> Rewards;
}
