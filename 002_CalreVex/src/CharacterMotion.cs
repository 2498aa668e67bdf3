/*
 * Plays character animations through a child Animator, or through a child Spine SkeletonAnimation
 * when no Animator exists, and tweens the character's scale with DOTween.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class CharacterMotion : MonoBehaviour
{
    private Animator animator;
    private SkeletonAnimation spineAnim;

    void Start()
    {
        // Components are looked up only at Start and only when children exist; otherwise both stay
        // null and every SetAnim call does nothing.
        if(transform.childCount > 0)
        {
            animator = GetComponentInChildren<Animator>();
            spineAnim = GetComponentInChildren<SkeletonAnimation>();
        }
    }

    public void SetAnim(string animName)
    {
        // The literal text "null" means no animation; a real null argument throws on this call.
        if(!animName.Equals("null"))
        {
            if(animator != null)
            {            
                animator.SetTrigger(animName);
            }
            else if(spineAnim != null)
            {
                spineAnim.AnimationState.SetAnimation(0, animName, true);
            }
        }
    }

    public void SetAnim(int animName)
    {
        if(animator != null)
        {
            animator.SetTrigger(animName);
        }
        else if(spineAnim != null)
        {
            // Spine cannot use the hash, so any int plays Idle once on track 0, without looping.
            spineAnim.AnimationState.SetAnimation(0, "Idle", false);
        }
    }

    public void CharacterScale(Vector3 vtScale)
    {
        transform.DOScale(vtScale, 0.45f);
    }
}
