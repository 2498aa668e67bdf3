/*
 * Declares a particle system, a distortion range of 10 to 30 by default, and renderer and material
 * fields; Awake and OnEnable do nothing.
 */
using UnityEngine;

public class DistortEffect : MonoBehaviour
{
    [SerializeField] ParticleSystem distortParticle;
    [SerializeField] float distortMin = 10f;
    [SerializeField] float distortMax = 30f;

    private ParticleSystemRenderer psr;
    private Material defaultMat;
    private Material curMat;


    void Awake()
    {
    }

    void OnEnable()
    {
    }
}
