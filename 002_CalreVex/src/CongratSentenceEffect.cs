/*
 * Each time the object is enabled, it shows a random congratulation sprite and animates it with
 * processes taken from pools: a fade, a two-step scale and an upward move, all launched on the
 * shared Processor. Every process frees itself back to its pool in its own completion callback.
 * The end of the second scale step starts HideCongratulation. That coroutine fades and shrinks the
 * sprite, and the shrink's callback returns the object to the effect pooler, so the next enable
 * restarts the whole sequence.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class CongratSentenceEffect : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _renderer;
    /// <summary>
    /// This is the scale the pop-in starts from, applied again on every enable.
    /// </summary>
    [SerializeField] private Vector3 startScale = new Vector3(0.2f, 0.2f, 1f);
    
    void OnEnable()
    {
        ShowEffect();
    }

    void ShowEffect()
    {
        ShowCongratulation();
    }

    void ShowCongratulation()
    {
        _renderer.sprite = GameManager.Instance.SpriteCollection.GetRandomCongratSentence();
        // The scale is reset here because a pooled object comes back holding the small scale left
        // by the previous hide.
        transform.localScale = startScale;

        //Fade in
        SpriteFadeProcess fadeProcess = GameController.Instance.SpriteFadePool.Get();
        fadeProcess.SetInfo(_renderer, 1.0f, 0.5f, 0, () =>
        {
            GameController.Instance.SpriteFadePool.Free(fadeProcess);
        });
        GameManager.Instance.Processor.LaunchProcess(fadeProcess);

        //Scale up -> small -> scale to self
        TransformScaleProcess scaleProcess = GameController.Instance.TransformScalePool.Get();
        // This is the first scale step, from startScale to Vector3Utils.One over 0.2 s with no
        // ease curve.
        scaleProcess.SetInfo(transform, transform.localScale, Vector3Utils.One, 0.2f, 0, null, () =>
        {
            GameController.Instance.TransformScalePool.Free(scaleProcess);
        });
        TransformScaleProcess scaleProcess2 = GameController.Instance.TransformScalePool.Get();
        // The second step runs from One to OneP5 with an OutElastic curve. Its callback is the
        // only thing that starts the hide.
        scaleProcess2.SetInfo(transform, Vector3Utils.One, Vector3Utils.OneP5, 1.3f, 0.2f, GameManager.Instance.EaseCurveConfig.GetEaseCurve(EaseType.OutElastic), () =>
        {
            GameController.Instance.TransformScalePool.Free(scaleProcess2);
            StartCoroutine(HideCongratulation());
        });
        // Only the first scale process is launched directly; the second one reaches the Processor
        // solely through this Attach.
        scaleProcess.Attach(scaleProcess2);
        GameManager.Instance.Processor.LaunchProcess(scaleProcess);

        //Move up
        TransformInterpolateProcess moveProcess = GameController.Instance.TransformInterpolatePool.Get();
        // The move runs from the current position to one unit higher, alongside the scale
        // processes.
        moveProcess.SetInfo(transform, transform.position, transform.position + Vector3Utils.OneY, 0.8f, true, 0, GameManager.Instance.EaseCurveConfig.GetEaseCurve(EaseType.OutQuint), () =>
        {
            GameController.Instance.TransformInterpolatePool.Free(moveProcess);
        });
        GameManager.Instance.Processor.LaunchProcess(moveProcess);
    }

    IEnumerator HideCongratulation()
    {
        // Waiting one frame means the hide starts after the callback that launched it has
        // returned.
        yield return WaitUtils.WaitForFrame;

        //Fade out
        SpriteFadeProcess fadeProcess = GameController.Instance.SpriteFadePool.Get();
        fadeProcess.SetInfo(_renderer, 0, 0.3f, 0.2f, () =>
        {
            GameController.Instance.SpriteFadePool.Free(fadeProcess);
        });
        GameManager.Instance.Processor.LaunchProcess(fadeProcess);

        //Scale down
        TransformScaleProcess scaleProcess = GameController.Instance.TransformScalePool.Get();
        // The shrink starts from whatever scale the elastic step left and runs toward ZeroP2. Its
        // callback then pools the object as the CongratSentence effect.
        scaleProcess.SetInfo(transform, transform.localScale, Vector3Utils.ZeroP2, 0.5f, 0, GameManager.Instance.EaseCurveConfig.GetEaseCurve(EaseType.InBack), () =>
        {
            GameController.Instance.TransformScalePool.Free(scaleProcess);
            GameController.Instance.Pooler.DestroyEffect(CalreVex.EffectType.CongratSentence, gameObject);
        });
        GameManager.Instance.Processor.LaunchProcess(scaleProcess);
    }
}
