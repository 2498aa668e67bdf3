/*
 * Declares a speed and three AnimationCurve settings; OnEnable only runs the base Effect setup,
 * and PlayShockWave only waits half a second.
 */
using System.Collections;
using UnityEngine;

public class DoubleRainbowExplosionEffect : Effect
{
    [SerializeField] float speed = 1f;
    [SerializeField] AnimationCurve radiusOverTime;
    [SerializeField] AnimationCurve amplitudeOverTime;
    [SerializeField] AnimationCurve waveSizeOverTime;

    public override void OnEnable()
    {
        base.OnEnable();
    }

    IEnumerator PlayShockWave()
    {
        yield return new WaitForSeconds(0.5f);
    }
}
