/*
 * Shows a fill-bar progress indicator that becomes visible on its first update and can be moved to
 * any world position.
 */
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProgressHoldDecorUI : BaseUI
{
    [SerializeField] private Image imgProgress;

    [SerializeField] private Transform progressPos;
    public void RunningProgress(float value)
    {
        if (!uIElement.isVisible)
        {
            uIElement.Show(true);
        }
        imgProgress.fillAmount = value;
    }
    public void SetPositionProgressImage(Vector3 position)
    {
        progressPos.position = position;
    }
}
