/*
 * Runs a lucky-wheel screen where the player pays for a spin with a free cooldown spin, a ticket
 * or a rewarded video, then spins a prize wheel and collects the prize. Start builds a weighted
 * randomizer over the game manager's reward table and fills the wheel slots. Spin, or a finished
 * ad in ShowRewardAdsCompleted, draws a reward index, sets the large reward sprite and calls
 * StartSpinning. OnRewarded, TabOnReceived and OnReceived then show the prize, fly it to the HUD,
 * grant it and recompute the payment mode. The shared luckySpinType field decides what SetSpinName
 * shows and how Spin and OnReceived branch, and countdown events switch it to Free when the
 * cooldown ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CalreVex;
using TMPro;
using DG.Tweening;
using ValtaRa.WeightedRandomization;
using DoozyUI;

using I2.MiniGames;
using EasyMobile;
using Polyglot;
using ValtaRa.Utils;
using UnityEngine.EventSystems;

public class LuckyWheelUICanvas : BaseUI
{
    [SerializeField] private PrizeWheel luckyWheel;
    /// <summary>
    /// Filled by index in step with luckyWheelRewardInfos in SetRewards, so it needs at least as
    /// many entries as the reward table or the list indexer throws.
    /// </summary>
    [SerializeField] private List<PrizeWheel_Reward> rewardList;
    [SerializeField] private TMP_Text countDownTxt;
    [SerializeField] private Button spinButton;
    [SerializeField] private TextMeshProUGUI freeText;
    [SerializeField] private GameObject spinText;
    [SerializeField] private GameObject videoText;
    [SerializeField] private LocalizedTextMeshProUGUI spinTextLocalized;
    [SerializeField] private TextMeshProUGUI textTicketBuy;
    [SerializeField] private GameObject iconVideo; 
    [SerializeField] private GameObject iconTicket; 

    /// <summary>
    /// Keys are indices into luckyWheelRewardInfos and values are their Percentage; it is created
    /// in Start, so every draw depends on Start having run first.
    /// </summary>
    private WeightedRandomizer<int> rewardRandomizer;
    /// <summary>
    /// Index of the prize drawn for the current spin; TabOnReceived and OnReceived read it, and
    /// OnReceived sets it to -1 once the prize is granted.
    /// </summary>
    private int rewardIndex = 0;
    [SerializeField] private Button closeButton;

    private long coolDownTime;
    private int freeSpin;
    /// <summary>
    /// Payment mode for the next spin; SetSpinName reads it for the button visuals, Spin for how to
    /// pay, and OnReceived for which counters to update.
    /// </summary>
    private CalreVex.LuckySpinType luckySpinType;
    [SerializeField] private UIElement character;

    // face b
    [SerializeField] private Image background;
    [SerializeField] private Sprite defaultImage;
    [SerializeField] private Sprite videoImage;
    [SerializeField] private Transform rewardPos;
    [SerializeField] private GameObject bgLock;
    [SerializeField] private Image reward_large;
    [SerializeField] private Image sun_rotato;
    [SerializeField] private Image background_shadow_black;
    [SerializeField] private GameObject btnTapReward;
    [SerializeField] private GameObject objTime;
    [SerializeField] private GameObject objTicket;
    /// <summary>
    /// One full turn about z, set in Start and used as the target of each incremental loop of the
    /// sun rotation in OnRewarded.
    /// </summary>
    private Vector3 vector3Rotato;

    /// <summary>
    /// Hides all three labels so that SetSpinName can then enable exactly the one that matches the
    /// mode.
    /// </summary>
    private void ResetText()
    {
        freeText.gameObject.SetActive(false);
        spinText.SetActive(false);
        videoText.SetActive(false);
    }
    private void OnEnable()
    {
        // Paired with OnDisable, so countdown events reach this screen only while its object is
        // active; the handler also ignores them while the element is hidden.
        EventManager.Instance.AddListener<LuckySpinCountDownEvent>(OnLuckySpinCountDown);
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<LuckySpinCountDownEvent>(OnLuckySpinCountDown);
    }
    public override void OnInAnimationStart()
    {
       base.OnInAnimationStart();
        // The skip and complete handlers are removed again in OnOutAnimationStart; the AdsRemoved
        // handler removes itself the first time it runs.
        Advertising.RewardedAdSkipped += OnRewardedAdSkipped;
        Advertising.RewardedAdCompleted += OnRewardedAdCompleted;
        Advertising.AdsRemoved += AdsRemovedHandler;
        // Clears a removed-ads state on open; OnReceived can set that state when the player has no
        // tickets left.
        if (Advertising.IsAdRemoved())
        {
            Advertising.ResetRemoveAds();

        }
        // LoadTicket runs before SetSpinName so the ticket label and any switch to Ticket mode are
        // in place before the button visuals are built.
        LoadTicket();
        SetSpinName();
        AnimatorControll.SetTrigger(AnimatorParameters.Idle);
        character.Show();
        CharacterAnim.SetActive(true);

        // Both panels start at zero scale; the first tween goes from zero to zero and only serves
        // as a delay, so objTime pops in after 0.3 s over 0.5 s and objTicket after 0.5 s over 0.6
        // s.
        objTime.transform.localScale = Vector3Utils.Zero;
        objTicket.transform.localScale = Vector3Utils.Zero;
        objTime.transform.DOScale(Vector3Utils.Zero, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
         {
             objTime.transform.DOScale(Vector3Utils.One, 0.5f).SetEase(Ease.OutBack);
         });

        objTicket.transform.DOScale(Vector3Utils.Zero, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
         {
             objTicket.transform.DOScale(Vector3Utils.One, 0.6f).SetEase(Ease.OutBack);
         });

        // Only the level, dollar and gold bars stay visible while the wheel is open;
        // OnOutAnimationStart shows all bars again.
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideTopBarEnum( TopPanelEnum.PlayerLevelBar, TopPanelEnum.DollarBar, TopPanelEnum.GoldBar);
    }

    public override void OnInAnimationFinish() 
    {
        base.OnInAnimationFinish();
    }
    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
        character.Hide();
        // The character animation object is turned off only after a 0.2 s wait, after
        // character.Hide() has started.
        StartCoroutine(IeCharacterHide());
        Advertising.RewardedAdSkipped -= OnRewardedAdSkipped;
        Advertising.RewardedAdCompleted -= OnRewardedAdCompleted;
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideAllTopBar(true);
    }

    IEnumerator IeCharacterHide()
    {
        yield return WaitUtils.Wait0p2Sec;
        CharacterAnim.SetActive(false);
    }
    public override void OnOutAnimationFinish()
    {
        base.OnOutAnimationFinish();
    }


    // For 5 events
    public void DetectIsRewardedAdReady()
    {
        // When no rewarded ad is ready it requests one and refreshes the button; on a device that
        // refresh falls back to Ticket mode if the mode was WatchVideo.
        if (!Advertising.IsRewardedAdReady())
        {
            Advertising.LoadRewardedAd();
            SetSpinName();
        }
    }

    void AdsRemovedHandler()
    {
        Advertising.AdsRemoved -= AdsRemovedHandler;
    }


    /// <summary>
    /// Runs after a finished video, or directly in the editor; it records video counts, locks both
    /// buttons and starts the wheel without spending a ticket. It draws a fresh index, which
    /// replaces the one Spin drew before starting the ad.
    /// </summary>
    void ShowRewardAdsCompleted(RewardedAdNetwork arg1, AdPlacement arg2)
    {
        TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Completed, TrackingParameter.Ads_Network, arg1.ToString(), TrackingParameter.Ads_Place, TrackingParameter.Lucky_Spin);


        // for 5 events
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddWatchedVideos();
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddVideoCountIn5Match();
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddStackVideoInDay();

        closeButton.gameObject.SetActive(false);
        spinButton.interactable = false;
        // Marking the spin as WatchVideo makes OnReceived raise the daily video counter and then
        // switch the mode to Ticket.
        luckySpinType = CalreVex.LuckySpinType.WatchVideo;
        rewardIndex = rewardRandomizer.GetRandom();

        // face b
        LuckyWheelRewardInfo info = SerializedSingleton<GameManager>.Instance.luckyWheelRewardList.luckyWheelRewardInfos[rewardIndex];
        reward_large.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.GetRewardSprite((RewardItemType )info.ItemType, (BoosterGifType)info.Param);

        luckyWheel.StartSpinning(rewardIndex);
    }


    void OnRewardedAdCompleted(RewardedAdNetwork arg1, AdPlacement arg2)
    {
        ShowRewardAdsCompleted(arg1, arg2);
    }

    void OnRewardedAdSkipped(RewardedAdNetwork arg1, AdPlacement arg2)
    {
        TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Skipped, TrackingParameter.Ads_Network, arg1.ToString(), TrackingParameter.Ads_Place, TrackingParameter.Lucky_Spin);

        // A skipped video gives no spin: the buttons come back and the mode falls to Ticket.
        closeButton.gameObject.SetActive(true);
        spinButton.interactable = true;
        luckySpinType = CalreVex.LuckySpinType.Ticket;
        SetSpinName();
    }

    void Start()
    {
        btnTapReward.SetActive(false);
        // Sized to the reward table; SetRewards then adds one weight per entry.
        rewardRandomizer = new WeightedRandomizer<int>(SerializedSingleton<GameManager>.Instance.luckyWheelRewardList.luckyWheelRewardInfos.Count);
        SetRewards();

        reward_large.gameObject.SetActive(false);
        sun_rotato.gameObject.SetActive(false);
        // Requests a rewarded ad early so one may already be ready by the first video spin.
        Advertising.LoadRewardedAd();

        vector3Rotato = new Vector3(0, 0, 360);

        CharacterAnim.SetActive(false);
        character.Hide();
    }

    /// <summary>
    /// Refreshes the ticket label; when the player holds tickets and the mode is WatchVideo, the
    /// inner test repeats the outer condition, so the mode always becomes Ticket, while Free and
    /// Ticket modes are left unchanged.
    /// </summary>
    public void LoadTicket()
    {
        textTicketBuy.text = SerializedSingleton<GameManager>.Instance.PlayerProfile.TicketCount.ToString();
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.TicketCount > 0
            && luckySpinType == CalreVex.LuckySpinType.WatchVideo)
        {
            luckySpinType = SerializedSingleton<GameManager>.Instance.PlayerProfile.TicketCount > 0
                ? CalreVex.LuckySpinType.Ticket
                : CalreVex.LuckySpinType.WatchVideo;
            SetSpinName();
        }
    }

    /// <summary>
    /// Rebuilds the button from scratch on every call: icons and labels off, default background,
    /// spin text back at x = 0, then one set of visuals enabled for the current mode.
    /// </summary>
    private void SetSpinName()
    {
        iconVideo.SetActive(false);
        iconTicket.SetActive(false);
        ResetText();

        background.sprite = defaultImage;
        RectTransform transformSpin = spinText.gameObject.GetComponent<RectTransform>();
        transformSpin.localPosition = new Vector3( 0,  transformSpin.localPosition.y , transformSpin.localPosition.z);

        switch (luckySpinType)
        {
            case CalreVex.LuckySpinType.Free:
                freeText.gameObject.SetActive(true);
                break;

            case CalreVex.LuckySpinType.WatchVideo:
                 // On a device, video mode needs a ready ad; without one it switches the mode to
                 // Ticket. In the editor, video mode is always shown as available, which matches
                 // WatchVideoSpin skipping the ad there.
                 if (!Application.isEditor)
                 {
                    if (Advertising.IsRewardedAdReady())
                     {
                        iconVideo.SetActive(true);
                        videoText.SetActive(true);
                        background.sprite = videoImage;
                        // The video layout moves the spin text to x = 30, keeping its y and z.
                        transformSpin.localPosition = new Vector3( 30,  transformSpin.localPosition.y , transformSpin.localPosition.z);
                        spinButton.interactable = true;
                     }
                     else
                     {
                        luckySpinType = CalreVex.LuckySpinType.Ticket;
                        iconTicket.SetActive(true);
                        // The button is disabled only when the ticket count is exactly zero.
                        spinButton.interactable = SerializedSingleton<GameManager>.Instance.PlayerProfile.TicketCount == 0 ? false : true;
                        spinText.SetActive(true);
                     }
                 }
                 else
                 {
                    iconVideo.SetActive(true);
                    videoText.SetActive(true);
                    background.sprite = videoImage;
                    transformSpin.localPosition = new Vector3( 30,  transformSpin.localPosition.y , transformSpin.localPosition.z);
                    spinButton.interactable = true;
                 }
                break;

            case CalreVex.LuckySpinType.Ticket:
                spinText.SetActive(true);
                iconTicket.SetActive(true);
                spinButton.interactable = SerializedSingleton<GameManager>.Instance.PlayerProfile.TicketCount == 0 ? false : true;
                break;
        }
    }

    /// <summary>
    /// For each reward entry i, registers weight Percentage under key i and passes slot i its
    /// sprite and its Quantity as text; for example an entry with Quantity 100 shows "100".
    /// </summary>
    private void SetRewards()
    {
        for (int index = 0; index < SerializedSingleton<GameManager>.Instance.luckyWheelRewardList.luckyWheelRewardInfos.Count; index++)
        {
            rewardRandomizer.AddOrUpdateValue(index, SerializedSingleton<GameManager>.Instance.luckyWheelRewardList.luckyWheelRewardInfos[index].Percentage);
            Sprite image = null;
            string text = SerializedSingleton<GameManager>.Instance.luckyWheelRewardList.luckyWheelRewardInfos[index].Quantity.ToString();

            LuckyWheelRewardInfo info = SerializedSingleton<GameManager>.Instance.luckyWheelRewardList.luckyWheelRewardInfos[index];
            image = SerializedSingleton<GameManager>.Instance.SpriteCollection.GetRewardSprite((RewardItemType)info.ItemType, (BoosterGifType)info.Param);

            rewardList[index].SetInfo(image, text);
        }
    }

    /// <summary>
    /// Lets the running-countdown branch set the mode only once per cooldown; it is set back to
    /// true when the cooldown finishes.
    /// </summary>
    private bool isUpdateLuckyType = true;

    private void OnLuckySpinCountDown(LuckySpinCountDownEvent eventData)
    {
        if (!UiElement.isVisible) return;
        // Example: with 125 seconds left the label shows the formatted time and only the first
        // such event recomputes the mode. With 0 left and the cooldown not finished, the mode
        // becomes Ticket.
        if (eventData.CoolDownTimeCurrentEvent > 0)
        {
            countDownTxt.text = TimeUtils.FormatTime(eventData.CoolDownTimeCurrentEvent);
            if (isUpdateLuckyType)
            {
                CheckLuckySpinVideo();
                isUpdateLuckyType = false;
                SetSpinName();
            }
        }
        else
        {
            if (!eventData.FinishedCooldownTimeEvent)
            {
                luckySpinType = CalreVex.LuckySpinType.Ticket;
                SetSpinName();
            }
        }

        // This check runs after the branches above, so when the cooldown is finished it overrides
        // whatever they set and makes the next spin Free.
        if (eventData.FinishedCooldownTimeEvent)
        {
            countDownTxt.text = "0";
            luckySpinType = CalreVex.LuckySpinType.Free;
            spinButton.interactable = true;
            isUpdateLuckyType = true;
            SetSpinName();       
        }
    }

    /// <summary>
    /// Hides what is left of the previous prize, locks both buttons, draws the prize and sets its
    /// sprite before choosing how the spin is paid for.
    /// </summary>
    public void Spin()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        background_shadow_black.gameObject.SetActive(false);
        reward_large.gameObject.SetActive(false);
        sun_rotato.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(false);
        spinButton.interactable = false;
        rewardIndex = rewardRandomizer.GetRandom();

        // face b
        LuckyWheelRewardInfo info = SerializedSingleton<GameManager>.Instance.luckyWheelRewardList.luckyWheelRewardInfos[rewardIndex];
        reward_large.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.GetRewardSprite((RewardItemType )info.ItemType, (BoosterGifType)info.Param);
        TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Event_Lucky_Spin, TrackingParameter.Method, luckySpinType.ToString());
        switch (luckySpinType)
        {
            case CalreVex.LuckySpinType.Free:
                closeButton.gameObject.SetActive(false);
                spinButton.interactable = false;
                luckyWheel.StartSpinning(rewardIndex);
                return;

            case CalreVex.LuckySpinType.WatchVideo:
                // The buttons stay locked until the ad completes or is skipped;
                // ShowRewardAdsCompleted then draws its own index.
                WatchVideoSpin();
                break;

            case CalreVex.LuckySpinType.Ticket:
                if (SerializedSingleton<GameManager>.Instance.PlayerProfile.TicketCount > 0)
                {
                    closeButton.gameObject.SetActive(false);
                    spinButton.interactable = false;
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.TicketCount--;
                    textTicketBuy.text = SerializedSingleton<GameManager>.Instance.PlayerProfile.TicketCount.ToString();
                    luckyWheel.StartSpinning(rewardIndex);
                }
                else
                {
                    // With no tickets, only the close button comes back; the spin button stays
                    // disabled as set above.
                    closeButton.gameObject.SetActive(true);
                    Debug.Log("not enough Ticket");
                }
                break;


        }
    }

    /// <summary>
    /// Presents the won prize: the image is reset at once to scale 1 and full alpha, the sun
    /// restarts from zero rotation and turns endlessly at 10 s per turn, and the prize grows to 2x
    /// over 2 s before the tap button appears.
    /// </summary>
    public void OnRewarded()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.OpenBoxMusic);
        AnimatorControll.SetTrigger(AnimatorParameters.Happy);
        background_shadow_black.gameObject.SetActive(true);
        bgLock.SetActive(true);
        reward_large.transform.DOScale(1f, 0);
        reward_large.DOFade(1, 0);
        sun_rotato.DOFade(1, 0);
        reward_large.gameObject.SetActive(true);
        sun_rotato.gameObject.SetActive(true);
        sun_rotato.transform.rotation = Quaternion.Euler(0, 0, 0);
        sun_rotato.transform.DOScale(1.5f, 2f);

        sun_rotato.transform.DORotate(vector3Rotato, 10f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental).OnComplete(
            () =>
            {

            });

        Vector3 position = rewardPos.position;
        // Keeps the reward position but with z set to 0.
        position.z = 0;
        reward_large.transform.position = position;
        reward_large.transform.DOScale(2f, 2f).OnComplete(()=>{
            btnTapReward.SetActive(true);
        });
    }

    /// <summary>
    /// Hides the tap button, fades the sun and shrinks the prize, then flies the prize image to the
    /// HUD target for its type and passes OnReceived as the callback.
    /// </summary>
    public void TabOnReceived()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        luckyWheel.EffectClaimReward();
        btnTapReward.SetActive(false);
        sun_rotato.DOFade(0,0.7f).OnComplete(()=>
        {
            sun_rotato.transform.DOScale(1f, 0.2f);
        });
        reward_large.transform.DOScale(1f, 1f);

        // Gold and Dollar fly to their own bars; every other item type flies to the level
        // position.
        switch ((RewardItemType)SerializedSingleton<GameManager>.Instance.luckyWheelRewardList.luckyWheelRewardInfos[rewardIndex].ItemType)
        {
            case RewardItemType.Gold:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffectObject(reward_large.gameObject, rewardPos.position, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetGoldPosition(), false, OnReceived);
                break;
            case RewardItemType.Dollar:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffectObject(reward_large.gameObject, rewardPos.position, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetDollarPosition(), false, OnReceived);
                break;
            default:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffectObject(reward_large.gameObject, rewardPos.position, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                break;
        }
    }

    
    /// <summary>
    /// Grants the prize of rewardIndex, hides the overlay, updates counters for the mode that paid
    /// for the spin and recomputes the mode.
    /// </summary>
    void OnReceived()
    {
        background_shadow_black.gameObject.SetActive(false);
        AnimatorControll.SetTrigger(AnimatorParameters.Idle);
        LuckyWheelRewardInfo info = SerializedSingleton<GameManager>.Instance.luckyWheelRewardList.luckyWheelRewardInfos[rewardIndex];
        switch ((RewardItemType)info.ItemType)
        {
            case RewardItemType.Gold:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetGoldPosition());
                break;
            case RewardItemType.Dollar:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetDollarPosition());
                break;
            default:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition);
                break;
        }
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.GoldReceive);
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddReward(info.ItemType, info.Param, (int)info.Quantity);

        rewardIndex = -1;

        reward_large.gameObject.SetActive(false);
        sun_rotato.gameObject.SetActive(false);

        switch (luckySpinType)
        {
            case CalreVex.LuckySpinType.Free:
                // Example: PlayerSpinCount 2 becomes 3 and WatchVideoInDayCount is set to 2. The
                // cooldown then restarts from this time in seconds, and CheckLuckySpinVideo tests
                // 2 >= 3, which is false, so the ad-readiness check alone decides whether video
                // stays allowed.
                DateTime now = UnbiasedTime.Instance.Now();
                int spinCount = SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerSpinCount + 1;
                SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerSpinCount = spinCount;
                // Daily mission (Không spin quay tay)
                SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.WatchVideoInDayCount = spinCount - 1;
                SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerSpinLastTime = TimeUtils.ConvertToTimeInSecondLong(now);
                SerializedSingleton<GameManager>.Instance.PlayerProfile.RewardOnlineProfile.InitLuckySpinCoolDownTime();
                CheckLuckySpinVideo();
                break;

            case CalreVex.LuckySpinType.WatchVideo:
                // Daily mission (Xem quảng cáo trong lucky spin)
                int WatchVideoInDayCount = SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.WatchVideoInDayCount + 1;
                SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.WatchVideoInDayCount = WatchVideoInDayCount;
                luckySpinType = CalreVex.LuckySpinType.Ticket;
                break;

            case CalreVex.LuckySpinType.Ticket:
                CheckLuckySpinVideo();
                break;
        }


        // The button is rebuilt for the new mode before the close button is shown and the lock
        // backdrop is removed.
        SetSpinName();
        closeButton.gameObject.SetActive(true);
        bgLock.SetActive(false);
        // With no tickets and no free spin, RemoveAds runs only while the removed state is not
        // set, and the second check clears that state again whenever it is set.
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.TicketCount <= 0 
            && luckySpinType != CalreVex.LuckySpinType.Free)
        {
            if (!Advertising.IsAdRemoved())
            {
                Advertising.RemoveAds();
            }
            if (Advertising.IsAdRemoved())
            {
                Advertising.ResetRemoveAds();
            }
        }

        // Happens once per profile: the flag is set afterwards. The screen and its navigation
        // entry close and the end tip shows the free countdown minus one when it is above 1, for
        // example 60 gives 59, while 1 and 0 pass through unchanged.
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsEndTipReward)
        {
            NavigationPointerData navigationPointer = new NavigationPointerData();
            navigationPointer.hide.Add(new NavigationPointer("Match3", "LuckySpin"));

            UiElement.Hide(false);
            UINavigation.Hide(navigationPointer.hide, false);
            long CountDownTimeFree = SerializedSingleton<GameManager>.Instance.PlayerProfile.CountDownTimeFree > 1 ? SerializedSingleton<GameManager>.Instance.PlayerProfile.CountDownTimeFree - 1 : (long)SerializedSingleton<GameManager>.Instance.PlayerProfile.CountDownTimeFree;

            Singleton<MainMenuUIController>.Instance.TipPopup.ShowTipEnd(CountDownTimeFree);
            SerializedSingleton<GameManager>.Instance.PlayerProfile.IsEndTipReward = true;
        }
    }
    /// <summary>
    /// Starts from Ticket when tickets are held and WatchVideo otherwise. On a device, while online
    /// gifts remain unclaimed, it forces Ticket when no ad is ready or when videos watched today
    /// have reached the spin count; outside that case WatchVideo can stay set with no ad ready, and
    /// SetSpinName then falls back.
    /// </summary>
    void CheckLuckySpinVideo()
    {
        luckySpinType = SerializedSingleton<GameManager>.Instance.PlayerProfile.TicketCount > 0
                    ? CalreVex.LuckySpinType.Ticket
                    : CalreVex.LuckySpinType.WatchVideo;
        // Kiem tra so lan xem qua O ngay welcome tich luy
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineClaimedCount < SerializedSingleton<GameManager>.Instance.OnlineGiftInfoData.onlineGiftInfos.Count
            && !Application.isEditor)
        {
            if (!Advertising.IsRewardedAdReady())
            {
                luckySpinType = CalreVex.LuckySpinType.Ticket;
            }

            if (SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.WatchVideoInDayCount >= SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerSpinCount)
            {
                luckySpinType = CalreVex.LuckySpinType.Ticket;
            }
        }
    }

    /// <summary>
    /// A failed request to google.com is taken as offline: the screen closes with a network
    /// message. With a connection the ad shows only if ready; otherwise the spin button and the
    /// close button come back.
    /// </summary>
    IEnumerator checkInternetConnection() {
		// Uses the legacy WWW request; the yield waits until the request has completed before
		// error is read.
		WWW www = new WWW("http://google.com");
		yield return www;
		if (www.error != null) {
            SetSpinName();
            closeButton.gameObject.SetActive(true);
            bgLock.SetActive(false);
            string message = Localization.Get("T_NWE_D_1");
            Singleton<MainMenuUIController>.Instance.MessagePurcharseUI.SetMessage(message, "", new List<PairIntLong>());
            NavigationPointerData navigationPointer = new NavigationPointerData();
            navigationPointer.hide.Add(new NavigationPointer("Match3", "LuckySpin"));

            UiElement.Hide(false);
            UINavigation.Hide(navigationPointer.hide, false);
		}
		else 
        {
            // The outcome of a shown ad arrives through OnRewardedAdCompleted or
            // OnRewardedAdSkipped, which are subscribed in OnInAnimationStart.
            if (Advertising.IsRewardedAdReady())
            {
                Advertising.ShowRewardedAd();
            }
            else
            {
                // On a device, with no ad ready, SetSpinName moves video mode to Ticket, so the
                // button reflects whether tickets remain.
                SetSpinName();
                closeButton.gameObject.SetActive(true);
            }
		}
	}

    public void WatchVideoSpin()
    {
        // In the editor the connection check and the ad are skipped; the completion handler runs
        // at once with a fixed network and placement, and that network name is what gets tracked.
        if (Application.isEditor)
        {
            ShowRewardAdsCompleted(RewardedAdNetwork.AdMob, AdPlacement.Default);
            return;
        }
        StartCoroutine(checkInternetConnection());
    }
}
