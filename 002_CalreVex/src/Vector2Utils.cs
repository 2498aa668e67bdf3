/*
 * Exposes Vector2.zero as a static field that assignment can change.
 */
using UnityEngine;

public static class Vector2Utils
{
    public static Vector2 Zero = Vector2.zero;
}
