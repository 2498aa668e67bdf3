/*
 * Schedules which guests walk into the rooms and ticks every guest each frame. Start counts owned
 * guests from the player's decoration profile, splitting VIP (type 1) from normal ids. It then
 * either seeds empty per-room lists in GameManager.RoomGuestDataDict along with a shuffled VIP
 * entrance queue, or respawns the saved guests. Every guestBusIntervalTime seconds a turn fills
 * free slots in room 0, first from the priority queue and then from a weighted random draw.
 * displayedGuestDict and curDisplayGuestQuantity track how many of each id are on screen, capped
 * by displayGuestQuantityMax; spawns raise them and GuestExitEvent lowers them.
 */
using System.Collections;
using System.Collections.Generic;
using com.my.AStarPathfinding;
using ValtaRa.Extensions;
using ValtaRa.WeightedRandomization;
using CalreVex;
using UnityEngine;

public class GuestManager : SerializedSingleton<GuestManager>
{
    /// <summary>
    /// Rooms by index; index 0 is where new guests enter, and list positions match the keys of
    /// RoomGuestDataDict.
    /// </summary>
    [SerializeField] private List<RoomGuestController> roomControllerDict;

    /// <summary>
    /// Per guest id, how many are currently shown in rooms; compared against the owned count from
    /// GuestCount.
    /// </summary>
    private Dictionary<int, int> displayedGuestDict;
    private Dictionary<int, int> vipGuestQuantityDict;
    private Dictionary<int, int> normalGuestQuantityDict;
    private int totalGuestQuantity;
    /// <summary>
    /// The smaller of the total owned guests and the config's guestDisplayMax.
    /// </summary>
    private int displayGuestQuantityMax;
    private int curDisplayGuestQuantity;

    private WeightedRandomizer<int> randomizer;
    private List<int> guestSpawnTurnList;

    private GameManager gameManager;
    
    /// <summary>
    /// Guest ids that enter before any random draw; filled with shuffled VIP copies at first setup
    /// and with newly added guests.
    /// </summary>
    private Queue<int> entrancePriorityQueue;
    
    private float timer;

    public bool IsPause { get; set; }
    
    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameManager.Instance;
        GetTotalGuestQuantity();
        // Cap example: owning 12 guests with guestDisplayMax 8 gives 8, while owning 5 gives 5.
        displayGuestQuantityMax = totalGuestQuantity > gameManager.gameConfig.guestDisplayMax
            ? gameManager.gameConfig.guestDisplayMax
            : totalGuestQuantity;
        
        guestSpawnTurnList = new List<int>(gameManager.gameConfig.commingGuestPerTurnMax);
        displayedGuestDict = new Dictionary<int, int>(gameManager.GuestData.guestInfos.Count);
        entrancePriorityQueue = new Queue<int>(gameManager.gameConfig.guestDisplayMax);

        curDisplayGuestQuantity = 0;
        InitRandomizer();
        
        IsPause = false;
        
