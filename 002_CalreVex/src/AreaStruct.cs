/*
 * Serializable wrapper holding a single Vector2 named area, storable by Unity's serializer.
 */
using System;
using UnityEngine;

[Serializable]
public struct AreaStruct
{
    public Vector2 area;
}
