/*
 * Serializable row pairing an id and count with a reward pair list.
 */
using System.Collections.Generic;
using ValtaRa.Utils;

[System.Serializable]
public class DailyMissionRewardInfo
{
	public int Id;
	public int Count;
	public List<PairIntLong> Rewards;
}
