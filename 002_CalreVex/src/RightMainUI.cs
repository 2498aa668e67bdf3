/*
 * Keeps the right-hand main-menu buttons and their badge counts in step with the player profile
 * held by the GameManager singleton. OnEnable subscribes to the game's events and then runs each
 * loader once, so the badges match saved state. After that, the event handlers update the badges
 * as timers and counts change. Each badge writes its own slot of groupNotification and calls
 * SetNotificationMoreButton, which lights the bubble on the "more" button when any slot is set.
 * SlideMenuRightPanel raises EventShowGroup when it expands or collapses, and its IsExpand decides
 * whether countdown text is refreshed.
 */
using DoozyUI;
using Gley.TrafficSystem;
using CalreVex;
using Polyglot;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RightMainUI : MonoBehaviour
{
    /// <summary>
    /// Its isVisible flag gates the special offer, piggy bank, online gift and lucky spin timer
    /// text updates.
    /// </summary>
    [SerializeField]
    private UIElement uIRightMain;

    [SerializeField] private TextMeshProUGUI coolDownText;
    [SerializeField] private TextMeshProUGUI coolDownTextOnlineGift;
    [SerializeField] private GameObject bubbleLuckySpin;
    [SerializeField] private TextMeshProUGUI coolDownLuckySpin;
    /// <summary>
    /// enableLuckySpinNotification starts this shine looping, and the spin handler disables it once
    /// a running cooldown is seen on a visible panel.
    /// </summary>
    [SerializeField] private Coffee.UIExtensions.UIShiny shinySpin;

    [SerializeField] private GameObject bubbleDailyLogin;
    [SerializeField] private TextMeshProUGUI countDailyLogin;

    [SerializeField] private GameObject bubbleOnlineGif;

    [SerializeField] private GameObject bubbleAchievement;
    [SerializeField] private TextMeshProUGUI countAchievementn;

    [SerializeField] private GameObject bubbleGuestpedia;
    [SerializeField] private TextMeshProUGUI countGuestpedia;

    [SerializeField] private GameObject bubbleMoreButton;

    [SerializeField] private GameObject mailCount;
    [SerializeField] private TextMeshProUGUI textMailCount;

    private System.DateTime viewTimeInMain;

    /// <summary>
    /// A true slot means that feature has something to collect, and any true slot lights the more
    /// bubble.
    /// </summary>
    bool[] groupNotification = new bool[6]; // Main menu options.
    // LuckySpin,
    // Online Rewards,
    // DailyLogin,
    // Achievement,
    // Guestpedia,
    // Mail,


    [SerializeField]
    private UIButton specialOffer;
    [SerializeField]
    private UIButton PiggyBank;
    [SerializeField]
    private TextMeshProUGUI PiggyBankRewardText;
    [SerializeField]
    private TextMeshProUGUI PiggyBankTimeText;

    [SerializeField]
    private GameObject UiFistTimePurchase;
    [SerializeField]
    private TextMeshProUGUI specialOfferTime;

    [SerializeField]
    private GameObject notificationFistTimePurchase;
    [SerializeField]
    private Canvas groupCanvasTip;

    /// <summary>
    /// Lucky spin and online gift countdown text is written only while this panel reports IsExpand.
    /// </summary>
    [SerializeField]
    private SlideMenuRightPanel slideMenuRightPanel;

    #region Notification Event handler

    /// <summary>
    /// The button shows while SpecialOfferStatus is zero or negative and is hidden for any positive
    /// value.
    /// </summary>
    private void SpecialOfferDaily()
    {
        bool visible = SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.SpecialOfferStatus <= 0;

        specialOffer.gameObject.SetActive(visible);
    }

    /// <summary>
    /// This can only switch the piggy bank button on, never off; the reward text is refreshed
    /// whether or not the flag is set.
    /// </summary>
    private void PiggyBankDaily()
    {
        UnbiasedTime.Instance.Now();


        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsEveryTimeBuy)
        {
            PiggyBank.gameObject.SetActive(true);
        }

        PiggyBankRewardText.text = $"{SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank}";
    }

    /// <summary>
    /// Counts the days whose stored status casts to WheelStatus.CLAIMING; two such days show "2"
    /// and light the badge, while none hides it and clears slot 2.
    /// </summary>
    private void LoadDailyGifNotification()
    {
        int value = 0;
        for (int i = 0; i < SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerDayStatusList.Length; i++)
        {
            WheelStatus status = (WheelStatus)SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerDayStatusList[i];
            if (status == WheelStatus.CLAIMING)
            {
                value++;
            }
        }

        countDailyLogin.text = value.ToString();
        bubbleDailyLogin.SetActive(value > 0);
        groupNotification[2] = value > 0;
        SetNotificationMoreButton();
    }

    /// <summary>
    /// This does not refresh the more bubble itself; in OnEnable, the loaders called after it do,
    /// and they pick up slot 5.
    /// </summary>
    private void LoadMailNotification()
    {
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.MailBoxProfile.MailBoxData.Count > 0)
        {
            mailCount.SetActive(true);
            textMailCount.text = SerializedSingleton<GameManager>.Instance.PlayerProfile.MailBoxProfile.MailBoxData.Count.ToString();
        }
        else
        {
            mailCount.SetActive(false);
        }
        var visile = SerializedSingleton<GameManager>.Instance.PlayerProfile.MailBoxProfile.MailBoxData.Count > 0;
        groupNotification[5] = visile;
    }

    /// <summary>
    /// Each achievement's status collection is looked up by its BaseInfo.Id, and the achievement
    /// counts once if that collection holds the CAN_COLLECT_REWARD byte.
    /// </summary>
    private void LoadAchievementNotification()
    {
        int value = 0;
        for (int i = 0; i < SerializedSingleton<GameManager>.Instance.PlayerProfile.AchievementBaseInfoList.Length; i++)
        {
            AchievementBaseInfo achievementInfo = SerializedSingleton<GameManager>.Instance.PlayerProfile.AchievementBaseInfoList[i];
            if (SerializedSingleton<GameManager>.Instance.PlayerProfile.AchievementStatus[achievementInfo.BaseInfo.Id].Contains((byte)AchievementStatus.CAN_COLLECT_REWARD))
            {
                value++;
            }
        }

        countAchievementn.text = value.ToString();
        bubbleAchievement.SetActive(value > 0);
        groupNotification[3] = value > 0;
        SetNotificationMoreButton();
    }

    /// <summary>
    /// Counts Guestpedia entries whose status byte equals GuestInfoStatus.Visible, tallying VIP
    /// guests (guest info Type 1) and the rest separately before adding them. For example, one
    /// visible VIP entry, one visible normal entry and one entry in another status give 1 + 1 = 2.
    /// </summary>
    public void OnLoadGuestNotification()
    {
        var countNormal = 0;
        var countVip = 0;
        var typeVip = 1;
        var listFilterVip = SerializedSingleton<GameManager>.Instance.GuestData.guestInfos.Where(x => x.Type == typeVip).Select(v => v.Id);
        foreach (var pair in SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.NewGuestpedia)
        {

            if (listFilterVip.Contains(pair.Key))
            {
                // The assignment inside the conditional leaves countVip one higher on a match and
                // unchanged otherwise; countNormal below works the same way.
                countVip = pair.Value == (byte)GuestInfoStatus.Visible ? countVip += 1 : countVip;
            }
            else
            {
                countNormal = pair.Value == (byte)GuestInfoStatus.Visible ? countNormal += 1 : countNormal;
            }
        }
        var value = countVip + countNormal;

        countGuestpedia.text = value.ToString();
        bubbleGuestpedia.SetActive(value > 0);
        groupNotification[4] = value > 0;
        SetNotificationMoreButton();

    }
    #endregion

    #region Load Data

    /// <summary>
    /// Listeners are attached before the loaders run, so later events update the freshly loaded
    /// badges.
    /// </summary>
    private void OnEnable()
    {
        EventManager.Instance.AddListener<LuckySpinCountDownEvent>(OnLuckySpinCountDown);
        EventManager.Instance.AddListener<DailyLoginEvent>(OnDailyLoginEvent);
        EventManager.Instance.AddListener<AchievementNotificationEvent>(OnAchievementEvent);
        EventManager.Instance.AddListener<GuestpediaEvent>(OnGuestpediaEvent);
        EventManager.Instance.AddListener<SpecialOfferEvent>(OnSpecialOfferEvent);
        EventManager.Instance.AddListener<PiggyBankEvent>(OnPiggyBankEvent);
        EventManager.Instance.AddListener<FirstTimePurchaseEvent>(OnFirstTimePurchaseEventChange);
        EventManager.Instance.AddListener<MailBoxEvent>(OnMailBoxEventChange);
        EventManager.Instance.AddListener<EventShowGroup>(OnHideGroup);
        EventManager.Instance.AddListener<TipRewardEvent>(OnTipRewardEvent);
        EventManager.Instance.AddListener<OnlineGiftEvent>(OnlineGiftEvent);

        SpecialOfferDaily();
        PiggyBankDaily();
        LoadDailyGifNotification();
        LoadMailNotification();
        OnLoadGuestNotification();
        LoadAchievementNotification();
        LoadLuckySpinNotification();
        LoadOnlineGiftNotification();

        // When every online gift has been claimed, the badge stays hidden even if
        // LoadOnlineGiftNotification has just shown it. groupNotification[1] is cleared with it.
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineClaimedCount ==
            SerializedSingleton<GameManager>.Instance.OnlineGiftInfoData.onlineGiftInfos.Count)
        {
            bubbleOnlineGif.SetActive(false);
            groupNotification[1] = false;
            SetNotificationMoreButton();
        }
    }

    /// <summary>
    /// EventShowGroup is not removed here; OnDestroy removes it, so OnHideGroup still runs while
    /// this object is disabled.
    /// </summary>
    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<LuckySpinCountDownEvent>(OnLuckySpinCountDown);
        EventManager.Instance.RemoveListener<DailyLoginEvent>(OnDailyLoginEvent);
        EventManager.Instance.RemoveListener<AchievementNotificationEvent>(OnAchievementEvent);
        EventManager.Instance.RemoveListener<GuestpediaEvent>(OnGuestpediaEvent);
        EventManager.Instance.RemoveListener<SpecialOfferEvent>(OnSpecialOfferEvent);
        EventManager.Instance.RemoveListener<PiggyBankEvent>(OnPiggyBankEvent);
        EventManager.Instance.RemoveListener<MailBoxEvent>(OnMailBoxEventChange);
        EventManager.Instance.RemoveListener<TipRewardEvent>(OnTipRewardEvent);
        EventManager.Instance.RemoveListener<SpecialOfferEvent>(OnSpecialOfferEvent);
        EventManager.Instance.RemoveListener<FirstTimePurchaseEvent>(OnFirstTimePurchaseEventChange);
        EventManager.Instance.RemoveListener<OnlineGiftEvent>(OnlineGiftEvent);
    }

    private void OnDestroy()
    {
        EventManager.Instance.RemoveListener<EventShowGroup>(OnHideGroup);
    }

    bool _isShowGroup = false;
    /// <summary>
    /// While the slide group is expanded, the more bubble is hidden outright and
    /// SetNotificationMoreButton returns early. On collapse, the bubble is recomputed from
    /// groupNotification.
    /// </summary>
    private void OnHideGroup(EventShowGroup eventGroup)
    {
        if (eventGroup.isShowGroup)
        {
            _isShowGroup = true;
        }
        else
        {
            _isShowGroup = false;
        }

        if (eventGroup.isShowGroup)
        {

            bubbleMoreButton.SetActive(false);
        }
        else
        {
            SetNotificationMoreButton();
        }
    }

    /// <summary>
    /// overrideSorting lets this canvas use its own order on the "UI" layer: 20 while a tip reward
    /// is shown, 0 otherwise.
    /// </summary>
    private void OnTipRewardEvent(TipRewardEvent tipRewardEvent)
    {
        groupCanvasTip.sortingLayerName = "UI";
        groupCanvasTip.sortingOrder = 000;
        groupCanvasTip.overrideSorting = true;
        if (tipRewardEvent.isTipReward)
        {
            groupCanvasTip.sortingOrder = 20;

        }
        else
        {
            groupCanvasTip.sortingOrder = 0;

        }
    }

    /// <summary>
    /// Once claimed, the whole first-time purchase button is hidden and the dot is left as it was;
    /// until then the dot follows IsFinnished.
    /// </summary>
    private void OnFirstTimePurchaseEventChange(FirstTimePurchaseEvent purchaseEvent)
    {
        if (purchaseEvent.IsClaimed)
        {
            UiFistTimePurchase.gameObject.SetActive(false);
            return;
        }
        if (purchaseEvent.IsFinnished)
        {
            notificationFistTimePurchase.gameObject.SetActive(true);
        }
        else
        {
            notificationFistTimePurchase.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A completed purchase clears the timer and hides the button. Otherwise the remaining time is
    /// formatted only while the main UI element is visible.
    /// </summary>
    private void OnSpecialOfferEvent(SpecialOfferEvent offerEvent)
    {
        if (offerEvent.IsPurcharseCompleteEvent)
        {
            specialOfferTime.text = "";
            specialOffer.gameObject.SetActive(false);
            return;
        }

        if (uIRightMain.isVisible)
        {
            specialOfferTime.text = TimeUtils.FormatTime(offerEvent.CurrentTime);
        }
    }

    /// <summary>
    /// With IsEveryTimeBuy set, the button stays shown with an empty timer and nothing else runs.
    /// Otherwise, a positive cooldown is formatted into the timer, and IsBuyTimeEvent shows the
    /// button. Without IsBuyTimeEvent, the button is hidden only when it is active and the stored
    /// dollar amount is below zero.
    /// </summary>
    public void OnPiggyBankEvent(PiggyBankEvent bankEvent)
    {
        if (uIRightMain.isVisible)
        {
            PiggyBankRewardText.text = $"{SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank}";
        }
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsEveryTimeBuy)
        {
            PiggyBank.gameObject.SetActive(true);
            PiggyBankTimeText.text = "";
            return;
        }
        if (bankEvent.CoolDownBuyTimeEvent > 0)
        {
            PiggyBankTimeText.text = bankEvent.CoolDownBuyTimeEvent < 1
                ? "" : $"{TimeUtils.FormatTime(bankEvent.CoolDownBuyTimeEvent)}";
        }

        if (bankEvent.IsBuyTimeEvent)
        {
            if (!PiggyBank.gameObject.activeSelf)
            {
                PiggyBank.gameObject.SetActive(true);
            }
        }
        else
        {
            if (PiggyBank.gameObject.activeSelf && SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank < 0)
            {
                PiggyBank.gameObject.SetActive(false);

            }
        }
    }

    /// <summary>
    /// Set when a tick arrives while the main UI is hidden or the slide panel is collapsed. The
    /// next tick seen while both are shown clears the badge once and resets this flag.
    /// </summary>
    bool isOnlineGiftStatus = false;
    /// <summary>
    /// The finished-cooldown branch sits outside the visibility test, so it lights the badge even
    /// while the panel is hidden. Example: a tick while collapsed sets the flag, and a later tick
    /// while expanded with 30 seconds left writes the time, clears slot 1 and the badge, then
    /// resets the flag.
    /// </summary>
    private void OnlineGiftEvent(OnlineGiftEvent eventData)
    {
        if (uIRightMain.isVisible && slideMenuRightPanel.IsExpand)
        {
            coolDownTextOnlineGift.text = eventData.CoolDownOnlineGiftEvent > 0
                ? $"{TimeUtils.FormatTime(eventData.CoolDownOnlineGiftEvent)}" : "";

            if (isOnlineGiftStatus)
            {
                groupNotification[1] = false;
                bubbleOnlineGif.SetActive(false);

                SetNotificationMoreButton();
            }
            if (eventData.CoolDownOnlineGiftEvent < 0 && !eventData.FinishedCooldownTimeOnlineGiftEvent)
            {
                if (isOnlineGiftStatus)
                {
                    groupNotification[1] = false;
                    bubbleOnlineGif.SetActive(false);

                    SetNotificationMoreButton();
                }
            }
            isOnlineGiftStatus = false;

        }
        else
        {
            isOnlineGiftStatus = true;
        }
        if (eventData.FinishedCooldownTimeOnlineGiftEvent)
        {
            groupNotification[1] = true;
            coolDownTextOnlineGift.text = "";
            bubbleOnlineGif.SetActive(true);

            SetNotificationMoreButton();
        }

    }

    /// <summary>
    /// Plays the same role as isOnlineGiftStatus for the lucky spin. It marks ticks that arrived
    /// while the panel could not show them, so the next visible tick with a running cooldown clears
    /// the stale badge and shine.
    /// </summary>
    bool isLuckyStatus = false;
    private void OnLuckySpinCountDown(LuckySpinCountDownEvent eventData)
    {
        if (uIRightMain.isVisible && slideMenuRightPanel.IsExpand)
        {
            if (eventData.CoolDownTimeCurrentEvent > 0)
            {
                coolDownLuckySpin.text = TimeUtils.FormatTime(eventData.CoolDownTimeCurrentEvent);

                if (isLuckyStatus)
                {
                    groupNotification[0] = false;
                    bubbleLuckySpin.SetActive(false);
                    SetNotificationMoreButton();
                    shinySpin.enabled = false;
                }
            }
            else
            {
                // A zero or negative cooldown not flagged as finished also empties the timer text,
                // but only when the flag was set.
                if (!eventData.FinishedCooldownTimeEvent)
                {
                    if (isLuckyStatus)
                    {
                        groupNotification[0] = false;
                        coolDownLuckySpin.text = "";
                        bubbleLuckySpin.SetActive(false);
                        SetNotificationMoreButton();
                        shinySpin.enabled = false;
                    }
                }
            }
            isLuckyStatus = false;
        }
        else
        {
            isLuckyStatus = true;
        }

        if (eventData.FinishedCooldownTimeEvent)
        {
            enableLuckySpinNotification();
        }
    }

    CountDownProcess spinCountDownProcess;

    /// <summary>
    /// The badge is lit when the stored free-spin countdown is zero or less; a positive value
    /// leaves it as the scene set it.
    /// </summary>
    private void LoadLuckySpinNotification()
    {
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.CountDownTimeFree <= 0)
        {
            enableLuckySpinNotification();
        }
    }

    private void enableLuckySpinNotification()
    {
        groupNotification[0] = true;
        coolDownLuckySpin.text = "";
        bubbleLuckySpin.SetActive(true);

        SetNotificationMoreButton();
        shinySpin.Play();
        shinySpin.loop = true;
        shinySpin.enabled = true;
    }

    /// <summary>
    /// Lights the badge when the stored remaining seconds are zero or less. OnEnable switches it
    /// back off right afterwards when every gift is already claimed.
    /// </summary>
    private void LoadOnlineGiftNotification()
    {
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.GetOnlineGiftSeconds <= 0)
        {
            groupNotification[1] = true;
            coolDownTextOnlineGift.text = "";
            bubbleOnlineGif.SetActive(true);

            SetNotificationMoreButton();
        }
    }

    /// <summary>
    /// The daily login, achievement and Guestpedia handlers take the count from the event instead
    /// of recounting the profile. A count above zero shows the badge and sets the slot.
    /// </summary>
    private void OnDailyLoginEvent(DailyLoginEvent data)
    {
        countDailyLogin.text = data.DayCount.ToString();
        bubbleDailyLogin.SetActive(data.DayCount > 0);
        groupNotification[2] = data.DayCount > 0;

        SetNotificationMoreButton();
    }
    private void OnAchievementEvent(AchievementNotificationEvent data)
    {
        countAchievementn.text = data.RewardCount.ToString();
        bubbleAchievement.SetActive(data.RewardCount > 0);
        groupNotification[3] = data.RewardCount > 0;

        SetNotificationMoreButton();
    }

    private void OnGuestpediaEvent(GuestpediaEvent guestpediaEvent)
    {
        var value = guestpediaEvent.VipCount + guestpediaEvent.NormalCount;
        countGuestpedia.text = value.ToString();
        bubbleGuestpedia.SetActive(value > 0);
        groupNotification[4] = value > 0;

        SetNotificationMoreButton();
    }

    /// <summary>
    /// Events without isReloadData are ignored. On reload, the count is shown and slot 5 is set
    /// only when the mailbox has entries.
    /// </summary>
    private void OnMailBoxEventChange(MailBoxEvent boxEvent)
    {
        if (boxEvent.isReloadData)
        {
            var visile = SerializedSingleton<GameManager>.Instance.PlayerProfile.MailBoxProfile.MailBoxData.Count > 0;
            groupNotification[5] = visile;
            mailCount.SetActive(visile);
            textMailCount.text = SerializedSingleton<GameManager>.Instance.PlayerProfile.MailBoxProfile.MailBoxData.Count.ToString();

            SetNotificationMoreButton();
        }
    }

    /// <summary>
    /// Example: slots {false, true, false, false, false, false} light the bubble, and all false
    /// hides it.
    /// </summary>
    private void SetNotificationMoreButton()
    {
        if (_isShowGroup)
            return;
        int i = 0;
        for (int j = 0; j < groupNotification.Length; j++)
        {
            if (this.groupNotification[j])
            {
                i++;
            }
        }
        this.bubbleMoreButton.SetActive(i > 0);
    }

    /// <summary>
    /// All three purchase buttons open the same PiggyBankUI panel and differ only in the
    /// PurchaseEventPanelEnum value passed.
    /// </summary>
    public void PiggyBankOnclick()
    {
        MainMenuUIController.Instance.PiggyBankUI.LoadDataAndShow(PurchaseEventPanelEnum.PiggyBank);
    }

    public void FirstTimePurchaseOnclick()
    {
        MainMenuUIController.Instance.PiggyBankUI.LoadDataAndShow(PurchaseEventPanelEnum.FirstTimePurchase);
    }
    public void SpecialOfferSpecialOfferOnclick()
    {
        MainMenuUIController.Instance.PiggyBankUI.LoadDataAndShow(PurchaseEventPanelEnum.SpecialOffer);
    }

    #endregion
}
