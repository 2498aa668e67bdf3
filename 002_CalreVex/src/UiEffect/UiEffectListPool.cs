/*
 * Hands out and takes back List<T> instances through one static UiEffectObjectPool per element
 * type T. The pool is created with no first callback and a second callback that clears the list it
 * receives.
 */
using UnityEngine.Events;
using System.Collections.Generic;

namespace UiEffect
{
    public static class UiEffectListPool<T>
    {
        static readonly UiEffectObjectPool<List<T>> s_ListPool = new UiEffectObjectPool<List<T>> (null, l => l.Clear ());

        public static List<T> Get ()
        {
            return s_ListPool.Get ();
        }

        public static void Release (List<T> toRelease)
        {
            s_ListPool.Release (toRelease);
        }
    }
}
