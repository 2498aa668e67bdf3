/*
 * Sets localScale to a linear blend of from and to by the curve-shaped t, without clamping. For
 * example, from One to OneP2 at a curve value of 1.5 gives 1.3 per axis.
 */
using System;
using UnityEngine;

/// <summary>
/// Scales a transform's localScale from one value to another.
/// </summary>
public class TransformScaleProcess : ValtaRa.Process.InterpolationProcess
{
    private Transform target;
    private Vector3 from;
    private Vector3 to;

    public void SetInfo(Transform target, Vector3 from, Vector3 to, float duration, float delay, AnimationCurve curve, Action onComplete)
    {
        this.target = target;
        this.from = from;
        this.to = to;
        SetTiming(duration, delay, curve, onComplete);
    }

    protected override void Apply(float t)
    {
        // A destroyed target is skipped, but the process still runs to its end and fires its
        // callback.
        if (target != null)
            target.localScale = from + (to - from) * t;
    }
}
