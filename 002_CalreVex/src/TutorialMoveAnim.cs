/*
 * Tutorial pointer that slides a RectTransform in a one-second linear tween from a start point to
 * an end point and loops forever. Each StartAnim activates the object and kills any running tween
 * before building a new one, and disabling the object kills the tween as well.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialMoveAnim : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTrans;
    private Vector2 startPos;
    private Vector2 endPos;

    [SerializeField]
    private Vector2 offset = new Vector2(0f, 0f);


    private Tweener tweener;

    public void StartAnim(Vector2 position)
    {
        gameObject.SetActive(true);

        tweener?.Kill();
        endPos = position;
        // The start is the end plus the offset: an offset of (0, 50) with an end of (100, 0)
        // slides from (100, 50) down to (100, 0).
        startPos = endPos + offset;
        rectTrans.anchoredPosition = startPos;

        // SetLoops(-1) repeats without end; the tween is stopped only by the Kill calls here.
        tweener = rectTrans.DOAnchorPos(endPos, 1f).SetEase(Ease.Linear).SetLoops(-1);
    }

    public void StartAnim(Vector2 _startPos, Vector2 _endPos)
    {
        gameObject.SetActive(true);

        tweener?.Kill();
        endPos = _endPos;
        startPos = _startPos;
        rectTrans.anchoredPosition = startPos;

        tweener = rectTrans.DOAnchorPos(endPos, 1f).SetEase(Ease.Linear).SetLoops(-1);
    }

    private void OnDisable()
    {
        if (tweener != null)
        {
            tweener.Kill();
        }

        tweener = null;
    }
}