        // Init guest spawn
        if (gameManager.RoomGuestDataDict == null)
        {
            // First setup: each room gets an empty list that it keeps by reference, so guest
            // entries and exits update the same lists.
            gameManager.RoomGuestDataDict = new Dictionary<int, List<int>>(roomControllerDict.Count);
            for (int i = 0; i < roomControllerDict.Count; i++)
            {
                gameManager.RoomGuestDataDict.Add(i, new List<int>(gameManager.gameConfig.gustPerRoomMax));
                roomControllerDict[i].InitSpawn(gameManager.RoomGuestDataDict[i], i);
            }
            
            // One entry per owned VIP copy, so a VIP id with count 3 is queued three times.
            List<int> guestIdList = new List<int>(50);
            foreach (KeyValuePair<int, int> pair in vipGuestQuantityDict)
            {
                for (int i = 0; i < pair.Value; i++)
                {
                    guestIdList.Add(pair.Key);
                }
            }

            if (guestIdList.Count > 0)
            {
                guestIdList.Shuffle();
                for (int i = 0; i < guestIdList.Count; i++)
                {
                    entrancePriorityQueue.Enqueue(guestIdList[i]);
                }
            }
        }
        else
        {
            // Saved lists exist, so each room respawns its guests from them.
            for (int i = 0; i < roomControllerDict.Count; i++)
            {
                roomControllerDict[i].InitSpawn(gameManager.RoomGuestDataDict[i], i);
                curDisplayGuestQuantity += gameManager.RoomGuestDataDict[i].Count;
            }
        }
    }

    private void OnEnable()
    {
        EventManager.Instance.AddListener<NewGuestEvent>(OnAddedNewGuest);
        EventManager.Instance.AddListener<GuestExitEvent>(OnGuestExited);
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<NewGuestEvent>(OnAddedNewGuest);
        EventManager.Instance.RemoveListener<GuestExitEvent>(OnGuestExited);
    }

    // Update is called once per frame
    private void Update()
    {
        // While paused, neither the bus timer nor any guest update runs.
        if (IsPause)
        {
            return;
        }

        timer += Time.deltaTime;
        
        // Reaching the interval resets the timer to zero, dropping any overshoot, then tries one
        // spawn turn.
        if(timer >= gameManager.gameConfig.guestBusIntervalTime)
        {
            timer = 0;
            CheckSpawnNewGuestTurn();
        }
        
        // MyUpdate mechanism
        for (int i = 0; i < roomControllerDict.Count; i++)
        {
            // Guests are updated through MyUpdate here and MyFixedUpdate below, room by room.
            for (int j = 0; j < roomControllerDict[i].GuestControllerList.Count; j++)
            {
                roomControllerDict[i].GuestControllerList[j].MyUpdate();
            }
        }
    }

    private void FixedUpdate()
    {
        if (IsPause)
        {
            return;
        }
        
        // MyFixedUpdate mechanism
        for (int i = 0; i < roomControllerDict.Count; i++)
        {
            for (int j = 0; j < roomControllerDict[i].GuestControllerList.Count; j++)
            {
                roomControllerDict[i].GuestControllerList[j].MyFixedUpdate();
            }
        }
    }

    public RoomGuestController GetOtherRoomToGo(int guestId, RoomGuestController curRoom)
    {
        // CurQuestRoomId is treated as the number of rooms in use; with fewer than 2 there is
        // nowhere else to go.
        int curRoomQuantity = (int)gameManager.PlayerProfile.DecorationProfile.CurQuestRoomId;
        if(curRoomQuantity <= 1)
        {
            return null;
        }
        
        // Random.Range with ints excludes the upper bound, so room 0 is never picked; with 3 rooms
        // the result is 1 or 2.
        int anotherRoomIndex = Random.Range(1, curRoomQuantity);
        int checkTimes = 0;
        // Redraws up to three times while the pick equals the current room.
        while (anotherRoomIndex == curRoom.Index)
        {
            anotherRoomIndex = Random.Range(1, curRoomQuantity);
            if (anotherRoomIndex != curRoom.Index && roomControllerDict[anotherRoomIndex].GetRemainingGuestSlot() > 0 
                && roomControllerDict[anotherRoomIndex].GetGuestCountInRoom(guestId) < 2)
            {
                break;
            }
            
            checkTimes++;
            if (checkTimes >= 3)
            {
                break;
            }
        }
        
        if(anotherRoomIndex == curRoom.Index)
        {
            return null;
        }

        // Still returns null if the chosen room is full or already holds more than two guests with
        // this id.
        if (roomControllerDict[anotherRoomIndex].GetRemainingGuestSlot() <= 0 
            || roomControllerDict[anotherRoomIndex].GetGuestCountInRoom(guestId) > 2)
        {
            return null;
        }
        
        return roomControllerDict[anotherRoomIndex];
    }
    
    private void OnAddedNewGuest(NewGuestEvent eventData)
    {
        // The quantity joins the total and the id's VIP or normal tally, chosen by its
        // GuestInfo.Type.
        totalGuestQuantity += eventData.Quantity;
        // Guest ids start at 1, so id n reads guestInfos[n - 1].
        GuestInfo guestInfo = GameManager.Instance.GuestData.guestInfos[eventData.GuestId - 1];
        if (guestInfo.Type == 1)
        {
            vipGuestQuantityDict[eventData.GuestId] += eventData.Quantity;
        }
        else
        {
            normalGuestQuantityDict[eventData.GuestId] += eventData.Quantity;
        }

        if (guestInfo.Type == 1)
        {
            // Re-registers the id in the randomizer with weight 10 for VIP guests and 15 for
            // normal guests.
            randomizer.AddOrUpdateValue(guestInfo.Id, 10);
        }
        else
        {
            randomizer.AddOrUpdateValue(guestInfo.Id, 15);
        }
        displayGuestQuantityMax = totalGuestQuantity > gameManager.gameConfig.guestDisplayMax
            ? gameManager.gameConfig.guestDisplayMax
            : totalGuestQuantity;

        // At most two copies per event join the entrance queue, whatever the guest type; a
        // quantity of 5 queues 2.
        int vipGuestEntranceNum = eventData.Quantity > 2 ? 2 : eventData.Quantity;
        for (int i = 0; i < vipGuestEntranceNum; i++)
        {
            entrancePriorityQueue.Enqueue(eventData.GuestId);
        }
    }

    private void OnGuestExited(GuestExitEvent eventData)
    {
        displayedGuestDict[eventData.GuestId]--;
        curDisplayGuestQuantity--;
        // List.Remove drops only the first matching id from the room's saved list.
        gameManager.RoomGuestDataDict[eventData.ExitedRoom].Remove(eventData.GuestId);
    }

    private void CheckSpawnNewGuestTurn()
    {
        guestSpawnTurnList.Clear();
        // Only room 0 receives new guests, so its free slots bound the turn.
        int emptySlotNumOnRoom = roomControllerDict[0].GetRemainingGuestSlot();
        if(emptySlotNumOnRoom <= 0)
        {
            return;
        }
        
        // Turn size is the smaller of commingGuestPerTurnMax and the free slots; for example, a
        // max of 3 with 2 free slots gives 2.
        int spawnNum = gameManager.gameConfig.commingGuestPerTurnMax < emptySlotNumOnRoom ?
            gameManager.gameConfig.commingGuestPerTurnMax : emptySlotNumOnRoom;
        int invalidTimes = 0;
        while (guestSpawnTurnList.Count < spawnNum)
        {
            // Stops as soon as the on-screen total reaches the display cap.
            if(curDisplayGuestQuantity >= displayGuestQuantityMax)
            {
                break;
            }

            // Queued ids go first and are counted on screen through AddGuestToDisplayDict.
            if (entrancePriorityQueue.Count > 0)
            {
                int guestId = entrancePriorityQueue.Dequeue();
                AddGuestToDisplayDict(guestId);
                guestSpawnTurnList.Add(guestId);
            }
            else
            {
                int randomGuestId = GetRandomGuest();
                // A non-positive id from GetRandomGuest means no eligible guest, which ends the
                // turn.
                if (randomGuestId <= 0)
                {
                    break;
                }
                // Stops the same id from appearing twice in one turn; the guest was already
                // counted in GetRandomGuest, so a duplicate is uncounted here.
                if (!guestSpawnTurnList.Contains(randomGuestId))
                {
                    guestSpawnTurnList.Add(randomGuestId);
                }
                else
                {
                    displayedGuestDict[randomGuestId]--;
                    curDisplayGuestQuantity--;
                    invalidTimes++;
                }
            }
            
            // More than 10 repeated draws end the turn, which bounds the loop.
            if (invalidTimes > 10)
            {
                break;
            }
        }

        if (guestSpawnTurnList.Count > 0)
        {
            // The coroutine runs on this manager while room 0 spawns the ids with a delay between
            // each.
            StartCoroutine(roomControllerDict[0].SpawnNewGuest(guestSpawnTurnList));
        }
    }

    private void GetTotalGuestQuantity()
    {
        totalGuestQuantity = 0;
        vipGuestQuantityDict =
            new Dictionary<int, int>(gameManager.PlayerProfile.DecorationProfile.GuestCount.Count / 2);
        normalGuestQuantityDict =
            new Dictionary<int, int>(gameManager.PlayerProfile.DecorationProfile.GuestCount.Count / 2);
        // GuestCount maps guest id to owned quantity; each id goes to the VIP or normal dictionary
        // according to GuestInfo.Type.
        foreach (KeyValuePair<int,int> pair in gameManager.PlayerProfile.DecorationProfile.GuestCount)
        {
            totalGuestQuantity += pair.Value;
            if (gameManager.GuestData.guestInfos[pair.Key - 1].Type == 1)
            {
                vipGuestQuantityDict.Add(pair.Key, pair.Value);
            }
            else
            {
                normalGuestQuantityDict.Add(pair.Key, pair.Value);
            }
        }
    }
    
    private void InitRandomizer()
    {
        // Ids with no owned copies are left out; at this point VIP ids weigh 15 and normal ids 10.
        randomizer = new WeightedRandomizer<int>(20);
        foreach (KeyValuePair<int, int> pair in vipGuestQuantityDict)
        {
            if (pair.Value > 0)
            {
                randomizer.AddOrUpdateValue(pair.Key, 15);
            }
        }

        foreach (KeyValuePair<int, int> pair in normalGuestQuantityDict)
        {
            if (pair.Value > 0)
            {
                randomizer.AddOrUpdateValue(pair.Key, 10);
            }
        }
    }

    private int GetRandomGuest()
    {
        // The first draw only screens for a non-positive key and is then discarded; the loop below
        // draws again.
        int key = randomizer.GetRandom();
        if (key <= 0)
        {
            return key;
        }
        
        int invalidTimes = 0;

        // Redraws while room 0 already holds two of the id or every owned copy of it is already
        // shown.
        do
        {
            invalidTimes++;
            
            key = randomizer.GetRandom();
            if (!displayedGuestDict.ContainsKey(key))
            {
                displayedGuestDict.Add(key, 0);
            }

            // After more than 30 draws it gives up and returns 0.
            if (invalidTimes > 30)
            {
                key = 0;
                break;
            }
        } while (
            roomControllerDict[0].GetGuestCountInRoom(key) >= 2
            || displayedGuestDict[key] >= gameManager.PlayerProfile.DecorationProfile.GuestCount[key]);
        
        // A valid pick is counted on screen here, before the caller adds it to the turn.
        if (key > 0)
        {
            displayedGuestDict[key]++;
            curDisplayGuestQuantity++;
        }
        
        return key;
    }

    /// <summary>
    /// Also called from RoomGuestController when saved guests are respawned, so restored guests
    /// count toward the display cap.
    /// </summary>
    public void AddGuestToDisplayDict(int guestId)
    {
        if (!displayedGuestDict.ContainsKey(guestId))
        {
            displayedGuestDict.Add(guestId, 0);
        }
        displayedGuestDict[guestId]++;
        curDisplayGuestQuantity++;
    }
}
