/*
 * Simulates a league event in which the player competes against generated bots, and moves the
 * player up or down a league based on final standing. CreateBotInLeague builds the shared roster
 * in a fixed order: bot1 entries first, then bot2 entries, with the player last. The update,
 * placement and save methods rely on that order, treating indices below numberBot1 as bot1 and the
 * final index as the player. Point changes raise one reused change event. At the end,
 * UpDownLeaguePlayer computes the player's zero-based place and CheckLeaguePlayerPlace turns it
 * into rewards and a new league id, saved in PlayerPrefs under a caller-given key.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using ValtaRa.Utils;
using CalreVex;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[System.Serializable]
public class BotLogicProfile
{
    /// <summary>
    /// One instance is created in the constructor and raised every time, so listeners always
    /// receive the same object.
    /// </summary>
    private BotChangePointEvent           botChangePointEvent;
    /// <summary>
    /// Order matters: bot1 entries come first, then bot2 entries, then the player as the final
    /// element.
    /// </summary>
    private List<BotInfoOnlineEvent>      botListLogicProfile;
    /// <summary>
    /// Zero-based index of the player in the list sorted by descending points; set by
    /// UpDownLeaguePlayer.
    /// </summary>
    private int                           playerPlaceFinishOnlineEvent;
    /// <summary>
    /// One-based league number, used as fireworkShowInfos[leagueId - 1], so it must stay between 1
    /// and that list's count.
    /// </summary>
    private int                           leagueId;

    public BotLogicProfile()
    {
        botChangePointEvent      = new BotChangePointEvent();
        botListLogicProfile      = new List<BotInfoOnlineEvent>();
    }

    /// <summary>
    /// Assigning here changes only the field; the value is stored only when SetLeagueId is called
    /// with a key.
    /// </summary>
    public int                            LeagueId                   { get { return leagueId;}
        set
        {
            leagueId = value;
            
        }                                                         }

    /// <summary>
    /// Writes the argument to PlayerPrefs without touching the field, so callers update leagueId
    /// first and then pass it in.
    /// </summary>
    public void SetLeagueId(string keyPref, int _leagueId)
    {
        PlayerPrefs.SetInt(keyPref, _leagueId);
    }
    
    
    /// <summary>
    /// Loads into the field with a default of 1, and writes that 1 back when the key is absent, so
    /// the first launch returns 1 and saves it.
    /// </summary>
    public int GetLeagueId(string keyPref)
    {
        leagueId = PlayerPrefs.GetInt(keyPref, 1);
        if (!PlayerPrefs.HasKey(keyPref))
        {
            PlayerPrefs.SetInt(keyPref, leagueId);
        }
        return leagueId;
    }
    /// <summary>
    /// Changes only the in-memory field, with no bounds check and no save.
    /// </summary>
    public void                           UpLeague(int value = 1)
    {
        LeagueId += value;
    }

    public void DownLeague(int value = 1)
    {
        LeagueId -= value;
    }

    /// <summary>
    /// Uses ObscuredPrefs under a fixed key, which is separate storage from the keyed PlayerPrefs
    /// used by the public methods.
    /// </summary>
    private void                          GetLeagueId()
    {
        leagueId = ObscuredPrefs.GetInt(PlayerPrefParams.LEAGUE_ID,            1);
    }

    private void                          SetLeagueId()
    {
        ObscuredPrefs.SetInt(PlayerPrefParams.LEAGUE_ID, leagueId);
    }

    public int                            PlayerPlaceInLeague        { get { return playerPlaceFinishOnlineEvent; } set { playerPlaceFinishOnlineEvent                          = value; } }
    public List<BotInfoOnlineEvent>       BotListLogicProfile        { get { return botListLogicProfile;          } set { botListLogicProfile                                   = value; } }

    /// <summary>
    /// Clears and rebuilds the roster, so nameList must hold at least one name per bot entry. Bot1
    /// entries get places 1 to bot1ListInfo.Count.
    /// </summary>
    public void CreateBotInLeague(PlayerProfile baseProfile, List<string> nameList, List<FireworkShowBotInfo> bot1ListInfo, List <int> bot2ListInfo, int timeStartEvent, int dayStartEvent)
    {
        botListLogicProfile.Clear();
        int count = bot1ListInfo.Count;
        for (int i = 0; i < count; i++)
        {
            var botInfo = new BotInfoOnlineEvent(i + 1, 0, bot1ListInfo[i].StartPoint, string.Empty, bot1ListInfo[i]);
            botInfo.Bot1CalculateStartPoint(timeStartEvent, (int)bot1ListInfo[i].IntervalTime);
            botListLogicProfile.Add(botInfo);
        }
        // The last value of bot2ListInfo creates no bot: 5 values yield 4 bot2 entries, placed
        // from bot2InitPlace upward.
        count = bot2ListInfo.Count - 1;
        for (int i = 0; i < count; i++)
        {
            var botInfo = new BotInfoOnlineEvent(i + SerializedSingleton<GameManager>.Instance.gameConfig.bot2InitPlace, bot2ListInfo[i], 0, string.Empty);
            botInfo.Bot2CalculateStartPoint(dayStartEvent);
            botListLogicProfile.Add(botInfo);
        }
        // The player is added last with the configured place and the profile name, so it is the
        // final element that later methods read.
        var playerInfo = new BotInfoOnlineEvent(SerializedSingleton<GameManager>.Instance.gameConfig.playerInitPlaceOnlineEvent, 0, 0, baseProfile.PlayerName);
        botListLogicProfile.Add(playerInfo);
        // Stops before the final element so the player's name is kept, and nameList[i] lines up
        // with list position i.
        for (int i = 0; i < botListLogicProfile.Count - 1; i++)
        {
            botListLogicProfile[i].Name = nameList[i];
        }

        for (int i = 0; i < botListLogicProfile.Count; i++)
        {
            botListLogicProfile[i].SaveBotLeagueData();
        }
        // Raised only after every entry has been saved, so listeners see a complete roster.
        EventManager.Instance.Raise(botChangePointEvent);
    }

    /// <summary>
    /// Appends to the current list without clearing it, so it expects an empty roster. It restores
    /// entries in the same order and with the same place numbers as creation, each loaded with its
    /// place as both key strings.
    /// </summary>
    public void GetDataBotInLeagueWhenOpenApp(List<FireworkShowBotInfo> bot1ListInfo, List <int> bot2ListInfo)
    {
        var count = bot1ListInfo.Count;
        for (int i = 1; i < count + 1; i++)
        {
            var botInfo = new BotInfoOnlineEvent(bot1ListInfo[i-1]);
            botInfo.InitPlace = i;
            botInfo.GetBotLeagueData(i.ToString(), i.ToString());
            botListLogicProfile.Add(botInfo);
        }
        // Uses the same Count - 1 as creation, so the number of bot2 entries matches.
        count = bot2ListInfo.Count - 1;
        for (int i = 0; i < count ; i++)
        {
            var botInfo = new BotInfoOnlineEvent();
            botInfo.EndRank = bot2ListInfo[i];
            botInfo.InitPlace = i + SerializedSingleton<GameManager>.Instance.gameConfig.bot2InitPlace;
            botInfo.GetBotLeagueData((i + SerializedSingleton<GameManager>.Instance.gameConfig.bot2InitPlace).ToString(), (i + SerializedSingleton<GameManager>.Instance.gameConfig.bot2InitPlace).ToString());
            botListLogicProfile.Add(botInfo);
        }
        var playerInfo = new BotInfoOnlineEvent();
        // Here count is the bot2 entry count. With 10 bot1 entries, 5 bot2 values and
        // bot2InitPlace 11, the bot2 entries get places 11–14 and the player gets 15.
        playerInfo.InitPlace = count + bot1ListInfo.Count + 1;
        playerInfo.GetBotLeagueData(playerInfo.InitPlace.ToString(), playerInfo.InitPlace.ToString());
        botListLogicProfile.Add(playerInfo);
    }
    
    /// <summary>
    /// Keys use the one-based list position, which equals InitPlace only while places run
    /// consecutively from 1.
    /// </summary>
    public void DeleteBotData()
    {
        var count = botListLogicProfile.Count;
        for (int i = 1; i < count + 1; i++)
        {
            botListLogicProfile[i-1].ResetBotPoint(i.ToString(), i.ToString());
        }
    }

    public void DeleteKeyBotData()
    {
        var count = botListLogicProfile.Count;
        for (int i = 1; i < count + 1; i++)
        {
            botListLogicProfile[i-1].DeleteKeyBotData(i.ToString());
        }
    }

    /// <summary>
    /// Produces allBotInLeague names, each drawn independently, so duplicates are possible. An
    /// empty pool makes Random.Range(0, 0) return 0 and the indexing throw.
    /// </summary>
    public List<string> RandomBotName()
    {
        int count = SerializedSingleton<GameManager>.Instance.gameConfig.allBotInLeague;
        List<string> nameList = new List<string>(count);
        int index;
        List<BotFixNameInfo> fixNames = SerializedSingleton<GameManager>.Instance.BotFixNameInfoData.botFixNameInfos;
        List<BotCombineNameInfo> fixCombines              = SerializedSingleton<GameManager>.Instance.BotCombineNameInfoData.botCombineNameInfos;
        int fixNameConut = fixNames.Count;
        int fixCombineCount = fixCombines.Count;

        for (int i = 0; i < count; i++)
        {
            // The integer Random.Range excludes its maximum, so this yields 1 or 2, an even choice
            // between a fixed name and a prefix–suffix pair.
            if (Random.Range(1, 3) < 2)
            {
                index = Random.Range(0, fixNameConut);
                nameList.Add(fixNames[index].BotName);
            }
            else
            {
                index = Random.Range(0, fixCombineCount);
                nameList.Add(fixCombines[index].Prefix + " " + fixCombines[index].Suffix);
            }
        }

        return nameList;
    }

    /// <summary>
    /// Matches on both points and InitPlace, because several entries can share a score. If more
    /// than one matches, the last index wins, and if none matches the result is 0.
    /// </summary>
    private int GetPlacePlayer(List<BotInfoOnlineEvent> botLists, BotInfoOnlineEvent playerInfoLeague)
    {
        int result = 0;
        int count = botLists.Count;
        for (int i = 0; i < count; i++)
        {
            if (botLists[i].CurrentPoint == playerInfoLeague.CurrentPoint && botLists[i].InitPlace == playerInfoLeague.InitPlace)
            {
                result = i;
            }
        }
        return result;
    }

     /// <summary>
     /// placePlayer is zero-based. League 1 can only promote and the top league (leagueId &gt;=
     /// count) can only demote; middle leagues check promotion first. Example: with UpLeageCount 3,
     /// places 0–2 promote; with 20 entries and DownLeageCount 5, places 15–19 demote.
     /// </summary>
     public void CheckLeaguePlayerPlace(PlayerProfile baseProfile, int placePlayer, List<FireworkShowInfo> fireworkShowInfos, string onlineEventKey)
     {
         int playerUpLeageCount = fireworkShowInfos[leagueId - 1].UpLeageCount;
         
         int playerDownLeageCount = fireworkShowInfos[leagueId - 1].DownLeageCount;
         if (leagueId == 1)
         {
             if (placePlayer < playerUpLeageCount)
             {
                 // Converts to a one-based place, which is what the reward comparisons expect.
                 PlayerUpLeague(placePlayer + 1, baseProfile, fireworkShowInfos, onlineEventKey);
             }
         }
         else if (leagueId >= fireworkShowInfos.Count)
         {
             int bottomPlance = botListLogicProfile.Count - playerDownLeageCount;
             if (placePlayer >= bottomPlance)
             {
                 // The field is lowered before saving, so the stored value and the field agree.
                 leagueId --;
                 SetLeagueId(onlineEventKey, leagueId);
             }
         }
         else
         {
             if (placePlayer < playerUpLeageCount)
             {
                 PlayerUpLeague(placePlayer + 1, baseProfile, fireworkShowInfos, onlineEventKey);
                 return;
             }
             int bottomPlance = botListLogicProfile.Count - playerDownLeageCount;
             if (placePlayer >= bottomPlance)
             {
                 leagueId --;
                 SetLeagueId(onlineEventKey, leagueId);
             }
         }
     }

     /// <summary>
     /// Takes a one-based place. Reward lists are read with the league before the increment, so the
     /// reward comes from the league being left; a place that matches no range gets nothing but is
     /// still promoted.
     /// </summary>
     private void PlayerUpLeague(int playerPlace, PlayerProfile baseProfile, List<FireworkShowInfo> fireworkShowInfos, string onlineEventKey)
     {
         if (playerPlace == SerializedSingleton<GameManager>.Instance.gameConfig.TOP1_ONLINE_EVENT)
         {
             List<PairIntLong> placeRewardList = fireworkShowInfos[LeagueId - 1].FirstPlaceReward;
             SetRewardPlayerUpLeague(baseProfile, placeRewardList);
         }
         else if (playerPlace == SerializedSingleton<GameManager>.Instance.gameConfig.TOP2_ONLINE_EVENT)
         {
             List<PairIntLong> placeRewardList = fireworkShowInfos[LeagueId - 1].SecondPlaceReward;
             SetRewardPlayerUpLeague(baseProfile, placeRewardList);
         }
         else if (playerPlace == SerializedSingleton<GameManager>.Instance.gameConfig.TOP3_ONLINE_EVENT)
         {
             List<PairIntLong> placeRewardList = fireworkShowInfos[LeagueId - 1].ThirdPlaceReward;
             SetRewardPlayerUpLeague(baseProfile, placeRewardList);
         }
         else if (playerPlace >= SerializedSingleton<GameManager>.Instance.gameConfig.top4OnlineEvent[0] &&
                  playerPlace <= SerializedSingleton<GameManager>.Instance.gameConfig.top4OnlineEvent[1])
         {
             // top4OnlineEvent[0] and [1] are inclusive bounds of the fourth-and-below range.
             List<PairIntLong> placeRewardList = fireworkShowInfos[LeagueId - 1].FourToTenPlaceReward;
             SetRewardPlayerUpLeague(baseProfile, placeRewardList);
         }
         // Runs whichever reward branch was taken, so every call promotes by exactly one.
         leagueId ++;
         SetLeagueId(onlineEventKey, leagueId);
     }
     
     /// <summary>
     /// Waits until the end of the frame, then shows the completion popup only if a main menu
     /// controller instance exists.
     /// </summary>
     private IEnumerator ShowPopupOnlineEventComplete()
     {
         yield return new WaitForEndOfFrame();
         if (Singleton<MainMenuUIController>.Instance != null)
         {
             Singleton<MainMenuUIController>.Instance.PopupOnlineEventCompletePanel.Show();
         }
     }
     
     /// <summary>
     /// Each Key is narrowed to a byte to pick a RewardType, and the long Value is cast to int.
     /// Types not listed are ignored, and PowerUp always starts with 1, ignoring the value.
     /// </summary>
     private void SetRewardPlayerUpLeague(PlayerProfile baseProfile, List<PairIntLong> placeRewardList)
     {
         int count = placeRewardList.Count;
         for (int i = 0; i < count; i++)
         {
             int key = placeRewardList[i].Key;
             int val = (int) placeRewardList[i].Value;
             
             switch ((RewardType) (byte) key)
             {
                 case RewardType.PowerUp:
                     baseProfile.PowerUpProfile.StartPowerUp(1);
                     break;
                 case RewardType.Gold:
                     baseProfile.AddGold(val);
                     break;
                 case RewardType.Dollar:
                     baseProfile.AddDollar(val);
                     break;
                 case RewardType.Rainbow:
                     baseProfile.AddBoosterGift(BoosterGifType.RainbowBall, val);
                     break;
                 case RewardType.TwoBomb:
                     baseProfile.AddBoosterGift(BoosterGifType.TwoBomb, val);
                     break;
                 case RewardType.RainbowBomb:
                     baseProfile.AddBoosterGift(BoosterGifType.RainbowBallBomb, val);
                     break;
                 case RewardType.Hammer:
                     baseProfile.AddBooster(BoosterType.ClearOneBlock, val);
                     break;
             }
         }
     }
     
     public void                           UpDownLeaguePlayer(PlayerProfile baseProfile, List<FireworkShowInfo> fireworkShowInfos, string onlineEventKey)
    {
        // This detached object carries only the player's point and place, used as the lookup key
        // after sorting.
        var playerInfoLeague = new BotInfoOnlineEvent();
        playerInfoLeague.CurrentPoint = botListLogicProfile[botListLogicProfile.Count-1].CurrentPoint;
        playerInfoLeague.InitPlace = botListLogicProfile[botListLogicProfile.Count-1].InitPlace;

        // A new list holding the same entry references, so sorting it leaves the roster order
        // intact.
        var botClone = new List<BotInfoOnlineEvent>();
        
        for (int i = 0; i < botListLogicProfile.Count; i++)
        {
            botClone.Add(botListLogicProfile[i]);
        }
        int count = botClone.Count;
        // Exchange sort by descending CurrentPoint. Tied entries can end up in any relative order,
        // which is why the lookup also compares InitPlace.
        for (int i = 0; i < count - 1; i++)
        {
            for (int j = i + 1; j < count; j++)
            {
                if (botClone[i].CurrentPoint < botClone[j].CurrentPoint)
                {
                    var temp = botClone[i];
                    botClone[i] = botClone[j];
                    botClone[j] = temp;
                }
            }
        }
        PlayerPlaceInLeague = GetPlacePlayer(botClone, playerInfoLeague);
    }
    
    /// <summary>
    /// Relies on the first numberBot1 entries being the bot1 bots.
    /// </summary>
    public void                           Bot1UpdatePointTimeRate()
    {
        var count          = SerializedSingleton<GameManager>.Instance.gameConfig.numberBot1;
        for (int i = 0; i < count; i++)
        {
            botListLogicProfile[i].UpdatePointByTimeRate();
        }
        EventManager.Instance.Raise(botChangePointEvent);
    }

    public void                           Bot2UpdatePointByDay(int dayStartEvent)
    {
        // Excludes the last index so the player is never recalculated. It walks from numberBot1
        // over the bot2 entries.
        var count = botListLogicProfile.Count - 1;
        for (int i = SerializedSingleton<GameManager>.Instance.gameConfig.numberBot1; i < count; i++)
        {
            botListLogicProfile[i].Bot2CalculateStartPoint(dayStartEvent);
        }
        EventManager.Instance.Raise(botChangePointEvent);
    }

    public void                           Bot1UpdatePointPlayInMatch()
    {
        var count          = SerializedSingleton<GameManager>.Instance.gameConfig.numberBot1;
        for (int i = 0; i < count; i++)
        {
            botListLogicProfile[i].UpdatePointIntPlayMatch();
        }
        EventManager.Instance.Raise(botChangePointEvent);
    }

    public void Bot1PointEndOnlineEvent(int timeQuit, int timeFinishEvent, int interval)
    {
        // timeElapse counts whole intervals between quitting and the event's end, with interval
        // given in hours. A gap of 2.5 intervals gives 2, and an interval of 0 throws on division.
        var timeQuitGap = timeFinishEvent - timeQuit;
        int timeElapse =  timeQuitGap / (interval * TimeUtils.secondsPerHour);
        var count          = SerializedSingleton<GameManager>.Instance.gameConfig.numberBot1;
        for (int i = 0; i < count; i++)
        {
            botListLogicProfile[i].Bot1CanculateEndPoint(timeElapse);
        }
        EventManager.Instance.Raise(botChangePointEvent);
    }
    
    /// <summary>
    /// Saves every entry, including the player, without raising the change event.
    /// </summary>
    public void SaveBotLeagueData()
    {
        foreach (var botInfo in botListLogicProfile)
        {
            botInfo.SaveBotLeagueData();
        }
    }

    /// <summary>
    /// Logs one entry's place, name, points and end rank for debugging.
    /// </summary>
    private void ShowData(BotInfoOnlineEvent botInfo)
    {
        Debug.Log($"<color=cyan>Place:{botInfo.InitPlace} Name:{botInfo.Name}-->Point:{botInfo.CurrentPoint}-->EndRank:{botInfo.EndRank}</color>");
    }
}
