/*
 * Game event that carries one integer key.
 */
using UnityEngine;

public class RemoveItemWallEvent : GameEvent
{
    public int Key { get; set; }
}
