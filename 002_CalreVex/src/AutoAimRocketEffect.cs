/*
 * Flies a pooled rocket effect toward a target Slot and breaks that slot when it arrives. SetInfo
 * arms the rocket with its target, starting rotation and starting speed. FixedUpdate then pushes
 * it along its local up axis at a speed that rises to maxSpeed, and after startHomingTime it turns
 * it toward the target. OnTriggerEnter2D reacts only to the target slot's own collider. Arrived
 * then plays the sound, spawns the firework effect, returns the rocket to the pool and breaks the
 * target.
 */
using UnityEngine;

public class AutoAimRocketEffect : Effect
{
    [SerializeField] float maxSpeed;
    [SerializeField] float startSpeed;
    [SerializeField] float acceleration;
    [SerializeField] float homingSensitivity;
    [SerializeField] float startHomingTime;
    [SerializeField] AudioClip explodeSound;

    /// <summary>
    /// Only SetInfo sets this to true and only Arrived sets it to false; FixedUpdate does nothing
    /// while it is false.
    /// </summary>
    public bool IsRunning { get; private set; }

    float speed;
    Slot target;
    Vector2 direction;
    float runningTime;
    float homingTIme;

    private void FixedUpdate()
    {
        if (IsRunning)
        {
            runningTime += Time.deltaTime;
            if (runningTime > startHomingTime)
            {
                homingTIme += Time.deltaTime;
                // The direction is recomputed every step, so the rocket keeps tracking a target
                // that moves.
                direction = target.transform.position - transform.position;

                // Dropping the x and y components leaves a rotation about the z axis only, which
                // keeps the sprite flat in the 2D plane.
                Quaternion rot = Quaternion.LookRotation(-direction, Vector3.forward);
                rot.x = 0.0f;
                rot.y = 0.0f;

                // The blend factor grows with homing time, so the turn tightens steadily. After
                // 1.5 s of homing it is 0.5, and from 3 s on Slerp snaps straight to the target
                // rotation.
                transform.rotation = Quaternion.Slerp(transform.rotation, rot, homingTIme / 3.0f);
            }
            else
            {
                homingTIme = 0;
            }

            // For example, with startSpeed 2 and acceleration 4, speed reaches 4 after 0.5 s, and
            // it stays capped at maxSpeed from then on.
            speed += acceleration * Time.deltaTime;
            if (speed > maxSpeed)
            {
                speed = maxSpeed;
            }

            transform.position += transform.up * speed * Time.deltaTime;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        try
        {
            if (collision.CompareTag("Slot") && target != null && collision.transform == target.transform)
            {
                Arrived();
            }
        }
        catch
        {
            Debug.LogError("collision.transform " + collision.transform);
            Debug.LogError(string.Format("target {0}:{1}", target.Col, target.Row));
            Debug.LogError("target.transform " + target.transform);
        }
    }

    public void SetInfo(Slot _target, Quaternion startRotation)
    {
        target = _target;
        transform.rotation = startRotation;
        speed = startSpeed;

        IsRunning = true;
        runningTime = 0;
        homingTIme = 0;
    }

    private void Arrived()
    {
        IsRunning = false;

        SoundController.Instance.PlayOneShot(explodeSound);
        GameController.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.FireworkDie, target.transform.position);

        // The target is still read after the rocket has gone back to the pool, so it is cleared
        // only as the last step.
        GameManager.Instance.Pooler.DestroyEffect(effectType, gameObject);
        target.BreakLogic.Break(CalreVex.SlotBreakCause.EffectChip, false, false);
        target = null;
    }

    Quaternion LookAt2D(Vector2 forward)
    {
        return Quaternion.Euler(0f, 0f, Mathf.Atan2(forward.y, forward.x) * Mathf.Rad2Deg);
    }
}
