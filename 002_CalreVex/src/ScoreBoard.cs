/*
 * Draws the level score as a horizontal bar that grows linearly from zero to its full width at the
 * last star threshold, with each star marker placed at its own threshold. Init reads the bar's
 * full width and subscribes to UpdateScoreEvent, so it must run before scores arrive. OnDestroy
 * removes the listener.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using CalreVex;
using CodeStage.AntiCheat.ObscuredTypes;

public class ScoreBoard : AutoReferencer<ScoreBoard>
{
    [SerializeField]
    Text score;
    [SerializeField]
    List<RectTransform> stars;
    [SerializeField]
    RectTransform scoreBar;
    float maxWidth;
    int maxScore;
    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    void OnDestroy()
    {
        EventManager.Instance.RemoveListener<UpdateScoreEvent>(UpdateScore);
    }

    public void Init()
    {
        EventManager.Instance.AddListener<UpdateScoreEvent>(UpdateScore);

        score.text = "0";
        maxWidth = scoreBar.rect.width;

        maxScore = SerializedSingleton<GameManager>.Instance.LevelInfo.starPoint[SerializedSingleton<GameManager>.Instance.LevelInfo.starPoint.Count - 1];

        for (int i = 0; i < SerializedSingleton<GameManager>.Instance.LevelInfo.starPoint.Count; i++)
        {
            // Star position is the threshold's share of the width. For example, with a width of
            // 600 and thresholds 1000, 2000 and 3000, maxScore is 3000 and the stars sit at x =
            // 200, 400 and 600.
            float left = maxWidth * SerializedSingleton<GameManager>.Instance.LevelInfo.starPoint[i] / maxScore;
            stars[i].anchoredPosition = new Vector2(left, stars[i].anchoredPosition.y);
        }
    }

    public void UpdateScore(UpdateScoreEvent data)
    {
        // Scores above the last threshold stop the bar at maxWidth, while the text still shows the
        // full score.
        if (data.Score <= maxScore)
        {
            float value = data.Score * maxWidth / maxScore;
            scoreBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, value);
        }
        else
        {
            scoreBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, maxWidth);
        }
        score.text = data.Score.ToString();
    }
}
