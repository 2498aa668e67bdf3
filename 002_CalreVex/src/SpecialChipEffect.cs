/*
 * Moves a pooled special-chip effect in a straight line in a swipe direction, then returns it to
 * the pool. SetInfo sets the direction, rotation and timer and starts the run. Update moves the
 * effect at speed until moveTimeMax seconds pass, then hides the trail, and WaitToDestroy hands
 * the object back to the pooler after a short wait.
 */
using CalreVex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpecialChipEffect : MonoBehaviour
{
    [SerializeField] private float moveTimeMax = 2;
    [SerializeField] private float speed = 2;
    private SwipeDirection moveDirection;
    private Vector3 moveVector;
    [SerializeField] private EffectType type;
    [SerializeField] private GameObject trail;
    private float timer = 0;
    private Vector3 _rotation;
    private WaitForSeconds waitTime =WaitUtils.Wait0p3Sec;
    private bool isRunning = false;
    public void SetInfo(SwipeDirection direction )
    {
        this.moveDirection = direction;
        // Rotation about z is 0 for down, 90 for right, -90 for left and 180 for up. An unlisted
        // direction keeps the previous vector and rotation.
        switch (moveDirection)
        {
            case SwipeDirection.ToLeft:
            {
                moveVector = Vector3.left;
                _rotation.z = -90;
            }
            break;
            case SwipeDirection.ToRight:
            {
                moveVector = Vector3.right;
                _rotation.z = 90;
            }
            break;
            case SwipeDirection.ToTop:
            {
                moveVector = Vector3.up;
                _rotation.z = 180;
            }
            break;
            case SwipeDirection.ToBottom:
            {
                moveVector = Vector3.down;
                _rotation.z = 0;
            }
            break;
        }
        transform.rotation = Quaternion.Euler(_rotation);
        // Resetting the timer lets a pooled instance run again.
        timer = 0;
        isRunning = true;
        if(trail != null)
            trail.SetActive(true);
    }

    private void Update()
    {
        if(!isRunning)
            return;
        // Distance is about speed times moveTimeMax, 4 units with the defaults. The timer is
        // checked before it is increased, so the last frame can overshoot slightly.
        if(timer < moveTimeMax)
        {
            transform.position += moveVector * Time.deltaTime * speed;
            timer += Time.deltaTime;
        }
        else
        {
            // Clearing isRunning first stops later frames from starting WaitToDestroy again.
            isRunning = false;
            if(trail != null)
                trail.SetActive(false);
            StartCoroutine(WaitToDestroy());
        }
    }
    private IEnumerator WaitToDestroy()
    {
        yield return waitTime;
        Singleton<GameController>.Instance.Pooler.DestroyEffect(type,gameObject);
    }
}
