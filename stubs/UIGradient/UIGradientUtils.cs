// Stand-in for Unity-UIGradient's helpers (global namespace), used by the tree's UITextGradient.
using UnityEngine;

public static class UIGradientUtils
{
    /// <summary>Where each vertex of a text quad sits in the unit square: top-left, top-right, bottom-right, bottom-left.</summary>
    public static readonly Vector2[] VerticePositions = { new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f), new Vector2(0f, 0f) };

    /// <summary>Rotates v by the angle whose cosine and sine are given.</summary>
    public static Vector2 Rotate(Vector2 v, float cos, float sin) => new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
}
