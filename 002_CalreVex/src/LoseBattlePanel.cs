/*
 * Shows the lose screen with the failed level's number and handles the player's next step. Retry
 * and Close both clear the auto-event booster list and reset the win streak; Retry then waits,
 * checks lives, and opens either the buy-lives popup or the pre-battle panel. When the panel
 * animates in, an interstitial ad may be shown.
 */
using DoozyUI;
using EasyMobile;
using System.Collections;
using TMPro;
using UnityEngine;

public class LoseBattlePanel : BaseUI
{
    [SerializeField]
    private TextMeshProUGUI levelTxt;

    void Start()
    {
        SetInfo();
    }

    /// <summary>
    /// The text's current content is used as the format template, so the placeholder is filled only
    /// once; a level id that is not a number shows 1.
    /// </summary>
    public void SetInfo()
    {
        int curLevel;
        if (int.TryParse(GameManager.Instance.LevelInfo.id, out curLevel))
        {
            levelTxt.text = string.Format(levelTxt.text, curLevel);
        }
        else
        {
            levelTxt.text = string.Format(levelTxt.text, 1);
        }
    }

    /// <summary>
    /// The panel is hidden first and the next panel is chosen after the coroutine's wait.
    /// </summary>
    public void Retry()
    {
        GameManager.Instance.AutoEventBoosterUsedList.Clear();
        GameManager.Instance.PlayerProfile.WinSeriesEventProfile.NumberWinSeriesBattle = 0;
        uIElement.Hide();
        StartCoroutine(RetryShowPanel());
    }

    public void Close()
    {
        GameManager.Instance.AutoEventBoosterUsedList.Clear();
        GameManager.Instance.PlayerProfile.WinSeriesEventProfile.NumberWinSeriesBattle = 0;
    }

    IEnumerator RetryShowPanel()
    {
        // Infinite lives skip the life count check, so such players always go to the pre-battle
        // panel.
        yield return WaitUtils.Wait0p3Sec;
        // check if the player have enough lives
        if (!GameManager.Instance.PlayerProfile.LiveProfile.IsInfinityLive && GameManager.Instance.PlayerProfile.LiveProfile.LiveCount <= 0)
        {
            // Reading BuyLivePanel clones the popup from its prefab if needed, so an instance
            // exists before it is shown by name one frame later.
            if (BattleUIController.Instance.BuyLivePanel != null)
            {
                StartCoroutine(CoShowBuyLivePanel());
            }
        }
        else
        {
            UIManager.ShowUiElement("PreBattlePanel", "Match3");
        }
    }

    IEnumerator CoShowBuyLivePanel()
    {
        yield return WaitUtils.WaitForFrame;
        UIManager.ShowUiElement("BuyLivesPanel", "Match3");
    }

    /// <summary>
    /// An ad is shown only when the profile says enough time has passed and one is loaded, and the
    /// ad timer is reset only when one is actually shown.
    /// </summary>
    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        if (GameManager.Instance.PlayerProfile.AdsvertiseProfile.ShouldShowInterstitalAds() && Advertising.IsInterstitialAdReady())
        {
            Advertising.ShowInterstitialAd();
            GameManager.Instance.PlayerProfile.AdsvertiseProfile.ResetInterstitalAdsTime();
        }
    }
}
