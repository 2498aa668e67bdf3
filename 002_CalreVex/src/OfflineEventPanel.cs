/*
 * Shows progress through an offline win event as a row of dots, gift boxes and a tower animation.
 * numWinCampain is read from the profile in OnEnable and kept current by
 * NumberWinCampainChangeEvent. Start draws the initial state with SetImageProgress and
 * SetAnimTower, and SetDotProgress updates the latest dot. Clicking a gift enlarges its canvas and
 * opens a reward preview. The PreviewRewardEvent callback then shrinks it back using the index and
 * scale saved by PreviewReward, so only one preview is tracked at a time.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using CalreVex;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OfflineEventPanel : MonoBehaviour
{
    [SerializeField] private Sprite[] Star;
    [SerializeField] private Sprite[] Dots;
    [SerializeField] private GameObject Dot;
    [SerializeField] private RectTransform rectProgress;
    [SerializeField] private List<DotItem> dotListImage;
    [SerializeField] private RectTransform[] giftList;
    [SerializeField] private SkeletonGraphic[] giftsAnim;
    [SerializeField] private SkeletonGraphic towerAnim;
    [SerializeField] private TextMeshProUGUI[] txtMatchs;
    [SerializeField] private Canvas[] imgCanvas;
    [SerializeField] private Button[] btnGiftBox;

    private int numWinCampain;
    private OfflineEventInfoData OfflineEventInfoData;
    /// <summary>
    /// Gift index of the last preview, shared between PreviewReward and OnClosePreviewReward.
    /// </summary>
    private int index;
    private Vector3 vector3;
    /// <summary>
    /// Gift canvas scale from before the enlargement, restored when the preview closes.
    /// </summary>
    private Vector3 vectorLocal;

    private void OnEnable()
    {
        numWinCampain = GameManager.Instance.PlayerProfile.OfflineEventProfileFix.NumberWinCampainMode;
        EventManager.Instance.AddListener<NumberWinCampainChangeEvent>(WinCampainEventCallback);
        OfflineEventInfoData = GameManager.Instance.OfflineEventInfoData;
        EventManager.Instance.AddListener<PreviewRewardEvent>(OnClosePreviewReward);
    }

    private void Start()
    {
        vector3 = Vector3.one;
        if (GameManager.Instance.PlayerProfile.OfflineEventProfileFix.OfflineEventIsRunning)
        {
            SetImageProgress();
            SetAnimTower(numWinCampain);
            ShowPreward();
        }
    }

    private void ShowPreward()
    {
        for (int i = 0; i < btnGiftBox.Length; i++)
        {
            // A separate copy is needed because a for-loop variable is shared, so capturing i
            // directly would give every button the final value. RemoveAllListeners stops clicks
            // from stacking up if this runs again.
            int closureIndex = i;
            btnGiftBox[i].onClick.RemoveAllListeners();
            btnGiftBox[i].onClick.AddListener(() =>
            {
                SoundController.Instance.PlayOneShot(SoundType.ButtonClick);
                PreviewReward(closureIndex);
            });
            imgCanvas[i].overrideSorting = false;
        }
    }

    /// <summary>
    /// Walks dots 0 to numWinCampain inclusive. For example, with three wins, steps 1–3 fill dots
    /// 0–2, and at step 3 dot 2 is shrunk almost to nothing. If a reward's Match equals the step,
    /// the dot before it gets a star instead, the latest dot returns to normal scale, and that
    /// gift's open animation plays.
    /// </summary>
    private void SetImageProgress()
    {
        for (int i = 0; i < dotListImage.Count; i++)
        {
            if (i > numWinCampain)
            {
                break;
            }

            if (i != 0)
            {
                dotListImage[i - 1].SetImage(Dots[1]);
            }

            if (numWinCampain > 0)
            {
                if (i == numWinCampain)
                    dotListImage[numWinCampain - 1].DoScale(0.0001f);
            }

            for (int k = 0; k < OfflineEventInfoData.offlineEventInfos.Count; k++)
            {
                var itemMach = OfflineEventInfoData.offlineEventInfos[k];
                if (i == itemMach.Match)
                {
                    dotListImage[i - 1].SetImage(Star[1]);
                    dotListImage[numWinCampain - 1].SetScaleNormal();
                    giftsAnim[k].AnimationState.SetAnimation(0, AnimatorParameters.OpenGift, false);
                }
            }
        }
    }

    /// <summary>
    /// Integer division gives the tower level. With three gift animations and seven wins the level
    /// is 2, while fewer than three wins leave the tower unchanged. The animation is restarted only
    /// if track 0's current entry does not already show that level name.
    /// </summary>
    public void SetAnimTower(int index)
    {
        var indexLevel = index / giftsAnim.Length;
        if (indexLevel < 1) return;
        if (!towerAnim.AnimationState.GetCurrent(0).ToString().Equals(AnimatorParameters.Level + indexLevel))
        {
            towerAnim.AnimationState.SetAnimation(0, AnimatorParameters.Level + indexLevel, false);
        }
    }

    private void WinCampainEventCallback(NumberWinCampainChangeEvent e)
    {
        numWinCampain = e.NumberWinCampain;
    }

    /// <summary>
    /// Fills the dot for the latest win. The first loop stops at the first reward whose Match
    /// equals the count, and the dot before the latest returns to normal scale. A dot at a reward
    /// match finally gets the star sprite.
    /// </summary>
    public void SetDotProgress()
    {
        if (numWinCampain > 0)
        {
            dotListImage[numWinCampain - 1].SetImage(Dots[1]);
            for (int k = 0; k < OfflineEventInfoData.offlineEventInfos.Count; k++)
            {
                if (numWinCampain == OfflineEventInfoData.offlineEventInfos[k].Match)
                {
                    break;
                }

                dotListImage[numWinCampain - 1].DoScale(0.3f);
            }

            if (numWinCampain >= 2)
            {
                dotListImage[numWinCampain - 2].SetScaleNormal();
            }

            for (int k = 0; k < OfflineEventInfoData.offlineEventInfos.Count; k++)
            {
                if (numWinCampain == OfflineEventInfoData.offlineEventInfos[k].Match)
                {
                    dotListImage[numWinCampain - 1].SetImage(Star[1]);
                    break;
                }
            }
        }
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<NumberWinCampainChangeEvent>(WinCampainEventCallback);
        EventManager.Instance.RemoveListener<PreviewRewardEvent>(OnClosePreviewReward);
    }

    /// <summary>
    /// Indexes beyond the buttons are ignored. The preview is anchored 1.5 units left of and 1 unit
    /// above the gift. The gift's canvas overrides sorting to order 10 on the "UI" layer so the
    /// enlarged box draws above its neighbours while it scales to 1.5 times vector3.
    /// </summary>
    public void PreviewReward(int _index)
    {
        if (_index >= btnGiftBox.Length) return;

        index = _index;
        List<PreviewReward> rewards = new List<PreviewReward>();
        OfflineEventInfo eventInfo = GameManager.Instance.OfflineEventInfoData.offlineEventInfos[_index];

        for (int i = 0; i < eventInfo.Rewards.Count; i++)
        {
            PreviewReward _previewReward = new PreviewReward();
            var type = (RewardType) eventInfo.Rewards[i].Key;
            var value = (int) eventInfo.Rewards[i].Value;
            _previewReward.sprite = GameManager.Instance.SpriteCollection.GetGiftRewardSprite(type, value);
            _previewReward.valueOrName = eventInfo.Rewards[i].Value.ToString();
            rewards.Add(_previewReward);
        }

        Vector2 worldPosition = giftList[_index].position;
        worldPosition.y += 1f;
        worldPosition.x -= 1.5f;

        imgCanvas[index].overrideSorting = true;
        imgCanvas[index].sortingOrder = 10;
        imgCanvas[index].sortingLayerName = "UI";
        
        var vectorInit = imgCanvas[index].transform.position;
        vectorLocal = imgCanvas[index].transform.localScale;
        imgCanvas[index].transform.DOScale(vector3 * 1.5f, 0.3f).SetEase(Ease.OutBack);
        MainMenuUIController.Instance.PreviewRewardUI.SetPositionPanel(PreviewDirectionEnum.RightToLeft, worldPosition);
        MainMenuUIController.Instance.PreviewRewardUI.ShowRewardPreview("T_PULU_D_2", rewards);
    }

    /// <summary>
    /// Only callback events restore the gift. Sorting is turned off when the shrink tween
    /// completes, so the box stays on top until it is back to size.
    /// </summary>
    private void OnClosePreviewReward(PreviewRewardEvent preview)
    {
        if (preview.isCallBack)
        {
            var vectorInit = imgCanvas[index].transform.position;
            imgCanvas[index].transform.DOScale(vectorLocal, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
            {
                imgCanvas[index].overrideSorting = false;
            });
        }
    }
}
