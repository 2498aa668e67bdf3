/*
 * Runs the panel shown before a match-3 level. It fills the target icons, the move or time limit,
 * the gift booster slots and the power-up slots from GameManager's level data and player profile,
 * and starts the level when Play is called. Start does one-time setup and subscribes to four
 * EventManager events, which OnDestroy removes again. The in-animation callbacks refill the
 * content every time the panel opens, and the hard-level tip appears only after the panel has
 * finished opening. Three methods share one level-balance lookup: if the exact key is missing,
 * they retry with the key cut at its last underscore.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Collections;
using DoozyUI;
using DG.Tweening;
using ValtaRa.Extensions;
using ValtaRa.Utils;
using QuickEngine.Extensions;
using Xml2CSharp;
using Polyglot;
using CalreVex;

/// <summary>
/// The widgets are wired in the Inspector, and the slot lists can grow at runtime when more items
/// are needed than were placed.
/// </summary>
public class PreStartPanel : BaseUI
{
    [SerializeField] private List<TargetItem> targetList;
    [SerializeField] private List<AutoBoosterItemUI> boosterList;
    [SerializeField] private List<PowerUpItemUI> powerUpItemList;
    [SerializeField] private TMP_Text title;
    [SerializeField] private TMP_Text moveCount;
    [SerializeField] private TMP_Text moveLabel;

    [SerializeField] private TMP_Text txtOfflineEventTime;
    [SerializeField] private OfflineEventPanel offlineEventTower;
    [SerializeField] private GameObject character;
    [SerializeField] private GameObject PowerUpPanel;
    [SerializeField] private UIButton closeBut;

    /// <summary>
    /// Holds the Match value of the last offline event entry, read once in Start.
    /// </summary>
    private int totalMatchOfflineEvent;
    /// <summary>
    /// Seeded from the offline event profile in SetProgressOfflineEvent, then kept current by
    /// NumberWinCampainChangeEvent.
    /// </summary>
    private int numWinCampain;

    [SerializeField] private Sprite[] characterSprites;
    [SerializeField] private Image imgCharacter;
    [SerializeField] private Image imgBonusWinSeriesEvent;
    [SerializeField] private Image bgImg;

    [Header("Title")]
    [SerializeField] private Image titleBg;
    [SerializeField] private Image innerTitleBg;
    [SerializeField] private Image TitleImg;

    [SerializeField] private UIElement characterUIElement;

    [SerializeField] private Transform hardLevelTextBox;
    [SerializeField] private TextMeshProUGUI txtLevelHardContent;
    [SerializeField] private Image[] arrowList;
    /// <summary>
    /// Captured in SetImageEventCharacter each time the panel starts showing.
    /// AddEventBoosterUsedList reads it, and may clamp it, when Play runs, so the panel must have
    /// opened first.
    /// </summary>
    private int winSeriesEventNumber;
    private void Start()
    {
        // Needs at least one offline event entry, because the last one is taken; an empty list
        // gives index -1 and throws.
        totalMatchOfflineEvent = GameManager.Instance.OfflineEventInfoData.offlineEventInfos[GameManager.Instance.OfflineEventInfoData.offlineEventInfos.Count - 1].Match;

        InitTargetList();
        RegisterEvent();
        SetProgressOfflineEvent();
        // The background tier is chosen only here, once per instance, while targets and slots are
        // refreshed on every opening.
        SetHardBackground();

        // In the MATCH3_2 scene, the close button's existing listeners are replaced, so closing
        // loads the MAIN scene.
        if (GameManager.Instance.currentScene == LoadingScreen.SCENE_LIST.MATCH3_2)
        {
            closeBut.OnClick.RemoveAllListeners();
            closeBut.OnClick.AddListener(() =>
            {
                LoadingScreen.Instance.LoadScene(LoadingScreen.SCENE_LIST.MAIN);
            });
        }
        DisableArrowBoosterTutorial();
        // The character animation stays hidden until OnInAnimationStart turns it on.
        CharacterAnim.SetActive(false);
    }
    private void OnEnable()
    {
        // Each time the panel is enabled, the tower's visibility is set from whether the offline
        // event is running; OfflineEventFinish can hide it while the panel is open.
        if (GameManager.Instance.PlayerProfile.OfflineEventProfileFix.OfflineEventIsRunning)
        {
            offlineEventTower.gameObject.SetActive(true);
        }
        else
        {
            offlineEventTower.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        RemoveListenerEvent();
    }

    /// <summary>
    /// Paired one-to-one with RemoveListenerEvent. Play also drops the BoosterGiftEvent listener
    /// early, so gift changes stop touching the slots once a level starts.
    /// </summary>
    void RegisterEvent()
    {
        EventManager.Instance.AddListener<OfflineCountDownEvent>(OfflineEventCallback);
        EventManager.Instance.AddListener<OfflineEventFinishEvent>(OfflineEventFinish);
        EventManager.Instance.AddListener<NumberWinCampainChangeEvent>(WinCampainEventCallback);
        EventManager.Instance.AddListener<BoosterGiftEvent>(BoosterGiftEventCallback);
    }

    void RemoveListenerEvent()
    {
        EventManager.Instance.RemoveListener<OfflineCountDownEvent>(OfflineEventCallback);
        EventManager.Instance.RemoveListener<OfflineEventFinishEvent>(OfflineEventFinish);
        EventManager.Instance.RemoveListener<NumberWinCampainChangeEvent>(WinCampainEventCallback);
        EventManager.Instance.RemoveListener<BoosterGiftEvent>(BoosterGiftEventCallback);
    }

    private void DisableArrowBoosterTutorial()
    {
        // Does nothing while the tip box is not active in the hierarchy.
        if (!hardLevelTextBox.gameObject.activeInHierarchy)
            return;
        hardLevelTextBox.gameObject.SetActive(false);
        foreach (var item in arrowList)
        {
            item.enabled = false;
            // Stops the endless bobbing tween started in MoveAnimationArrowBoosterTutorial;
            // otherwise it keeps looping on the hidden arrow.
            item.rectTransform.DOKill();
        }
    }

    private void MoveAnimationArrowBoosterTutorial()
    {
        foreach (var item in arrowList)
        {
            item.enabled = true;
            // Each arrow moves 6 units down from its current anchored y in 0.3 s and back, looping
            // forever (-1 loops with Yoyo) until DOKill.
            item.rectTransform.DOAnchorPosY(item.rectTransform.anchoredPosition.y - 6, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }
    }

    /// <summary>
    /// Shows each tier's tip at most once per device, using a PlayerPrefs flag set on first
    /// display. Because of the early return, a level flagged both hard and super hard shows only
    /// the hard tip on that opening.
    /// </summary>
    public void CheckShowTutorialLevelHard()
    {
        string keyLevel = GameManager.Instance.GetLevelBalanceKeyDict();
        if (!GameManager.Instance.LevelBalance.LevelBalanceDict.ContainsKey(keyLevel))
        {
            // Fallback when the exact key is absent: "x_y_z" becomes "x_y". A key with no '_'
            // makes LastIndexOf return -1, and Substring then throws.
            keyLevel = keyLevel.Substring(0, keyLevel.LastIndexOf('_'));
        }
        // Throws if the trimmed key is also missing from the dictionary.
        LevelBalance dataLevel = GameManager.Instance.LevelBalance.LevelBalanceDict[keyLevel];
        if (dataLevel.IsHard && !PlayerPrefs.HasKey(PlayerPrefParams.LEVEL_HARD_FIRST_TIME))
        {
            ShowTutorialLevelHard("T_T_L_10_1");
            PlayerPrefs.SetInt(PlayerPrefParams.LEVEL_HARD_FIRST_TIME, 1);
            return;
        }
        if (dataLevel.IsSuperHard && !PlayerPrefs.HasKey(PlayerPrefParams.LEVEL_SUPER_HARD_FIRST_TIME))
        {
            ShowTutorialLevelHard("T_T_L_50_1");
            PlayerPrefs.SetInt(PlayerPrefParams.LEVEL_SUPER_HARD_FIRST_TIME, 1);
            return;
        }
    }

    private void ShowTutorialLevelHard(string key)
    {
        // Pops the tip box from zero to full scale in 0.2 s, and starts the arrow bobbing only
        // after that scale tween completes.
        hardLevelTextBox.gameObject.SetActive(true);
        hardLevelTextBox.localScale = Vector3Utils.Zero;
        hardLevelTextBox.DOScale(Vector3Utils.One, 0.2f).SetEase(Ease.InOutCirc).OnComplete(() =>
        {
            MoveAnimationArrowBoosterTutorial();
        });
    }

    /// <summary>
    /// Runs on every opening: refreshes the win-series badge and all slots before they become
    /// visible, then hides the TopMain element of the Match3 category.
    /// </summary>
    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        SetImageEventCharacter();
        SetInfo();
        CharacterAnim.SetActive(true);
        AnimatorControll.SetTrigger(AnimatorParameters.Normal);
        UIManager.HideUiElement("TopMain", "Match3");
    }

    public override void OnInAnimationFinish()
    {
        base.OnInAnimationFinish();
        // The hard-level tip waits until the panel is fully shown.
        CheckShowTutorialLevelHard();
    }

    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
        DisableArrowBoosterTutorial();
    }
    public override void OnOutAnimationFinish()
    {
        base.OnOutAnimationFinish();
        // Power-up items drop their listeners only once the panel is fully hidden, including items
        // that were hidden as unused.
        RemovePowerUpEventListeners();
        CharacterAnim.SetActive(false);
    }

    void SetImageEventCharacter()
    {
        //Check unlock event Win Campaign
        winSeriesEventNumber = GameManager.Instance.PlayerProfile.WinSeriesEventProfile.NumberWinSeriesBattle;

        // The badge shows only while the event runs and the count is between 1 and the number of
        // win-series infos. The count itself indexes bonusWinSeriesEventSprite, so a count of 3
        // uses element 3.
        if (GameManager.Instance.PlayerProfile.WinSeriesEventProfile.WinSeriesEventIsRunning
            && winSeriesEventNumber > 0
            && !(GameManager.Instance.PlayerProfile.WinSeriesEventProfile.NumberWinSeriesBattle > GameManager.Instance.winSeriesEventInfoData.winSeriesEventInfos.Count))
        {
            imgBonusWinSeriesEvent.enabled = true;
            imgBonusWinSeriesEvent.sprite = GameManager.Instance.SpriteCollection.bonusWinSeriesEventSprite[winSeriesEventNumber];
        }
        else
        {
            imgBonusWinSeriesEvent.enabled = false;
        }
    }

    IEnumerator SetSpriteCharacter()
    {
        yield return new WaitForEndOfFrame();
        if (GameManager.Instance.PlayerProfile.WinSeriesEventProfile.WinSeriesEventIsRunning)
        {
            imgCharacter.sprite = characterSprites[0];
        }
        else
        {
            imgCharacter.sprite = characterSprites[1];
        }
        imgCharacter.SetNativeSize();
    }

    void WinCampainEventCallback(NumberWinCampainChangeEvent e)
    {
        // Only stores the new count; nothing on the panel is redrawn here.
        numWinCampain = e.NumberWinCampain;
    }

    void SetProgressOfflineEvent()
    {
        numWinCampain = GameManager.Instance.PlayerProfile.OfflineEventProfileFix.NumberWinCampainMode;
    }

    void OfflineEventCallback(OfflineCountDownEvent e)
    {
        // The countdown text changes only while the panel's UI element is visible, so it can be
        // stale right after the panel opens.
        if (UiElement.isVisible)
        {
            txtOfflineEventTime.text = e.CountDownCurrentEvent.FormatTime();
        }
    }

    void OfflineEventFinish(OfflineEventFinishEvent e)
    {
        // Hides the tower when the event ends, even though OnEnable showed it.
        offlineEventTower.gameObject.SetActive(false);
    }
    void BoosterGiftEventCallback(BoosterGiftEvent eventData)
    {
        // j counts filled slots separately from the gift index i, because skipped entries must not
        // leave gaps between slots.
        int j = 0;
        for (int i = 0; i < GameManager.Instance.PlayerProfile.BoosterGiftList.Length; i++)
        {
            // Gift index i is read as an EventBoosterType and the None entry is skipped. If None
            // is index 0, gift 1 goes to slot 0, gift 2 to slot 1, and so on.
            if ((EventBoosterType)i != EventBoosterType.None)
            {
                AutoBoosterItemUI boosterUIItem = GetBoosterUIItem(j);
                j++;
                boosterUIItem.SetInfo(i, GameManager.Instance.PlayerProfile.BoosterGiftList[i]);
            }
        }
    }

    void InitTargetList()
    {
        // The label is one-based: Match3Level 0 shows "1".
        title.text = ((int)GameManager.Instance.PlayerProfile.Match3Level + 1).ToString();
        string keyLevel = GameManager.Instance.GetLevelBalanceKeyDict();
        if (!GameManager.Instance.LevelBalance.LevelBalanceDict.ContainsKey(keyLevel))
        {
            keyLevel = keyLevel.Substring(0, keyLevel.LastIndexOf('_'));
        }
        LevelBalance dataLevel = GameManager.Instance.LevelBalance.LevelBalanceDict[keyLevel];

        // An Order stage shows a single target, the number of orders from GameController's
        // settings, and hides every other slot.
        if (GameManager.Instance.LevelInfo.gameStage == GameStage.Order)
        {
            targetList[0].SetInfo(GameController.Instance.Setting.orders.Count);

            for (int i = 1; i < targetList.Count; i++)
            {
                targetList[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // Needs at least as many target slots as the level has targets; the slots left over
            // are hidden below.
            for (int i = 0; i < GameManager.Instance.LevelInfo.targets.Count; i++)
            {
                targetList[i].SetInfo(GameManager.Instance.LevelInfo.targets[i]);
            }

            if (targetList.Count > GameManager.Instance.LevelInfo.targets.Count)
            {
                for (int i = GameManager.Instance.LevelInfo.targets.Count; i < targetList.Count; i++)
                {
                    targetList[i].gameObject.SetActive(false);
                }
            }
        }

        // A positive MovesLimit means a move-limited level; zero or less shows TimeLimit formatted
        // as time instead.
        if (dataLevel.MovesLimit > 0)
        {
            moveLabel.text = "Move:";
            moveCount.text = dataLevel.MovesLimit.ToString();
        }
        else
        {
            moveLabel.text = "Time:";
            moveCount.text = TimeUtils.FormatTime(dataLevel.TimeLimit);
        }
    }

    /// <summary>
    /// Same index mapping as BoosterGiftEventCallback, then slots at or past the gift array length
    /// are hidden.
    /// </summary>
    void InitBoosters()
    {
        int j = 0;
        for (int i = 0; i < GameManager.Instance.PlayerProfile.BoosterGiftList.Length; i++)
        {
            if ((EventBoosterType)i != EventBoosterType.None)
            {
                AutoBoosterItemUI boosterUIItem = GetBoosterUIItem(j);
                j++;
                boosterUIItem.SetInfo(i, GameManager.Instance.PlayerProfile.BoosterGiftList[i]);
            }
        }

        if (GameManager.Instance.PlayerProfile.BoosterGiftList.Length < boosterList.Count)
        {
            for (int i = GameManager.Instance.PlayerProfile.BoosterGiftList.Length; i < boosterList.Count; i++)
            {
                boosterList[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Returns the existing slot, or clones the first slot under the same parent, keeping its world
    /// position, and appends the clone. Callers ask for indexes in order, so one clone per call
    /// keeps the list aligned; the list must have at least one item.
    /// </summary>
    PowerUpItemUI GetPowerUpUIItem(int index)
    {
        if (index < powerUpItemList.Count)
            return powerUpItemList[index];
        var newObj = Instantiate(powerUpItemList[0], powerUpItemList[0].GetComponent<RectTransform>().parent, true);
        powerUpItemList.Add(newObj);
        return newObj;
    }

    /// <summary>
    /// Same grow-on-demand rule as GetPowerUpUIItem, applied to booster slots.
    /// </summary>
    AutoBoosterItemUI GetBoosterUIItem(int index)
    {
        if (index < boosterList.Count)
            return boosterList[index];
        var newObj = Instantiate(boosterList[0], boosterList[0].GetComponent<RectTransform>().parent, true);
        boosterList.Add(newObj);
        return newObj;
    }

    /// <summary>
    /// Targets come first, then boosters, then power-ups; InitPowerUps also decides whether the
    /// character or the power-up panel is shown.
    /// </summary>
    public void SetInfo()
    {
        InitTargetList();
        InitBoosters();
        InitPowerUps();
    }

    public void SetHardBackground()
    {
        // Tier id is 0 for normal, 1 for hard and 2 for super hard, with super hard winning when
        // both flags are set. The id indexes four parallel sprite lists, and the inner title is
        // 370 wide for both hard tiers against 250 for normal.
        string keyLevel = GameManager.Instance.GetLevelBalanceKeyDict();
        if (!GameManager.Instance.LevelBalance.LevelBalanceDict.ContainsKey(keyLevel))
        {
            keyLevel = keyLevel.Substring(0, keyLevel.LastIndexOf('_'));
        }
        LevelBalance dataLevel = GameManager.Instance.LevelBalance.LevelBalanceDict[keyLevel];

        byte id;
        if (dataLevel.IsSuperHard)
        {
            id = 2;
            innerTitleBg.rectTransform.SetWidth(370);
        }
        else if (dataLevel.IsHard)
        {
            id = 1;
            innerTitleBg.rectTransform.SetWidth(370);
        }
        else
        {
            id = 0;
            innerTitleBg.rectTransform.SetWidth(250);
        }
        bgImg.sprite = GameManager.Instance.SpriteCollection.prebattleBgList[id];
        titleBg.sprite = GameManager.Instance.SpriteCollection.prebattleTitleBgList[id];
        innerTitleBg.sprite = GameManager.Instance.SpriteCollection.prebattleTitleInnerBgList[id];
        TitleImg.sprite = GameManager.Instance.SpriteCollection.prebattleTitleList[id];
    }
    public void RemovePowerUpEventListeners()
    {
        for (int i = 0; i < powerUpItemList.Count; i++)
        {
            powerUpItemList[i].RemoveEventListener();
        }
    }
    void InitPowerUps()
    {
        int j = 0;
        for (int i = 0; i < GameManager.Instance.PlayerProfile.PowerUpProfile.CurPowerUpIdArr.Length; i++)
        {
            // CurPowerUpIdArr index i stands for PowerUpType i+1, so index 0 is type 1. Entries
            // with id 0 or less, and the MainGame type, get no slot.
            if ((int)GameManager.Instance.PlayerProfile.PowerUpProfile.CurPowerUpIdArr[i] > 0 && (PowerUpType)(i + 1) != PowerUpType.MainGame)
            {
                PowerUpItemUI powerUpItemUI = GetPowerUpUIItem(j);
                j++;
                powerUpItemUI.SetInfo((PowerUpType)(i + 1), (int)GameManager.Instance.PlayerProfile.PowerUpProfile.CurPowerUpIdArr[i]);
            }
        }

        // Only the first j slots were filled; the rest are hidden.
        if (j < powerUpItemList.Count)
        {
            for (int i = j; i < powerUpItemList.Count; i++)
            {
                powerUpItemList[i].gameObject.SetActive(false);
            }
        }


        // With no power-up shown, the character takes the place of the power-up panel; otherwise
        // the panel shows and the character hides.
        if (j <= 0)
        {
            characterUIElement.Show(false);
            character.SetActive(true);
            PowerUpPanel.SetActive(false);
        }
        else
        {
            characterUIElement.Hide(false);
            character.SetActive(false);
            PowerUpPanel.SetActive(true);
        }
    }
    /// <summary>
    /// There are two paths. After the decor tutorial, lives are checked and the gift boosters
    /// marked Used are consumed. Before it, a life is spent and the match-3 scene loads directly.
    /// Both paths end by resetting the dollar and gold cache and the victory and bought-move flags.
    /// </summary>
    public void Play()
    {
        if (GameManager.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete)
        {
            GameManager.Instance.VideoBooster = EventBoosterType.None;
            // Infinite lives skip the count check. Otherwise, zero or fewer lives opens the
            // buy-lives panel and nothing else in this branch runs.
            if (!GameManager.Instance.PlayerProfile.LiveProfile.IsInfinityLive && GameManager.Instance.PlayerProfile.LiveProfile.LiveCount <= 0)
            {
                MainMenuUIController.Instance.ShowBuyLivesPanel();
            }
            else
            {
                EventManager.Instance.RemoveListener<BoosterGiftEvent>(BoosterGiftEventCallback);
                GameManager.Instance.AutoBoosterUsedList.Clear();
                // Only active slots count. Each slot marked Used records its type and takes one
                // booster from the player's gift stock.
                for (int i = 0; i < boosterList.Count; i++)
                {
                    if (boosterList[i].gameObject.activeInHierarchy)
                    {
                        if (boosterList[i].Status == AutoBoosterStatus.Used)
                        {
                            GameManager.Instance.AutoBoosterUsedList.Add(boosterList[i].BoosterType);
                            GameManager.Instance.PlayerProfile.AddBoosterGift(boosterList[i].BoosterType, -1);
                        }
                    }
                }

                GameManager.Instance.PlayerProfile.watchVideoIn5MatchList.AddValueToList(5, GameManager.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete, GameManager.Instance.PlayerProfile.VideoCount);
                AddEventBoosterUsedList();
                // When no booster was chosen and the player is past FinishTutorialMatch3Level, the
                // random booster panel is shown instead of starting the level. At or below that
                // level, play starts directly.
                if (GameManager.Instance.AutoBoosterUsedList == null || GameManager.Instance.AutoBoosterUsedList.Count <= 0)
                {
                    if ((int)GameManager.Instance.PlayerProfile.Match3Level > GameManager.Instance.gameConfig.FinishTutorialMatch3Level)
                    {
                        if (GameManager.Instance.currentScene == LoadingScreen.SCENE_LIST.MAIN)
                        {
                            MainMenuUIController.Instance.RandomBoosterPanelUI.Init();
                        }
                        UIManager.HideUiElement("PreBattlePanel", "Match3");
                        NavigationPointerData data = new NavigationPointerData();
                        data.show.Add(new NavigationPointer("Match3", "RandomBoosterPanel"));
                        data.hide.Add(new NavigationPointer("Match3", "PreBattlePanel"));
                        // The show and hide pair goes into UINavigation history now, and the
                        // coroutine shows the random booster panel 0.35 s later.
                        UINavigation.AddItemToHistory(data);
                        StartCoroutine(ShowRandomBoosterPanel(data));
                    }
                    else
                    {
                        GoToGamePlay();
                    }
                }
                else
                {
                    GoToGamePlay();
                }
            }
        }
        else
        {
            GameManager.Instance.PlayerProfile.LiveProfile.AddLive(-1);
            GameManager.Instance.SetLevelSetting(false);
            UIManager.HideUiElement("PreBattlePanel", "Match3");
            LoadingScreen.Instance.LoadScene(LoadingScreen.SCENE_LIST.MATCH3_2);
            if (GameManager.Instance.currentScene == LoadingScreen.SCENE_LIST.MAIN && MainMenuUIController.Instance.TutorialControllUI != null)
            {
                MainMenuUIController.Instance.TutorialControllUI.ImgHand.SetActive(false);
            }
        }
        GameManager.Instance.PlayerProfile.ResetDollarAndGoldCache();
        GameManager.Instance.PlayerProfile.IsVictory = false;
        GameManager.Instance.PlayerProfile.IsBuyMove = false;
    }
    private void GoToGamePlay()
    {
        //Reset no booster playtime
        if (GameManager.Instance.AutoBoosterUsedList != null && GameManager.Instance.AutoBoosterUsedList.Count > 0)
        {
            GameManager.Instance.PlayerProfile.NoBoosterPlaytime = 0;
        }
        else
        {
            GameManager.Instance.PlayerProfile.NoBoosterPlaytime++;
        }
        // Difficulty is set and one life is spent before the match-3 scene loads.
        GameManager.Instance.SetLevelDifficult();
        GameManager.Instance.PlayerProfile.LiveProfile.AddLive(-1);
        UIManager.HideUiElement("PreBattlePanel", "Match3");
        LoadingScreen.Instance.LoadScene(LoadingScreen.SCENE_LIST.MATCH3_2);
    }
    private IEnumerator ShowRandomBoosterPanel(NavigationPointerData data)
    {
        yield return WaitUtils.Wait0p35Sec;
        UINavigation.Show(data.show, false);
    }

    /// <summary>
    /// Converts the win-series count into event boosters. A count of 0 returns before clearing, so
    /// the list keeps its old contents. A count at or above finishMilestoneWinSeriesEvent is
    /// clamped to it. Entry count-1 supplies the rewards: Key 1 adds Bomb, 2 adds Nuke, 3 adds
    /// Rocket, Value copies each, and other keys are ignored. For example, count 2 with reward
    /// {1,3} adds three Bombs.
    /// </summary>
    void AddEventBoosterUsedList()
    {
        if (winSeriesEventNumber == 0)
            return;

        if (winSeriesEventNumber >= GameManager.Instance.gameConfig.finishMilestoneWinSeriesEvent)
        {
            winSeriesEventNumber = GameManager.Instance.gameConfig.finishMilestoneWinSeriesEvent;
        }
        GameManager.Instance.AutoEventBoosterUsedList.Clear();

        var rewards = GameManager.Instance.winSeriesEventInfoData.winSeriesEventInfos[winSeriesEventNumber - 1].Rewards;
        for (int i = 0; i < rewards.Count; i++)
        {
            switch (rewards[i].Key)
            {
                case 1:
                    for(int j = 0; j < rewards[i].Value; j++)
                        GameManager.Instance.AutoEventBoosterUsedList.Add(EventBoosterType.Bomb);
                    break;
                case 2:
                    for (int j = 0; j < rewards[i].Value; j++)
                        GameManager.Instance.AutoEventBoosterUsedList.Add(EventBoosterType.Nuke);
                    break;
                case 3:
                    for (int j = 0; j < rewards[i].Value; j++)
                        GameManager.Instance.AutoEventBoosterUsedList.Add(EventBoosterType.Rocket);
                    break;
            }
        }
    }
}
