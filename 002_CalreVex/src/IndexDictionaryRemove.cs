/*
 * Game event that carries one integer key.
 */
using UnityEngine;

public class IndexDictionaryRemove : GameEvent
{
    public int Key { get; set; }
}
