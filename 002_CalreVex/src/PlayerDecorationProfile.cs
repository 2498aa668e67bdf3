/*
 * Loads, holds and saves the player's decoration progress. It covers owned decor items, the
 * contents and state of each room slot, the current room's quests, guest counts, guest team
 * status, pending effect rewards for Type 1 guests, and counters for made and used boosters. The
 * constructor reads all of it from ObscuredPrefs, keyed by the ids in GameManager's static data.
 * Most mutators update a dictionary and write the matching pref key at once; the Make/Use counters
 * are written only by Save. AddGuestCount drives a chain through VIP rewards, guestpedia flags,
 * daily mission counters, experience and player level, raising events through EventManager.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using ValtaRa.Utils;
using System;

public class PlayerDecorationProfile
{
    /// <summary>
    /// Player items grouped by the category key of ClassifiedDecorItemDict. Each list holds the
    /// same PlayerDecorItem objects that decorItemDict holds by item id, so a change made through
    /// one map is seen through the other.
    /// </summary>
    private Dictionary<int, List<PlayerDecorItem>> decorItemTypeDict;
    private Dictionary<int, PlayerDecorItem> decorItemDict;
    /// <summary>
    /// Filled in GetDecorItemDict only for items whose eventId is 1.
    /// </summary>
    private Dictionary<int, List<PlayerDecorItem>> halloweenDecorItemTypeDict;
    private Dictionary<int, PlayerDecorItem> halloweenDecorItemDict;
    /// <summary>
    /// Room id, then slot id, to that slot's state and current item id.
    /// </summary>
    private Dictionary<int, Dictionary<int, PlayerDecorSlot>> roomDecorSlotDict;
    /// <summary>
    /// Quests of the room curQuestRoomId only, keyed by quest id.
    /// </summary>
    private Dictionary<int, PlayerSubQuestInfo> curRoomQuestDict;
    /// <summary>
    /// Guest id to count held, with one entry for every entry in GuestData.
    /// </summary>
    private Dictionary<int, int> guestCount;
    /// <summary>
    /// Guest id to the reward amount still pending, only for Type 1 guests whose effect has a
    /// nonzero TimeType.
    /// </summary>
    private Dictionary<int, int> guestEffectRewardDict;
    /// <summary>
    /// Team id to a status value; TotalGuestTeam counts the entries equal to 2.
    /// </summary>
    private Dictionary<int, int> guestTeamStatus;
    /// <summary>
    /// Items with a VideoPrice above zero that had no copies, remaining or used, when
    /// GetDecorItemDict ran; kept sorted.
    /// </summary>
    private List<PlayerDecorItem> videoDecorItemList;

    /// <summary>
    /// Defaults to room 1; written to prefs by the CurQuestRoomId setter.
    /// </summary>
    private ObscuredInt curQuestRoomId;
    private PlayerProfile baseProfile;
    //new guest event.
    NewGuestEvent newGuestEvent;
    /// <summary>
    /// The getter recomputes the total from every item, used plus remaining, and overwrites the
    /// backing field. For example, item A with 2 remaining and 1 used plus item B with 0 and 3
    /// gives 6. The setter stores the value and raises the event.
    /// </summary>
    public int TotalDecorItemDict
    {
        get
        {
            totalDecorItemDict = 0;
            foreach (var iter in this.DecorItemDict)
            {
                totalDecorItemDict += iter.Value.UsedQuantity;
                totalDecorItemDict += iter.Value.RemainingQuantity;
            }
            return totalDecorItemDict;
        }
        set
        {
            totalDecorItemDict = value;
            dictDecorTotalEvent.decorTotal = totalDecorItemDict;
            EventManager.Instance.Raise(dictDecorTotalEvent);
        }
    }
    private int totalDecorItemDict;

    /// <summary>
    /// Guest id, as a byte, to a flag byte; SetNewGuestStatus stores 1 when a guest is obtained for
    /// the first time.
    /// </summary>
    public Dictionary<byte, byte> NewGuestpedia {
        get {
            return newGuestpedia;
        }
        set {
			newGuestpedia = value;
		}
    }
    private Dictionary<byte, byte> newGuestpedia;
	

	/// <summary>
	/// The getter sums the counts of guests whose Type is 0 (the list named vipId holds those ids).
	/// AddGuestCount sets it to the sum over every guest not of Type 1, and the setter raises the
	/// event with that value.
	/// </summary>
	public ObscuredInt TotalGuest {
		get {
            int normalGuest = 0;
            int type = 0;
            // ToList runs the query once per get, so each Contains below scans a fixed list.
            var vipId = SerializedSingleton<GameManager>.Instance.GuestData.guestInfos.Where(x=> x.Type == type).Select(v => v.Id).ToList();

            foreach (var iter in this.GuestCount)
            {
                if (vipId.Contains(iter.Key))
                {
                    normalGuest += iter.Value;
                }
            }
			totalGuest = normalGuest;
			return totalGuest;
		}

		set {
			totalGuest = value;
            totalGuestEvent.guestTotal = totalGuest;
            EventManager.Instance.Raise(totalGuestEvent);
        }
	}
	private ObscuredInt totalGuest;

	/// <summary>
	/// The getter sums the counts of guests of Type 1. The query is not materialized, so each
	/// Contains reruns the Where over guestInfos.
	/// </summary>
	public ObscuredInt TotalVipGuest {
		get {
            int vipGuest = 0;
            int type = 1;
            var vipId = SerializedSingleton<GameManager>.Instance.GuestData.guestInfos.Where(x => x.Type == type).Select(v => v.Id);

            foreach (var iter in this.GuestCount)
            {
                if (vipId.Contains(iter.Key))
                {
                    vipGuest += iter.Value;
                }
            }
			totalVipGuest = vipGuest;
			return totalVipGuest;
		}

		set {
			totalVipGuest = value;
            totalVipGuestEvent.guestvipTotal = totalVipGuest;
            EventManager.Instance.Raise(totalVipGuestEvent);
        }
	}
	private ObscuredInt totalVipGuest;

	/// <summary>
	/// Counts teams whose status is 2; statuses {1:2, 2:0, 3:2} give 2.
	/// </summary>
	public ObscuredInt TotalGuestTeam {
		get {
			totalGuestTeam = 0;
            foreach (var iter in this.GuestTeamStatus)
            {
                if (iter.Value == 2)
                {
                    totalGuestTeam++;
                }
            }
			return totalGuestTeam;
		}

		set {
			totalGuestTeam = value;
            totalGuestTeamEvent.guestTeamTotal = totalGuestTeam;
            EventManager.Instance.Raise(totalGuestTeamEvent);
        }
	}
	private ObscuredInt totalGuestTeam;

	/// <summary>
	/// Plain counter, written to prefs only by Save.
	/// </summary>
	public int TotalMakeRocket {
		get {
			return totalMakeRocket;
		}

		set {
			totalMakeRocket = value;
		}
	}
	private int totalMakeRocket;

	/// <summary>
	/// Refuses any change that would leave the total at zero or below. With a total of 3, an added
	/// of -3 returns false and changes nothing, while -2 leaves 1; an added of 0 on a total of 0
	/// also returns false.
	/// </summary>
	public bool AddMakeRocket(int added)
	{
		if ((TotalMakeRocket + added) <= 0)
		{
			return false;
		}
		TotalMakeRocket += added;

        //Update Quest;
        baseProfile.DailyMissionProfile.AddBoosterInDayCount(7, added);
        return true;
	}

	public int TotalMakeBomb {
		get {
			return totalMakeBomb;
		}

		set {
			totalMakeBomb = value;
		}
	}
	private int totalMakeBomb;

	/// <summary>
	/// Same positive-result rule as AddMakeRocket, and it feeds the daily mission with 20.
	/// </summary>
	public bool AddlMakeBomb(int added)
	{
		if ((TotalMakeBomb + added) <= 0)
		{
			return false;
		}
		TotalMakeBomb += added;

        //Update Quest;
        baseProfile.DailyMissionProfile.AddBoosterInDayCount(20, added);

        return true;
	}


	public int TotalMakeRainbowBall {
		get {
			return totalMakeRainbowBall;
		}

		set {
			totalMakeRainbowBall = value;
		}
	}
	private int totalMakeRainbowBall;

	/// <summary>
	/// Same positive-result rule, and it feeds the daily mission with 22.
	/// </summary>
	public bool AddlMakeRainbowBall(int added)
	{
		if ((TotalMakeRainbowBall + added) <= 0)
		{
			return false;
		}
		TotalMakeRainbowBall += added;

        //Update Quest;
        baseProfile.DailyMissionProfile.AddBoosterInDayCount(22, added);

        return true;
	}

	/// <summary>
	/// Unlike the make counters, this setter raises an event, so each accepted add notifies
	/// listeners.
	/// </summary>
	public int TotalUseBooster {
		get {
			return totalUseBooster;
		}

		set {
			totalUseBooster = value;
            totalUseBoosterEvent.useBoosterTotal = totalUseBooster;
            EventManager.Instance.Raise(totalUseBoosterEvent);
        }
	}
	private int totalUseBooster;

	/// <summary>
	/// Same positive-result rule; the amount is also added to UseBoosterInDayCount.
	/// </summary>
	public bool AddlTotalUseBooster(int added)
	{
		if ((TotalUseBooster + added) <= 0)
		{
			return false;
		}
		TotalUseBooster += added;

        //Update Quest;
        baseProfile.DailyMissionProfile.UseBoosterInDayCount += added;
		return true;
	}

	public int TotalMakeBreakBox {
		get {
			return totalMakeBreakBox;
		}

		set {
			totalMakeBreakBox = value;
		}
	}
	private int totalMakeBreakBox;
	/// <summary>
	/// Same positive-result rule, with a default step of 1. It raises no event and updates no daily
	/// mission.
	/// </summary>
	public bool AddBreakBox(int added = 1)
	{
		if ((TotalMakeBreakBox + added) <= 0)
		{
			return false;
		}
		TotalMakeBreakBox += added;
		return true;
	}
	public int TotalMakeDynamite {
		get {
			return totalMakeDynamite;
		}

		set {
			totalMakeDynamite = value;
		}
	}
	private int totalMakeDynamite;
	/// <summary>
	/// Same rule again. Like the gnome and TNT adders below, it touches only the in-memory counter.
	/// </summary>
	public bool AddDynamite(int added)
	{
		if ((TotalMakeDynamite + added) <= 0)
		{
			return false;
		}
		TotalMakeDynamite += added;
		return true;
	}
	public int TotalMakeGnome {
		get {
			return totalMakeGnome;
		}

		set {
			totalMakeGnome = value;
		}
	}
	private int totalMakeGnome;
	public bool AddGnome(int added)
	{
		if ((TotalMakeGnome + added) <= 0)
		{
			return false;
		}
		TotalMakeGnome += added;
		return true;
	}
	public int TotalMakeTNT {
		get {
			return totalMakeTNT;
		}

		set {
			totalMakeTNT = value;
		}
	}
	private int totalMakeTNT;
	public bool AddTNT(int added)
	{
		if ((TotalMakeTNT + added) <= 0)
		{
			return false;
		}
		TotalMakeTNT += added;
		return true;
	}

	/// <summary>
	/// Read-only reference. Each call to GetDecorItemDict replaces it with a new map.
	/// </summary>
	public Dictionary<int, List<PlayerDecorItem>> DecorItemTypeDict
	{
		get { return decorItemTypeDict; }
	}

	/// <summary>
	/// The setter replaces only this map, so decorItemTypeDict may then refer to other item
	/// objects.
	/// </summary>
	public Dictionary<int, PlayerDecorItem> DecorItemDict
	{
		get { return decorItemDict; }
		set { decorItemDict = value; }
	}

    public Dictionary<int, List<PlayerDecorItem>> HalloweenDecorItemTypeDict
    {
        get { return halloweenDecorItemTypeDict; }
    }

    public Dictionary<int, PlayerDecorItem> HalloweenDecorItemDict
    {
        get { return halloweenDecorItemDict; }
        set { halloweenDecorItemDict = value; }
    }

    public List<PlayerDecorItem> VideoDecorItemList
    {
        get { return videoDecorItemList; }
    }

    public Dictionary<int, Dictionary<int, PlayerDecorSlot>> RoomDecorSlotDict
	{
		get { return roomDecorSlotDict; }
		set { roomDecorSlotDict = value; }
	}

	public Dictionary<int, PlayerSubQuestInfo> CurRoomQuestList
	{
		get { return curRoomQuestDict; }
		set { curRoomQuestDict = value; }
	}

	/// <summary>
	/// The setter writes a key not passed through GetPlayerPrefKey. It does not reload the quests;
	/// GetRoomQuestDict has to be called for that.
	/// </summary>
	public ObscuredInt CurQuestRoomId
	{
		get { return this.curQuestRoomId; }
		set {
			curQuestRoomId = value;
			ObscuredPrefs.SetInt(PlayerPrefParams.QUEST_ROOM, this.curQuestRoomId);
		}
	}

	public Dictionary<int, int> GuestCount
	{
		get { return guestCount; }
		set { guestCount = value; }
	}

	public Dictionary<int, int> GuestTeamStatus
	{
		get { return guestTeamStatus; }
		set { guestTeamStatus = value; }
	}

	public Dictionary<int, int> GuestEffectRewardDict
	{
		get { return guestEffectRewardDict; }
		set { guestEffectRewardDict = value; }
	}

	public PlayerDecorationProfile(PlayerProfile playerProfile)
	{
		// Must be read before GetRoomQuestDict, which looks up quests by this room id.
		curQuestRoomId = ObscuredPrefs.GetInt(PlayerPrefParams.QUEST_ROOM, 1);
		baseProfile = playerProfile;

		GetDecorItemDict();
		GetRoomDecorSlotDict();
		
		GetRoomQuestDict();

		// Must run before GetGuestRewardStatus, which iterates guestCount.
		GetGuestCount();
		GetGuestTeamStatus();

		GetGuestRewardStatus();

        NewGuest();
        // This single event object is reused by every AddGuestCount call.
        newGuestEvent = new NewGuestEvent();

        totalMakeBomb = ObscuredPrefs.GetInt(PlayerPrefParams.TOTAL_MAKE_BOMB_COUNT, 0);
		totalMakeRocket = ObscuredPrefs.GetInt(PlayerPrefParams.TOTAL_MAKE_ROCKET_COUNT, 0);
		totalMakeRainbowBall = ObscuredPrefs.GetInt(PlayerPrefParams.TOTAL_MAKE_RAINBOWBALL_COUNT, 0);
		totalUseBooster = ObscuredPrefs.GetInt(PlayerPrefParams.TOTAL_USE_BOOSTER_COUNT, 0);

		totalMakeBreakBox = ObscuredPrefs.GetInt(PlayerPrefParams.TOTAL_MAKE_BREAKBOX_COUNT, 0);
		totalMakeDynamite = ObscuredPrefs.GetInt(PlayerPrefParams.TOTAL_MAKE_DYNAMITE_COUNT, 0);
		totalMakeGnome = ObscuredPrefs.GetInt(PlayerPrefParams.TOTAL_MAKE_GNOME_COUNT, 0);
        totalMakeTNT = ObscuredPrefs.GetInt(PlayerPrefParams.TOTAL_MAKE_TNT_COUNT, 0);
        // These event objects exist only from here on, so no setter that raises one may be called
        // earlier in the constructor.
        dictDecorTotalEvent = new TotalDecorItemDictEvent();
        totalGuestEvent = new TotalGuestEvent();
        totalGuestTeamEvent = new TotalGuestTeamEvent();
        totalVipGuestEvent = new TotalVipGuestEvent();
        totalUseBoosterEvent = new TotalUseBoosterEvent();
        guestpediaEvent  = new GuestpediaEvent();
    }
    TotalDecorItemDictEvent dictDecorTotalEvent;
    TotalGuestEvent totalGuestEvent;
    TotalVipGuestEvent totalVipGuestEvent;
    TotalGuestTeamEvent totalGuestTeamEvent;
    TotalUseBoosterEvent totalUseBoosterEvent;
    GuestpediaEvent guestpediaEvent;

    /// <summary>
    /// Writes only the eight counters; every other value is written when it changes.
    /// </summary>
    public void Save() {
		ObscuredPrefs.SetInt(PlayerPrefParams.TOTAL_MAKE_ROCKET_COUNT, this.totalMakeRocket);
		ObscuredPrefs.SetInt(PlayerPrefParams.TOTAL_MAKE_TNT_COUNT, this.totalMakeTNT);
		ObscuredPrefs.SetInt(PlayerPrefParams.TOTAL_MAKE_GNOME_COUNT, this.totalMakeGnome);
		ObscuredPrefs.SetInt(PlayerPrefParams.TOTAL_MAKE_DYNAMITE_COUNT, this.totalMakeDynamite);
		ObscuredPrefs.SetInt(PlayerPrefParams.TOTAL_MAKE_BREAKBOX_COUNT, this.totalMakeBreakBox);
		ObscuredPrefs.SetInt(PlayerPrefParams.TOTAL_MAKE_BOMB_COUNT, this.totalMakeBomb);
		ObscuredPrefs.SetInt(PlayerPrefParams.TOTAL_MAKE_RAINBOWBALL_COUNT, this.totalMakeRainbowBall);
		ObscuredPrefs.SetInt(PlayerPrefParams.TOTAL_USE_BOOSTER_COUNT, this.totalUseBooster);
	}
    /// <summary>
    /// Builds the guestpedia flags from prefs, defaulting to 0. Ids are cast to byte, so each guest
    /// id must stay below 256, or Add meets a duplicate key and throws.
    /// </summary>
    private void NewGuest() {
        newGuestpedia = new Dictionary<byte, byte>(SerializedSingleton<GameManager>.Instance.GuestData.guestInfos.Count);
        foreach (GuestInfo iterGuestInfo in SerializedSingleton<GameManager>.Instance.GuestData.guestInfos) {
            int guesPref = ObscuredPrefs.GetInt(baseProfile.GetPlayerPrefKey(new string[2] { PlayerPrefParams.GUEST_ITEM_ADD_NEW, iterGuestInfo.Id.ToString() }), 0);
            newGuestpedia.Add((byte)iterGuestInfo.Id, (byte)guesPref);
        }
    }
	/// <summary>
	/// One entry per static guest, with a missing pref read as 0; a repeated guest id would make
	/// Add throw.
	/// </summary>
	private void GetGuestCount()
	{
		guestCount = new Dictionary<int, int>(SerializedSingleton<GameManager>.Instance.GuestData.guestInfos.Count);

		foreach (GuestInfo iter in SerializedSingleton<GameManager>.Instance.GuestData.guestInfos)
		{
			int count = ObscuredPrefs.GetInt(baseProfile.GetPlayerPrefKey(new string[] {PlayerPrefParams.GUEST_ITEM_REMAINING, iter.Id.ToString()}), 0);
            guestCount.Add(iter.Id, count);
        }
	}

	/// <summary>
	/// One entry per static team, with a missing pref read as status 0.
	/// </summary>
	private void GetGuestTeamStatus()
	{
		guestTeamStatus = new Dictionary<int, int>(SerializedSingleton<GameManager>.Instance.GuestTeamData.guestTeamInfos.Count);

		foreach (GuestTeamInfo iter in SerializedSingleton<GameManager>.Instance.GuestTeamData.guestTeamInfos)
		{
			int status = ObscuredPrefs.GetInt(baseProfile.GetPlayerPrefKey(new string[] {PlayerPrefParams.GUEST_TEAM_STATUS, iter.Id.ToString()}), 0);
			guestTeamStatus.Add(iter.Id, status);
        }
	}

	/// <summary>
	/// Rebuilds pending rewards for Type 1 guests whose effect TimeType is 1. On the first load
	/// after midnight, with the last login before today's midnight, the amount restarts from the
	/// guest count. Otherwise the saved status is used, falling back to the count. Count 3 with
	/// saved 1 gives 3 on a new day and 1 on the same day. Zero amounts are left out.
	/// </summary>
	private void GetGuestRewardStatus()
	{
		guestEffectRewardDict = new Dictionary<int, int>(SerializedSingleton<GameManager>.Instance.GuestTeamData.guestTeamInfos.Count / 2);
		bool isNewDay = this.baseProfile.LastTimePlayerLogin < TimeUtils.GetMidnightTimeOfDate(UnbiasedTime.Instance.Now());
		foreach (var iter in this.guestCount)
		{
			// guestInfos is indexed by id minus 1, which needs ids numbered from 1 in list order;
			// guestEffectInfos is indexed the same way by EffectId.
			var iterGuestInfo = SerializedSingleton<GameManager>.Instance.GuestData.guestInfos[iter.Key - 1];
			if (iterGuestInfo.Type == 1)
			{
				// Only TimeType 1 is restored here, while AddGuestVipEffect adds rewards for any
				// nonzero TimeType.
				if (SerializedSingleton<GameManager>.Instance.GuestEffectData.guestEffectInfos[iterGuestInfo.EffectId - 1].TimeType == 1)
				{
					if (isNewDay)
					{
						if (iter.Value > 0)
						{
							guestEffectRewardDict.Add(iter.Key, iter.Value);
                        }
					}else
					{
						int status = ObscuredPrefs.GetInt(this.baseProfile.GetPlayerPrefKey(new string[] { PlayerPrefParams.GUEST_REWARD_STATUS,iter.Key.ToString() }), iter.Value);
                        if (status > 0)
                        {
                            guestEffectRewardDict.Add(iter.Key, status);
                        }
                    }

				}
			}
		}
		
	}

	/// <summary>
	/// Looks up the current room in RoomQuestDict, which throws if the room is absent. Done flags
	/// default to false, and a repeated quest id keeps its first entry.
	/// </summary>
	public void GetRoomQuestDict()
	{
		var questInfos = SerializedSingleton<GameManager>.Instance.ClassifiedQuestData.RoomQuestDict[this.curQuestRoomId];
		curRoomQuestDict = new Dictionary<int, PlayerSubQuestInfo>(questInfos.Count);
		for (int i = 0; i < questInfos.Count; ++i)
		{
			ObscuredBool isDone = ObscuredPrefs.GetBool(this.baseProfile.GetPlayerPrefKey(new string[] {PlayerPrefParams.QUEST_STATUS, questInfos[i].Id.ToString()}), false);
			PlayerSubQuestInfo playerRoomQuestInfo = new PlayerSubQuestInfo(questInfos[i], isDone);
			if (!curRoomQuestDict.ContainsKey(questInfos[i].Id)) {
				curRoomQuestDict.Add(questInfos[i].Id, playerRoomQuestInfo);
			}
		}
	}

	/// <summary>
	/// Loads each slot's state and current item id, 0 when none is saved. The default state is 1,
	/// or 0 when the slot type's RequiredLevel is above the player level; level 3 against
	/// RequiredLevel 5 gives 0. The default applies only until a state is saved, so a later
	/// level-up alone does not change a loaded state.
	/// </summary>
	public void GetRoomDecorSlotDict()
	{
		RoomInfoData roomData = SerializedSingleton<GameManager>.Instance.RoomData;
		roomDecorSlotDict = new Dictionary<int, Dictionary<int, PlayerDecorSlot>>(roomData.roomInfos.Count);

		foreach (RoomDecorSlotInfo iter in SerializedSingleton<GameManager>.Instance.roomDecorSlotData.roomDecorSlotInfos)
		{
			if (!roomDecorSlotDict.ContainsKey(iter.RoomId))
			{
				roomDecorSlotDict.Add(iter.RoomId, new Dictionary<int, PlayerDecorSlot>(10));
			}

			string key = baseProfile.GetPlayerPrefKey(new string[] {PlayerPrefParams.DECOR_SLOT_STATE, iter.RoomId.ToString(), iter.Id.ToString()});
			DecorSlotInfo decorSlotData = SerializedSingleton<GameManager>.Instance.DecorSlotData.decorSlotInfos[iter.DecorSlotType - 1];
			int defaultStateValue = 1;
			
			if (decorSlotData.RequiredLevel > this.baseProfile.PlayerLevel)
			{
				defaultStateValue = 0;
			}

			// The stored int passes through byte before becoming the enum, so only its low 8 bits
			// count.
			CalreVex.DecorSlotState stateValue = (CalreVex.DecorSlotState)(byte)ObscuredPrefs.GetInt(key, defaultStateValue);

			int decorItemId = ObscuredPrefs.GetInt(this.baseProfile.GetPlayerPrefKey(new string[] {PlayerPrefParams.DECOR_SLOT_CUR_ITEM, iter.RoomId.ToString(), iter.Id.ToString()}), 0);
						

			roomDecorSlotDict[iter.RoomId].Add(iter.Id, new PlayerDecorSlot(stateValue, decorItemId));
        }
	}

	/// <summary>
	/// Creates one PlayerDecorItem per static item with its saved remaining and used counts. It is
	/// shared by the category list, decorItemDict and, where selected, the event and video
	/// collections.
	/// </summary>
	public void GetDecorItemDict()
	{
		decorItemTypeDict = new Dictionary<int, List<PlayerDecorItem>>(SerializedSingleton<GameManager>.Instance.ClassifiedDecorItemData.ClassifiedDecorItemDict.Count);
		decorItemDict = new Dictionary<int, PlayerDecorItem>(SerializedSingleton<GameManager>.Instance.ClassifiedDecorItemData.DecorItemDict.Count);

        halloweenDecorItemDict = new Dictionary<int, PlayerDecorItem>(10);
        halloweenDecorItemTypeDict = new Dictionary<int, List<PlayerDecorItem>>(10);
        videoDecorItemList = new List<PlayerDecorItem>(16);


        foreach (var pair in SerializedSingleton<GameManager>.Instance.ClassifiedDecorItemData.ClassifiedDecorItemDict)
		{
			List<PlayerDecorItem> decorItems = new List<PlayerDecorItem>(pair.Value.Count);
			for (int i = 0; i < pair.Value.Count; ++i)
			{
                int remaining = ObscuredPrefs.GetInt(baseProfile.GetPlayerPrefKey(new string[] {
                    PlayerPrefParams.DECOR_ITEM_REMAINING,
                    pair.Value[i].Id.ToString() }), 0);

                 int used = ObscuredPrefs.GetInt(baseProfile.GetPlayerPrefKey(new string[] {
                     PlayerPrefParams.DECOR_ITEM_USED
                  ,pair.Value[i].Id.ToString() }), 0);
        
              
                PlayerDecorItem playerItem = new PlayerDecorItem(pair.Value[i], remaining, used); 
                
				decorItems.Add(playerItem);
				decorItemDict.Add(pair.Value[i].Id, playerItem);

                // For eventId 1, item 190 is kept out of the id map, but its category is still
                // recorded below.
                if (pair.Value[i].eventId == 1) 
                {
                    if (pair.Value[i].Id != 190) 
                    {
                        halloweenDecorItemDict.Add(pair.Value[i].Id, playerItem);
                    }
                    // Stores the whole category list by reference, including items with other
                    // eventIds. The list goes on filling as the loop continues.
                    halloweenDecorItemTypeDict[pair.Key] = decorItems;
                }
                // Judged only at load; AddDecorItem does not remove an item from this list later.
                if (pair.Value[i].VideoPrice > 0 && remaining + used <= 0) {
                    videoDecorItemList.Add(playerItem);
                }
            }
			decorItemTypeDict.Add(pair.Key, decorItems);
		}
        // Sorts by PlayerDecorItem's own default ordering.
        videoDecorItemList.Sort();
    }

	/// <summary>
	/// Returns false for an unknown id or for a change that would take remaining below zero; a drop
	/// to exactly zero is allowed. On success it writes remaining, raises the total event and adds
	/// the quantity to CollectDecorInDayCount, even when negative.
	/// </summary>
	public bool AddDecorItem(int itemId, int quantity = 1)
	{
		if (!decorItemDict.ContainsKey(itemId))
		{
			return false;
		}
		if (decorItemDict[itemId].RemainingQuantity + quantity < 0)
		{
			return false;
		}

		decorItemDict[itemId].RemainingQuantity += quantity;
		ObscuredPrefs.SetInt(baseProfile.GetPlayerPrefKey(new string[] {PlayerPrefParams.DECOR_ITEM_REMAINING, itemId.ToString()}), decorItemDict[itemId].RemainingQuantity);
		// The getter already counts the new copies: the event carries that total.
		TotalDecorItemDict = TotalDecorItemDict;
        baseProfile.DailyMissionProfile.CollectDecorInDayCount += quantity;
		return true;
	}

	/// <summary>
	/// Adds every guest listed in the item's Guests with its amount. An unknown item does nothing,
	/// and AddGuestCount results are ignored.
	/// </summary>
	public void AddGuestWithDecorBuildCompleted(int itemId)
	{
		if (!decorItemDict.ContainsKey(itemId))
		{
			return;
		}

		foreach (var iter in decorItemDict[itemId].BaseInfo.Guests)
		{
            AddGuestCount(iter.Key, (int)iter.Value);
		}
	}

	/// <summary>
	/// Grants copies only to an item with no gold or dollar price that was never used, and persists
	/// remaining. It raises no total event, and an unknown id throws KeyNotFoundException.
	/// </summary>
	public void AddRemainQuantity(int itemId, int quantity = 1)
	{
		if (decorItemDict[itemId].BaseInfo.GoldPrice <= 0 && decorItemDict[itemId].BaseInfo.dollarPrice <= 0 &&
				decorItemDict[itemId].BaseInfo.GoldPrice <= 0 && decorItemDict[itemId].UsedQuantity < 1 )
        {
			decorItemDict[itemId].RemainingQuantity += quantity;
			ObscuredPrefs.SetInt(baseProfile.GetPlayerPrefKey(new string[] {PlayerPrefParams.DECOR_ITEM_REMAINING, itemId.ToString()}), decorItemDict[itemId].RemainingQuantity);
		}
	}

	/// <summary>
	/// Passes the quantity to the first item in the category whose MoneyType is 0, then stops; if
	/// there is none, nothing changes. An unknown category throws.
	/// </summary>
	public void CheckAndAddRemainQuantity(int decorItemType, int quantity)
	{
		List<PlayerDecorItem> decorItemList = this.decorItemTypeDict[decorItemType];
		for (int i = 0; i < decorItemList.Count; i++)
        {
			if ((byte)decorItemList[i].MoneyType == 0)
			{
				this.AddRemainQuantity(decorItemList[i].BaseInfo.Id, quantity);
				return;
			}
		}
	}

	/// <summary>
	/// Moves the quantity from remaining to used and persists both. A negative quantity moves it
	/// back: remaining 0 and used 1 with -1 become 1 and 0. Only remaining is checked against zero.
	/// </summary>
	public bool UseDecorItem(int itemId, int quantity = 1)
	{
		if (!this.decorItemDict.ContainsKey(itemId))
		{
			return false;
		}
		if (this.decorItemDict[itemId].RemainingQuantity - quantity < 0)
		{
			return false;
		}
		this.decorItemDict[itemId].RemainingQuantity -= quantity;
		ObscuredPrefs.SetInt(this.baseProfile.GetPlayerPrefKey(new string[] {PlayerPrefParams.DECOR_ITEM_REMAINING, itemId.ToString()}), this.decorItemDict[itemId].RemainingQuantity);
		this.decorItemDict[itemId].UsedQuantity += quantity;
		ObscuredPrefs.SetInt(this.baseProfile.GetPlayerPrefKey(new string[]  {PlayerPrefParams.DECOR_ITEM_USED, itemId.ToString()}), this.decorItemDict[itemId].UsedQuantity);
		return true;
	}

	/// <summary>
	/// Returns FailSameItem when the slot already holds newItemId. Otherwise it consumes one new
	/// item and, on success, returns one copy of the current item and records the new item id. When
	/// isBuy is set it also stores a build end time. The result is then chosen, and a pending build
	/// time comes first.
	/// </summary>
	public CalreVex.DecorateResult DecorateSlot(int roomId, int slotId, int curItemId, int newItemId, bool isBuy)
	{
		if (this.roomDecorSlotDict[roomId][slotId].CurItemId == newItemId)
		{
			return CalreVex.DecorateResult.FailSameItem;
		}
        DateTime timeNow = UnbiasedTime.Instance.Now();

        bool isSuccess;
        long createTimeDouble;
        isSuccess = this.UseDecorItem(newItemId);

		if (isSuccess)
		{
			// Quantity -1 returns one copy from used to remaining; its result is ignored.
			this.UseDecorItem(curItemId, -1);
            this.roomDecorSlotDict[roomId][slotId].CurItemId = newItemId;
			ObscuredPrefs.SetInt(this.baseProfile.GetPlayerPrefKey(new string[] {
                PlayerPrefParams.DECOR_SLOT_CUR_ITEM, roomId.ToString(), slotId.ToString() }), newItemId);
			if (isBuy)
			{
                // End time in seconds: now 1000 with CompleteTime 60 stores 1060.
                long buildTime = TimeUtils.ConvertToTimeInSecond(timeNow) + this.decorItemDict[newItemId].BaseInfo.CompleteTime;
                SetTimeDecorRaced(this.decorItemDict[newItemId].BaseInfo.DecorSlotType, slotId, buildTime);
			}
		}
        
        createTimeDouble = TimeUtils.ConvertToTimeInSecond(timeNow);
		// Reads the stored time for the new item's slot type and this slot id, whether or not the
		// item was consumed. With 1060 stored and now 1000, 60 is above zero, so the result is
		// Raced. This takes priority over both Success and FailNotEnoughItem.
		if (SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.GetTimeDecorRaced(this.decorItemDict[newItemId].BaseInfo.DecorSlotType, slotId) - createTimeDouble > 0L)
		{
			return CalreVex.DecorateResult.Raced;
		}
		if (isSuccess)
		{
			return CalreVex.DecorateResult.Success;
		}
		return CalreVex.DecorateResult.FailNotEnoughItem;
	}

    /// <summary>
    /// Keyed by slot type and slot id without the room id. The default time of 0 leaves no pending
    /// build for GetTimeDecorRaced.
    /// </summary>
    public void SetTimeDecorRaced(int DecorSlotType, int roomSlotId, long time = 0)
    {
        ObscuredPrefs.SetLong(
            this.baseProfile.GetPlayerPrefKey(new string[] { PlayerPrefParams.DECOR_ITEM_TIME_RACED, DecorSlotType.ToString(), roomSlotId.ToString() })
            , time);
    }

    /// <summary>
    /// Stores an absolute time, now plus the delay in seconds.
    /// </summary>
    public void SetTimeShowButtonWatchVideo(long timeShowVideo)
    {
        long current = TimeUtils.ConvertToTimeInSecond(UnbiasedTime.Instance.Now()) + timeShowVideo;
        ObscuredPrefs.SetLong(PlayerPrefParams.PLAYER_PREF_SHOW_WATCH_VIDEO_AFFTER_3_TIME, current);
    }

    /// <summary>
    /// Seconds left before that time: stored 1500 with now 1200 gives 300; it gives 0 once passed
    /// or when never set.
    /// </summary>
    public long GetTimeShowButtonWatchVideo()
    {
        long time = ObscuredPrefs.GetLong(PlayerPrefParams.PLAYER_PREF_SHOW_WATCH_VIDEO_AFFTER_3_TIME, 0L);
        long current = TimeUtils.ConvertToTimeInSecond(UnbiasedTime.Instance.Now());
        if(time <= current)
        {
            return 0;
        }
        return time - current;
    }

    public long GetTimeDecorRaced(int DecorSlotType, int roomSlotId)
    {
        return ObscuredPrefs.GetLong(this.baseProfile.GetPlayerPrefKey(new string[] { PlayerPrefParams.DECOR_ITEM_TIME_RACED, DecorSlotType.ToString(), roomSlotId.ToString() }), 0L);
    }

	/// <summary>
	/// Throws for an unknown room or slot; the state is stored as a byte.
	/// </summary>
	public void ChangeStateDecorSlot(int roomId, int slotId, CalreVex.DecorSlotState newState)
	{
		this.roomDecorSlotDict[roomId][slotId].State = newState;
		ObscuredPrefs.SetInt(this.baseProfile.GetPlayerPrefKey(new string[] {PlayerPrefParams.DECOR_SLOT_STATE, roomId.ToString(), slotId.ToString()}), (byte)newState);
	}

	/// <summary>
	/// Only quests of the current room are in the map; any other id throws.
	/// </summary>
	public void CompleteQuest(int questId)
	{
		this.curRoomQuestDict[questId].IsDone = true;
		ObscuredPrefs.SetBool(this.baseProfile.GetPlayerPrefKey(new string[] {PlayerPrefParams.QUEST_STATUS, questId.ToString()}), this.curRoomQuestDict[questId].IsDone);
	}

	/// <summary>
	/// Returns the result of the last AddGuestCount only, so earlier failures are not reported. An
	/// item with no guests gives false, and an unknown item throws.
	/// </summary>
	public bool AddGuest(int itemId)
	{
		bool isSuccess = false;
		foreach (var iter in this.decorItemDict[itemId].BaseInfo.Guests)
		{
			isSuccess = AddGuestCount(iter.Key, (int)iter.Value);
		}
		return isSuccess;
	}

	/// <summary>
	/// Refuses an unknown guest or a count that would drop below zero; reaching exactly zero is
	/// allowed.
	/// </summary>
	public bool AddGuestCount(int guestId, int quantity = 1)
	{
		if (!this.GuestCount.ContainsKey(guestId))
		{
			return false;
		}
		if (this.GuestCount[guestId] + quantity < 0)
		{
			return false;
        }
        newGuestEvent.isNewGuest = false;
        // isNewGuest is true only when a Type 1 guest had a count of zero or less before this
        // call.
        if (this.GuestCount[guestId] <= 0 && SerializedSingleton<GameManager>.Instance.GuestData.guestInfos[guestId - 1].Type == 1)
        {
            newGuestEvent.isNewGuest = true;
        }
        this.GuestCount[guestId] += quantity;
		
		ObscuredPrefs.SetInt(baseProfile.GetPlayerPrefKey(new string[] {PlayerPrefParams.GUEST_ITEM_REMAINING, guestId.ToString()}), this.GuestCount[guestId]);

		// Rewards are added before the event is raised, so listeners see them.
		AddGuestVipEffect(guestId, quantity);
        newGuestEvent.GuestId = guestId;
        newGuestEvent.Quantity = quantity;
        EventManager.Instance.Raise(newGuestEvent);

        // Recomputes both totals over all guests, Type 1 against every other type.
        int normalGuest = 0, vipGuest = 0, typeVip = 1;
        var vipId = SerializedSingleton<GameManager>.Instance.GuestData.guestInfos.Where(x => x.Type == typeVip).Select(v => v.Id);
        foreach (var iter in this.GuestCount) {
            if (vipId.Contains(iter.Key)) {
                
				vipGuest += iter.Value;
            } else {
                normalGuest += iter.Value;
            }
        }
        // A previous count of 0 with a positive quantity marks the guest in the guestpedia, which
        // raises its event.
        if (this.GuestCount[guestId] - quantity == 0 && quantity > 0) {
            this.SetNewGuestStatus((byte)guestId, (byte)1);
        }
        if (vipId.Contains(guestId)) {
			baseProfile.DailyMissionProfile.CollectVipGuestInDayCount += quantity;
        } else {
			baseProfile.DailyMissionProfile.CollectGuestInDayCount += quantity;
        }
        // Each setter raises its own event.
        TotalVipGuest = vipGuest;
		TotalGuest = normalGuest;

		// Exp moves by the quantity. The scan starts at the current level's entry and takes the
		// Level of the entry before the first RequiredExp above Exp. With RequiredExp 0, 10 and 25
		// at levels 1 to 3 and level 2, Exp 26 breaks nowhere and newLevel stays 1, so nothing
		// changes.
		baseProfile.Exp += quantity;
		int newLevel = 1;
		for (int i = baseProfile.PlayerLevel - 1; i < SerializedSingleton<GameManager>.Instance.PlayerLevelData.playerLevelInfos.Count; ++i)
		{
			if ((long)baseProfile.Exp < SerializedSingleton<GameManager>.Instance.PlayerLevelData.playerLevelInfos[i].RequiredExp)
			{
				newLevel = SerializedSingleton<GameManager>.Instance.PlayerLevelData.playerLevelInfos[i - 1].Level;
				break;
			}
		}
		// The level only rises, and each rise is tracked as a user property.
		if (baseProfile.PlayerLevel < newLevel)
		{
			baseProfile.PlayerLevel = newLevel;
			baseProfile.IsPlayerLevelChange = true;

			TrackingManager.TrackUserProperty(TrackingUserProperty.User_Player_Level, newLevel.ToString());
		}
		return true;
	}

	/// <summary>
	/// Returns true for any Type 1 guest and false otherwise. Rewards accrue and are written only
	/// when the effect's TimeType is nonzero.
	/// </summary>
	public bool AddGuestVipEffect(int guestId, int quantity = 1)
	{
		GuestInfo guestInfo = SerializedSingleton<GameManager>.Instance.GuestData.guestInfos[guestId - 1];
		if (guestInfo.Type == 1)
		{
			if (SerializedSingleton<GameManager>.Instance.GuestEffectData.guestEffectInfos[guestInfo.EffectId - 1].TimeType != 0)
			{
				if (!GuestEffectRewardDict.ContainsKey(guestId))
				{
					GuestEffectRewardDict.Add(guestId, quantity);
				}else
				{
					GuestEffectRewardDict[guestId] += quantity;

                }
                
                ObscuredPrefs.SetInt(this.baseProfile.GetPlayerPrefKey(new string[] { PlayerPrefParams.GUEST_REWARD_STATUS, guestId.ToString() }), GuestEffectRewardDict[guestId]);
            }
            
			return true;
		}

		return false;
	}

	/// <summary>
	/// Subtracts the quantity, clamped at zero: pending 3 less 5 gives 0, and less 2 gives 1. The
	/// entry is kept at 0, not removed. Guests of other types return true with no change.
	/// </summary>
	public bool ReceiveGuestEffectReward(int guestId, int quantity)
	{
		if (SerializedSingleton<GameManager>.Instance.GuestData.guestInfos[guestId - 1].Type == 1)
		{
			if (!GuestEffectRewardDict.ContainsKey(guestId))
			{
				return false;
			}

			GuestEffectRewardDict[guestId] = quantity > GuestEffectRewardDict[guestId] ? 0 : GuestEffectRewardDict[guestId] - quantity;

            ObscuredPrefs.SetInt(this.baseProfile.GetPlayerPrefKey(new string[] { PlayerPrefParams.GUEST_REWARD_STATUS, guestId.ToString() }), GuestEffectRewardDict[guestId]);
        }

		return true;
	}

    /// <summary>
    /// Returns false for an unknown team id; otherwise it stores and writes the status.
    /// </summary>
    public bool SetGuestTeamStatus(int Id, int status = 0)
    {
        if (!GuestTeamStatus.ContainsKey(Id))
        {
            return false;
        }

        GuestTeamStatus[Id] = status;
        ObscuredPrefs.SetInt(baseProfile.GetPlayerPrefKey(new string[] {PlayerPrefParams.GUEST_TEAM_STATUS, Id.ToString()}), GuestTeamStatus[Id]);
        // The getter recounts teams with status 2 from the dictionary, which already holds this
        // one; the setter raises the event with that count.
        if (status == 2)
		{
            TotalGuestTeam = TotalGuestTeam;
        }
		return true;
	}

    /// <summary>
    /// Stores the flag, then counts the flags equal to 1 among Type 1 guests and among all others,
    /// and raises the event with both counts.
    /// </summary>
    public bool SetNewGuestStatus(byte Id, byte status = 0) {
        if (!newGuestpedia.ContainsKey(Id)) {
            return false;
        }

        newGuestpedia[Id] = status;
        ObscuredPrefs.SetInt(baseProfile.GetPlayerPrefKey(new string[] { PlayerPrefParams.GUEST_ITEM_ADD_NEW, Id.ToString() }), (int)newGuestpedia[Id]);
        int normalGuest = 0, vipGuest = 0, typeVip = 1;
        var vipId = SerializedSingleton<GameManager>.Instance.GuestData.guestInfos.Where(x => x.Type == typeVip).Select(v => v.Id);
        foreach (var iter in newGuestpedia) {
            if (vipId.Contains((int)iter.Key)) {

                vipGuest = iter.Value == (byte)1 ? vipGuest + 1 : vipGuest ;
            } else {
                normalGuest = iter.Value == (byte)1 ? normalGuest + 1 : normalGuest;
            }
        }
        guestpediaEvent.NormalCount = normalGuest;
        guestpediaEvent.VipCount = vipGuest;
        EventManager.Instance.Raise(guestpediaEvent);
        return true;
    }

	/// <summary>
	/// Goes through the property so the new room id is written; the quests are not reloaded here.
	/// </summary>
	public void RoomIncrease(int value = 1)
    {
		CurQuestRoomId = CurQuestRoomId + value;
    }

	/// <summary>
	/// True while the room id is below the room count: with 5 rooms, room 4 gives true and room 5
	/// gives false.
	/// </summary>
	public bool CheckRoomCount()
	{
		if (this.curQuestRoomId >= SerializedSingleton<DecorationController>.Instance.RoomDict.Count)
		{
			return false;
		}
		return true;
	}
}
