/*
 * Offers more moves or time when a match-3 level runs out, either by spending dollars or by
 * watching a rewarded ad. SetInfo fills in the price, title and remaining targets before showing
 * the panel. A purchase adds 5 moves or 30 seconds, raises an update event and returns the game to
 * WaitingUser. Ad result events are subscribed only between the panel's in-animation and
 * out-animation, so the handlers react only while the panel is up.
 */
using CalreVex;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PreEndPanel : BaseUI
{
    [SerializeField] private List<TargetItem> targetList = null;
    [SerializeField] private TextMeshProUGUI priceTxt = null;
    [SerializeField] private GameObject Item = null;
    [SerializeField] private TextMeshProUGUI titleTxt = null;
    [SerializeField] private Button watchVideoButton;
    [SerializeField] private GameObject addMoveGroup = null;
    [SerializeField] private GameObject addTimeGroup = null;

    /// <summary>
    /// Dollar purchases start at 1 and the count goes up with each purchase, while moveMoveByAds
    /// counts completed ads. Their sum selects the price.
    /// </summary>
    int moreMoveByDollar;
    int moveMoveByAds;
    int moreMovePrice;
    /// <summary>
    /// One event instance is reused for every raise, with moveOrTime overwritten each time.
    /// </summary>
    private UpdateMovesOrTimeEvent updateMoveData = new UpdateMovesOrTimeEvent();

    private void Start()
    {
        moreMoveByDollar = 1;
        moveMoveByAds = 0;
    }

    private void OnEnable()
    {
        // A rewarded ad is requested when the panel is enabled, so one may be ready before the
        // player taps the video button.
        if (!EasyMobile.Advertising.IsRewardedAdReady())
        {
            EasyMobile.Advertising.LoadRewardedAd();
        }
    }

    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        EasyMobile.Advertising.RewardedAdSkipped += OnRewardedAdSkipped;
        EasyMobile.Advertising.RewardedAdCompleted += OnRewardedAdCompleted;
    }

    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
        EasyMobile.Advertising.RewardedAdSkipped -= OnRewardedAdSkipped;
        EasyMobile.Advertising.RewardedAdCompleted -= OnRewardedAdCompleted;
    }

    public void GoToGameOver()
    {
        Singleton<GameController>.Instance.ChangeState(GameState.GameOver);
    }

    public void AddMoreMoveByDollar()
    {
        // The price is passed as a negative amount, and the purchase goes ahead only when
        // AddDollar returns true. Otherwise the in-game shop opens after a short wait.
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.AddDollar(-moreMovePrice))
        {
            // Tracking reports the count before the increment, so the first purchase is logged as
            // 1.
            TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Event_Buy_More_Move,
                                              TrackingParameter.Buy_Move_Method, TrackingParameter.Dollar,
                                              TrackingParameter.Buy_Times, moreMoveByDollar,
                                              TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id);
            TrackingManager.TrackEvent(TrackingEvent.Event_Buy_More_Move,
                                  TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id, TrackingParameter.Buy_Move_Method, TrackingParameter.Dollar, TrackingParameter.Buy_Times, moreMoveByDollar);

            moreMoveByDollar++;
            AddMoreMove();
        }
        else
        {
            StartCoroutine(ShowShopInGame());
        }
        // The panel hides in both branches; when the shop closes, its callback shows this panel
        // again.
        uIElement.Hide();
    }

    IEnumerator ShowShopInGame()
    {
        yield return WaitUtils.Wait0p3Sec;
        // The shop receives the current purchase count.
        Singleton<BattleUIController>.Instance.ShowInGameShop(() =>
        {
            uIElement.Show();
        }, moreMoveByDollar);
    }

    private void AddMoreMove()
    {
        if (Singleton<GameController>.Instance.PlayMode == GameMode.Move)
        {
            // Move mode adds 5 moves. Time mode adds 30 seconds and restarts the countdown, which
            // time mode needs to keep running.
            Singleton<GameController>.Instance.Moves += 5;
            updateMoveData.moveOrTime = Singleton<GameController>.Instance.Moves;
        }
        else
        {
            Singleton<GameController>.Instance.LimitTimeInSecs += 30;
            updateMoveData.moveOrTime = Singleton<GameController>.Instance.LimitTimeInSecs;
            Singleton<GameController>.Instance.StartLimitCountDownTime();
        }

        EventManager.Instance.Raise(updateMoveData);

        Singleton<GameController>.Instance.ChangeState(GameState.WaitingUser);
        SerializedSingleton<GameManager>.Instance.PlayerProfile.IsBuyMove = true;
    }

    public void AddMoveByWatchVideo()
    {
        EasyMobile.Advertising.ShowRewardedAd();
    }

    internal void Show(bool isShown)
    {
        if (isShown)
        {
            uIElement.Show();
        }
        else
        {
            uIElement.Hide();
        }
    }

    public bool SetInfo()
    {
        bool isAllTargetFinished = false;
        // The price index is the sum of both counters. The first offer uses 1; after one dollar
        // purchase and one ad it uses 3.
        moreMovePrice = SerializedSingleton<GameManager>.Instance.gameConfig.GetPlayOnPrice(moreMoveByDollar + moveMoveByAds);
        // After any completed ad, the video button is hidden for later offers in this level.
        if (moveMoveByAds > 0)
        {
            watchVideoButton.gameObject.SetActive(false);
        }
        else
        {
            watchVideoButton.gameObject.SetActive(true);
        }
        priceTxt.text = moreMovePrice.ToString();

        if (Singleton<GameController>.Instance.PlayMode == GameMode.Move)
        {
            titleTxt.text = "Out of Move";
            addMoveGroup.SetActive(true);
            addTimeGroup.SetActive(false);
        }
        else
        {
            titleTxt.text = "Out of Time";
            addMoveGroup.SetActive(false);
            addTimeGroup.SetActive(true);
        }

        // Order stages use only the first target item for the order count and finished flag and
        // hide the rest. Other stages fill one item per TargetDict entry and hide the unused
        // items.
        if (Singleton<GameController>.Instance.Setting.gameStage == GameStage.Order)
        {
            isAllTargetFinished = Singleton<GameController>.Instance.IsFinishAllTargets;
            targetList[0].SetInfo(Singleton<GameController>.Instance.Setting.orders.Count, isAllTargetFinished);
            for (int i = 1; i < targetList.Count; i++)
            {
                targetList[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < Singleton<GameController>.Instance.TargetController.TargetDict.Count; i++)
            {
                targetList[i].SetInfo(Singleton<GameController>.Instance.TargetController.TargetDict[i].targetInfo, Singleton<GameController>.Instance.TargetController.TargetDict[i].remainingCount);
            }

            if (targetList.Count > Singleton<GameController>.Instance.TargetController.TargetDict.Count)
            {
                for (int i = Singleton<GameController>.Instance.TargetController.TargetDict.Count; i < targetList.Count; i++)
                {
                    targetList[i].gameObject.SetActive(false);
                }
            }
        }

        // Always returns true.
        return true;
    }

    private void OnRewardedAdCompleted(EasyMobile.RewardedAdNetwork arg1, EasyMobile.AdPlacement arg2)
    {
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddWatchedVideos(1);
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddVideoCountIn5Match(1);
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddStackVideoInDay(1);
        // The ad counter goes up before AddMoreMove, so the tracking below reports this ad as time
        // 1 for the first ad.
        moveMoveByAds++;

        AddMoreMove();

        TrackingManager.TrackEvent(TrackingEvent.Event_Buy_More_Move,
                                   TrackingParameter.Buy_Move_Method, TrackingParameter.Ads,
                                   TrackingParameter.Buy_Times, moveMoveByAds.ToString(),
                                   TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id);

        TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Completed,
                                   TrackingParameter.Ads_Network, arg1.ToString(),
                                   TrackingParameter.Ads_Place, TrackingParameter.More_Move);
        TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Event_Buy_More_Move,
                                  TrackingParameter.Buy_Move_Method, TrackingParameter.Ads,
                                  TrackingParameter.Buy_Times, moveMoveByAds.ToString(),
                                  TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id);
        uIElement.Hide();
    }

    private void OnRewardedAdSkipped(EasyMobile.RewardedAdNetwork arg1, EasyMobile.AdPlacement arg2)
    {
        TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Skipped,
                                   TrackingParameter.Ads_Network, arg1.ToString(),
                                   TrackingParameter.Ads_Place, TrackingParameter.More_Move);
        // Skipping the ad ends the level through the game-over state.
        GoToGameOver();
    }

    public void CheckShowAdsButton()
    {
        if (EasyMobile.Advertising.IsRewardedAdReady())
        {
            watchVideoButton.interactable = true;
        }
        else
        {
            watchVideoButton.interactable = false;
        }
    }
}
