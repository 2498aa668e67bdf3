/*
 * Component whose ShowTrail plays a trail particle effect; it also keeps a LawnMover reference.
 */
using UnityEngine;

public class SodaCarAnimationEvent : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem trailEffect;
    [SerializeField]
    private LawnMover lawnMover;

    public void ShowTrail()
    {
        trailEffect.Play();
    }
}
