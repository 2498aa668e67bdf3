using UnityEngine;

/// <summary>
/// Cached vectors named by value: One = (1,1,1), OneP5 = 1.5 in each axis, ZeroP2 = 0.2, P108 = 1.08;
/// One1..One3 mirror One into the other three quadrants. Plus allocation-free distance and lerp.
/// </summary>
public static class Vector3Utils
{
    public static readonly Vector3 Zero = new Vector3(0f, 0f, 0f);
    public static readonly Vector3 One = new Vector3(1f, 1f, 1f);
    public static readonly Vector3 One1 = new Vector3(-1f, 1f, 1f);
    public static readonly Vector3 One2 = new Vector3(-1f, -1f, 1f);
    public static readonly Vector3 One3 = new Vector3(1f, -1f, 1f);
    public static readonly Vector3 OneY = new Vector3(0f, 1f, 0f);
    public static readonly Vector3 ZeroP2 = new Vector3(0.2f, 0.2f, 0.2f);
    public static readonly Vector3 ZeroP3 = new Vector3(0.3f, 0.3f, 0.3f);
    public static readonly Vector3 OneP2 = new Vector3(1.2f, 1.2f, 1.2f);
    public static readonly Vector3 OneP3 = new Vector3(1.3f, 1.3f, 1.3f);
    public static readonly Vector3 OneP5 = new Vector3(1.5f, 1.5f, 1.5f);
    public static readonly Vector3 P108 = new Vector3(1.08f, 1.08f, 1.08f);
    /// <summary>A full turn about z.</summary>
    public static readonly Vector3 P360 = new Vector3(0f, 0f, 360f);

    public static float FastDistance(ref Vector3 a, ref Vector3 b)
    {
        float x = a.x - b.x, y = a.y - b.y, z = a.z - b.z;
        return Mathf.Sqrt(x * x + y * y + z * z);
    }

    public static void FastLerp(ref Vector3 from, ref Vector3 to, float t, ref Vector3 result)
    {
        result.x = from.x + (to.x - from.x) * t;
        result.y = from.y + (to.y - from.y) * t;
        result.z = from.z + (to.z - from.z) * t;
    }
}
