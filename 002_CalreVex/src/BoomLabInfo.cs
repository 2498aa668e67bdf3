/*
 * Serializable league row: id, name, UpLeageCount and DownLeageCount, reward pair lists for places
 * 1, 2, 3 and 4–10, and EndRankPoint values.
 */
using ValtaRa.Utils;
using System.Collections.Generic;

[System.Serializable]
public class BoomLabInfo
{
	public int Id;
	public string Name;
	public int UpLeageCount;
	public int DownLeageCount;
	public List<PairIntLong> FirstPlaceReward;
	public List<PairIntLong> SecondPlaceReward;
	public List<PairIntLong> ThirdPlaceReward;
	public List<PairIntLong> FourToTenPlaceReward;
	public List<int> EndRankPoint;
}
