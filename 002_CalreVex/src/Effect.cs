using System.Collections;
using UnityEngine;

/// <summary>
/// Base of pooled visual effects. With a lifeTime above zero the effect goes back to its effectList
/// pool that many seconds after each enable; effects with no lifeTime are released by their owners.
/// </summary>
public class Effect : MonoBehaviour
{
    [SerializeField] protected CalreVex.EffectType effectType;
    [SerializeField] protected float lifeTime;
    [SerializeField] protected ParticleSystem particleSystem;

    protected WaitForSeconds waitToDestroy;

    public virtual void OnEnable()
    {
        if (lifeTime <= 0)
            return;
        if (waitToDestroy == null)
            waitToDestroy = new WaitForSeconds(lifeTime);
        StartCoroutine(WaitToDestroy());
    }

    public virtual IEnumerator WaitToDestroy()
    {
        yield return waitToDestroy;
        GameManager.Instance.Pooler.DestroyEffect(effectType, gameObject);
    }

    public virtual void SetSize(float width, float height, float density = 1f)
    {
    }
}
