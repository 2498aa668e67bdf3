/*
 * PlayEffect activates the object, plays an Animator state by its hash and stores a callback.
 * FinishEffect runs that callback and then returns the object to the pooler.
 */
using System;
using UnityEngine;

public class IvyEffect : MonoBehaviour
{
    [SerializeField] Animator animator;

    Action onFinishAction;

    public void PlayEffect(int animationNameHash, Action _onFinishAction = null)
    {
        gameObject.SetActive(true);
        animator.Play(animationNameHash);
        onFinishAction = _onFinishAction;
    }

    public void FinishEffect()
    {
        onFinishAction?.Invoke();
        GameController.Instance.Pooler.DestroyIvyEffect(gameObject);
    }
}
