using System.Collections.Generic;
using UnityEngine;
using ValtaRa.Utils;

/// <summary>
/// One entry of the weekly league: a type-1 bot (points from its FireworkShowBotInfo rates), a
/// type-2 bot (climbs day by day to EndRank points) or the player. Name and points are saved in
/// PlayerPrefs under BOT_NAME / BOT_POINT plus the entry's place key.
/// </summary>
public class BotInfoOnlineEvent
{
    private readonly FireworkShowBotInfo botInfo;

    public int InitPlace { get; set; }
    public int EndRank { get; set; }
    public int CurrentPoint { get; set; }
    public string Name { get; set; }

    public BotInfoOnlineEvent()
    {
    }

    public BotInfoOnlineEvent(FireworkShowBotInfo botInfo)
    {
        this.botInfo = botInfo;
    }

    public BotInfoOnlineEvent(int initPlace, int endRank, int currentPoint, string name, FireworkShowBotInfo botInfo = null)
    {
        InitPlace = initPlace;
        EndRank = endRank;
        CurrentPoint = currentPoint;
        Name = name;
        this.botInfo = botInfo;
    }

    /// <summary>
    /// Starts from the bot's StartPoint and adds one time-rate step for every whole interval (in
    /// hours) that has passed since the event started.
    /// </summary>
    public void Bot1CalculateStartPoint(int timeStartEvent, int intervalTime)
    {
        int now = (int)TimeUtils.ConvertToTimeInSecondLong(UnbiasedTime.Instance.Now());
        int steps = intervalTime > 0 ? Mathf.Max(0, now - timeStartEvent) / (intervalTime * TimeUtils.secondsPerHour) : 0;
        Bot1CanculateEndPoint(steps);
    }

    /// <summary>
    /// Adds the time-rate steps of intervals that passed while the app was closed.
    /// </summary>
    public void Bot1CanculateEndPoint(int timeElapse)
    {
        for (int i = 0; i < timeElapse; i++)
            UpdatePointByTimeRate();
    }

    public void UpdatePointByTimeRate()
    {
        if (botInfo != null)
            CurrentPoint += PickPoint(botInfo.AddedTimePointRate);
    }

    public void UpdatePointIntPlayMatch()
    {
        if (botInfo != null)
            CurrentPoint += PickPoint(botInfo.AddedMatchPointRate);
    }

    /// <summary>
    /// A type-2 bot holds EndRank * day / eventDays points on the day-th day of the event (days
    /// counted from dayStartEvent, 1 = Monday .. 7 = Sunday), so it ends the event on EndRank.
    /// </summary>
    public void Bot2CalculateStartPoint(int dayStartEvent)
    {
        System.DayOfWeek dayOfWeek = UnbiasedTime.Instance.Now().DayOfWeek;
        int today = dayOfWeek == System.DayOfWeek.Sunday ? 7 : (int)dayOfWeek;
        int day = (today - dayStartEvent + 7) % 7 + 1;
        int eventDays = Mathf.Max(1, Mathf.CeilToInt(SerializedSingleton<GameManager>.Instance.gameConfig.onlinEventTimeDuration / (float)TimeUtils.secondsPerDay));
        CurrentPoint = EndRank * Mathf.Min(day, eventDays) / eventDays;
    }

    public void SaveBotLeagueData()
    {
        PlayerPrefs.SetString(PlayerPrefParams.BOT_NAME + InitPlace, Name ?? string.Empty);
        PlayerPrefs.SetInt(PlayerPrefParams.BOT_POINT + InitPlace, CurrentPoint);
    }

    public void GetBotLeagueData(string nameKey, string pointKey)
    {
        Name = PlayerPrefs.GetString(PlayerPrefParams.BOT_NAME + nameKey, string.Empty);
        CurrentPoint = PlayerPrefs.GetInt(PlayerPrefParams.BOT_POINT + pointKey, 0);
    }

    /// <summary>
    /// Clears the saved entry of a finished league (its name, so the next league creates new bots, and its point); the
    /// standings in memory stay for the final placing (OnlineEventProfile.SetFinishEvent reads them afterwards).
    /// </summary>
    public void ResetBotPoint(string nameKey, string pointKey)
    {
        PlayerPrefs.DeleteKey(PlayerPrefParams.BOT_NAME + nameKey);
        PlayerPrefs.SetInt(PlayerPrefParams.BOT_POINT + pointKey, 0);
    }

    public void DeleteKeyBotData(string key)
    {
        PlayerPrefs.DeleteKey(PlayerPrefParams.BOT_NAME + key);
        PlayerPrefs.DeleteKey(PlayerPrefParams.BOT_POINT + key);
    }

    /// <summary>
    /// Rate entries are (points, weight) pairs; one is drawn in proportion to its weight.
    /// </summary>
    private static int PickPoint(List<PairIntLong> rates)
    {
        if (rates == null || rates.Count == 0)
            return 0;
        long total = 0;
        foreach (PairIntLong rate in rates)
            total += Mathf.Max(0, (int)rate.Value);
        if (total <= 0)
            return rates[Random.Range(0, rates.Count)].Key;
        long roll = Random.Range(0, (int)total);
        foreach (PairIntLong rate in rates)
        {
            roll -= Mathf.Max(0, (int)rate.Value);
            if (roll < 0)
                return rate.Key;
        }
        return rates[rates.Count - 1].Key;
    }
}
