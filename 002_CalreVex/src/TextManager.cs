/*
 * Animates a TextMeshPro counter that climbs from numberFrom by amount with a DOTween tween and
 * punches its scale once. While counting is set, Update copies the tweened numberFrom into the
 * text every frame, and OnComplete clears the flag and writes the final value. Because
 * onTextChange does nothing while counting, a second call is ignored until the running tween
 * finishes.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextManager : MonoBehaviour
{
    public TMP_Text text;
    public float duration;
    public int amount;
    public Ease type;
    public Vector3 scaleAmount;
    public float scaleDuration;
    public Ease scaleType;
    public int numberFrom;
    public int numberTo;
    private bool counting = false;

    void Start()
    {
    }

    void Update()
    {
        if (counting)
            text.text = numberFrom.ToString();
    }

    public void setUIInfo(int from, int to, int amountt)
    {
        amount = amountt;
        numberFrom = from;
        numberTo = to;
    }

    public void onTextChange()
    {
        if (!counting)
        {
            counting = true;
            // Example: numberFrom 10 and amount 5 give numberTo 15, so the to value passed to
            // setUIInfo is overwritten here.
            numberTo = amount + numberFrom;
            DOTween.To(() => numberFrom, x => numberFrom = x, numberTo, duration).SetEase(type).OnComplete(OnComplete);
            text.rectTransform.DOPunchScale(scaleAmount, scaleDuration, 10);
        }
    }

    private void OnUpdateNumberFrom(float _numberFrom)
    {
        this.numberFrom = (int)_numberFrom;
    }

    void OnComplete()
    {
        this.counting = false;

        text.text = numberFrom.ToString();
    }
}
