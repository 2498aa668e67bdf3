/*
 * Shows a set of timed online gifts, one slot per entry in the game manager's gift data, and lets
 * the player claim the current slot by watching a reward video. Each slot has a status byte in the
 * player profile's list: the code writes 1 when the cooldown event reports finished and 2 once the
 * video callback completes, and OnlineClaimedCount picks the slot in play. Opening the canvas
 * fills the slots and fades them in through a coroutine, and closing fades them out. The cooldown
 * and video listeners are attached only while the component is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using TMPro;
using UnityEngine.EventSystems;
using DG.Tweening;
using DoozyUI;
using DoozyUI.ResolutionSupport;
using CalreVex;
using Mycom.Tracker.Unity;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class OnlineGiftUICanvas : BaseUI
{
    [SerializeField] private OnlineGiftItemsUI[] itemsListUI;

    [SerializeField] private UIElement character;

    /// <summary>
    /// Taken from the player profile in Start. Status writes go into this array, and the video
    /// callback assigns it back to the profile.
    /// </summary>
    private byte[] onlineStatusList;

    OnlineGiftInfo giftInfo;
    private void Start()
    {
        CharacterAnim.SetActive(false);
        character.Hide(false);
        this.onlineStatusList = SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerOnlineStatusList;
    }
 
    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<RewardVideoPopupEvent>(OnRewardVideoPopupEvent);
        EventManager.Instance.RemoveListener<OnlineGiftEvent>(OnlineGiftEvent);
    }
    private void OnEnable()
    {
        EventManager.Instance.AddListener<RewardVideoPopupEvent>(OnRewardVideoPopupEvent);
        EventManager.Instance.AddListener<OnlineGiftEvent>(OnlineGiftEvent);
    }

    /// <summary>
    /// Does nothing while the canvas is hidden. A positive cooldown updates the countdown text on
    /// the current slot, and a finished cooldown marks that slot 1 and redraws it; one event can do
    /// both.
    /// </summary>
    void OnlineGiftEvent(OnlineGiftEvent eventData)
    {
        if (UiElement.isVisible)
        {
            if (eventData.CoolDownOnlineGiftEvent > 0)
            {
                itemsListUI[SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineClaimedCount].TextCountdownTime.text = TimeUtils.FormatTime(eventData.CoolDownOnlineGiftEvent);
                itemsListUI[SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineClaimedCount].ShowBackground();
            }
            if (eventData.FinishedCooldownTimeOnlineGiftEvent)
            {
                onlineStatusList[SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineClaimedCount] = 1;
                ReloadAtIndex(SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineClaimedCount);
            }
        }

    }
    /// <summary>
    /// Expects itemsListUI and the status list to have at least as many entries as there are gift
    /// infos. Zero-duration tweens leave each item transparent at scale 0.8, so the fade-in in
    /// IeShowBegin starts from there.
    /// </summary>
    private void SetOnlineGiftData()
     {
        for (int index = 0; index < SerializedSingleton<GameManager>.Instance.OnlineGiftInfoData.onlineGiftInfos.Count; index++)
        {
            var onlineGiftStatus = SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerOnlineStatusList[index];
            itemsListUI[index].SetInfo(SerializedSingleton<GameManager>.Instance.OnlineGiftInfoData.onlineGiftInfos[index], onlineGiftStatus, OnItemTap);
            itemsListUI[index].gameObject.SetActive(true);
            itemsListUI[index].CanvasGroup.DOFade(0, 0);
            itemsListUI[index].CanvasGroup.transform.DOScale(0.8f, 0);
        }
    }
    IEnumerator IeShowBegin()
    {
        yield return WaitUtils.Wait0p1Sec;
        for (int index = 0; index < SerializedSingleton<GameManager>.Instance.OnlineGiftInfoData.onlineGiftInfos.Count; index++)
        {
            // The delay repeats every three items: index 4 waits 0.1s, index 5 waits 0.2s and
            // index 6 waits 0, so each group of three staggers the same way.
            itemsListUI[index].CanvasGroup.DOFade(1, 0.4f).SetDelay((index % 3) * 0.1f).SetEase(Ease.OutBack);
            itemsListUI[index].CanvasGroup.transform.DOScale(1, 0.3f).SetDelay((index % 3) * 0.1f).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// Only sets up the reward popup and hides this canvas. The claim itself happens later in
    /// OnRewardVideoPopupEvent.
    /// </summary>
    private void OnItemTap(OnlineGiftInfo _giftInfo)
    {
        giftInfo = _giftInfo;
        Singleton<MainMenuUIController>.Instance.RewardVideoPopup.SetDataUI((RewardItemType)(byte)giftInfo.RewardType, giftInfo.Param, giftInfo.RewardQuantity, RewardSource.OnlineGift);
        this.UiElement.Hide(false);
    }
    void OnRewardVideoPopupEvent(RewardVideoPopupEvent RewardVideoPopupEvent)
    {
        // Only a completed callback from the online gift source counts, so videos watched for
        // other rewards are ignored.
        if (RewardVideoPopupEvent.isCallbackComplete && RewardVideoPopupEvent.rewardSource == RewardSource.OnlineGift)
        {
            DateTime currentServerTime = UnbiasedTime.Instance.Now();
            // The slot is marked 2 and redrawn before the counter moves on, because ReloadAtIndex
            // draws into the slot at OnlineClaimedCount.
            onlineStatusList[SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineClaimedCount] = 2;
            SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerOnlineStatusList = this.onlineStatusList;
            ReloadAtIndex(SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineClaimedCount);

            SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineClaimedCount += 1;
            // After the last gift the count equals the number of gifts and no new timer is set.
            if (SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineClaimedCount < SerializedSingleton<GameManager>.Instance.OnlineGiftInfoData.onlineGiftInfos.Count)
            {
                SerializedSingleton<GameManager>.Instance.PlayerProfile.GetOnlineGiftSeconds = (long)SerializedSingleton<GameManager>.Instance.OnlineGiftInfoData.onlineGiftInfos[
                SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineClaimedCount].TimeInSecs;
                // The next unlock time is the current unbiased time plus the next gift's seconds,
                // so a 300-second gift unlocks 300 seconds from now.
                SerializedSingleton<GameManager>.Instance.PlayerProfile.LastTimeOnlineGiftLogin = TimeUtils.ConvertToTimeInSecondLong(currentServerTime.AddSeconds((long)SerializedSingleton<GameManager>.Instance.PlayerProfile.GetOnlineGiftSeconds));
            }
            SerializedSingleton<GameManager>.Instance.PlayerProfile.RewardOnlineProfile.InitOnlineGift();
            // IsEndTipReward is set at the end of this block, so the tip is shown at most once.
            if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsEndTipReward)
            {

                var navigationPointerData = new NavigationPointerData();
                navigationPointerData.hide.Add(new NavigationPointer("Match3", "OnlineGift"));
                CharacterAnim.SetActive(false);
                character.Hide(false);
                this.UiElement.Hide(false);
                // The countdown passed to the tip is one second shorter when it is above 1: 300
                // becomes 299, while 1 or 0 stays as it is.
                float seconds = (long)SerializedSingleton<GameManager>.Instance.PlayerProfile.GetOnlineGiftSeconds > 1
                    ? (long)SerializedSingleton<GameManager>.Instance.PlayerProfile.GetOnlineGiftSeconds - 1
                    : (long)SerializedSingleton<GameManager>.Instance.PlayerProfile.GetOnlineGiftSeconds;
                Singleton<MainMenuUIController>.Instance.TipPopup.ShowTipEnd((long)seconds);
                SerializedSingleton<GameManager>.Instance.PlayerProfile.IsEndTipReward = true;
            }
        }
    }
    /// <summary>
    /// Reads gift data and status at index but redraws the slot at OnlineClaimedCount. Both callers
    /// pass OnlineClaimedCount, so the two match.
    /// </summary>
    private void ReloadAtIndex(int index)
    {
        byte onlineGiftStatus = SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerOnlineStatusList[index];
        itemsListUI[SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineClaimedCount].
            SetInfo(
            SerializedSingleton<GameManager>.Instance.OnlineGiftInfoData.onlineGiftInfos[index],
            onlineGiftStatus,
            OnItemTap);
    }
    /// <summary>
    /// Slot data is rebuilt every time the canvas opens, so statuses changed while it was hidden
    /// are picked up.
    /// </summary>
    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        SetOnlineGiftData();
        CharacterAnim.SetActive(true);
        AnimatorControll.SetTrigger(AnimatorParameters.Idle);
        character.Show(false);
        StartCoroutine(IeShowBegin());
    }
    public override void OnOutAnimationFinish()
    {
        base.OnOutAnimationFinish();
    }
    IEnumerator IeCharacterHide()
    {
        // The 0.2s wait lets the character's hide animation play before its object is switched
        // off.
        yield return WaitUtils.Wait0p2Sec;
        CharacterAnim.SetActive(false);
    }
    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
        // Fades every slot to transparent and shrinks it to 0.6 over 0.3s. The next opening resets
        // it to scale 0.8 before fading in.
        for (int index = 0; index < SerializedSingleton<GameManager>.Instance.OnlineGiftInfoData.onlineGiftInfos.Count; index++)
        {
            itemsListUI[index].CanvasGroup.DOFade(0, 0.3f);
            itemsListUI[index].CanvasGroup.transform.DOScale(0.6f, 0.3f);
        }
        character.Hide(false);
        StartCoroutine(IeCharacterHide());
    }
}
