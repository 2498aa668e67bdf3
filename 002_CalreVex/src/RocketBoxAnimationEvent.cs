/*
 * Component whose public methods play the open-box or finish particle effect, or stop both.
 * Stopping passes true and StopEmittingAndClear, so child systems stop as well and live particles
 * vanish at once.
 */
using UnityEngine;

public class RocketBoxAnimationEvent : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem openBoxEffect;
    [SerializeField]
    private ParticleSystem finishEffect;

    public void ShowOpenBoxEffect()
    {
        openBoxEffect.Play();
    }

    public void ShowFinishEffect()
    {
        finishEffect.Play();
    }

    public void StopEffect()
    {
        openBoxEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        finishEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }
}
