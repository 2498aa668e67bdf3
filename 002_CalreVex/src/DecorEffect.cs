/*
 * Waits on the base Effect's waitToDestroy, then returns this effect to DecorationController's
 * pooler rather than GameController's.
 */
using System.Collections;
using UnityEngine;

public class DecorEffect : Effect
{
    public override IEnumerator WaitToDestroy()
    {
        yield return waitToDestroy;
        DecorationController.Instance.Pooler.DestroyEffect(effectType, gameObject);
    }
}
