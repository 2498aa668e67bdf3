/*
 * Game event that carries one grid point as a Vector2Int.
 */
using UnityEngine;

public class ExitPointListEvent : GameEvent
{
    public Vector2Int point { get; set; }
}
