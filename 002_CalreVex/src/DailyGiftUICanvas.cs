/*
 * Runs the daily login reward panel. OnLoadData reads one status byte per day from the player
 * profile and builds a weighted randomizer over the gift infos marked IsRandom. SetGiftInfo then
 * fills every cell, finds the current day, and shows its reward in the "today" area. A claim goes
 * through the reward popup. GotoX2Reward, or a tap on an unlocked final day, gives a popup action
 * to the main menu queue and hides this panel. When a completed RewardVideoPopupEvent arrives from
 * the DailyLogin source, that day is marked Received, written back to the profile, and the view is
 * refreshed. The index drawn for the final day is kept in PlayerClaimGiftDay so the revealed gift
 * can be shown again later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Spine.Unity;
using TMPro;
using DoozyUI;
using CalreVex;
using System.Linq;
using ValtaRa.WeightedRandomization;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

public class DailyGiftUICanvas : BaseUI
{
    [SerializeField] private List<DailyGiftItemUI> itemUIList;
    DailyLoginEvent dailyLoginEvent;
    /// <summary>
    /// One byte per day, cast to DailyGiftStatus and indexed by Day - 1. It must cover every cell
    /// and index DailyLoginMaxDay - 1.
    /// </summary>
    byte[] dayStatusList;
    DateTime lastLoginTime;
    int unlockedDayCount;
    bool isPaused;
    [SerializeField] private TextMeshProUGUI todayText;
    [SerializeField] private SkeletonGraphic giftsOpenAnim;
    /// <summary>
    /// Each sprite array is indexed by the cell's zero-based day and picked by status in
    /// GetBackgroundItem.
    /// </summary>
    [SerializeField] private Sprite[] spritesLock;
    [SerializeField] private Sprite[] spritesUnLock;
    [SerializeField] private Sprite[] spritesReceived;
    [SerializeField] private Image icon;
    [SerializeField] private TextMeshProUGUI value;
    [SerializeField] private Button buttonCollect;
    [SerializeField] private UIElement character;
    [SerializeField] private GameObject btnClose;
    private DailyLoginGiftInfo loginGiftInfo;
    /// <summary>
    /// Zero-based index of the last day that is Unlocked or Received, or 0 when no day is.
    /// </summary>
    int currDay;
    /// <summary>
    /// Pool for the final-day gift. The randomizer keys and PlayerClaimGiftDay are indices into
    /// this list.
    /// </summary>
    private List<DailyLoginGiftInfo> giftInfosRandom;
    private WeightedRandomizer<int> rewardRandomizer;

    /// <summary>
    /// Loads the data once and keeps the character hidden until OnInAnimationStart shows it.
    /// </summary>
    private void Start()
    {
        OnLoadData();
        CharacterAnim.SetActive(false);
        character.Hide(false);
    }

    public void OnLoadData()
    {
        dayStatusList = SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerDayStatusList;
        dailyLoginEvent = new DailyLoginEvent();

        // Only entries with IsRandom equal to 1 join the pool, each weighted by its Percent and
        // keyed by its position in giftInfosRandom.
        giftInfosRandom = SerializedSingleton<GameManager>.Instance.dailyInfoList.dailyLoginGiftInfos.Where(x => x.IsRandom == 1).ToList();
        rewardRandomizer = new WeightedRandomizer<int>(giftInfosRandom.Count);
        for (int i = 0; i < giftInfosRandom.Count; i++)
        {
            rewardRandomizer.AddOrUpdateValue(i, giftInfosRandom[i].Percent);
        }
        SetGiftInfo();
    }

    void SetGiftInfo()
    {
        // Reset so that the first day counts as current when no day is unlocked or received.
        currDay = 0;
        DailyLoginGiftInfo giftInfo = null;
        for (int i = 0; i < itemUIList.Count; i++)
        {
            DailyGiftStatus status = (DailyGiftStatus)dayStatusList[i];
            // Later days overwrite earlier ones, so currDay ends on the highest match. Statuses
            // Received, Received, Unlocked, Locked give 2.
            if (status == DailyGiftStatus.Unlocked || status == DailyGiftStatus.Received)
            {
                currDay = i;
            }
            // Once the last cell has been received, it shows the gift drawn earlier instead of its
            // fixed entry.
            if (i >= itemUIList.Count - 1 && status == DailyGiftStatus.Received)
            {
                currDay = i;
                giftInfo = giftInfosRandom[(int)SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerClaimGiftDay];
            }
            else
            {
                giftInfo = SerializedSingleton<GameManager>.Instance.dailyInfoList.dailyLoginGiftInfos[i];
            }
            itemUIList[i].SetInfo(giftInfo, status, GetBackgroundItem(status, i), OnItemTap);
        }

        // Example with max day 7: a currDay of 6 shows the drawn random gift in the today area
        // instead of the fixed day entry.
        if (currDay >= SerializedSingleton<GameManager>.Instance.gameConfig.DailyLoginMaxDay - 1)
        {
            giftInfo = giftInfosRandom[(int)SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerClaimGiftDay];
        }
        else
        {
            giftInfo = SerializedSingleton<GameManager>.Instance.dailyInfoList.dailyLoginGiftInfos[currDay];
        }

        ShowItemTodayCollect(giftInfo);
        // This stays the fixed entry for currDay even when the today area shows the random gift.
        // Claims and GotoX2Reward start from this value.
        loginGiftInfo = SerializedSingleton<GameManager>.Instance.dailyInfoList.dailyLoginGiftInfos[currDay];
        if (dayStatusList[currDay] == (byte)DailyGiftStatus.Unlocked)
        {
            buttonCollect.interactable = true;
            todayText.text = Polyglot.Localization.Get("T_DR_D_1");
        }
        var statusDayCount = GetStatusDayCount(DailyGiftStatus.Unlocked);
        // The close button stays hidden while any day is Unlocked.
        btnClose.SetActive(statusDayCount > 0 ? false : true);
        dailyLoginEvent.DayCount = statusDayCount;
        EventManager.Instance.Raise(dailyLoginEvent);
    }

    /// <summary>
    /// Returns null for a status that matches none of the three cases.
    /// </summary>
    private Sprite GetBackgroundItem(DailyGiftStatus status, int day)
    {
        Sprite result = null;
        switch (status)
        {
            case DailyGiftStatus.Locked:
                {
                    result = spritesLock[day];
                    break;
                }
            case DailyGiftStatus.Unlocked:
                {
                    result = spritesUnLock[day];
                    break;
                }
            case DailyGiftStatus.Received:
                {
                    result = spritesReceived[day];
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Counts days with exactly the given status. The number of Unlocked days is what
    /// DailyLoginEvent carries and what gates the close button.
    /// </summary>
    private int GetStatusDayCount(DailyGiftStatus status)
    {
        int result = 0;
        for (int i = 0; i < dayStatusList.Length; i++)
        {
            if (dayStatusList[i] == (byte)status)
            {
                result++;
            }
        }
        return result;
    }

    void ShowItemTodayCollect(DailyLoginGiftInfo giftInfo)
    {
        icon.gameObject.SetActive(true);
        icon.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.GetRewardDailySprite((RewardItemType)giftInfo.ItemType, (BoosterGifType)giftInfo.Param, (BoosterType)giftInfo.Param);
        value.fontSize = 36;
        value.text = string.Format("x{0}", giftInfo.Quantity);
        // Turns the 1-based Day into a status index and clamps days past the max to the last slot.
        // With max 7, Day 3 gives 2 and Day 9 gives 6.
        var indexCurrDay = giftInfo.Day >= SerializedSingleton<GameManager>.Instance.gameConfig.DailyLoginMaxDay ? SerializedSingleton<GameManager>.Instance.gameConfig.DailyLoginMaxDay - 1 : giftInfo.Day - 1;

        switch (dayStatusList[indexCurrDay])
        {
            case (byte)DailyGiftStatus.Locked:
                todayText.text = Polyglot.Localization.Get("T_PULU_D_2");
                break;
            case (byte)DailyGiftStatus.Unlocked:
                todayText.text = Polyglot.Localization.Get("T_DR_D_1");
                break;
            case (byte)DailyGiftStatus.Received:
                todayText.text = Polyglot.Localization.Get("T_BT_17");
                break;
        }
        // Collect is enabled only when the shown day is Unlocked.
        buttonCollect.interactable = dayStatusList[indexCurrDay] == (byte)DailyGiftStatus.Unlocked;

        // The idle gift animation plays while the last day's status byte is 0.
        if (dayStatusList[SerializedSingleton<GameManager>.Instance.gameConfig.DailyLoginMaxDay - 1] == 0)
        {
            StartCoroutine(OnAnimGift(0, "idle", false));
        }

        // The final-day gift stays hidden as a large "?" until received. When Unlocked it also
        // plays the "break" animation. When Received it hides the animation and shows the drawn
        // gift.
        if (giftInfo.Day >= SerializedSingleton<GameManager>.Instance.gameConfig.DailyLoginMaxDay)
        {
            switch (dayStatusList[indexCurrDay])
            {
                case (byte)DailyGiftStatus.Locked:
                    icon.gameObject.SetActive(false);
                    value.text = "?";
                    value.fontSize = 80;
                    break;
                case (byte)DailyGiftStatus.Unlocked:
                    icon.gameObject.SetActive(false);
                    value.text = "?";
                    value.fontSize = 80;
                    StartCoroutine(OnAnimGift(0, "break", true));
                    break;
                case (byte)DailyGiftStatus.Received:
                    giftsOpenAnim.gameObject.SetActive(false);
                    icon.gameObject.SetActive(true);
                    icon.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.GetRewardDailySprite((RewardItemType)giftInfo.ItemType, (BoosterGifType)giftInfo.Param, (BoosterType)giftInfo.Param);
                    value.fontSize = 36;
                    value.text = string.Format("x{0}", giftInfo.Quantity);
                    break;
            }

        }
        // Shown when the previewed gift belongs to the current day, which replaces the status text
        // set above.
        if (indexCurrDay == currDay)
        {
            todayText.text = Polyglot.Localization.Get("T_DR_D_1");
        }
    }

    IEnumerator IeOpenBox()
    {
        UiElement.Hide(false);
        yield return WaitUtils.Wait0p2Sec;
        Singleton<MainMenuUIController>.Instance.RewardVideoPopup.SetDataUIOnpenBox((RewardItemType)loginGiftInfo.ItemType, loginGiftInfo.Param, (int)loginGiftInfo.Quantity, RewardSource.DailyLogin);
    }

    IEnumerator OnHideUI()
    {
        yield return WaitUtils.WaitForFrame;
        UiElement.Hide(false);
    }

    /// <summary>
    /// Handles a cell tap. A final-day tap shows the stored random gift if already received. If it
    /// is unlocked, the tap draws a new gift, queues the open-box popup and hides the panel. Any
    /// other day is only previewed in the today area.
    /// </summary>
    void OnItemTap(DailyLoginGiftInfo giftInfo)
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        loginGiftInfo = giftInfo;
        if (giftInfo.Day >= SerializedSingleton<GameManager>.Instance.gameConfig.DailyLoginMaxDay)
        {
            var indexCurrDay = giftInfo.Day >= SerializedSingleton<GameManager>.Instance.gameConfig.DailyLoginMaxDay ? SerializedSingleton<GameManager>.Instance.gameConfig.DailyLoginMaxDay - 1 : giftInfo.Day - 1;
            if (dayStatusList[indexCurrDay] == (byte)DailyGiftStatus.Received)
            {
                loginGiftInfo = giftInfosRandom[(int)SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerClaimGiftDay];
            }
            ShowItemTodayCollect(loginGiftInfo);
            if (dayStatusList[indexCurrDay] == (byte)DailyGiftStatus.Unlocked)
            {
                // The drawn index is saved in the profile before the popup is queued, so
                // SetGiftInfo can show the same gift after the claim.
                var currIndex = rewardRandomizer.GetRandom();
                loginGiftInfo = giftInfosRandom[currIndex];
                SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerClaimGiftDay = (ObscuredTypes.ObscuredInt)currIndex;
                // The lambda reads loginGiftInfo when it runs, so it sees the random gift assigned
                // just above.
                Action action = () => Singleton<MainMenuUIController>.Instance.RewardVideoPopup.SetDataUIOnpenBox((RewardItemType)loginGiftInfo.ItemType, loginGiftInfo.Param, (int)loginGiftInfo.Quantity, RewardSource.DailyLogin);
                Singleton<MainMenuUIController>.Instance.CheckAndShowPopupFromQueue(action);
                StartCoroutine(OnHideUI());
            }
        }
        else
        {
            ShowItemTodayCollect(loginGiftInfo);
        }
    }
    /// <summary>
    /// Collect button handler for the gift now in loginGiftInfo. An unlocked final day is drawn the
    /// same way as in OnItemTap. Any other day queues the ordinary reward popup, and the panel then
    /// hides itself one frame later.
    /// </summary>
    public void GotoX2Reward()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        if (loginGiftInfo.Day >= SerializedSingleton<GameManager>.Instance.gameConfig.DailyLoginMaxDay)
        {
            var indexCurrDay = loginGiftInfo.Day - 1;
            if (dayStatusList[indexCurrDay] == (byte)DailyGiftStatus.Unlocked)
            {
                var currIndex = rewardRandomizer.GetRandom();
                loginGiftInfo = giftInfosRandom[currIndex];
                SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerClaimGiftDay = (ObscuredTypes.ObscuredInt)currIndex;
                Action action = () => Singleton<MainMenuUIController>.Instance.RewardVideoPopup.SetDataUIOnpenBox((RewardItemType)loginGiftInfo.ItemType, loginGiftInfo.Param, (int)loginGiftInfo.Quantity, RewardSource.DailyLogin);
                Singleton<MainMenuUIController>.Instance.CheckAndShowPopupFromQueue(action);
                StartCoroutine(OnHideUI());
            }
        }
        else
        {
            Action action = () => Singleton<MainMenuUIController>.Instance.RewardVideoPopup.SetDataUI((RewardItemType)loginGiftInfo.ItemType, loginGiftInfo.Param, (int)loginGiftInfo.Quantity, RewardSource.DailyLogin);
            Singleton<MainMenuUIController>.Instance.CheckAndShowPopupFromQueue(action);
            StartCoroutine(OnHideUI());
        }

    }

    /// <summary>
    /// The listener is attached only while the panel is enabled.
    /// </summary>
    void OnRewardVideoPopupEvent(RewardVideoPopupEvent RewardVideoPopupEvent)
    {
        // Only completed popups whose source is DailyLogin mark a day as received.
        if (RewardVideoPopupEvent.isCallbackComplete && RewardVideoPopupEvent.rewardSource == RewardSource.DailyLogin)
        {
            // Clamps to the last status slot, so with max 7 a Day 9 gift marks index 6.
            var index = loginGiftInfo.Day - 1;
            if(index > SerializedSingleton<GameManager>.Instance.gameConfig.DailyLoginMaxDay - 1)
            {
                index = SerializedSingleton<GameManager>.Instance.gameConfig.DailyLoginMaxDay - 1;
            }
            dayStatusList[index] = (byte)DailyGiftStatus.Received;
            // The changed array is assigned back to the profile property after the change.
            SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerDayStatusList = dayStatusList;
            var statusDayCount = GetStatusDayCount(DailyGiftStatus.Unlocked);
            btnClose.SetActive(statusDayCount > 0 ? false : true);
            dailyLoginEvent.DayCount = statusDayCount;
            EventManager.Instance.Raise(dailyLoginEvent);
            SetGiftInfo();
            // One-time tip. It counts the seconds from now until the next midnight by
            // UnbiasedTime; at 18:30 that is 19800. It then hides this panel and the Match3
            // DailyPanel pointer, shows the tip, and sets the flag so the tip is not shown again.
            if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsEndTipReward)
            {
                var now = UnbiasedTime.Instance.Now();
                now = now.AddDays(1);
                var endDay = now.Date;
                double timeEnd = (endDay - UnbiasedTime.Instance.Now()).TotalSeconds;
                var data = new NavigationPointerData();
                data.hide.Add(new NavigationPointer("Match3", "DailyPanel"));
                UiElement.Hide(false);
                UINavigation.Hide(data.hide);
                Singleton<MainMenuUIController>.Instance.TipPopup.ShowTipEnd((long)timeEnd);
                SerializedSingleton<GameManager>.Instance.PlayerProfile.IsEndTipReward = true;
            }
        }
    }
    /// <summary>
    /// Waits one frame, then sets the animation on Spine track 0. The delay argument is passed as
    /// SetAnimation's loop flag.
    /// </summary>
    IEnumerator OnAnimGift(int index, string name, bool delay = true)
    {
        yield return WaitUtils.WaitForFrame;
        giftsOpenAnim.AnimationState.SetAnimation(0, name, delay);
        giftsOpenAnim.gameObject.SetActive(true);
    }

    public void ShowDailyPanel()
    {
        StartCoroutine(IeShow());
    }

    /// <summary>
    /// Waits a frame before showing the panel, and preloads the reward popup prefabs only when
    /// there is a day to claim.
    /// </summary>
    IEnumerator IeShow()
    {
        yield return WaitUtils.WaitForFrame;
        UiElement.Show(false);
        if (this.GetStatusDayCount(DailyGiftStatus.Unlocked) > 0)
        {
            Singleton<MainMenuUIController>.Instance.RewardVideoPopup.InitPrefabs();
        }
    }

    void OnEnable()
    {
        EventManager.Instance.AddListener<RewardVideoPopupEvent>(OnRewardVideoPopupEvent);
    }

    void OnDisable()
    {
        EventManager.Instance.RemoveListener<RewardVideoPopupEvent>(OnRewardVideoPopupEvent);
    }

    /// <summary>
    /// Base places the background first. Data is reloaded on every open, and the top bar is limited
    /// to the level, dollar and gold bars.
    /// </summary>
    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        OnLoadData();
        character.Show(false);
        CharacterAnim.SetActive(true);
        AnimatorControll.SetTrigger(AnimatorParameters.Normal);
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideTopBarEnum(new[] { TopPanelEnum.PlayerLevelBar, TopPanelEnum.DollarBar, TopPanelEnum.GoldBar });
    }


    /// <summary>
    /// The character element is hidden at once, but its animation object is turned off only after
    /// IeCharacterHide's wait. All top bars are restored.
    /// </summary>
    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
        character.Hide(false);
        StartCoroutine(IeCharacterHide());
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideAllTopBar(true);
    }
    IEnumerator IeCharacterHide()
    {
        yield return WaitUtils.Wait0p2Sec;
        CharacterAnim.SetActive(false);
    }

}
