using System.Collections.Generic;

namespace CalreVex
{
    /// <summary>
    /// In CalreVex because every caller imports it (some import ValtaRa.Extensions, others QuickEngine.Extensions).
    /// </summary>
    public static class ListShuffle
    {
        /// <summary>Fisher-Yates shuffle in place with UnityEngine.Random.</summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T swap = list[i];
                list[i] = list[j];
                list[j] = swap;
            }
        }
    }
}
