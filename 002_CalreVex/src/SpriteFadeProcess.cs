using System;
using UnityEngine;

/// <summary>
/// Fades a sprite's alpha from what it shows when the delay ends to a target alpha.
/// </summary>
public class SpriteFadeProcess : ValtaRa.Process.InterpolationProcess
{
    private SpriteRenderer target;
    private float fromAlpha;
    private float toAlpha;

    public void SetInfo(SpriteRenderer target, float alpha, float duration, float delay, Action onComplete)
    {
        this.target = target;
        toAlpha = alpha;
        SetTiming(duration, delay, null, onComplete);
    }

    protected override void Begin()
    {
        if (target != null)
            fromAlpha = target.color.a;
    }

    protected override void Apply(float t)
    {
        if (target == null)
            return;
        Color color = target.color;
        color.a = fromAlpha + (toAlpha - fromAlpha) * t;
        target.color = color;
    }
}
