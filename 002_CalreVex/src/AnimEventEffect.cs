/*
 * Starts the inherited particle system and its children, and stops emission while letting live
 * particles finish.
 */
using Spine.Unity;
using UnityEngine;

public class AnimEventEffect : Effect
{
    public void PlayParticle()
    {
        particleSystem.Play(true);
    }

    public void StopParticle()
    {
        particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }
}
