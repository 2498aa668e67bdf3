/*
 * Each step sets position or localPosition to a linear blend of the fixed from and to by the
 * curve-shaped t, without clamping. A curve leaving 0..1 therefore carries the transform past
 * either end.
 */
using System;
using UnityEngine;

/// <summary>
/// Moves a transform between two points, in world space or in its parent's space.
/// </summary>
public class TransformInterpolateProcess : ValtaRa.Process.InterpolationProcess
{
    private Transform target;
    private Vector3 from;
    private Vector3 to;
    private bool worldSpace;

    public void SetInfo(Transform target, Vector3 from, Vector3 to, float duration, bool worldSpace, float delay, AnimationCurve curve, Action onComplete)
    {
        this.target = target;
        this.from = from;
        this.to = to;
        this.worldSpace = worldSpace;
        SetTiming(duration, delay, curve, onComplete);
    }

    protected override void Apply(float t)
    {
        if (target == null)
            return;
        // For example, t 0.25 from (0,0,0) to (4,8,0) gives (1,2,0).
        Vector3 position = from + (to - from) * t;
        if (worldSpace)
            target.position = position;
        else
            target.localPosition = position;
    }
}
