/*
 * Shows the buy-lives panel, which refills lives either by a rewarded ad (one life) or by a quick
 * purchase paid in dollars. Ad-result and countdown handlers are attached when the panel's
 * in-animation starts and detached when its out-animation starts, so ad rewards are granted only
 * while the panel is up. For the purchase, OnRefillAllLive pushes a navigation history entry,
 * hides this panel and opens the popup for the current scene. The popup's fail and back callbacks
 * pop that entry to hide the popups and bring this panel back.
 */
using System.Collections;
using DoozyUI;
using EasyMobile;
using CalreVex;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BuyLivesPanelUI : BaseUI
{
    [SerializeField] private TextMeshProUGUI liveCountDownTxt;
    [SerializeField] private Button rewardAdsBut;
    [SerializeField] private UIButton closeBut;

    private void Start()
    {
        // Preloads the ad in advance; whether the ad button is usable is decided later, in
        // OnInAnimationStart.
        if (!Advertising.IsRewardedAdReady())
        {
            Advertising.LoadRewardedAd();
        }

        // Only in the battle scene does closing leave the scene, returning to the main menu; the
        // listener is added once, in Start.
        if (GameManager.Instance.currentScene == (byte) SceneType.Battle)
        {
            closeBut.OnClick.AddListener((UnityAction) (() =>
            {
                Singleton<LoadingScreen>.Instance.LoadScene((byte) SceneType.MainMenu);
            }));
        }
    }

    public void InitPrefabs()
    {
    }

    public void ShowBuyLive()
    {
        StartCoroutine(IeShow());
    }

    IEnumerator IeShow()
    {
        yield return WaitUtils.WaitForFrame;
        UiElement.Show(false);
    }

    /// <summary>
    /// Reached only while subscribed, between the in- and out-animation starts; grants exactly one
    /// life and adds 1 to each of three video counters.
    /// </summary>
    void OnRewardAdCompleted(RewardedAdNetwork arg1, AdPlacement arg2)
    {
        TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Completed, TrackingParameter.Ads_Network, arg1.ToString(), TrackingParameter.Ads_Place, TrackingParameter.More_Life);

        GameManager.Instance.PlayerProfile.AddWatchedVideos(1);
        GameManager.Instance.PlayerProfile.AddVideoCountIn5Match(1);
        GameManager.Instance.PlayerProfile.LiveProfile.AddLive(1);
        GameManager.Instance.PlayerProfile.AddStackVideoInDay(1);
    }

    void OnRewardAdSkipped(RewardedAdNetwork arg1, AdPlacement arg2)
    {
        TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Skipped, TrackingParameter.Ads_Network, arg1.ToString(), TrackingParameter.Ads_Place, TrackingParameter.More_Life);
    }
    

    /// <summary>
    /// Does nothing when no ad is ready; the reward arrives asynchronously through the
    /// RewardedAdCompleted event, not here.
    /// </summary>
    public void OnRefillOneLiveByAds()
    {
        if (Advertising.IsRewardedAdReady())
        {
            Advertising.ShowRewardedAd();
        }
    }

    public void OnRefillAllLive()
    {
        var fastPurchaseInfo = GameManager.Instance.FastPurchaseInfoData.GetFastPurchaseInfo(ShopItemType.Life, MoneyType.Dollar);

        // History entry for returning here: hide the fast-purchase and notification popups, then
        // show BuyLivesPanel; PopUpFastPurchaseFailCallback consumes it.
        NavigationPointerData currData = new NavigationPointerData();
        currData.hide.Add(new NavigationPointer("Match3", "PopupFastPurchase"));
        currData.hide.Add(new NavigationPointer("Match3", "PopupNotification"));
        currData.show.Add(new NavigationPointer("Match3", "BuyLivesPanel"));
        UINavigation.AddItemToHistory(currData);


        UIManager.HideUiElement("BuyLivesPanel", "Match3");

        // The history entry is pushed and the panel hidden before this check, so a null purchase
        // info leaves the panel hidden with no popup.
        if (fastPurchaseInfo == null) return;
        StartCoroutine(ShowFastPurchasePanel(fastPurchaseInfo));
    }

    IEnumerator ShowFastPurchasePanel(FastPurchaseInfo purchaseInfo)
    {
        yield return WaitUtils.Wait0p3Sec;
        if (GameManager.Instance.currentScene == (byte) SceneType.Battle)
        {
            // In battle, success shows PreBattlePanel and both other callbacks restore this panel;
            // in the main menu there is no success callback and the third one opens the resource
            // shop, whose own callback restores this panel.
            Singleton<BattleUIController>.Instance.FastPurchasePanel.SetInfo(purchaseInfo, () =>
            {
                UIManager.ShowUiElement("PreBattlePanel", "Match3");
            }, PopUpFastPurchaseFailCallback, PopUpFastPurchaseFailCallback);
        }
        else
        {
            Singleton<MainMenuUIController>.Instance.PopupFastPurchaseUI.SetInfo(purchaseInfo, null, GoToShop, PopUpFastPurchaseFailCallback);
        }
    }

    void GoToShop()
    {
        Singleton<MainMenuUIController>.Instance.ShopPanel.ShowResourceShop(PopUpFastPurchaseFailCallback);
    }

    void PopUpFastPurchaseFailCallback()
    {
        // Expects the latest history entry to be the one OnRefillAllLive pushed.
        var hidePathToShow = UINavigation.GetLastItemFromNavigationHistory(true);
        UINavigation.Hide(hidePathToShow.hide,false);
        StartCoroutine(ShowPanel(hidePathToShow));
    }

    IEnumerator ShowPanel(NavigationPointerData data)
    {
        // Showing waits 0.3 s so it comes after the hide started in PopUpFastPurchaseFailCallback.
        yield return WaitUtils.Wait0p3Sec;
        UINavigation.Show(data.show,false);
    }

    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        EventManager.Instance.AddListener<CountTimeEvent>(OnLiveCountDownChanged);
        // Read once at show time; the button does not become interactive if an ad finishes loading
        // later.
        rewardAdsBut.interactable = Advertising.IsRewardedAdReady();

        Advertising.RewardedAdCompleted += OnRewardAdCompleted;
        Advertising.RewardedAdSkipped += OnRewardAdSkipped;
    }

    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();

        EventManager.Instance.RemoveListener<CountTimeEvent>(OnLiveCountDownChanged);
        Advertising.RewardedAdCompleted -= OnRewardAdCompleted;
        Advertising.RewardedAdSkipped -= OnRewardAdSkipped;

        // Any scene other than MainMenu is treated as battle when restoring the top bars.
        if (GameManager.Instance.currentScene == (byte) SceneType.MainMenu)
        {
            Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideAllTopBar(true);
        }
        else
        {
            Singleton<BattleUIController>.Instance.TopUIPanel.ShowHideAllTopBar(true);
        }
    }

    void OnLiveCountDownChanged(CountTimeEvent eventData)
    {
        liveCountDownTxt.text = TimeUtils.FormatTime(eventData.CurrentTime);
    }
}
