/*
 * Creates and returns pooled guest objects through FastPoolManager, choosing each prefab from
 * guestList by a 1-based guest id. The same id must be used to create, preload and destroy a guest
 * so that each call reaches the same pool.
 */
using UnityEngine;
using ValtaRa.Utils;
[CreateAssetMenu(fileName = "Guest Pooler", menuName = "CalreVex/Guest Pooler", order = 1)]
public class GuestPooler : ScriptableObject
{
    [SerializeField]
    GameObject[] guestList;

    public GuestAIController InstantiateGuest(int guestId, Vector3 position, Transform parent = null, string name = null)
    {
        // Guest id 1 uses guestList[0], and an id of 0 or above the array length throws
        // IndexOutOfRangeException. The instance gets no rotation and a null parent.
        var t = FastPoolManager.GetPool(guestList[guestId - 1], true);
        return t.FastInstantiate(position, Quaternion.identity, null).GetComponent<GuestAIController>();
    }

    public void DestroyGuest(GuestAIController _guest)
    {
        // The pool is found from the guest's guestInfo.Id, so that value must equal the id used to
        // create the guest.
        var t = FastPoolManager.GetPool(guestList[_guest.guestInfo.Id - 1], true);
        t.FastDestroy(_guest.gameObject);
    }

    public void AddGuestPool(int guestId, int preloadCount = 1)
    {
        // An empty prefab slot is skipped, so no pool is made for that id.
        if(guestList[guestId - 1] != null)
        {
            FastPoolManager.CreatePool(guestList[guestId - 1], true, preloadCount, 0);
        }
    }

}
