/*
 * Turns particle hits into reward flights. When a particle of this system collides, a pooled fly
 * effect is spawned at the hit point and tweened for one second to the HUD level position. On
 * arrival a receive effect is shown there and the fly effect is returned to the pool.
 */
using System.Collections.Generic;
using DG.Tweening;
using CalreVex;
using UnityEngine;

public class ItemDecorFx : MonoBehaviour
{
    ParticleSystem particleSystem;
    List<ParticleCollisionEvent> pars;
    GameObject objCache;
    
    private void OnEnable()
    {
        particleSystem = GetComponent<ParticleSystem>();
        pars = new List<ParticleCollisionEvent>();
    }
    
    void OnParticleCollision(GameObject other)
    {
        // GetCollisionEvents fills pars for this collider and returns how many events it holds.
        if (particleSystem.GetCollisionEvents(other, pars) > 0)
        {
            // Only the first collision of the batch makes a fly effect; each flight keeps its own
            // effect and hands it to objCache when it lands.
            GameObject fly = GameManager.Instance.Pooler.InstantiateEffectGo(EffectType.DecorItemFly, pars[0].intersection);
            fly.transform.DOMove(TargetPosition(), 1f).OnComplete(() =>
            {
                objCache = fly;
                MoveComplete();
            });
        }
    }

    private Vector3 TargetPosition()
    {
        // The HUD point is projected to the screen with the UI camera, then back into the world
        // with the decor camera, reusing the screen depth as distance.
        Vector3 pos = DecorInputController.Instance.UiCamera.WorldToScreenPoint(MainMenuUIController.Instance.PlayerHudPanel.LevelPosition);
        return DecorInputController.Instance.DecorCamera.ScreenToWorldPoint(pos);
    }

    private void MoveComplete()
    {
        // The receive effect appears at the same target the flight aimed for.
        GameManager.Instance.Pooler.InstantiateEffectGo(EffectType.TargetBarReceive, TargetPosition());
        if (objCache != null)
        {
            GameManager.Instance.Pooler.DestroyEffect(EffectType.DecorItemFly, objCache);
        }
    }
}
