/*
 * Implements an ice block whose front and back sprites change together as hits are taken, read
 * from parallel broken-sprite lists by the hits left.
 */
using DG.Tweening;
using CalreVex;
using System.Collections.Generic;
using UnityEngine;

public class Ice : Block
{
    [SerializeField] private SpriteRenderer backRenderer;
    [SerializeField] private List<Sprite> brokenBackSpriteList;

    public override void DoBreakAnimation()
    {
        // The index is hits left minus one, so 2 left shows entry 1, and counts past the end show
        // the last entry. brokenBackSpriteList needs at least as many entries as brokenSpriteList,
        // and at least 1 hit must be left here.
        if (curBreakTime -1 < brokenSpriteList.Count)
        {
            _renderer.sprite = brokenSpriteList[curBreakTime - 1];
            backRenderer.sprite = brokenBackSpriteList[curBreakTime - 1];
        }
        else
        {
            _renderer.sprite = brokenSpriteList[brokenSpriteList.Count - 1];
            backRenderer.sprite = brokenBackSpriteList[brokenBackSpriteList.Count - 1];
        }
    }
    
    public override void Disappear(float disappearTime)
    {
        base.Disappear(disappearTime);
        if (backRenderer != null)
        {
            // The back sprite fades over a fixed 0.3 s.
            backRenderer.DOFade(0,0.3f);
        }
    }

    public override void PlayBreakEffect()
    {
        // Always spawns the Ice break effect at this position.
        GameController.Instance.Pooler.InstantiateBlockBreakEffect(BlockType.Ice, transform.position);
    }
}
