/*
 * Holds the battle scene's UI panels and drives what the player sees when a match starts, ends or
 * needs a popup. Some panels are set in the scene and returned as they are; popups are cloned from
 * prefabs under this object the first time their property is read and then reused.
 * ShowGameOverPanel is the main path: it records the result in the profile, sends analytics, and
 * then either fills the win panel and advances the level or resets the win streak and shows the
 * lose panel after a short wait. A small pool of background overlays is filled in Awake, and each
 * GetBackgroundPanel call is expected to be matched by HideBackgroundPanel so the top bar buttons
 * are turned back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using DoozyUI;
using CalreVex;
using UnityEngine;

[Singleton("UIController", false)]
public class BattleUIController : Singleton<BattleUIController>
{
    public WinBattlePanel WinBattlePanel
    {
        get
        {
            return winBattlePanel;
        }
    }

    public BonusPanel BonusPanel
    {
        get
        {
            return bonusPanel;
        }
    }

    public LevelInfoPanelUI LevelInfoIUPanel
    {
        get
        {
            return levelInfoIUPanel;
        }
    }

    /// <summary>
    /// Created from its prefab on first read and cached after that; Unity's overloaded null check
    /// also treats a destroyed instance as null, so a destroyed panel is cloned again on the next
    /// read.
    /// </summary>
    public PopupFastPurchase FastPurchasePanel
    {
        get
        {
            if (fastPurchasePanel == null)
            {
                fastPurchasePanel = Instantiate(fastPurchasePanelPrefab, transform);
            }
            return fastPurchasePanel;
        }
    }

    public MessagePurcharse MessagePanel
    {
        get
        {
            if (messagePanel == null)
            {
                messagePanel = Instantiate(messagePurchasePrefab, transform);
            }
            return messagePanel;
        }
    }

    public Match3TutorialUIPanel TutorialPanel
    {
        get
        {
            if (tutorialPanel == null)
            {
                tutorialPanel = Instantiate(tutorialPanelPrefab, transform);
            }
            return tutorialPanel;
        }
    }

    public PlayerHudUI TopUIPanel
    {
        get
        {
            return topUIPanel;
        }
    }

    public UIElement QuitGamePanel
    {
        get
        {
            if (quitGamePanel == null)
            {
                quitGamePanel = Instantiate(quitGamePanelPrefab, transform);
            }
            return quitGamePanel;
        }
    }

    public TargetPanel TargetPanel
    {
        get
        {
            return targetPanel;
        }
    }

    public PopupNotificationUI NotEnoughResoucePanel
    {
        get
        {
            if (notEnoughResoucePanel == null)
            {
                notEnoughResoucePanel = Instantiate(notEnoughResoucePanelPrefab, transform);
            }
            return notEnoughResoucePanel;
        }
    }

    public BuyLivesPanelUI BuyLivePanel
    {
        get
        {
            if (buyLivePanel == null)
            {
                buyLivePanel = Instantiate(buyLivePanelPrefab, transform);
            }
            return buyLivePanel;
        }
    }

    public BoosterPanel BoosterPanel
    {
        get
        {
            return boosterPanel;
        }
    }

    /// <summary>
    /// Assigned in Start, so it is null for any caller that reads it before this object's Start has
    /// run.
    /// </summary>
    public MoveRewardEffect MoveRewardEffect { get; set; }

    public Match3TutorialData TutorialData
    {
        get
        {
            return tutorialData;
        }
    }

    public bool IsInTutorial { get; set; }

    [SerializeField]
    private PreStartPanel preStartPanel;
    [SerializeField]
    private LevelInfoPanelUI levelInfoIUPanel;
    [SerializeField]
    private PreEndPanel preEndPanel;
    [SerializeField]
    private WinBattlePanel winBattlePanel;
    [SerializeField]
    private UIElement loseBattlePanel;
    [SerializeField]
    private BonusPanel bonusPanel;
    [SerializeField]
    private BoosterPanel boosterPanel;
    [SerializeField]
    private PlayerHudUI topUIPanel;
    [SerializeField]
    private TargetPanel targetPanel;
    [SerializeField]
    private PiggyBankMatch3Panel piggybankPanel;
    [SerializeField]
    private AudioClip winSound;
    [SerializeField]
    private AudioClip loseSound;

    /// <summary>
    /// Has no property; it is only created and shown through ShowInGameShop.
    /// </summary>
    private InGameShopUI inGameShopPanel;
    private PopupFastPurchase fastPurchasePanel;
    private MessagePurcharse messagePanel;
    private Match3TutorialUIPanel tutorialPanel;
    private UIElement quitGamePanel;
    private PopupNotificationUI notEnoughResoucePanel;
    private BuyLivesPanelUI buyLivePanel;

    [SerializeField]
    private Transform hammerPos;
    [SerializeField]
    private Transform cleanerPos;
    [SerializeField]
    private Transform freeSwitchPos;

    [Sirenix.OdinInspector.TitleAttribute("panel prefabs")]
    [SerializeField]
    private BuyLivesPanelUI buyLivePanelPrefab;
    [SerializeField]
    private MessagePurcharse messagePurchasePrefab;
    [SerializeField]
    private PopupFastPurchase fastPurchasePanelPrefab;
    [SerializeField]
    private PopupNotificationUI notEnoughResoucePanelPrefab;
    [SerializeField]
    private Match3TutorialUIPanel tutorialPanelPrefab;
    [SerializeField]
    private UIElement quitGamePanelPrefab;
    [SerializeField]
    private InGameShopUI inGameShopPrefab;

    [SerializeField]
    private UIElement background;
    /// <summary>
    /// Whatever the inspector holds here is replaced in Awake by InitBackgroundQueue.
    /// </summary>
    [SerializeField]
    private Queue<UIElement> backgroundQueue;

    [SerializeField]
    private Match3TutorialData tutorialData;

    public Vector3 GetHammerPosition()
    {
        return hammerPos.position;
    }

    public Vector3 GetCleanerPosition()
    {
        return cleanerPos.position;
    }

    public Vector3 GetFreeSwitchPosition()
    {
        return freeSwitchPos.position;
    }

    public void ShowPreStartPanel(bool isShown)
    {
    }

    public Vector3 GetMoveTextPosition()
    {
        return levelInfoIUPanel.GetMoveTxtPosition();
    }

    /// <summary>
    /// The panel is shown or hidden only when SetInfo returns true, and the result is passed back
    /// so callers know whether anything happened; with false even a hide request is skipped.
    /// </summary>
    public bool ShowPreEndPanel(bool isShown)
    {
        if (preEndPanel.SetInfo())
        {
            preEndPanel.Show(isShown);
            return true;
        }
        return false;
    }

    public void ShowPiggyBank()
    {
        UIManager.ShowUiElement("PiggyBankMatch3", "Match3");
    }

    /// <summary>
    /// The shop is cloned on first use, and its ShowShop coroutine runs on this controller, so it
    /// stops if this object is disabled or destroyed; moreMoveBuyCount is 4 unless given.
    /// </summary>
    public void ShowInGameShop(Action finishAction = null, int moreMoveBuyCount = 4)
    {
        if (inGameShopPanel == null)
        {
            inGameShopPanel = Instantiate(inGameShopPrefab, transform) as InGameShopUI;
        }
        StartCoroutine(inGameShopPanel.ShowShop(moreMoveBuyCount, finishAction));
    }

    public void ShowGameOverPanel(bool isVictory)
    {
        // The result is stored before any branch so the rest of the game can read it whatever
        // follows.
        GameManager.Instance.PlayerProfile.IsVictory = isVictory;

        if (isVictory)
        {
            GameManager.Instance.PlayerProfile.AddStar();
            // Only the Move and Timeless modes send finish tracking on a win; any other mode skips
            // both calls.
            if (GameController.Instance.PlayMode == GameMode.Move)
            {
                // A null level id is sent as an empty string to the level-complete event, while
                // the finish event gets the id as it is.
                TrackingManager.UnityTracking.LevelCompleteTrackEvent(GameController.Instance.Setting.id ?? "", TrackingParameter.Move_Remainning, GameController.Instance.MoveRemaining.ToString());
                TrackingManager.TrackEvent(TrackingEvent.Event_match3_Finish,
                                           TrackingParameter.Match3_Level, GameController.Instance.Setting.id,
                                           TrackingParameter.Match3_Result, TrackingParameter.Match3_Result_Win,
                                           TrackingParameter.Move_Remainning, GameController.Instance.MoveRemaining);
            }
            else if (GameController.Instance.PlayMode == GameMode.Timeless)
            {
                TrackingManager.UnityTracking.LevelCompleteTrackEvent(GameController.Instance.Setting.id ?? "", TrackingParameter.Time_Remainning, TimeUtils.FormatTime(GameController.Instance.TimeRemainingInMode));
                TrackingManager.TrackEvent(TrackingEvent.Event_match3_Finish,
                                           TrackingParameter.Match3_Level, GameController.Instance.Setting.id,
                                           TrackingParameter.Match3_Result, TrackingParameter.Match3_Result_Win,
                                           TrackingParameter.Time_Remainning, GameController.Instance.TimeRemainingInMode);
            }

            topUIPanel.UiElement.Show();
            topUIPanel.ShowHideAllTopBar(true);
            Singleton<SoundController>.Instance.PlayOneShot(winSound);
            // Event coins equal the bonus gold only while the Halloween event runs; with 30 bonus
            // gold the win panel gets (30, reward, 30) during the event and (30, reward, 0)
            // otherwise.
            int halloweenCoin = 0;
            if (GameManager.Instance.PlayerProfile.DecorHalloweenEventProfile.HalloweenEventIsRunning)
            {
                halloweenCoin = GameController.Instance.BonusGold;
            }
            WinBattlePanel.SetInfo(GameController.Instance.BonusGold, GameController.Instance.LevelBalance.LevelRewardDollar, halloweenCoin);
            levelInfoIUPanel.UiElement.Hide();
            bonusPanel.UiElement.Hide();
            boosterPanel.UiElement.Hide();
            // The level is advanced and the win streak grown only after the win panel has been
            // filled in.
            GameManager.Instance.SetNextLevel();
            GameManager.Instance.PlayerProfile.WinSeriesEventProfile.AddWinSeriesEvent();
        }
        else
        {

            // Any loss resets the win-series event, and the fail event carries no extra parameter.
            GameManager.Instance.PlayerProfile.WinSeriesEventProfile.ResetEvent();
            TrackingManager.UnityTracking.LevelFailTrackEvent(GameController.Instance.Setting.id ?? "", null, null);
            TrackingManager.TrackEvent(TrackingEvent.Event_match3_Finish,
                                       TrackingParameter.Match3_Level, GameController.Instance.Setting.id,
                                       TrackingParameter.Match3_Result, TrackingParameter.Match3_Result_Lose);
            Singleton<SoundController>.Instance.PlayOneShot(loseSound);
            // The lose sound plays at once, while the panel appears only after the coroutine's
            // wait.
            StartCoroutine(ShowLoseBattlePanell());

        }
    }

    IEnumerator ShowLoseBattlePanell()
    {
        yield return WaitUtils.Wait0p3Sec;
        loseBattlePanel.Show();
    }

    /// <summary>
    /// BonusPanel.Show shows nothing when the rainbow score threshold is zero or less, and the
    /// booster bar appears only from profile Match3Level 5 upward.
    /// </summary>
    public void ShowHud()
    {
        bonusPanel.Show();
        levelInfoIUPanel.Show();
        if (GameManager.Instance.PlayerProfile.Match3Level >= 5)
        {
            boosterPanel.Show();
        }
    }

    /// <summary>
    /// With at least one life left the level scene is reloaded; with zero or fewer the map scene
    /// loads instead.
    /// </summary>
    public void RePlay()
    {
        if (GameManager.Instance.PlayerProfile.LiveProfile.LiveCount > 0)
        {
            LoadingScreen.Instance.LoadScene((int)SceneIndexCollection.SceneMatch3Level);
        }
        else
        {
            LoadingScreen.Instance.LoadScene((int)SceneIndexCollection.SceneMatch3Map);
        }
            
    }

    public void GotoMainMenu()
    {
        LoadingScreen.Instance.LoadScene((int)SceneIndexCollection.SceneMatch3Map);
    }

    public void RestartLevel()
    {
        LoadingScreen.Instance.LoadScene((int)SceneIndexCollection.SceneMatch3Level);
    }

    /// <summary>
    /// Clears the UI navigation history left from the previous scene and switches to the match-3
    /// music, looping.
    /// </summary>
    void Start()
    {
        UINavigation.ClearNavigationHistory();
        SoundController.Instance.ChangeBackgroundMusic(SoundType.Match3Music, true);

        MoveRewardEffect = new MoveRewardEffect();
    }

    /// <summary>
    /// The pool is filled here, before any Start runs, so other objects can ask for a background
    /// during their own Start.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        InitBackgroundQueue();
    }

    /// <summary>
    /// Takes a pooled overlay, or clones a new one and logs an error when all three are out; either
    /// way it is shown and the top bar buttons are disabled until HideBackgroundPanel is called.
    /// </summary>
    public UIElement GetBackgroundPanel()
    {
        UIElement panel = null;
        if (backgroundQueue.Count > 0)
        {
            panel = backgroundQueue.Dequeue();
        }
        else
        {
            panel = Instantiate(background, transform);
            Debug.LogError("No more BG");
        }
        panel.Show();
        TopUIPanel.InteractableButton(false);
        return panel;
    }

    /// <summary>
    /// A null argument does nothing; otherwise the overlay is hidden and queued, so an extra clone
    /// from GetBackgroundPanel joins the pool, and any hide turns the top bar buttons back on.
    /// </summary>
    public void HideBackgroundPanel(UIElement bg)
    {
        if (bg != null)
        {
            bg.Hide();
            backgroundQueue.Enqueue(bg);
            TopUIPanel.InteractableButton(true);
        }
    }

    /// <summary>
    /// The pool holds three overlays: two clones and the scene's own background object, which is
    /// queued last.
    /// </summary>
    private void InitBackgroundQueue()
    {
        backgroundQueue = new Queue<UIElement>(3);
        for (int i = 0; i < 2; i++)
        {
            UIElement panel = Instantiate(background, transform);
            backgroundQueue.Enqueue(panel);
        }
        backgroundQueue.Enqueue(background);
    }

    /// <summary>
    /// True only when the tutorial data has an entry for the current Match3Level and the profile
    /// has not finished that level's tutorial; for example level 3 with an entry and no finished
    /// mark returns true.
    /// </summary>
    public bool CheckStartTutorial()
    {
        int level = GameManager.Instance.PlayerProfile.Match3Level;
        if (tutorialData.TutorialDataDict.ContainsKey(level)
            && !GameManager.Instance.PlayerProfile.TutorialProfile.IsFinishMatch3Tutorial(level))
        {
            return true;
        }

        return false;
    }
}
