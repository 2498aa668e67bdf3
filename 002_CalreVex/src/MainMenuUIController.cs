/*
 * Runs the main menu screen: it holds scene-assigned panels, creates popup prefabs under this
 * object when first needed, keeps a pool of background overlays and shows popups one at a time
 * from a queue of actions. Awake builds the overlay pool and the action queue. Start then
 * registers the decor-change, level-up and new-guest listeners, shows the side and bottom panels
 * after a short delay, and picks the opening popup (daily gift, Facebook tip, special offer, decor
 * video popup or tip). A popup takes an overlay with GetBackgroundPanel, which hides the side
 * panels and disables HUD buttons. It returns the overlay with HideBackgroundPanel, which clears
 * the current queue entry and, once the pool is full again, restores the panels.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using CodeStage.AntiCheat.Storage;
using DoozyUI;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using EasyMobile;
using CalreVex;

/// <summary>
/// Derives from Singleton, so Awake and OnDestroy are overridden and call the base versions first.
/// </summary>
public class MainMenuUIController : Singleton<MainMenuUIController>
{
    /// <summary>
    /// Each Pref_ field is only a template; the matching property below instantiates it as a child
    /// of this transform on first access.
    /// </summary>
    [SerializeField, Title("Instantiate Popup UI")]
    GuestpediaInfoUICanvas Pref_guestpediaInfoUICanvas;
    [SerializeField]
    PreviewRewardUI Pref_previewRewardUI;
    [SerializeField]
    MessagePurcharse Pref_messagePurcharseUI;
    [SerializeField]
    RewardVideoPopup Pref_rewardVideoPopup;
    [SerializeField]
    GuestBeginShow Pref_guestBeginShow;
    [SerializeField]
    DecorTimeBuild Pref_decorTimeBuild;
    [SerializeField]
    DecorPopupUI Pref_decorPopupUI;
    [SerializeField]
    PopupPlayerLevelInfo Pref_popupPlayerLevelInfo;
    [SerializeField]
    PiggyBankUI Pref_piggyBankUI;
    [SerializeField]
    MailBoxUI Pref_mailBoxUI;
    [SerializeField]
    DailyGiftUICanvas Pref_dailyGiftUICanvas;
    [SerializeField]
    GuestpediaUICanvas Pref_guestpediaUICanvas;
    [SerializeField]
    BuyLivesPanelUI Pref_buyLivesPanelUI;
    [SerializeField]
    PopupFastPurchase Pref_popupFastPurchaseUI;
    [SerializeField]
    TutorialControllerUI Pref_tutorialUIPanel;
    [SerializeField]
    ShopUI Pref_shopPanel;
    [SerializeField]
    SettingUI Pref_setting;
    [SerializeField]
    LuckyWheelUICanvas Pref_luckyWheelUI;
    [SerializeField]
    OnlineGiftUICanvas Pref_onlineGiftUI;
    [SerializeField]
    AchievementCanvasUI Pref_achievement;
    [SerializeField]
    TipPopup Pref_tipPopup;
    [SerializeField]
    RandomBoosterPanelUI Pref_randomBoosterPanelUI;
    [SerializeField]
    UIElement Pref_popupRequireUnlockDecor;
    [SerializeField]
    TalkQuestPanel Pref_talkQuestUIPanel;

    [SerializeField]
    DecorItemSelectionUI decorItemSelectionUI;
    public DecorItemSelectionUI DecorItemSelectionPanel => decorItemSelectionUI;
    [SerializeField]
    RightMainUI rightMainUI;
    public RightMainUI RightMainUI => rightMainUI;
    /// <summary>
    /// Has a public setter and is not assigned in this class, so it stays null until other code
    /// sets it.
    /// </summary>
    public OnlineEventElectricUI OnlineEventElectricUI { get; set; }

    [SerializeField]
    BottomMainUI bottomMainUI;
    public BottomMainUI BottomMainUI => bottomMainUI;
    /// <summary>
    /// May be null; CheckShowPopup checks it before asking whether its animation is running.
    /// </summary>
    public RewardWinSeriesUI RewardWinSeriesUI { get; set; }
    public WinSeriesEventUI WinSeriesEventUI { get; set; }
    [SerializeField]
    ProgressHoldDecorUI progressHoldDecorUI;
    public ProgressHoldDecorUI ProgressHoldDecorUI => progressHoldDecorUI;
    /// <summary>
    /// Read by CoCheckHalloweenEventFinish; it is not created or assigned in this class.
    /// </summary>
    public HalloweenDecorUI HalloweenDecorUI { get; set; }
    /// <summary>
    /// Created by InstantiateTutorialUIPanel, which treats null as "not created yet".
    /// </summary>
    public TutorialControllerUI TutorialControllUI { get; set; }
    [SerializeField]
    QuestPanelUI questPanelUI;
    public QuestPanelUI QuestPanelUI => questPanelUI;

    [SerializeField]
    TaskPanelUI taskPanelUI;
    public TaskPanelUI TaskPanelUI => taskPanelUI;
    [SerializeField]
    UIElement dontClickPanel;
    public UIElement OnlineEventPanel { get; set; }
    public UIElement DontClickPanel => dontClickPanel;

    [SerializeField]
    UIElement bottomPanel;
    public UIElement BottomPanel => bottomPanel;

    [SerializeField]
    PlayerHudUI playerHudPanel;
    public PlayerHudUI PlayerHudPanel => playerHudPanel;

    [SerializeField]
    UIElement leftMainPanel;
    public UIElement LeftMainPanel => leftMainPanel;

    [SerializeField]
    UIElement questPanel;
    public UIElement QuestPanel => questPanel;

    [SerializeField]
    UIElement notificationStar;
    public UIElement PopupNotificationStar => notificationStar;

    [SerializeField]
    UIElement preStartPanel;
    public UIElement PreStartPanel => preStartPanel;

    [SerializeField]
    UIElement rightMainPanel;
    public UIElement RightMainPanel => rightMainPanel;

    [SerializeField]
    PopupOnlineEventComplete popupOnlineEventCompletePanel;
    public PopupOnlineEventComplete PopupOnlineEventCompletePanel => popupOnlineEventCompletePanel;
    public TalkQuestPanel TalkQuestPanel { get; set; }

    /// <summary>
    /// Template for the overlays, and also one of the pooled overlays, because InitBackgroundQueue
    /// enqueues it next to its two clones.
    /// </summary>
    [SerializeField]
    UIElement background;
    /// <summary>
    /// Overlays not currently in use; the pool is rebuilt in Awake, and HideBackgroundPanel reads
    /// its count to decide whether every overlay has come back.
    /// </summary>
    [SerializeField]
    Queue<UIElement> backgroundQueue;

    [SerializeField]
    PopupNotificationUI popupNotificationUI;
    public PopupNotificationUI PopupNotificationUI => popupNotificationUI;

    [SerializeField]
    BackToHomeDecorUI backToHomeDecorUI;
    public BackToHomeDecorUI BackToHomeModeUI => backToHomeDecorUI;

    /// <summary>
    /// Backing field for the lazy getter below; it stays null until PiggyBankUI is first read.
    /// </summary>
    PiggyBankUI piggyBankUI;
    public PiggyBankUI PiggyBankUI
    {
        get
        {
            // Unity's overloaded null check also counts a destroyed object as null, so if the
            // popup instance is destroyed it is instantiated again on the next read. The other
            // lazy popup properties in this class follow the same pattern.
            if (piggyBankUI == null)
            {
                piggyBankUI = Instantiate(Pref_piggyBankUI, transform);
            }
            return piggyBankUI;
        }
    }

    DecorTimeBuild decorTimeBuild;
    public DecorTimeBuild DecorTimeBuild
    {
        get
        {
            if (decorTimeBuild == null)
            {
                decorTimeBuild = Instantiate(Pref_decorTimeBuild, transform);
            }
            return decorTimeBuild;
        }
    }

    GuestBeginShow guestBeginShow;
    public GuestBeginShow GuestBeginShow
    {
        get
        {
            if (guestBeginShow == null)
            {
                guestBeginShow = Instantiate(Pref_guestBeginShow, transform);
            }
            return guestBeginShow;
        }
    }

    RewardVideoPopup rewardVideoPopup;
    public RewardVideoPopup RewardVideoPopup
    {
        get
        {
            if (rewardVideoPopup == null)
            {
                rewardVideoPopup = Instantiate(Pref_rewardVideoPopup, transform);
            }
            return rewardVideoPopup;
        }
    }

    MessagePurcharse messagePurcharseUI;
    public MessagePurcharse MessagePurcharseUI
    {
        get
        {
            if (messagePurcharseUI == null)
            {
                messagePurcharseUI = Instantiate(Pref_messagePurcharseUI, transform);
            }
            return messagePurcharseUI;
        }
    }

    PreviewRewardUI previewRewardUI;
    public PreviewRewardUI PreviewRewardUI
    {
        get
        {
            if (previewRewardUI == null)
            {
                previewRewardUI = Instantiate(Pref_previewRewardUI, transform);
            }
            return previewRewardUI;
        }
    }

    GuestpediaInfoUICanvas guestpediaInfoUICanvas;
    public GuestpediaInfoUICanvas GuestpediaInfoUICanvas
    {
        get
        {
            if (guestpediaInfoUICanvas == null)
            {
                guestpediaInfoUICanvas = Instantiate(Pref_guestpediaInfoUICanvas, transform);
            }
            return guestpediaInfoUICanvas;
        }
    }

    PopupPlayerLevelInfo popupPlayerLevelInfo;
    public PopupPlayerLevelInfo PopupPlayerLevelInfoUI
    {
        get
        {
            if (popupPlayerLevelInfo == null)
            {
                popupPlayerLevelInfo = Instantiate(Pref_popupPlayerLevelInfo, transform);
            }
            return popupPlayerLevelInfo;
        }
    }

    MailBoxUI mailBoxUI;
    public MailBoxUI MailBoxUI
    {
        get
        {
            if (mailBoxUI == null)
            {
                mailBoxUI = Instantiate(Pref_mailBoxUI, transform);
            }
            return mailBoxUI;
        }
    }

    DailyGiftUICanvas dailyGiftUICanvas;
    public DailyGiftUICanvas DailyGiftUICanvas
    {
        get
        {
            if (dailyGiftUICanvas == null)
            {
                dailyGiftUICanvas = Instantiate(Pref_dailyGiftUICanvas, transform);
            }
            return dailyGiftUICanvas;
        }
    }

    GuestpediaUICanvas guestpediaUICanvas;
    public GuestpediaUICanvas GuestpediaUICanvas
    {
        get
        {
            if (guestpediaUICanvas == null)
            {
                guestpediaUICanvas = Instantiate(Pref_guestpediaUICanvas, transform);
            }
            return guestpediaUICanvas;
        }
    }


    DecorPopupUI decorPopupUI;
    public DecorPopupUI DecorPopupUI
    {
        get
        {
            if (decorPopupUI == null)
            {
                decorPopupUI = Instantiate(Pref_decorPopupUI, transform);
            }
            return decorPopupUI;
        }
    }

    BuyLivesPanelUI buyLivesPanelUI;
    public BuyLivesPanelUI BuyLivesPanelUI
    {
        get
        {
            if (buyLivesPanelUI == null)
            {
                buyLivesPanelUI = Instantiate(Pref_buyLivesPanelUI, transform);
            }
            return buyLivesPanelUI;
        }
    }

    PopupFastPurchase popupFastPurchaseUI;
    public PopupFastPurchase PopupFastPurchaseUI
    {
        get
        {
            if (popupFastPurchaseUI == null)
            {
                popupFastPurchaseUI = Instantiate(Pref_popupFastPurchaseUI, transform);
            }
            return popupFastPurchaseUI;
        }
    }

    ShopUI shopPanel;
    public ShopUI ShopPanel
    {
        get
        {
            if (shopPanel == null)
            {
                shopPanel = Instantiate(Pref_shopPanel, transform);
            }
            return shopPanel;
        }
    }

    SettingUI settingUI;
    public SettingUI SettingUI
    {
        get
        {
            if (settingUI == null)
            {
                settingUI = Instantiate(Pref_setting, transform);
            }
            return settingUI;
        }
    }

    LuckyWheelUICanvas luckyWheelUICanvas;
    public LuckyWheelUICanvas LuckyWheelUICanvas
    {
        get
        {
            if (luckyWheelUICanvas == null)
            {
                luckyWheelUICanvas = Instantiate(Pref_luckyWheelUI, transform);
            }
            return luckyWheelUICanvas;
        }
    }

    OnlineGiftUICanvas onlineGiftUICanvas;
    public OnlineGiftUICanvas OnlineGiftUICanvas
    {
        get
        {
            if (onlineGiftUICanvas == null)
            {
                onlineGiftUICanvas = Instantiate(Pref_onlineGiftUI, transform);
            }
            return onlineGiftUICanvas;
        }
    }

    AchievementCanvasUI achievementCanvasUI;
    public AchievementCanvasUI AchievementCanvasUI
    {
        get
        {
            if (achievementCanvasUI == null)
            {
                achievementCanvasUI = Instantiate(Pref_achievement, transform);
            }
            return achievementCanvasUI;
        }
    }

    TipPopup tipPopup;
    public TipPopup TipPopup
    {
        get
        {
            if (tipPopup == null)
            {
                tipPopup = Instantiate(Pref_tipPopup, transform);
            }
            return tipPopup;
        }
    }

    RandomBoosterPanelUI randomBoosterPanelUI;
    public RandomBoosterPanelUI RandomBoosterPanelUI
    {
        get
        {
            if (randomBoosterPanelUI == null)
            {
                randomBoosterPanelUI = Instantiate(Pref_randomBoosterPanelUI, transform);
            }
            return randomBoosterPanelUI;
        }
    }

    /// <summary>
    /// Same lazy creation as the popups above, but the prefab is a plain UIElement with no
    /// popup-specific type.
    /// </summary>
    UIElement popupRequireUnlockDecor;
    public UIElement PopupRequireUnlockDecor
    {
        get
        {
            if (popupRequireUnlockDecor == null)
            {
                popupRequireUnlockDecor = Instantiate(Pref_popupRequireUnlockDecor, transform);
            }
            return popupRequireUnlockDecor;
        }
    }

    /// <summary>
    /// The spawn and move properties are placed between these fields; each getter reads the
    /// Transform named in its own expression, not the field beside it, and returns its world
    /// position at the time of the call.
    /// </summary>
    [SerializeField, Title("Position Talk Quest Character")]
    Transform leftPosSpawnCharacter;
    public Vector3 GetLeftPositonSpawnTalkQuestCharacter => leftPosSpawnCharacter.position;
    [SerializeField]
    Transform leftPosMoveCharacter;
    public Vector3 GetRightPositionSpawnTalkQuestCharacter => rightPosSpawnCharacter.position;
    [SerializeField]
    Transform rightPosSpawnCharacter;
    public Vector3 GetLeftMovePositionTalkQuestCharacter => leftPosMoveCharacter.position;
    [SerializeField]
    Transform rightPosMoveCharacter;
    public Vector3 GetRightMovePositionTalkQuestCharacter => rightPosMoveCharacter.position;

    /// <summary>
    /// FIFO of actions that each show one popup. The front entry stays in the queue while its popup
    /// is open and is removed only by DeletePopupFromQueue.
    /// </summary>
    public Queue<Action> ManagerQueueAction { get; set; }

    /// <summary>
    /// Waits 0.35 s, then brings back the side and bottom panels only if no popup action is
    /// pending, more than two overlays are pooled and the decor selection panel is closed. Example:
    /// the last popup returns the third overlay, the queue is empty and decor selection is hidden,
    /// so the panels are shown; if another action was queued in the meantime, they stay hidden.
    /// </summary>
    IEnumerator IeCheckAndShowLeftRightBottom()
    {
        yield return WaitUtils.Wait0p35Sec;
        if (ManagerQueueAction.Count < 1 && backgroundQueue.Count > 2
            && !DecorItemSelectionPanel.UIPanel.isVisible)
        {
            ShowLeftRightBottomPanel();
        }
    }

    /// <summary>
    /// The action whose popup is on screen; while it is non-null, IeShowQueuePopup starts nothing
    /// new.
    /// </summary>
    Action actionCurrent = null;
    /// <summary>
    /// Enqueues T if one is given, then tries to run the front entry after 0.5 s. Calling it with
    /// null only retries. Example: two quick calls start two coroutines; the first sets
    /// actionCurrent, and the second sees it set and does nothing.
    /// </summary>
    public void CheckAndShowPopupFromQueue(Action T = null)
    {
        if (T != null)
        {
            ManagerQueueAction.Enqueue(T);
        }
        StartCoroutine(IeShowQueuePopup());
    }

    IEnumerator IeShowQueuePopup()
    {
        yield return WaitUtils.Wait0p5Sec;
        if (ManagerQueueAction.Count > 0 && actionCurrent == null)
        {
            // Peek instead of Dequeue, so the running entry still counts toward
            // ManagerQueueAction.Count until DeletePopupFromQueue removes it.
            actionCurrent = ManagerQueueAction.Peek();
            actionCurrent();
        }
    }

    /// <summary>
    /// Dequeues only when a popup is marked as running. Extra calls, such as HideBackgroundPanel
    /// returning an overlay not tied to a queued popup, therefore cannot drop a pending entry. The
    /// next entry runs only when CheckAndShowPopupFromQueue is called again.
    /// </summary>
    public void DeletePopupFromQueue()
    {
        if (actionCurrent != null)
        {
            ManagerQueueAction.Dequeue();
            actionCurrent = null;
        }
    }

    /// <summary>
    /// Logs the decor view, opens the selection panel, fills it with the slot data, and hides the
    /// side panels. IeCheckAndShowLeftRightBottom will not restore those panels while this
    /// selection panel is visible.
    /// </summary>
    public void ShowDecorItemSelection(int decorSlotType, int currentItemId,
         bool isDoingQuest = false, int quantity = 1, DecorationSlot decorSlotInfo = null)
    {
        TrackingManager.TrackEvent(TrackingEvent.Event_View_Decor);
        DecorItemSelectionPanel.ShowPanel();
        DecorItemSelectionPanel.Show(decorSlotType, currentItemId, isDoingQuest, quantity, decorSlotInfo);

        HideLeftRightBottomPanel();
    }

    public void HideDecorItemSelection()
    {
        DecorItemSelectionPanel.HidePanel();
        // Clears the slot selection kept by DecorationController so the next
        // ShowDecorItemSelection starts with nothing selected.
        SerializedSingleton<DecorationController>.Instance.SelectedDecorSlots.Clear();
    }

    /// <summary>
    /// Prepares the lives panel, hides the Match3 pre-battle panel right away, and records a
    /// navigation entry that shows BuyLivesPanel and hides PreBattlePanel. It then shows the panel
    /// through that same entry after a delay.
    /// </summary>
    public void ShowBuyLivesPanel()
    {
        BuyLivesPanelUI.InitPrefabs();
        UIManager.HideUiElement("PreBattlePanel", "Match3");
        NavigationPointerData navigationPointerData = new NavigationPointerData();
        navigationPointerData.show.Add(new NavigationPointer("Match3", "BuyLivesPanel"));
        navigationPointerData.hide.Add(new NavigationPointer("Match3", "PreBattlePanel"));
        UINavigation.AddItemToHistory(navigationPointerData);
        StartCoroutine(RetryShowBuyLive(navigationPointerData));
    }

    IEnumerator RetryShowBuyLive(NavigationPointerData data)
    {
        // Shows the panel 0.3 s after the pre-battle panel's hide was started, using the show list
        // of the recorded navigation entry.
        yield return WaitUtils.Wait0p3Sec;
        UINavigation.Show(data.show, false);
    }

    /// <summary>
    /// Shows the three main-menu side and bottom panels together. Called from
    /// IeCheckAndShowLeftRightBottom and DecorChangeEventCallback.
    /// </summary>
    public void ShowLeftRightBottomPanel()
    {
        RightMainPanel.Show(false);
        LeftMainPanel.Show(false);
        BottomPanel.Show(false);
    }

    /// <summary>
    /// Hides all three panels together. GetBackgroundPanel and ShowDecorItemSelection call it so
    /// the panels do not stay on screen under a popup or the decor picker.
    /// </summary>
    public void HideLeftRightBottomPanel()
    {
        RightMainPanel.Hide(false);
        LeftMainPanel.Hide(false);
        BottomPanel.Hide(false);
    }

    /// <summary>
    /// Waits until the end of the frame, then shows the Halloween finish text only if the player's
    /// Halloween event is finished and the current scene index is 3.
    /// </summary>
    IEnumerator CoCheckHalloweenEventFinish()
    {
        yield return new WaitForEndOfFrame();
        bool isHalloweenEventFinish = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorHalloweenEventProfile.HalloweenEventIsFinish;
        if (isHalloweenEventFinish && SerializedSingleton<GameManager>.Instance.currentScene == 3)
        {
            HalloweenDecorUI.UiElement.Show(false);
            HalloweenDecorUI.ShowTextHalloweenFinish();
        }
    }

    /// <summary>
    /// Waits 0.05 s after the tutorial panel is created before the tutorial profile starts the
    /// tutorial.
    /// </summary>
    IEnumerator CoDoTutorial()
    {
        yield return WaitUtils.Wait0p05Sec;
        SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.DoTutorial();
    }

    /// <summary>
    /// Runs when a decor change is raised. If the player level did not change, a finished room
    /// quest starts the camera's room-change effect; otherwise it unblocks input, restores the
    /// panels and leaves decor mode. After that, it unblocks input whenever the level-info, guest
    /// or tip popup is visible. Reading those three properties instantiates any of them that does
    /// not exist yet.
    /// </summary>
    private void DecorChangeEventCallback(DecorChangeEvent e)
    {
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsPlayerLevelChange)
        {
            if (QuestPanelUI.IsFinishRoomQuest)
            {
                SerializedSingleton<DecorationController>.Instance.CameraController.StartChangeRoomEffect();
            }
            else
            {
                DontClickPanel.Hide(false);
                if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsPlayerLevelChange)
                {
                    ShowLeftRightBottomPanel();
                }
                SerializedSingleton<DecorationController>.Instance.IsDecorMode = false;
            }
        }
        if (PopupPlayerLevelInfoUI.UiElement.isVisible || GuestBeginShow.UiElement.isVisible || TipPopup.UiElement.isVisible)
        {
            DontClickPanel.Hide(false);
        }
    }

    /// <summary>
    /// Reading GuestBeginShow creates the guest popup on the first new guest event, then passes the
    /// event to it.
    /// </summary>
    private void OnAddedNewGuest(NewGuestEvent newGuest)
    {
        GuestBeginShow.OnShowGuest(newGuest);
    }

    /// <summary>
    /// Shows the level-up popup for the new level and creates it first if needed.
    /// </summary>
    private void OnPlayerLevelChanged(PlayerLevelChangeEvent eventData)
    {
        PopupPlayerLevelInfoUI.ShowLevelUp(eventData.PlayerLevel);
    }

    /// <summary>
    /// One event object of each type, created in Start and raised again on each HideMenuSlideEvent
    /// call; that method therefore needs Start to have run.
    /// </summary>
    EventSlidebar eventSlidebar;
    EventShowGroup eventShow;
    /// <summary>
    /// Raises the slide-bar event with isShowMenubar set to true and the show-group event with
    /// isShowGroup set to false, reusing the same instances each time.
    /// </summary>
    public void HideMenuSlideEvent()
    {
        eventSlidebar.isShowMenubar = true;
        EventManager.Instance.Raise(eventSlidebar);

        eventShow.isShowGroup = false;
        EventManager.Instance.Raise(eventShow);
    }
    /// <summary>
    /// Takes a pooled overlay, or instantiates a new one and logs an error when the pool is empty.
    /// It shows the overlay, disables the HUD buttons, hides the slide menu and the side panels,
    /// and returns the overlay. The caller must hand it back through HideBackgroundPanel.
    /// </summary>
    public UIElement GetBackgroundPanel()
    {
        UIElement backGround = null;
        if (backgroundQueue.Count > 0)
        {
            backGround = backgroundQueue.Dequeue();
        }
        else
        {
            backGround = Instantiate(background, transform);
            Debug.LogError("No more BG");
        }
        backGround.Show(false);
        playerHudPanel.InteractableButton(false);
        HideMenuSlideEvent();
        HideLeftRightBottomPanel();
        return backGround;
    }

    /// <summary>
    /// Hides the overlay and puts it back in the pool. Cleanup runs only when the pool holds more
    /// than two, meaning all three from Awake are back. Example: two stacked popups hold two
    /// overlays; the first return leaves two in the pool and changes nothing, and the second makes
    /// three, which re-enables the HUD, clears the running popup and schedules the panel restore.
    /// </summary>
    public void HideBackgroundPanel(UIElement bg)
    {
        bg.Hide(false);
        backgroundQueue.Enqueue(bg);
        if (backgroundQueue.Count > 2)
        {
            playerHudPanel.InteractableButton(true);
            DeletePopupFromQueue();
            StartCoroutine(IeCheckAndShowLeftRightBottom());
        }
    }

    /// <summary>
    /// Builds a pool of three: two clones plus the serialized original. That count is the size the
    /// "more than two" checks compare against.
    /// </summary>
    private void InitBackgroundQueue()
    {
        backgroundQueue = new Queue<UIElement>(3);
        for (int i = 0; i < 2; i++)
        {
            UIElement bg = Instantiate(background, transform);
            backgroundQueue.Enqueue(bg);
        }
        backgroundQueue.Enqueue(background);
    }

    [SerializeField]
    RenderTexture decorRenderTexture;

    [SerializeField]
    Camera decorCamera;
    public MoveRewardEffect MoveRewardEffect
    {
        get;
        set;
    }

    public Camera DecorCamera => decorCamera;

    /// <summary>
    /// Builds the overlay pool and the action queue before Start or any other component can call
    /// GetBackgroundPanel or CheckAndShowPopupFromQueue. The capacity of 5 is only the initial
    /// size; the queue grows past it.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        InitBackgroundQueue();
        ManagerQueueAction = new Queue<Action>(5);
    }

    /// <summary>
    /// Logs the screen visit, clears navigation history, switches to the menu music and registers
    /// the three listeners that OnDestroy removes. It then starts the delayed panel show and the
    /// tutorial check, chooses the opening popup, and sizes the decor render texture to the screen.
    /// </summary>
    private void Start()
    {
        AnalyticsEvent.ScreenVisit(TrackingScreen.Screen_MainMenu);
        UINavigation.ClearNavigationHistory();
        TrackingManager.TrackScreen(TrackingScreen.Screen_MainMenu);

        Singleton<SoundController>.Instance.ChangeBackgroundMusic(SoundType.MainMenuMusic, true);
        EventManager.Instance.AddListener<DecorChangeEvent>(DecorChangeEventCallback);
        EventManager.Instance.AddListener<PlayerLevelChangeEvent>(OnPlayerLevelChanged);
        EventManager.Instance.AddListener<NewGuestEvent>(OnAddedNewGuest);
        MoveRewardEffect = new MoveRewardEffect();
        // Created before CheckAndShowPopupStart, because any popup that calls GetBackgroundPanel
        // raises these through HideMenuSlideEvent.
        eventSlidebar = new EventSlidebar();
        eventShow = new EventShowGroup();
        StartCoroutine(ShowStart());
        StartCoroutine(CoInstantiateTutorialPanel());
        CheckAndShowPopupStart();

        decorRenderTexture.width = Screen.width;
        decorRenderTexture.height = Screen.height;
    }

    /// <summary>
    /// Runs only while the decor tutorial is incomplete: it waits 1 s, creates the tutorial panel,
    /// then waits for CoDoTutorial to finish.
    /// </summary>
    IEnumerator CoInstantiateTutorialPanel()
    {
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete)
        {
            yield return WaitUtils.Wait1Sec;
            InstantiateTutorialUIPanel();
            yield return StartCoroutine(CoDoTutorial());
        }
    }

    /// <summary>
    /// Does nothing if the panel already exists, so repeated calls create only one panel. Otherwise
    /// it creates the panel and has its tutorial data collect references.
    /// </summary>
    public void InstantiateTutorialUIPanel()
    {
        if (TutorialControllUI == null)
        {
            TutorialControllUI = Instantiate(Pref_tutorialUIPanel, this.transform);
            TutorialControllUI.TutorialData.GetReferences();
        }
    }

    /// <summary>
    /// Adds a 0.5 s delay before the daily gift panel opens from the popup queue.
    /// </summary>
    IEnumerator IeShowDaily()
    {
        yield return WaitUtils.Wait0p5Sec;
        DailyGiftUICanvas.ShowDailyPanel();
    }

    /// <summary>
    /// Counts day-status entries equal to 1; for example, [1,0,1] gives 2. If at least one is set
    /// and the decor tutorial is complete, the daily gift is queued. Otherwise it shows the
    /// Facebook tip if that check passes, or else moves on to the special-offer check. In every
    /// case, it finally sets the player name.
    /// </summary>
    void CheckAndShowPopupStart()
    {
        int index = 0;
        byte[] playerDayStatusList = SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerDayStatusList;
        for (int i = 0; i < playerDayStatusList.Length; i++)
        {
            if (playerDayStatusList[i] == 1)
            {
                index++;
            }
        }
        if (index > 0 && SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete)
        {
            CheckAndShowPopupFromQueue(delegate
            {
                StartCoroutine(IeShowDaily());
            });
        }
        else
        {
            if (TipPopup.CheckShowTipFacebook())
            {
                TipPopup.ShowTipFacebook();
            }
            else
            {
                CheckAndShowSpecialOffer();
            }
        }
        CheckLoginFacebook();
    }

    /// <summary>
    /// Returns at once while Match3Level is at or below the popup level threshold. Otherwise it
    /// counts auto-boosters of three types; for example, [RainbowBall, TwoBomb, other] gives 2.
    /// </summary>
    void CheckAndShowSpecialOffer()
    {
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level <= SerializedSingleton<GameManager>.Instance.gameConfig.levelMaximumPopupShow)
        {
            return;
        }
        int num = 0;
        for (int i = 0; i < SerializedSingleton<GameManager>.Instance.AutoBoosterUsedList.Count; i++)
        {
            switch (SerializedSingleton<GameManager>.Instance.AutoBoosterUsedList[i])
            {
                case CalreVex.BoosterGifType.RainbowBall:
                    num++;
                    break;
                case CalreVex.BoosterGifType.TwoBomb:
                    num++;
                    break;
                case CalreVex.BoosterGifType.RainbowBallBomb:
                    num++;
                    break;
            }
        }
        int specialOfferStatus = (int)SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.SpecialOfferStatus;
        // num2 is 1 exactly when the special-offer status is zero or negative.
        int num2 = (!(specialOfferStatus > 0)) ? 1 : 0;
        // With that status and the open-app flag set, the offer is queued when fewer than two of
        // those boosters were used, or when dollars are below 30% of the last payment. Example:
        // last payment 10 and 2 dollars gives 2 < 3, so the offer is queued even with three
        // boosters. If neither holds, nothing is shown. Any other status, or a cleared flag, falls
        // through to CheckShowPopup.
        if (num2 != 0 && SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.CheckIsShowSpecialOfferOpenApp)
        {
            if (num < 2 || (float)SerializedSingleton<GameManager>.Instance.PlayerProfile.DollarCount < (float)SerializedSingleton<GameManager>.Instance.PlayerProfile.UserPayGroupProfile.UserPayDollarLastTime * 0.3f)
            {
                // Clears the open-app flag before queueing, so this path queues the offer only
                // once until the flag is set again.
                SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.CheckIsShowSpecialOfferOpenApp = false;
                CheckAndShowPopupFromQueue(delegate
                {
                    StartCoroutine(this.IeSpecialOfferShow());
                });
                return;
            }
        }
        else
        {
            StartCoroutine(CheckShowPopup());
        }
    }

    /// <summary>
    /// After a 0.5 s delay, shows the special offer through the piggy bank popup, created on first
    /// use.
    /// </summary>
    IEnumerator IeSpecialOfferShow()
    {
        yield return WaitUtils.Wait0p5Sec;
        PiggyBankUI.LoadDataAndShow(CalreVex.PurchaseEventPanelEnum.SpecialOffer);
    }

    /// <summary>
    /// Uses the Facebook user name when logged in; otherwise it uses the default name from the game
    /// config.
    /// </summary>
    void CheckLoginFacebook()
    {
        if (Singleton<FacebookController>.Instance.IsLoggedIn)
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerName = Singleton<FacebookController>.Instance.LoggedInUserInfo.Name;
            return;
        }
        SerializedSingleton<GameManager>.Instance.PlayerProfile.PlayerName =
            SerializedSingleton<GameManager>.Instance.gameConfig.PlayerName;
    }

    /// <summary>
    /// Waits one frame and stops if the win-series reward animation is running. It then tries, in
    /// order, the decor video popup, the Facebook tip and the tip popup. The tip needs an even
    /// CloseRecommentGifClickCount and a level above 4; for example, count 0 and level 5 shows the
    /// tip.
    /// </summary>
    public IEnumerator CheckShowPopup()
    {
        yield return WaitUtils.WaitForFrame;
        if (RewardWinSeriesUI != null && RewardWinSeriesUI.CheckAnimationActive())
        {
            yield break;
        }

        bool isShowPopup = CheckShowPopupDecor();
        if (!isShowPopup)
        {
            isShowPopup = TipPopup.CheckShowTipFacebook();
            if (isShowPopup)
            {
                TipPopup.ShowTipFacebook();
            }
        }

        if (!isShowPopup && SerializedSingleton<GameManager>.Instance.PlayerProfile.CloseRecommentGifClickCount % 2 == 0
            && SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level > 4)
        {
            ShowTip();
        }
    }

    /// <summary>
    /// Shows the tip only if the reward tip flag is off. It resets the close counter to 0, so the
    /// next CheckShowPopup sees an even count again, and leaves decor mode if it is active.
    /// </summary>
    private void ShowTip()
    {
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.IsShowTipReward)
        {
            TipPopup.ShowTipBegin();
            SerializedSingleton<GameManager>.Instance.PlayerProfile.CloseRecommentGifClickCount = 0;
            if (SerializedSingleton<DecorationController>.Instance.IsDecorMode)
            {
                SerializedSingleton<DecorationController>.Instance.IsDecorMode = false;
            }
        }
    }

    /// <summary>
    /// Applies only when the previous scene index is 4 and the level is above the popup threshold.
    /// A close count of 0 stays 0; any other value is bumped by one first. The list is then scanned
    /// when the watch flag is set or the count is odd. Example: a count of 1 becomes 2, even, so it
    /// is skipped unless the flag is set; a count of 2 becomes 3, odd, so the list is scanned.
    /// </summary>
    private bool CheckShowPopupDecor()
    {
        bool isShowVideo = false;
        if (SerializedSingleton<GameManager>.Instance.oldScene == 4
            && SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level > SerializedSingleton<GameManager>.Instance.gameConfig.levelMaximumPopupShow)
        {
            if (SerializedSingleton<GameManager>.Instance.PlayerProfile.CloseDecorVideoClickCount != 0)
            {
                SerializedSingleton<GameManager>.Instance.PlayerProfile.CloseDecorVideoClickCount += 1;
            }
            if (SerializedSingleton<GameManager>.Instance.PlayerProfile.IsWatchDecorVideoClick
                || SerializedSingleton<GameManager>.Instance.PlayerProfile.CloseDecorVideoClickCount % 2 == 1)
            {
                for (int i = 0; i < SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.VideoDecorItemList.Count; i++)
                {
                    PlayerDecorItem decorItem = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.VideoDecorItemList[i];
                    int requiredUnlockRoomId = decorItem.BaseInfo.RequiredUnlockRoom;
                    // Only the first decor slot listed for the item is checked, looked up in the
                    // item's required room.
                    bool isDecorated = SerializedSingleton<DecorationController>.Instance.RoomDict[requiredUnlockRoomId].DecorSlotDict[decorItem.BaseInfo.RoomDecorSlots[0]].DecorSlotState == DecorSlotState.Decorated;
                    int watchVideoCount = (int)SerializedSingleton<GameManager>.Instance.PlayerProfile.WatchedVideos;
                    // The first unowned item (used plus remaining at zero or less) in a decorated
                    // room that has enough watched videos gets the EnoughVideo popup, and the scan
                    // stops.
                    if (decorItem.BaseInfo.VideoPrice <= watchVideoCount && decorItem.UsedQuantity + decorItem.RemainingQuantity <= 0 && isDecorated)
                    {
                        isShowVideo = CheckInstantiateDecorPopup(decorItem, VideoType.EnoughVideo);
                        break;
                    }
                    // An item short by 1 to missingVideo videos qualifies instead. Example: price
                    // 5, watched 4 and missingVideo 2 give a gap of 1. The popup is shown only in
                    // the Windows editor or when a rewarded ad is ready; otherwise the scan moves
                    // on to the next item.
                    if (decorItem.BaseInfo.VideoPrice - watchVideoCount <= SerializedSingleton<GameManager>.Instance.gameConfig.missingVideo
                        && decorItem.BaseInfo.VideoPrice - watchVideoCount > 0
                        && decorItem.UsedQuantity + decorItem.RemainingQuantity <= 0 && isDecorated)
                    {
                        if (Application.platform == RuntimePlatform.WindowsEditor)
                        {
                            isShowVideo = CheckInstantiateDecorPopup(decorItem, VideoType.Missing1Video);
                            break;
                        }
                        else if (Advertising.IsRewardedAdReady())
                        {
                            isShowVideo = CheckInstantiateDecorPopup(decorItem, VideoType.Missing1Video);
                            break;
                        }
                    }
                }
            }
        }
        return isShowVideo;
    }

    /// <summary>
    /// Shows the decor popup for the item and always reports true, which ends the scan and
    /// suppresses the later popups in CheckShowPopup.
    /// </summary>
    private bool CheckInstantiateDecorPopup(PlayerDecorItem decorItem, VideoType videoType)
    {
        DecorPopupUI.ShowInfo(decorItem, videoType);
        return true;
    }

    /// <summary>
    /// Waits 0.5 s after Start, then shows the left, right, HUD and bottom panels.
    /// </summary>
    private IEnumerator ShowStart()
    {
        yield return WaitUtils.Wait0p5Sec;
        LeftMainPanel.Show(false);
        RightMainPanel.Show(false);
        PlayerHudPanel.UiElement.Show(false);
        BottomPanel.Show(false);
    }

    /// <summary>
    /// Creates the talk quest panel once; later calls keep the existing instance.
    /// </summary>
    public void InstantiateTalkQuestPanel()
    {
        if (TalkQuestPanel == null)
        {
            TalkQuestPanel = Instantiate(Pref_talkQuestUIPanel, transform);
        }
    }

    /// <summary>
    /// Removes the three listeners added in Start so the event manager does not call back into a
    /// destroyed controller.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.Instance.RemoveListener<PlayerLevelChangeEvent>(OnPlayerLevelChanged);
        EventManager.Instance.RemoveListener<DecorChangeEvent>(DecorChangeEventCallback);
        EventManager.Instance.RemoveListener<NewGuestEvent>(OnAddedNewGuest);
    }
}
