/*
 * Drives the left side of the main menu. It shows or hides the Halloween and win-series event
 * entries, keeps their countdown texts current, and runs a star-chest counter that becomes a
 * weighted random reward once it is full. Listeners are added in OnEnable and removed in OnDisable
 * with the same method references. The win-series panels are created on demand and stored on
 * MainMenuUIController, so later calls reuse the stored instance. CheckStarChestReward builds the
 * reward randomizer that OnClickStarChest draws from, and both act only when the chest count has
 * reached the configured maximum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ValtaRa.WeightedRandomization;
using CalreVex;
using Sirenix.OdinInspector;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class LeftMainUICanvas : MonoBehaviour
{
    [SerializeField] private GameObject btnHalloweenEvent;
    [SerializeField] private GameObject winSeriesEventObject;
    [SerializeField] private TextMeshProUGUI txtHalloweenEventTime;
    [SerializeField] private TextMeshProUGUI txtWinSeriesEventTimeDuration;
    [SerializeField] private WinSeriesEventUI winSeriesEventUI;
    [SerializeField] private RewardWinSeriesUI rewardWinSeriesEventUI;
    [SerializeField] private HalloweenDecorUI halloweenDecorUI;
    [SerializeField] private TextMeshProUGUI textStarChestCount;
    [SerializeField] private SkeletonGraphic giftsOpenAnim;

    /// <summary>
    /// Rebuilt by CheckStarChestReward whenever the chest is full, with one entry per star-chest
    /// info index weighted by its Percentage, so GetRandom yields an index into starChestInfos.
    /// </summary>
    private WeightedRandomizer<int> rewardRandomizer;

    private void OnEnable()
    {
        // The Halloween button and win-series object follow the events' running state on every
        // enable; Start and the event callbacks also turn them on when the events run.
        btnHalloweenEvent.SetActive(GameManager.Instance.PlayerProfile.DecorHalloweenEventProfile.HalloweenEventIsRunning);
        EventManager.Instance.AddListener<HalloweenEventStart>(HalloweenEventStartCallback);
        EventManager.Instance.AddListener<HalloweenEventTime>(HalloweenEventTimeCallback);
        EventManager.Instance.AddListener<HalloweenEventFinish>(HalloweenEventFinishCallback);
        EventManager.Instance.AddListener<DurationTimeEventMessage>(DurationTimeWinSeriesEventUpdate);
        EventManager.Instance.AddListener<FinishWinSeriesEventMessage>(WinSeriesEventFinish);
        EventManager.Instance.AddListener<StartWinSeriesEventMessage>(WinSeriesEventStart);
        EventManager.Instance.AddListener<RewardVideoPopupEvent>(OnRewardVideoPopupEvent);
        winSeriesEventObject.SetActive(GameManager.Instance.PlayerProfile.WinSeriesEventProfile.WinSeriesEventIsRunning);
        CheckStarChestReward();
    }

    private void OnDisable()
    {
        // Removes exactly the handlers OnEnable added; a delegate is only removed if it refers to
        // the same method that was registered.
        EventManager.Instance.RemoveListener<HalloweenEventStart>(HalloweenEventStartCallback);
        EventManager.Instance.RemoveListener<HalloweenEventTime>(HalloweenEventTimeCallback);
        EventManager.Instance.RemoveListener<HalloweenEventFinish>(HalloweenEventFinishCallback);
        EventManager.Instance.RemoveListener<DurationTimeEventMessage>(DurationTimeWinSeriesEventUpdate);
        EventManager.Instance.RemoveListener<FinishWinSeriesEventMessage>(WinSeriesEventFinish);
        EventManager.Instance.RemoveListener<StartWinSeriesEventMessage>(WinSeriesEventStart);
        EventManager.Instance.RemoveListener<RewardVideoPopupEvent>(OnRewardVideoPopupEvent);
    }

    /// <summary>
    /// Besides showing the entry, makes sure the win-series panel exists before the player can open
    /// it.
    /// </summary>
    private void WinSeriesEventStart(StartWinSeriesEventMessage e)
    {
        winSeriesEventObject.SetActive(true);
        CheckSpawnWinSeriesPanel();
    }

    private void WinSeriesEventFinish(FinishWinSeriesEventMessage e)
    {
        winSeriesEventObject.SetActive(false);
    }

    /// <summary>
    /// Runs once, after the first OnEnable. The Halloween decor is instantiated only if the event
    /// is already running at startup, and it is created under this canvas's parent rather than
    /// under the canvas itself.
    /// </summary>
    private void Start()
    {
        var playerProfile = GameManager.Instance.PlayerProfile;
        if (playerProfile.DecorHalloweenEventProfile.HalloweenEventIsRunning)
        {
            btnHalloweenEvent.gameObject.SetActive(true);
            MainMenuUIController.Instance.HalloweenDecorUI = Instantiate(
                halloweenDecorUI, transform.parent);
        }

        CheckWinSeriesEventActive();
    }

    /// <summary>
    /// CheckOpenEventWinSeries is called before WinSeriesEventIsRunning is read, so the flag
    /// reflects anything that call changes. While the event runs, the reward panel is spawned here,
    /// not the main event panel.
    /// </summary>
    private void CheckWinSeriesEventActive()
    {
        GameManager.Instance.PlayerProfile.WinSeriesEventProfile.CheckOpenEventWinSeries();
        var stateEvent = GameManager.Instance.PlayerProfile.WinSeriesEventProfile.WinSeriesEventIsRunning;
        if (stateEvent)
        {
            winSeriesEventObject.SetActive(stateEvent);
            CheckSpawnRewardWinSeriesEvent();
        }
    }

    /// <summary>
    /// The controller's reference acts as the single instance. Unity's overloaded null check also
    /// treats a destroyed object as null, so a destroyed panel is created again.
    /// </summary>
    private void CheckSpawnWinSeriesPanel()
    {
        if (MainMenuUIController.Instance.WinSeriesEventUI == null)
        {
            MainMenuUIController.Instance.WinSeriesEventUI =
                Instantiate(winSeriesEventUI, MainMenuUIController.Instance.transform);
        }
    }

    private void CheckSpawnRewardWinSeriesEvent()
    {
        if (MainMenuUIController.Instance.RewardWinSeriesUI == null)
        {
            MainMenuUIController.Instance.RewardWinSeriesUI =
                Instantiate(rewardWinSeriesEventUI, MainMenuUIController.Instance.transform);
        }
    }

    /// <summary>
    /// The text is refreshed only while the left panel is visible, so after it becomes visible it
    /// shows the old value until the next message arrives.
    /// </summary>
    private void DurationTimeWinSeriesEventUpdate(DurationTimeEventMessage e)
    {
        if (MainMenuUIController.Instance.LeftMainPanel.isVisible)
        {
            txtWinSeriesEventTimeDuration.text = TimeUtils.FormatTime(e.CountDownCurrentEventTime);
        }
    }

    /// <summary>
    /// IsFinish true hides the button, and false shows it again.
    /// </summary>
    private void HalloweenEventFinishCallback(HalloweenEventFinish e)
    {
        btnHalloweenEvent.SetActive(!e.IsFinish);
    }

    private void HalloweenEventTimeCallback(HalloweenEventTime e)
    {
        txtHalloweenEventTime.text = e.CurrentEventTime;
    }

    private void HalloweenEventStartCallback(HalloweenEventStart e)
    {
        btnHalloweenEvent.SetActive(e.IsStart);
    }

    public void ShowWinSeriesEventPanel()
    {
        CheckSpawnWinSeriesPanel();
        StartCoroutine(CoShowWinseriesEventPanel());
    }

    /// <summary>
    /// The panel may have been instantiated in the same call, so waiting one frame gives it time to
    /// initialise before its UiElement is shown.
    /// </summary>
    private IEnumerator CoShowWinseriesEventPanel()
    {
        yield return WaitUtils.WaitForFrame;
        MainMenuUIController.Instance.WinSeriesEventUI.UiElement.Show(false);
    }

    /// <summary>
    /// When a star-chest reward popup reports completion, the counter resets to zero and the
    /// re-check returns the chest to its idle animation.
    /// </summary>
    private void OnRewardVideoPopupEvent(RewardVideoPopupEvent RewardVideoPopupEvent)
    {
        if (RewardVideoPopupEvent.isCallbackComplete && RewardVideoPopupEvent.rewardSource == RewardSource.StarChest)
        {
            GameManager.Instance.PlayerProfile.StarChestCount = 0;
            CheckStarChestReward();
        }
    }

    /// <summary>
    /// The shown count is capped at the maximum. With StarChestMax 10, a count of 12 shows "10/10",
    /// builds the randomizer and plays "break". A count of 7 shows "7/10" and plays "idle".
    /// </summary>
    private void CheckStarChestReward()
    {
        var CurrentValue = (int)GameManager.Instance.PlayerProfile.StarChestCount > GameManager.Instance.gameConfig.StarChestMax ? GameManager.Instance.gameConfig.StarChestMax : (int)GameManager.Instance.PlayerProfile.StarChestCount;
        textStarChestCount.text = string.Format("{0}/{1}", CurrentValue, GameManager.Instance.gameConfig.StarChestMax);
        if ((int)GameManager.Instance.PlayerProfile.StarChestCount >= GameManager.Instance.gameConfig.StarChestMax)
        {
            rewardRandomizer = new WeightedRandomizer<int>(GameManager.Instance.StarChestInfoData.starChestInfos.Count, 0);
            for (int i = 0; i < GameManager.Instance.StarChestInfoData.starChestInfos.Count; i++)
            {
                rewardRandomizer.AddOrUpdateValue(i, GameManager.Instance.StarChestInfoData.starChestInfos[i].Percentage);
            }
            StartCoroutine(OnAnimGift(0, "break", true));
        }
        else
        {
            StartCoroutine(OnAnimGift(0, "idle", true));
        }
    }

    public void OnClickStarChest()
    {
        SoundController.Instance.PlayOneShot(SoundType.ButtonClick);
        // Below the maximum a click only plays the sound. When full, the drawn reward goes to the
        // popup tagged RewardSource.StarChest, and its completion event resets the counter in
        // OnRewardVideoPopupEvent.
        if ((int)GameManager.Instance.PlayerProfile.StarChestCount >= GameManager.Instance.gameConfig.StarChestMax)
        {
            var indexReward = rewardRandomizer.GetRandom();
            StarChestInfo starChestInfo = GameManager.Instance.StarChestInfoData.starChestInfos[indexReward];
            MainMenuUIController.Instance.RewardVideoPopup.SetDataUIOnpenBox((RewardItemType)starChestInfo.ItemType, starChestInfo.Param, (int)starChestInfo.Quantity, RewardSource.StarChest);
        }
    }

    private IEnumerator OnAnimGift(int index, string name, bool delay)
    {
        yield return WaitUtils.WaitForFrame;
        // The third argument is Spine's loop flag, so passing true for delay makes the animation
        // loop. The object is activated only after the animation is set.
        giftsOpenAnim.AnimationState.SetAnimation(0, name, delay); 
        giftsOpenAnim.gameObject.SetActive(true);
    }
}
