/*
 * Holds one room's path graph, entrances, exits and its live guests. GuestManager hands each room
 * its saved id list from GameManager.RoomGuestDataDict by reference, so ids added here also land
 * in the saved data. Saved guests are restored at random graph nodes, while new guests arrive at
 * random entrances one by one through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using com.my.AStarPathfinding;
using CalreVex;
using UnityEngine;

public class RoomGuestController : MonoBehaviour
{
    [SerializeField] private Graph pathGraph;
    [SerializeField] private Transform[] entrances;
    [SerializeField] private Transform[] exits;

    private List<GuestAIController> guestControllerList = new List<GuestAIController>();
    private List<int> guestIdList = new List<int>();
    /// <summary>
    /// True from the start of a spawn coroutine until a two-second wait after its last guest has
    /// finished.
    /// </summary>
    public bool IsSpawningNewGuest { get; set; }
    public Graph PathGraph => pathGraph;
    public Transform[] Entrances => entrances;
    public Transform[] Exits => exits;
    public int Index { get; set; }
    public List<GuestAIController> GuestControllerList { get => guestControllerList; set => guestControllerList = value; }
    public List<int> GuestIdList { get => guestIdList; set => guestIdList = value; }

    /// <summary>
    /// Yields WaitUtils.Wait0p3Sec between guests; a separate coroutine clears the flag afterwards.
    /// </summary>
    public IEnumerator SpawnNewGuest(List<int> guestSpawnTurnList)
    {
        IsSpawningNewGuest = true;
        for (int i = 0; i < guestSpawnTurnList.Count; i++)
        {
            SpawnGuestAtEntrance(guestSpawnTurnList[i]);
            yield return WaitUtils.Wait0p3Sec;
        }
        StartCoroutine(CoWaitGuestTurn());
    }
    
    private IEnumerator CoWaitGuestTurn()
    {
        yield return WaitUtils.Wait2Secs;
        IsSpawningNewGuest = false;
    }
    
    public void InitSpawn(List<int> _guestIdList, int index)
    {
        GuestIdList = _guestIdList;
        Index = index;
        // The ids are already in the list, so restored guests are spawned without being added
        // again.
        if (GuestIdList.Count <= 0)
        {
            return;
        }
        
        for (int i = 0; i < GuestIdList.Count; i++)
        {
            SpawnGuestAtRandomPos(GuestIdList[i]);
        }
    }

    public int GetRemainingGuestSlot()
    {
        // Free places are the config's per-room maximum minus the live guest controllers.
        return GameManager.Instance.gameConfig.gustPerRoomMax - guestControllerList.Count;
    }

    public Vector3 GetRandomEntrancePosition()
    {
        int index = Random.Range(0, entrances.Length);
        return entrances[index].position;
    }

    /// <summary>
    /// Counts live controllers whose guestInfo.Id equals the given id.
    /// </summary>
    public int GetGuestCountInRoom(int guestId)
    {
        int guestCount = 0;
        for (int i = 0; i < GuestControllerList.Count; i++)
        {
            if (guestControllerList[i].guestInfo.Id == guestId)
            {
                guestCount++;
            }
        }

        return guestCount;
    }
    
    private void SpawnGuestAtEntrance(int guestId)
    {
        int pointIndex = Random.Range(0, entrances.Length);
        SpawnGuest(guestId, entrances[pointIndex].position);
        // New guests are recorded in the shared id list, unlike restored ones.
        GuestIdList.Add(guestId);
    }

    private void SpawnGuestAtRandomPos(int guestId)
    {
        int pointIndex = Random.Range(0, pathGraph.nodeList.Count);
        SpawnGuest(guestId, pathGraph.nodeList[pointIndex].position);
        // Restored guests are registered with GuestManager so they count toward its display cap.
        GuestManager.Instance.AddGuestToDisplayDict(guestId);
    }

    private void SpawnGuest(int guestId, Vector3 position)
    {
        // The pool for this id is prepared before a guest is taken from it.
        GameManager.Instance.GuestPooler.AddGuestPool(guestId);
        GuestAIController guestController = GameManager.Instance.GuestPooler.InstantiateGuest(guestId, position);
        guestController.Init(this);
        GuestControllerList.Add(guestController);
    }
}
