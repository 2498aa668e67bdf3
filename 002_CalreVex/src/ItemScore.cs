/*
 * Floating score label. SetInfo writes the number and activates the object, and OnEnable then
 * resets position and opacity. Update moves the text from its starting local position towards
 * startPos + target while fading it out, with both driven by curves sampled at elapsed time over
 * moveTime. Once moveTime seconds have passed, it hands itself back to the game controller's
 * pooler.
 */
using UnityEngine;

public class ItemScore : MonoBehaviour
{
    [SerializeField]
    private TMPro.TMP_Text text;
    [SerializeField]
    private Vector3 target;
    [SerializeField]
    private float moveTime;
    [SerializeField]
    private AnimationCurve moveCurve;
    [SerializeField]
    private AnimationCurve fadeCurve;

    private float timer;
    private float ratio;
    private Vector3 startPos;
    private Vector3 endPos;
    private Color tempColor;


    private void Awake()
    {
        startPos = text.transform.localPosition;
        tempColor = text.color;
    }

    private void OnEnable()
    {
        timer = 0;
        // Turns elapsed seconds into 0..1 progress. With moveTime 0.5, a timer of 0.25 samples
        // both curves at 0.5.
        ratio = 1f / moveTime;
        endPos = startPos + target;
        text.transform.localPosition = startPos;

        tempColor.a = 1;
        text.color = tempColor;
    }

    public void SetInfo(int score)
    {
        text.text = score.ToString();
        gameObject.SetActive(true);
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= moveTime)
        {
            Singleton<GameController>.Instance.Pooler.DestroyChipScoreText(this);
            return;
        }

        var fadePercent = fadeCurve.Evaluate(timer * ratio);
        tempColor.a = Mathf.Lerp(1, 0, fadePercent);
        text.color = tempColor;

        var movePercent = moveCurve.Evaluate(timer * ratio);
        text.transform.localPosition = Vector3.Lerp(startPos, endPos, movePercent);
    }
}
