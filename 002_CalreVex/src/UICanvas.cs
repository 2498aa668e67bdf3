/*
 * Base for canvases that fade in and out. Show(true) enables the canvas, scaler and interaction at
 * once, then fades in and calls OnEnableCanvas after a fixed wait. Show(false) fades out first and
 * disables everything only after that wait, then calls OnDisableCanvas. Awake caches the
 * components used by both paths.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Canvas))]
public abstract class UICanvas : MonoBehaviour
{
    protected CanvasGroup canvasGroup;

    protected Canvas canvas;

    protected CanvasScaler canvasScaler;

    protected bool isEnable = false;

    public Image background;

    public Animator _animator;

    protected void Awake()
    {
        canvas = GetComponent<Canvas>();
        canvasScaler = GetComponent<CanvasScaler>();
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void Show(bool isShown)
    {
        if (isShown)
        {
            StartCoroutine(WaitForActive());
        }
        else
        {
            StartCoroutine(WaitForDeactive());
        }
    }

    protected void Update()
    {
        bool enabled = this.canvas.enabled;
    }

    public virtual void OnEnableCanvas()
    {
    }

    public virtual void OnDisableCanvas()
    {
    }

    private IEnumerator WaitForDeactive()
    {
        background.CrossFadeAlpha(0f, 0.4f, ignoreTimeScale: false);
        canvasGroup.DOFade(0f, 0.2f);
        // The animator is optional; without one only the fades play.
        if ((bool)_animator)
        {
            _animator.Play("Close");
        }

        // The wait matches the 0.4-second background fade, so the canvas is switched off only
        // after it has faded out.
        yield return WaitUtils.Wait0p4Sec;
        background.gameObject.SetActive(false);
        canvas.enabled = false;
        canvasScaler.enabled = false;
        canvasGroup.interactable = false;
        isEnable = false;
        OnDisableCanvas();
    }

    private IEnumerator WaitForActive()
    {
        canvas.enabled = true;
        canvasScaler.enabled = true;
        canvasGroup.interactable = true;
        isEnable = true;
        background.gameObject.SetActive(true);
        // Alpha is forced to 0 first so the fade-in always starts from transparent, even if the
        // background was visible.
        background.canvasRenderer.SetAlpha(0f);
        background.CrossFadeAlpha(1f, 0.4f, ignoreTimeScale: false);
        canvasGroup.DOFade(1f, 0.2f);
        if ((bool)_animator)
        {
            _animator.Play("Open");
        }

        yield return WaitUtils.Wait0p4Sec;
        OnEnableCanvas();
    }

    private void OnUpdateCanvasAlpha(float alpha)
    {
        canvasGroup.alpha = alpha;
    }
}
