/*
 * Sizes a smoke particle effect to a given area, scaling emission with that area, and on request
 * stops it and hands it back to the decoration pooler after a wait.
 */
using System.Collections;
using UnityEngine;
public class SmokeEffect : Effect
{
    private ParticleSystem.ShapeModule shape;
    private ParticleSystem.EmissionModule emission;
    private void Start()
    {
    }
    public override void SetSize(float width, float height, float density = 1)
    {
        shape = particleSystem.shape;
        shape.scale = new Vector3(width, height);

        emission = particleSystem.emission;
        // Rate grows with area: width 4, height 2, density 1 gives 4 per second.
        emission.rateOverTime = density * width * height / 2;
        particleSystem.Play();
    }
    public void DestroySmoke()
    {
        StartCoroutine(IeDestroySmoke());
    }
    IEnumerator IeDestroySmoke()
    {
        // Stopping before the wait lets particles already emitted play out before the object is
        // handed back.
        particleSystem.Stop(true);
        yield return WaitUtils.Wait2Secs;
        SerializedSingleton<DecorationController>.Instance.Pooler.DestroyEffect(effectType, gameObject);
    }
}
