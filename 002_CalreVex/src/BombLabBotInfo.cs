/*
 * Serializable bot settings row: league, place, start point, interval time and two pair lists.
 */
using ValtaRa.Utils;
using System.Collections.Generic;

[System.Serializable]
public class BombLabBotInfo
{
	public int LeagueId;
	public int Place;
	public int StartPoint;
	public float IntervalTime;
	public List<PairIntLong> AddedTimePointRate;
	public List<PairIntLong> AddedMatchPointRate;
}
