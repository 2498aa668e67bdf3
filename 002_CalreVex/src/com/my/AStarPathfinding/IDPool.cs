/*
 * Keeps the free integer ids in a list used like a stack: ids are taken from the tail, returned
 * ids are appended there, and RemoveID reserves a specific id. The GetID overload with a bool
 * takes an id from a random position instead.
 */
using System.Collections.Generic;
using UnityEngine;
namespace com.my.AStarPathfinding
{
    [System.Serializable]
    public class IDPool
    {
        public const int EMPTY_POOL = -1;
        private const int MAX_ID_POOL = 1000;      //Maximum idPool
        private List<int> idPool;
        
        public IDPool (int size)
        {
            idPool = new List<int>();
            // Fills the list from size-1 down to 0, so the tail is 0. With size 3 the list is 2,
            // 1, 0 and GetID returns 0, then 1, then 2. A size of 0 or less gives an empty pool.
            for (int i = size - 1; i > -1; i--)
            {
                idPool.Add(i);
            }
        }

        public IDPool ()
        {
            idPool = new List<int>();
            for (int i = MAX_ID_POOL - 1; i > -1; i--)
            {
                idPool.Add(i);
            }
        }

        public int GetID ()
        {
            if (idPool.Count > 0)
            {
                int iD = idPool[idPool.Count - 1];
                idPool.RemoveAt(idPool.Count - 1);

                return iD;
            }

            return EMPTY_POOL;
        }

        public int GetID (bool isRandom)
        {
            if (idPool.Count > 0)
            {
                // Unity's integer Random.Range excludes its upper bound, so any index from 0 to
                // Count-1 can be picked.
                int randomIndex = Random.Range(0, idPool.Count);
                int iD = idPool[randomIndex];
                idPool.RemoveAt(randomIndex);

                return iD;
            }

            return EMPTY_POOL;
        }

        public void AddID (int id)
        {
            // An id that is already free is ignored, so returning it twice does not let it be
            // handed out twice.
            foreach (int iD in idPool)
            {
                if (iD == id)
                {
                    return;
                }
            }

            // The id is appended at the tail, so after AddID(5) the next GetID returns 5.
            idPool.Add(id);
        }

        public void RemoveID (int id)
        {   
            for (int i = 0; i < idPool.Count; i++)
            {
                if (idPool[i] == id)
                {
                    idPool.RemoveAt(i);
                    // Only the first match is removed. An id that is not in the pool changes
                    // nothing.
                    return;
                }
            }
        }

        public int GetSize ()
        {
            return idPool.Count;
        }
    }
}
