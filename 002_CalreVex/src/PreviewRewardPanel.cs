/*
 * Shows a popup that previews the rewards in a box. PreviewItem puts one reward's sprite and text
 * on a slot. PreviewRewardUI fills its fixed set of slots, anchors the panel's pivot to its left
 * or right top corner at a given position, and pops it in. Hiding raises a PreviewRewardEvent with
 * isCallBack set.
 */
using DG.Tweening;
using DoozyUI;
using Polyglot;
using QuickEngine.Extensions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CalreVex;

public class PreviewItem : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private TMPro.TextMeshProUGUI valueOrName;

    public void SetInfo(PreviewReward reward)
    {
        image.sprite = reward.sprite;
        valueOrName.text = reward.valueOrName;
    }
}
public class PreviewRewardUI : BaseUI
{
    [SerializeField] private PreviewItem[] previewItems;
    [SerializeField] private RectTransform rectPanel;
    [SerializeField] private LocalizedTextMeshProUGUI boxNameText;
    private PreviewRewardEvent rewardEvent;

    private Vector2 oldPos;
    /// <summary>
    /// Pivot (0,1) is the top-left corner, so the panel extends to the right of pos; (1,1) is the
    /// top-right corner, so it extends to the left.
    /// </summary>
    private Vector2 leftToRight = new Vector2(0, 1);
    private Vector2 rightToLeft = new Vector2(1, 1);

    private Vector3 vector3;
    private void Start()
    {
        vector3 = Vector3.one;
        rewardEvent = new PreviewRewardEvent();
    }
    public void SetPositionPanel(PreviewDirectionEnum directionEnum, Vector2 pos)
    {
        switch (directionEnum)
        {
            case PreviewDirectionEnum.LeftToRight:
                rectPanel.pivot = leftToRight;
                break;
            case PreviewDirectionEnum.RightToLeft:
                rectPanel.pivot = rightToLeft;
                break;
        }
        rectPanel.position = pos;
    }
    public void ShowRewardPreview(string boxName, List<PreviewReward> previewRewards)
    {
        
        // With an empty list, the slots keep their previous content and only the box name changes.
        if (previewRewards.Count > 0)
        {
            for (int i = 0; i < previewItems.Length; i++)
            {
                
                // Slots beyond the reward count are hidden, and rewards beyond the slot count are
                // not shown.
                if (i < previewRewards.Count)
                {
                    previewItems[i].SetInfo(previewRewards[i]);
                    previewItems[i].gameObject.SetActive(true);
                }
                else
                {
                    previewItems[i].gameObject.SetActive(false);
                }
            }
        }
        // Used as a localization key, not as display text.
        boxNameText.Key = boxName;
        StartCoroutine(IeShow());
    }
    private IEnumerator IeShow()
    {
        yield return WaitUtils.WaitForFrame;
        // Snaps the scale to zero with a 0 s tween, then grows it to full size over 0.2 s.
        rectPanel.DOScale(Vector3Utils.Zero * 0.8f, 0f).SetEase(Ease.InOutCirc).OnComplete(() =>
        {
            rectPanel.DOScale(Vector3Utils.One, .2f).SetEase(Ease.InOutCirc);   
        });

        
        UiElement.Show(false);
        
    }
    public void HideRewardPreview()
    {
        // rewardEvent is created in Start, so this needs Start to have run; the same event
        // instance is raised on every hide.
        rewardEvent.isCallBack = true;
        EventManager.Instance.Raise(rewardEvent);
        UiElement.Hide(false);
    }

    public override void OnInAnimationStart()
    {
      
        base.OnInAnimationStart();
    }
    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
    }
}
