/*
 * A light beam sprite whose width grows from zero to a set width and then shrinks back, driven by
 * DOTween setting SpriteRenderer.size. SetSize stores the full width but starts the renderer at
 * zero width. StartEffect grows the beam over 0.5 s and then calls finishCallback. FinishEffect
 * shrinks it, hides the receive effect on destChip and returns the beam to the pooler, so it needs
 * StartEffect to have run first.
 */
using DG.Tweening;
using System;
using CalreVex;
using UnityEngine;

public class RainbowLightEffect : Effect
{
    [SerializeField] private SpriteRenderer _renderer;

    Vector2 _size = Vector2.zero;
    Vector2 startSize = Vector2.zero;
    private Vector2 offset = Vector2.zero;
    private Chip destChip;

    public override void SetSize(float width, float height, float density = 1.0f)
    {
        //override SpriteRender size when Pool.Get() default SetSize() is invoked
        _size.x = width;
        _size.y = height;

        // The height is applied at once and only the width animates, so the beam appears to extend
        // along its length.
        startSize.x = 0;
        startSize.y = height;
        _renderer.size = startSize;
    }

    public void SetRotation(Vector3 direction)
    {
        // This turns the sprite so that its local up axis points along the given direction.
        transform.localRotation = Quaternion.FromToRotation(Vector3.up, direction);
    }

    public void StartEffect(Chip _destChip, Action finishCallback)
    {
        destChip = _destChip;
        //render this effect until reach dest position (including expand lighting path)
        DOTween.To(x =>
        {
            // The same startSize vector is reused on every tween step; only x changes, and y keeps
            // the height set in SetSize.
            startSize.x = x;
            _renderer.size = startSize;
        }, 0, _size.x, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            finishCallback?.Invoke();
        });
    }

    public void FinishEffect()
    {
        //Render this effect until width = 0
        DOTween.To(x =>
        {
            startSize.x = x;
            _renderer.size = startSize;
        }, _size.x, 0, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            // destChip is used here before it is cleared, and is not read again until the next
            // StartEffect.
            destChip.HideRainbowLightReceiveEffect();
            GameController.Instance.Pooler.DestroyEffect(effectType, gameObject);
            destChip = null;
        });
    }
}
