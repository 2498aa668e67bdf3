/*
 * Runs the win screen after a battle. It shows gold, dollar and optional silver rewards, offers a
 * rewarded ad that multiplies them, and animates the offline-event progress tower. When the win
 * count reaches an event milestone, it opens a gift with reward items before loading the main
 * menu. Start reads the milestones and subscribes to event-manager messages, OnShown attaches the
 * ad callbacks, and SetInfo fills in the rewards and starts the slider animation. BtnContinueClick
 * flies the rewards to the HUD and then opens the milestone gift, or goes straight to the menu
 * when no milestone matches numberWinCampain.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using DoozyUI;
using EasyMobile;
using ValtaRa.Utils;
using ValtaRa.WeightedRandomization;
using CalreVex;
using QuickEngine.Extensions;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

#endregion

public class WinBattlePanel : MonoBehaviour
{
    #region Fields

    [SerializeField] private TextMeshProUGUI goldTxt;
    [SerializeField] private TextMeshProUGUI dollarTxt;
    [SerializeField] private TextMeshProUGUI silverTxt;
    [SerializeField] private Image dollarIcon;
    [SerializeField] private Image goldIcon;
    [SerializeField] private Image silverIcon;
    [SerializeField] private Button tapToContinueBut;
    [SerializeField] private TextMeshProUGUI tapToContinueTxt;
    [SerializeField] private UIElement uiElement;
    [SerializeField] private Image congratSentence;
	
	[SerializeField] private TMP_Text[] txtMatch;
	[SerializeField] private GameObject OfflineEventProgress;
	[SerializeField] private Slider offlineEventSlider;
	[SerializeField] private Slider offlineEventSlidersRed;
	[SerializeField] private SkeletonGraphic[] giftsAnim;
	[SerializeField] private SkeletonGraphic[] giftsOpenAnim;
	[SerializeField] private GameObject contenObj;
	[SerializeField] private GameObject rewardPanel;
	private string isdleAnim = "isdle";
	/// <summary>
	/// These are Spine animation names: exportAnim plays when a gift box opens, and breakAnim loops
	/// on the tower gift whose milestone was just reached.
	/// </summary>
	private string exportAnim = "export";
	private string breakAnim = "break";
	[SerializeField] private RectTransform giftProgressHeight;
	[SerializeField] private List<ItemRewardOnlineEvent> Items;
	[SerializeField] private Sprite[] congratSentences;
	[SerializeField] private GameObject piggyBank;
	[SerializeField] private TextMeshProUGUI piggyBankText;
	[SerializeField] private TextMeshProUGUI piggyBankTimeCountdownText;
    [SerializeField] private Button xGoldButton;
    [SerializeField] private TextMeshProUGUI xGoldTimeTxt;
    [SerializeField] private OfflineEventPanel offlineEventTower;
    [SerializeField] private TMP_Text txtOfflineEventTime;
    [SerializeField] private Button btnTapGift;
    [SerializeField] private GameObject goldHudEffect;
    [SerializeField] private GameObject dollarHudEffect;
    
    /// <summary>
    /// Holds the Match of the last milestone and is the denominator for both sliders. For example,
    /// a last milestone of 20 with 5 wins gives a bar value of 0.25.
    /// </summary>
    private int matchTotalMissionOfflineEvent;
    /// <summary>
    /// Holds the win count pushed by NumberWinCampainChangeEvent and stays 0 until that event
    /// arrives. It sets the slider target and the tower animation, and it decides which gift opens.
    /// </summary>
    private int numberWinCampain;
    /// <summary>
    /// This is the multiplier that a completed rewarded ad applies; SetVideoGoldReward copies it
    /// into xGoldTime.
    /// </summary>
    private const int xGoldSilver = 2;
    /// <summary>
    /// Holds the reward count of the reached milestone. SetInfoItem sets it, and the gift's Spine
    /// event reveals that many items.
    /// </summary>
    private int totalGiftReward;
    /// <summary>
    /// Stays 0 until SetVideoGoldReward finds a rewarded ad ready. The ad-completed handler
    /// multiplies the gold, dollars and silver by this value.
    /// </summary>
    private int xGoldTime;
    /// <summary>
    /// Silver and dollar amounts come from SetInfo, are multiplied in place when an ad completes,
    /// and are paid out by CoShowGoldAndDollarEffect.
    /// </summary>
    private int silverCount;
    private int dollarCount;
    private WeightedRandomizer<int> xGoldRandomizer;


    #endregion

    #region UNITY

    private void Start()
    {
        OfflineEventProgress.SetActive(false);
		// Uses the Match of the last entry as the value of a full bar, so an empty milestone list
		// throws here.
		matchTotalMissionOfflineEvent = SerializedSingleton<GameManager>.Instance.OfflineEventInfoData.offlineEventInfos[SerializedSingleton<GameManager>.Instance.OfflineEventInfoData.offlineEventInfos.Count - 1].Match;
		// Must run after the line above because the slider ratio divides by
		// matchTotalMissionOfflineEvent.
		SetProgressSlider();
		SetTextMatchOfflineEvent();
		RegisterEvent();

		if(SerializedSingleton<GameManager>.Instance.PlayerProfile.OfflineEventProfileFix.OfflineEventIsRunning)
		{
			offlineEventTower.gameObject.SetActive(true);
		}
		else
		{
			offlineEventTower.gameObject.SetActive(false);
		}
    }

    public void OnShown()
    {
        // The ad handlers are attached each time the panel is shown and detached in OnDisable.
        // AdsRemovedHandler removes itself after its first call.
        Advertising.RewardedAdCompleted += OnRewardAdsCompleted;
        Advertising.RewardedAdSkipped += OnRewardAdsSkipped;
        Advertising.AdsRemoved += AdsRemovedHandler;
        EventManager.Instance.AddListener<IronSourceAdsShowFailEvent>(IronsourceShowFailed);

        if (Advertising.IsAdRemoved())
        {
            Advertising.ResetRemoveAds();
        }

        // An interstitial plays only when the profile's timer allows it and an ad is loaded. The
        // timer resets only after a show, so an ad that is not ready stays due for the next win.
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.AdsvertiseProfile.ShouldShowInterstitalAds())
        {
            if (Advertising.IsInterstitialAdReady())
            {
                Advertising.ShowInterstitialAd();
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AdsvertiseProfile.ResetInterstitalAdsTime();
            }                   
        }

        // The ad multiplier button is hidden below match-3 level 5.
        if ((int)SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level < 5)
        {
            xGoldButton.gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        Advertising.RewardedAdCompleted -= OnRewardAdsCompleted;
        Advertising.RewardedAdSkipped -= OnRewardAdsSkipped;
        EventManager.Instance.RemoveListener<IronSourceAdsShowFailEvent>(IronsourceShowFailed);
    }

    private void OnRewardAdsCompleted(RewardedAdNetwork arg1, AdPlacement arg2)
    {
        Debug.Log($"WinBattle OnRewardAdsCompleted {arg1} : {arg2}");
        TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Completed,
            TrackingParameter.Ads_Network, arg1.ToString(),
            TrackingParameter.Ads_Place, TrackingParameter.X2_Gold);

        TrackingManager.TrackEvent(TrackingEvent.Event_XGold_Video);        
        // Re-enables continue, which OnXGoldClicked turned off while the ad played. The multiplier
        // button is hidden so the reward can be multiplied only once.
        tapToContinueBut.interactable = true;
        xGoldButton.gameObject.SetActive(false);
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddWatchedVideos(1);
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddVideoCountIn5Match(1);
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddStackVideoInDay(1);

        // Each label counts up from the old amount to the multiplied one over 1 s. For example,
        // 150 gold with xGoldTime 2 runs from 150 to 300. The start values are read here, before
        // the stored amounts are multiplied below.
        DOTween.To(x => { goldTxt.text = ((int) x).ToString(); }, Singleton<GameController>.Instance.BonusGold,
            Singleton<GameController>.Instance.BonusGold * xGoldTime, 1);
        DOTween.To(x => { dollarTxt.text = ((int) x).ToString(); }, dollarCount, dollarCount * xGoldTime, 1);

        dollarCount *= xGoldTime;
        Singleton<GameController>.Instance.BonusGold *= (ObscuredInt) xGoldTime;

        // Each cache holds the profile balance plus this level's reward; for example, 1000 gold
        // and a 300 bonus give 1300. CoShowGoldAndDollarEffect clears both caches after the
        // payout.
        SerializedSingleton<GameManager>.Instance.PlayerProfile.DollarCache = SerializedSingleton<GameManager>.Instance.PlayerProfile.DollarCount + dollarCount;
        SerializedSingleton<GameManager>.Instance.PlayerProfile.GoldCache = SerializedSingleton<GameManager>.Instance.PlayerProfile.GoldCount + Singleton<GameController>.Instance.BonusGold;

        // Silver is multiplied only when the level awarded some, which matches SetInfo hiding the
        // silver icon for zero.
        if (silverCount > 0)
        {
            DOTween.To(x => { silverTxt.text = ((int) x).ToString(); }, silverCount, silverCount * xGoldTime, 1);
            silverCount *= xGoldTime;
        }

        if (!Advertising.IsAdRemoved())
        {
            Advertising.RemoveAds(false);
        }

        if (Advertising.IsAdRemoved())
        {
            Advertising.ResetRemoveAds();
        }
    }

    private void IronsourceShowFailed(GameEvent data)
    {
        // A failed ad show re-enables continue, which OnXGoldClicked had turned off.
        tapToContinueBut.interactable = true;
    }

    private void OnRewardAdsSkipped(RewardedAdNetwork arg1, AdPlacement arg2)
    {
        Debug.Log($"WinBattle OnRewardAdsSkipped {arg1} : {arg2}");
        
        TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Skipped,
            TrackingParameter.Ads_Network, arg1.ToString(),
            TrackingParameter.Ads_Place, TrackingParameter.X2_Gold);
        
        // A skipped ad applies no multiplier and only restores the continue button.
        tapToContinueBut.interactable = true;
    }

    private void AdsRemovedHandler()
    {
        Advertising.AdsRemoved -= AdsRemovedHandler;
    }
    #endregion

		#region GIFT_AND_ONLINE_OFFLINE_EVENT

	private void RegisterGiftEvent()
	{
		// Each Spine event from a gift-opening animation reveals the reward items. This relies on
		// SetInfoItem having already set totalGiftReward when the slider tween finished.
		foreach(SkeletonGraphic item in giftsOpenAnim)
		{
			item.AnimationState.Event += AnimationEventCallback;
		}
	}

	private void AnimationEventCallback(Spine.TrackEntry trackentry, Spine.Event e)
	{
		ActiveGiftInfo(totalGiftReward);
	}

	private void OnDestroy()
	{
		// Removes the two event-manager listeners that Start added.
		RemoveRegisterEvent();
	}

	private void RegisterEvent()
	{
		EventManager.Instance.AddListener<NumberWinCampainChangeEvent>(WinCampainEventCallback);
		EventManager.Instance.AddListener<OfflineCountDownEvent>(OfflineEventCallback);
		RegisterGiftEvent();
	}

	private void RemoveRegisterEvent()
	{
		EventManager.Instance.RemoveListener<NumberWinCampainChangeEvent>(WinCampainEventCallback);
		EventManager.Instance.RemoveListener<OfflineCountDownEvent>(OfflineEventCallback);
	}

	private void OfflineEventCallback(OfflineCountDownEvent e)
	{
		// The countdown text updates only while the panel is visible.
		if(uiElement.isVisible)
		{
			txtOfflineEventTime.text = TimeUtils.FormatTime(e.CountDownCurrentEvent);
		}
	}

	private void WinCampainEventCallback(NumberWinCampainChangeEvent e)
	{
		// Every change in the win count hides all gift-opening animations, so the only one shown
		// later is the one that CrtOpenGift activates.
		numberWinCampain = e.NumberWinCampain;
		for(int i = 0;i < giftsOpenAnim.Length;i++)
		{
			giftsOpenAnim[i].gameObject.SetActive(false);
		}
	}

	private void SetProgressSlider()
	{
		// Both bars start at the saved win count divided by the event total; for example, 4 saved
		// wins out of 20 gives 0.2. SetInfo later moves the red bar to the new count, and the
		// coroutine tweens the other bar up to it.
		offlineEventSlidersRed.value = SerializedSingleton<GameManager>.Instance.PlayerProfile.OfflineEventProfileFix.NumberWinCampainMode / (float)matchTotalMissionOfflineEvent; ;
		offlineEventSlider.value = offlineEventSlidersRed.value;     
	}

    /// <summary>
    /// SetInfo starts this on the GameManager instance, so it keeps running if this panel's object
    /// is deactivated. It waits one frame, plays the tower animation, waits 0.4 s, updates the
    /// dots, and then tweens the bar over 0.8 s.
    /// </summary>
    private IEnumerator CouroutineSliderAnimation(float value)
    {
        yield return WaitUtils.WaitForFrame;
        offlineEventTower.SetAnimTower(numberWinCampain);
        yield return WaitUtils.Wait0p4Sec;
        offlineEventTower.SetDotProgress();
        DOTween
            .To(() => offlineEventSlider.value, x => offlineEventSlider.value = x, value, 0.8f)
            .OnComplete(() =>
            {
                var offlineEventData = SerializedSingleton<GameManager>.Instance.OfflineEventInfoData;
                var listEventData = offlineEventData.offlineEventInfos;
                // After the tween, the milestone equal to the win count gets its looping break
                // animation and fills the reward items. giftsAnim is indexed in the same order as
                // the milestones.
                for (var i = 0; i < listEventData.Count; i++)
                {
                    if (numberWinCampain == listEventData[i].Match)
                    {
                        giftsAnim[i].AnimationState.SetAnimation(i, breakAnim, true);
                        List<PairIntLong> rewardList = listEventData[i].Rewards;
                        SetInfoItem(rewardList);
                        break;
                    }
                }
            });
    }

    #endregion

    /// <summary>
    /// SetInfo is the entry point after a win. The slider target uses whatever numberWinCampain
    /// holds at the time of the call, and the reward panel stays hidden until a gift opens.
    /// </summary>
    public void SetInfo(int coinCount, int _dollarCount, int silverCoin)
    {
        SetRandomCongratSentence();
        offlineEventSlidersRed.value = numberWinCampain / (float)matchTotalMissionOfflineEvent;
        SerializedSingleton<GameManager>.Instance.StartCoroutine(CouroutineSliderAnimation(offlineEventSlidersRed.value));
        rewardPanel.SetActive(false);
        goldTxt.text = coinCount.ToString();
        dollarTxt.text = _dollarCount.ToString();
        dollarCount = _dollarCount;

        // With zero silver the icon is hidden and silverCount keeps its previous value, which is 0
        // on a fresh panel.
        if (silverCoin > 0)
        {
            silverCount = silverCoin;
            silverTxt.text = silverCoin.ToString();
            silverIcon.gameObject.SetActive(true);
        }
        else
        {
            silverIcon.gameObject.SetActive(false);
        }

        SetVideoGoldReward();

        uiElement.Show();
    }

    private void SetVideoGoldReward()
    {
        // When no rewarded ad is loaded, the button is hidden and xGoldTime keeps its value, which
        // is 0 on a fresh panel. Otherwise the multiplier becomes xGoldSilver.
        if (!Advertising.IsRewardedAdReady())
        {
            xGoldButton.gameObject.SetActive(false);
            return;
        }

        xGoldTime = xGoldSilver;
    }

    private void SetRandomCongratSentence()
    {
        // Random.Range with ints excludes the upper bound, so the index lies between 0 and
        // Length-1, and the array must not be empty.
        var index = Random.Range(0, congratSentences.Length);
        congratSentence.sprite = congratSentences[index];
    }


    private void SetTextMatchOfflineEvent()
    {
        // txtMatch needs one label for each milestone.
        for (var i = 0; i < SerializedSingleton<GameManager>.Instance.OfflineEventInfoData.offlineEventInfos.Count; i++)
        {
            txtMatch[i].text = SerializedSingleton<GameManager>.Instance.OfflineEventInfoData.offlineEventInfos[i].Match.ToString();
        }
    }
    private void SetPiggyBank(int dollarCount)
    {

        var nowTime = UnbiasedTime.Instance.Now();
        long collectTimeBank = (long)(TimeUtils.ConvertToDateTimeLong(SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CollectTimePiggyBank) - nowTime).TotalSeconds;
        long resetTimeBank = (long)(TimeUtils.ConvertToDateTimeLong(SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.ResetTimeBank) - nowTime).TotalSeconds;
        // Uses the same window that TargetPanel checks: the collect time is ahead and the reset
        // time has passed. At or above the maximum, the label reads Full and IsEveryTimeBuy is
        // set; below it, the label shows the bank balance.
        if (dollarCount>0 && collectTimeBank > 0 && resetTimeBank <= 0)
        {
            piggyBank.gameObject.SetActive(true);
            SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.AddDollarPiggyBank(dollarCount);
            if (SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank >= SerializedSingleton<GameManager>.Instance.PiggyBankData.Max)
            {
                piggyBankText.text = "Full";
                SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsEveryTimeBuy = true;
            }
            else
            {
                SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsEveryTimeBuy = false;              
                piggyBankText.text = SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank.ToString();
            }
            piggyBankTimeCountdownText.text = TimeUtils.FormatTime(collectTimeBank);
        }
        else
        {
            piggyBank.gameObject.SetActive(false);
        }
    }

    public void BtnContinueClick()
    {
        // Both buttons are locked so the payout runs only once.
        tapToContinueBut.interactable = false;
        tapToContinueTxt.gameObject.SetActive(false);
        xGoldButton.gameObject.SetActive(false);
        StartCoroutine(CoTapToContinue());
    }

    public void ActiveBtnContinue()
    {
        tapToContinueBut.interactable = true;
    }

    /// <summary>
    /// After the payout effect ends, this opens the gift whose milestone equals numberWinCampain,
    /// or loads the main menu when none matches. For example, milestones 5, 10 and 20 with 10 wins
    /// open gift 1.
    /// </summary>
    private IEnumerator CoTapToContinue()
    {
        yield return StartCoroutine(CoShowGoldAndDollarEffect());       
		OfflineEventInfoData offlineEventData = SerializedSingleton<GameManager>.Instance.OfflineEventInfoData;
		List<OfflineEventInfo> listEventData = offlineEventData.offlineEventInfos;
        var getReward = false;
        for(var i = 0;i < listEventData.Count;i++)
        {
            if (numberWinCampain == listEventData[i].Match)
            {
                getReward = true;
                ActiveGiftIndex(i);
                break;
            }
        }

        if (!getReward)
        {
            GotoMainMenu();
        }
    }

    public void OnXGoldClicked()
    {
        // Continue stays blocked until the ad completes, is skipped or fails, and each of those
        // handlers re-enables it.
        tapToContinueBut.interactable = false;
        Advertising.ShowRewardedAd();
    }

    public void GotoMainMenu()
    {
        Singleton<LoadingScreen>.Instance.LoadScene(UnityConstants.Scenes.MainMenu);
    }
	public void TapGift()
	{
		// The gift button is locked for single use. Each reward item moves to its target, and the
		// menu loads 1.5 s later.
		btnTapGift.interactable = false;
		for(int i = 0;i < Items.Count;i++)
		{
			Items[i].MoveTarget();
		}
		StartCoroutine(CoGotoMainMenu());
	}

	private IEnumerator CoGotoMainMenu()
	{
		yield return WaitUtils.Wait1p5Sec;
		GotoMainMenu();
	}

	public IEnumerator CoShowGoldAndDollarEffect()
	{
		// The HUD positions get z set to 0 before they become the end points of the move effects.
		Vector3 dollarHudPosition = Singleton<BattleUIController>.Instance.TopUIPanel.GetDollarPosition();
		dollarHudPosition.z = 0;
		Vector3 goldHudPosition = Singleton<BattleUIController>.Instance.TopUIPanel.GetGoldPosition();
		goldHudPosition.z = 0;


		// The gold label counts down to 0 over 0.5 s while the dollar label drops to 0 at once.
		// The profile is credited in the move-effect callbacks, not here.
		DOTween.To(x =>
		{
		    goldTxt.text = ((int) x).ToString();
		}, (int) Singleton<GameController>.Instance.BonusGold, 0, 0.5f);
		dollarTxt.text = "0";

		goldHudEffect.SetActive(true);
		dollarHudEffect.SetActive(true);

		Singleton<GameController>.Instance.EffectController.PlayMoveEffect(EffectType.GoldMove, goldHudEffect, goldIcon.transform.position, goldHudPosition, DoGoldUpEffect);
		Singleton<GameController>.Instance.EffectController.PlayMoveEffect(EffectType.DollarMove, dollarHudEffect, dollarIcon.transform.position, dollarHudPosition, DoDollarUpEffect);

		// Silver goes straight to the event profile, with no flying effect.
		SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorHalloweenEventProfile.AddHalloweenSilver(silverCount);
		yield return WaitUtils.Wait1p7Sec;
		// This runs after a fixed 1.7 s wait and clears the caches that the ad handler set.
		SerializedSingleton<GameManager>.Instance.PlayerProfile.ResetDollarAndGoldCache();
	}

	private void DoGoldUpEffect()
	{
		SerializedSingleton<GameManager>.Instance.Pooler.InstantiateEffectGo(EffectType.TargetBarReceive, Singleton<BattleUIController>.Instance.TopUIPanel.GetGoldPosition());
		long goldMoveCount = SerializedSingleton<GameManager>.Instance.PlayerProfile.GoldCount + Singleton<GameController>.Instance.BonusGold;
		// The HUD counts from the current gold to gold plus bonus over 1 s, and the gold is
		// credited only on completion. GoldCount therefore still holds the old balance while the
		// tween runs.
		DOTween.To(x =>
		{
			Singleton<BattleUIController>.Instance.TopUIPanel.SetGoldText((long)x);
		}, SerializedSingleton<GameManager>.Instance.PlayerProfile.GoldCount, goldMoveCount, 1f).OnComplete(() => SerializedSingleton<GameManager>.Instance.PlayerProfile.AddGold(Singleton<GameController>.Instance.BonusGold));
		goldIcon.DOFade(0, 0.5f);
		goldTxt.DOFade(0, 0.5f);
	}

	private void DoDollarUpEffect()
	{
		SerializedSingleton<GameManager>.Instance.Pooler.InstantiateEffectGo(EffectType.TargetBarReceive, Singleton<BattleUIController>.Instance.TopUIPanel.GetDollarPosition());
		// Unlike gold, dollars are credited as soon as the effect arrives, with no count-up on the
		// HUD.
		SerializedSingleton<GameManager>.Instance.PlayerProfile.AddDollar(dollarCount);
		dollarTxt.DOFade(0, 0.5f);
		dollarIcon.DOFade(0, 0.5f);
	}


	private void ActiveGiftIndex(int index)
	{
		// Hides the reward content and the tower, and shows the gift panel. Tapping the gift
		// becomes possible after 1.8 s.
		rewardPanel.SetActive(true);
		btnTapGift.interactable = false;
		StartCoroutine(CrtInteractableBtnTapGift());
		contenObj.SetActive(false);
		offlineEventTower.gameObject.SetActive(false);
		StartCoroutine(CrtOpenGift(index));
	}

	private IEnumerator CrtInteractableBtnTapGift()
	{
		yield return WaitUtils.Wait1p8Sec;
		btnTapGift.interactable = true;
	}

	private IEnumerator CrtOpenGift(int index)
	{
		Singleton<SoundController>.Instance.PlayMusic(SoundType.OpenBoxMusic);
		// After one frame the export animation is set and then the object is activated. Its Spine
		// events reveal the items through AnimationEventCallback.
		yield return WaitUtils.WaitForFrame;
		giftsOpenAnim[index].AnimationState.SetAnimation(0, exportAnim, false);
		giftsOpenAnim[index].gameObject.SetActive(true);
	}

	private void DisableGiftInfo()
	{
		foreach(ItemRewardOnlineEvent item in Items)
		{
			item.gameObject.SetActive(false);
		}
	}

	private void ActiveGiftInfo(int numberItemActive)
	{
		// Items needs at least numberItemActive entries.
		for(int i = 0;i < numberItemActive;i++)
		{
			Items[i].gameObject.SetActive(true);
		}
	}

	private void SetInfoItem(List<PairIntLong> rewardList)
	{
		// Hides every item first and then fills the first rewardList.Count items. Each key is
		// narrowed to a byte before becoming a RewardType, and each long value is cast to int.
		DisableGiftInfo();
		totalGiftReward = rewardList.Count;
		for(int i = 0;i < totalGiftReward;i++)
		{
			var keyInt = rewardList[i].Key;
			int info = (int)rewardList[i].Value;
			Sprite icon = SerializedSingleton<GameManager>.Instance.SpriteCollection.GetGiftRewardSprite((RewardType)(byte)keyInt, info);
			Items[i].SetInfo(icon, info, (RewardType)(byte)keyInt);
		}
	}

	private void SetPositionGift()
	{
		var offlineEventData = SerializedSingleton<GameManager>.Instance.OfflineEventInfoData;
		float height = QuickEngine.Extensions.RectTransformExtensions.GetHeight(giftProgressHeight);
		float posX = 0;
		for(int i = 0;i < giftsAnim.Length;i++)
		{
			// Each gift sits at a height proportional to its milestone. For example, a bar 400
			// high with milestones 5 and 20 puts them at 100 and 400, and x is always 0.
			float posY = offlineEventData.offlineEventInfos[i].Match * height / offlineEventData.offlineEventInfos[offlineEventData.offlineEventInfos.Count - 1].Match;
			giftsAnim[i].rectTransform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(posX, posY, 0f);
		}
	}
}
