/*
 * Plays a looping tutorial hint in which a hand sprite swipes down, then up, beside the arrow
 * images to show room swiping. Show activates the object, enables the hand and the up-down arrow,
 * and starts the loop coroutine. Hide stops the loop and disables them again. Start disables all
 * four images so nothing shows until Show is called.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SwipeRoomTutorialUI : MonoBehaviour
{
    [SerializeField] private Image hand, arrowUp, arrowDown, arrowUpDown;
    private Vector2 sizeDeltaArrowZero = new Vector2(114, 180);
    private Vector2 sizeDeltaArrowNormal = new Vector2(114, 205);
    private Vector2 handPosMoveUp = new Vector2(-331, 75);
    private Vector2 handPosMoveDown = new Vector2(-331, -150);
    private Vector2 vectorHandInitDown = new Vector2(-331, 95);
    private Vector2 vectorHandInitUp = new Vector2(-331, -100);
    private float timeDurationMove = 1f;
    private float timeDurationFade = 0.25f;
    private Color colorWhile = Color.white;

    private void Start()
    {
        hand.enabled = false;
        arrowUp.enabled = false;
        arrowDown.enabled = false;
        arrowUpDown.enabled = false;
    }

    /// <summary>
    /// Each call starts another loop coroutine, so a second call while a loop is already running
    /// makes two loops drive the same hand.
    /// </summary>
    public void MoveAnimationHand()
    {
        StartCoroutine(CoMoveHand());
    }
    
    private IEnumerator CoMoveHand()
    {
        while (true)
        {
            // 5u xuong
            hand.color = colorWhile;
            // The down stroke moves from y 95 to y -150 over timeDurationMove, then fades out over
            // timeDurationFade. The wait below spaces it from the next stroke.
            hand.rectTransform.anchoredPosition = vectorHandInitDown;
            hand.enabled = true;
            arrowUp.DOFade(1, 0.1f);
            hand.rectTransform.DOAnchorPos(handPosMoveDown, timeDurationMove)
                .OnComplete(() => { hand.DOFade(0, timeDurationFade); })
                .SetEase(Ease.OutSine);
            yield return WaitUtils.Wait1p8Sec;
            
            // 5u len
            hand.color = colorWhile;
            // The up stroke mirrors the down stroke, moving from y -100 to y 75.
            hand.rectTransform.anchoredPosition = vectorHandInitUp;
            hand.enabled = true;
            arrowUp.DOFade(1, 0.1f);
            hand.rectTransform.DOAnchorPos(handPosMoveUp, timeDurationMove)
                .OnComplete(() => { hand.DOFade(0, timeDurationFade); })
                .SetEase(Ease.OutSine);
            yield return WaitUtils.Wait1p8Sec;
        }
    }
    
    public void Show()
    {
        // The object is activated first because StartCoroutine, reached through MoveAnimationHand,
        // needs an active GameObject.
        this.gameObject.SetActive(true);
        arrowUpDown.enabled = true;
        hand.enabled = true;
        MoveAnimationHand();
    }

    public void Hide()
    {
        // This stops the loop and hides the hint, but tweens already started still finish.
        StopAllCoroutines();
        hand.enabled = false;
        arrowUpDown.enabled = false;
        this.gameObject.SetActive(false);
    }
}
