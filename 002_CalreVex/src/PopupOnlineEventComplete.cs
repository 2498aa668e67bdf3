/*
 * Shows the end-of-online-event reward popup and, separately, a one-time tutorial-completion
 * reward. Show is reached from the OnlineEventFinish event, or 0.2 s after Start when the profile
 * flags a finish at app open. It waits for the main menu's popup queue, picks the reward list for
 * the player's finishing place and displays it only when place 1 to 4 is found. OnInAnimationStart
 * reads the isShow flag set by CheckFinishOnlineEvent to choose box2 and the event title.
 * ShowRewardCompleteTut and ClaimClick handle the tutorial power-up, whose grant OnReceived
 * completes after the effect flight.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DoozyUI;
using ValtaRa.Utils;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CalreVex;

public class PopupOnlineEventComplete : BaseUI
{
    /// <summary>
    /// Reward slots in display order; a reward list may not be longer than this list.
    /// </summary>
    [SerializeField] private List<ItemRewardOnlineEvent> Items;
    [SerializeField] private Transform                   imgSun;
    [SerializeField] private LocalizedTextMeshProUGUI    txtTitle;
    [SerializeField] private LocalizedTextMeshProUGUI    txtContent;
    [SerializeField] private GameObject box2;
    [SerializeField] private GameObject box3;
    [SerializeField] private Image iconReward;
    private                  Vector3                     vtRotate;
    [SerializeField] private TextMeshProUGUI valueText;
    
    private bool isShow;
    /// <summary>
    /// Power-up granted by the tutorial reward. Its byte value is both a 1-based powerUpInfos index
    /// and the id passed to StartPowerUp.
    /// </summary>
    private PoweUpTypeEvent poweUpType = PoweUpTypeEvent.InfinityBombI;

    private void Start()
    {
        // Paired with RemoveListener in OnDestroy.
        EventManager.Instance.AddListener<OnlineEventFinish>(OnlineEventFinishCallback);
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.FinishOnlineEventOpenApp)
        {
            // Cleared before the delayed show, so each flagged finish opens the popup once from
            // here.
            SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.FinishOnlineEventOpenApp = false;
            StartCoroutine(ShowPopup());
        }

        RotateSun();
    }

    private void OnDestroy()
    {
        EventManager.Instance.RemoveListener<OnlineEventFinish>(OnlineEventFinishCallback);
    }

    private void OnlineEventFinishCallback(OnlineEventFinish e)
    {
        Show();
    }

    private void RotateSun()
    {
        vtRotate           = new Vector3(0, 0, 360);
        imgSun.rotation = Quaternion.Euler(0, 0, 0);
        imgSun.DORotate(vtRotate, 10, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
    }

    public IEnumerator ShowPopup()
    {
        yield return WaitUtils.Wait0p2Sec;
        Show();
    }

    /// <summary>
    /// If the tutorial reward is unclaimed, flies the reward icon to the HUD level position and
    /// lets OnReceived grant it. Otherwise it only clears the app-open flag. The popup hides in
    /// both cases.
    /// </summary>
    public void ClaimClick()
    {
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsClaimedTutRewardComplete)
        {
            SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.Droper, iconReward.transform.position, MainMenuUIController.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
        }
        else
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.FinishOnlineEventOpenApp = false;
        }
        UiElement.Hide(false);
    }

    /// <summary>
    /// Activates the first numberItemActive slots; a count above Items.Count throws.
    /// </summary>
    private void ItemState(int numberItemActive)
    {
        foreach (var itemRewardDaily in Items) itemRewardDaily.gameObject.SetActive(false);
        for (var i = 0; i < numberItemActive; i++) Items[i].gameObject.SetActive(true);
    }

    /// <summary>
    /// TopOnlineEvent 1, 2 and 3 use the matching place's list, and 4 uses the list for places four
    /// to ten. LeagueIdReward is 1-based, so id 2 reads fireworkShowInfos[1]. Any other place sets
    /// isShow to false and leaves the slots as they were.
    /// </summary>
    private void CheckFinishOnlineEvent()
    {
        var idRw = SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.LeagueIdReward;
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.TopOnlineEvent == 1)
        {
            var rewardList = SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventDataScripable.fireworkShowInfos[idRw - 1].FirstPlaceReward;
            SetInfoItem(rewardList);
            isShow = true;
        }
        else if (SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.TopOnlineEvent == 2)
        {
            var rewardList = SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventDataScripable.fireworkShowInfos[idRw - 1].SecondPlaceReward;
            SetInfoItem(rewardList);
            isShow = true;
        }
        else if (SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.TopOnlineEvent == 3)
        {
            var rewardList = SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventDataScripable.fireworkShowInfos[idRw - 1].ThirdPlaceReward;
            SetInfoItem(rewardList);
            isShow = true;
        }
        else if (SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.TopOnlineEvent == 4)
        {
            var rewardList = SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventDataScripable.fireworkShowInfos[idRw - 1].FourToTenPlaceReward;
            SetInfoItem(rewardList);
            isShow = true;
        }
        else
        {
            isShow = false;
        }
    }

    private void SetRewardTitle()
    {
        var typeEvent = SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.previousOnlineEventType;
        // The title key comes from the config, indexed by the previous event type; the content key
        // is fixed.
        txtTitle.Key   = SerializedSingleton<GameManager>.Instance.onlineEventConfig.titleRewardPopup[typeEvent];
        txtContent.Key = "T_ON_D_2";
    }
    
    private void SetInfoItem(List<PairIntLong> rewardList)
    {
        var countActive = rewardList.Count;
        ItemState(countActive);
        for (var i = 0; i < countActive; i++)
        {
            var key   = (int)rewardList[i].Key;
            var value = (int)rewardList[i].Value;
            // Keys are narrowed through byte to RewardType. The value helps pick the sprite and is
            // passed on as the count or, for power-ups, as the powerUpInfos index.
            var img  = SerializedSingleton<GameManager>.Instance.SpriteCollection.GetGiftRewardSprite((RewardType)(byte)key, value);
            Items[i].SetInfo(img, value, (RewardType)(byte)key);
        }
    }

    public void Show()
    {
        // Everything runs inside the queue callback, so reward data is read only when the popup
        // gets its turn.
        MainMenuUIController.Instance.CheckAndShowPopupFromQueue(() => 
        {
            CheckFinishOnlineEvent();
            if (isShow)
            {
                SetRewardTitle();
                UiElement.Show(false);
            }
        });
    }

    public void ShowRewardCompleteTut()
    {
        // Shown only while the tutorial reward is unclaimed. It reuses the event panel, and
        // OnInAnimationStart switches on box3 and the tutorial keys.
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsClaimedTutRewardComplete)
        {
            var powerUpInfo = SerializedSingleton<GameManager>.Instance.PowerUpData.powerUpInfos[(byte)poweUpType - 1];
            iconReward.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.powerUpSprites[(PowerUpType)(byte)powerUpInfo.Type];
            valueText.text      = $"{powerUpInfo.AffectedTimeInHours}h";
            MainMenuUIController.Instance.CheckAndShowPopupFromQueue(() =>
            {
                UiElement.Show(false);
            });
        }
    }

    /// <summary>
    /// Grants the power-up and sets IsClaimedTutRewardComplete, which stops ShowRewardCompleteTut
    /// and ClaimClick from granting it again.
    /// </summary>
    private void OnReceived()
    {
        SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(MainMenuUIController.Instance.PlayerHudPanel.LevelPosition);
        SerializedSingleton<GameManager>.Instance.PlayerProfile.PowerUpProfile.StartPowerUp((byte)poweUpType);
        SoundController.Instance.PlayOneShot(SoundType.ComfirmPay);
        SerializedSingleton<GameManager>.Instance.PlayerProfile.IsClaimedTutRewardComplete = true;
    }

    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        // Layout is chosen at show time. An unclaimed tutorial reward takes precedence, so if
        // event rewards are also pending, box3 and the tutorial keys are shown.
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsClaimedTutRewardComplete)
        {
            box2.SetActive(false);
            box3.SetActive(true);
            txtTitle.Key = "T_T_E_D";
            txtContent.Key = "T_T_E_N";

        }
        else
        {
            if (isShow)
            {
                box2.SetActive(true);
                box3.SetActive(false);
                SetRewardTitle();
            }
        }
    }

    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
    }
}
