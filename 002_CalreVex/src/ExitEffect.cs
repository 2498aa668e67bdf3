/*
 * At Start, begins two endless yoyo tweens of 0.8 s each: the sprite fades toward alpha 0.1 and
 * back, and the exit transform bobs 0.15 units down and back.
 */
using DG.Tweening;
using UnityEngine;

public class ExitEffect : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _renderer;
    [SerializeField] private Transform _exitTrans;

    void Start()
    {
        var startY = _exitTrans.position.y;
        var endY = startY - 0.15f;

        _renderer.DOFade(0.1f, 0.8f).SetLoops(-1, LoopType.Yoyo);
        _exitTrans.DOMoveY(endY, 0.8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutSine);
    }
}
