/*
 * Serializable treasure footprint made of a size and a list of grid cells; the copy constructor
 * gives the copy its own list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TreasureData
{
    public Vector2Int size;
    public List<Vector2Int> area;

    public TreasureData(TreasureData other)
    {
        size = other.size;
        area = new List<Vector2Int>(other.area);
    }

    public TreasureData()
    {
        size = Vector2Int.zero;
        area = new List<Vector2Int>();
    }
}
