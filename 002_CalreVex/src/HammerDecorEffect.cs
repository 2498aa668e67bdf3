/*
 * On enable, plays the Spine hammer animations in order: appear once, atk looping for two seconds,
 * then disappear once. Afterwards it returns itself to DecorationController's pooler as
 * DecorHammer.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class HammerDecorEffect : MonoBehaviour
{
    [SerializeField] private SkeletonAnimation spineAnimation;

    private void OnEnable()
    {
        StartCoroutine(PlayEffect());
    }

    private IEnumerator PlayEffect()
    {
        spineAnimation.loop = false;
        spineAnimation.AnimationName = "appear";

        // The waits are fixed times from WaitUtils and are not read from the lengths of the
        // animations.
        yield return WaitUtils.Wait0p4Sec;

        spineAnimation.loop = true;
        spineAnimation.AnimationName = "atk";

        yield return WaitUtils.Wait2Secs;

        spineAnimation.loop = false;
        spineAnimation.AnimationName = "disappear";

        yield return WaitUtils.Wait0p4Sec;

        DecorationController.Instance.Pooler.DestroyEffect(CalreVex.EffectType.DecorHammer, gameObject);
    }
}
