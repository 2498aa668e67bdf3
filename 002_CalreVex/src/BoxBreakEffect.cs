/*
 * After the base Effect's waitToDestroy yield, returns this box break effect to the pooler under
 * its breakType.
 */
using System.Collections;
using UnityEngine;

public class BoxBreakEffect : Effect
{
    [SerializeField] CalreVex.BoxBreakEffectType breakType;

    public override IEnumerator WaitToDestroy()
    {
        yield return waitToDestroy;
        GameManager.Instance.Pooler.DestroyBoxBreakEffect(breakType, gameObject);
    }
}
