using System;
using System.Collections.Generic;

namespace ValtaRa.Extensions
{
    public static class ListExtensions
    {
        /// <summary>
        /// Appends value when canAdd, keeping only the last maxCount entries.
        /// </summary>
        public static void AddValueToList<T>(this List<T> list, int maxCount, bool canAdd, T value)
        {
            if (!canAdd)
                return;
            list.Add(value);
            while (list.Count > maxCount)
                list.RemoveAt(0);
        }

        /// <summary>
        /// Appends the items not already in the list, in order.
        /// </summary>
        public static void AddRangeNoDuplicate<T>(this List<T> list, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                if (!list.Contains(item))
                    list.Add(item);
            }
        }

        /// <summary>
        /// Appends a path, skipping only an item equal to the one just before it, so a slot may be
        /// passed again later in the path.
        /// </summary>
        public static void AddRangeNoDuplicate2<T>(this List<T> list, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                if (list.Count == 0 || !EqualityComparer<T>.Default.Equals(list[list.Count - 1], item))
                    list.Add(item);
            }
        }

        /// <summary>
        /// Draws up to maxTry random items and returns the first that matches, else default; a
        /// matching item can be missed.
        /// </summary>
        public static T GetRandomItemInList<T>(this List<T> list, int maxTry, Func<T, bool> match)
        {
            if (list == null || list.Count == 0)
                return default;
            for (int i = 0; i < maxTry; i++)
            {
                T item = list[UnityEngine.Random.Range(0, list.Count)];
                if (match(item))
                    return item;
            }
            return default;
        }
    }
}
