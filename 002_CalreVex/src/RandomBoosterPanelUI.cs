/*
 * Offers the player one random booster before a level and then loads gameplay. The player can get
 * it by watching a rewarded ad or by paying dollars. Start sets up a weighted randomizer over
 * Rocket, Bomb and RainbowBall. OnInAnimationStart subscribes to the ad events, and
 * OnOutAnimationStart removes the completed and skipped handlers. A completed ad picks a booster,
 * runs the ShowReward animation, flies the icon to the HUD, then reaches GoToGamePlay through
 * OnHideReward and ShowGamePlay. Skipping, closing or having no ad ready goes through Close
 * instead, which loads gameplay without a booster.
 */
using DG.Tweening;
using DoozyUI;
using ValtaRa.Extensions;
using ValtaRa.WeightedRandomization;
using CalreVex;
using System.Collections;
using TMPro;
using Spine.Unity;
using EasyMobile;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class RandomBoosterPanelUI : BaseUI
{
	/// <summary>
	/// Spine animation names played on videoAnim through CrtOpenGift.
	/// </summary>
	private readonly string breakAnim = "break2";
	private readonly string openAnim = "export";
	private readonly string idleAnim = "idle";
	private readonly string idleClose = "close";

	[SerializeField] private Button watchVideoBut;
	[SerializeField] private SkeletonGraphic videoAnim;
	[SerializeField] private Sprite[] arrSprite;
	[SerializeField] private Transform rewardPos;
	[SerializeField] private GameObject bgReward;
	[SerializeField] private Image iconReward;
	[SerializeField] private Image sunRotato;

	[SerializeField] private TextMeshProUGUI textDollar;

	/// <summary>
	/// Target rotation for the endless sun spin, set to (0, 0, 360) in OnInAnimationStart before
	/// ShowReward can run.
	/// </summary>
	private Vector3 vector3Rotato;

	private WeightedRandomizer<EventBoosterType> boosterRandomizer;

	private void Start()
	{
		Advertising.LoadRewardedAd();
		// Relative weights 60, 30 and 10 make Rocket the most likely pick and RainbowBall the
		// least likely.
		boosterRandomizer = new WeightedRandomizer<EventBoosterType>(3);
		boosterRandomizer.AddOrUpdateValue(EventBoosterType.Rocket, 60);
		boosterRandomizer.AddOrUpdateValue(EventBoosterType.Bomb, 30);
		boosterRandomizer.AddOrUpdateValue(EventBoosterType.RainbowBall, 10);
	}

	public void Init()
	{
	}

	private void OnEnable()
	{
	}

	/// <summary>
	/// A skipped ad gives no booster. The gift is put back to idle and the panel falls through to
	/// Close.
	/// </summary>
	private void OnRewardAdsSkipped(RewardedAdNetwork arg1, AdPlacement arg2)
	{
		TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Skipped,
			TrackingParameter.Ads_Network, arg1.ToString(),
			TrackingParameter.Ads_Place, TrackingParameter.Random_Booster);
		StartCoroutine(CrtOpenGift(0, idleAnim, false));
		Close();
	}

	private void OnRewardAdsCompleted(RewardedAdNetwork arg1, AdPlacement arg2)
	{
		ShowRewardAdsCompleted(arg1, arg2);
	}

	private void ShowRewardAdsCompleted(RewardedAdNetwork arg1, AdPlacement arg2)
	{
		TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Event_Buy_Random_Booster,
			TrackingParameter.Buy_Method, TrackingParameter.Ads);
		TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Completed, TrackingParameter.Ads_Network, arg1.ToString(),
			TrackingParameter.Ads_Place, TrackingParameter.Random_Booster);
		SoundController.Instance.PlayOneShot(SoundType.ComfirmPay);
		GameManager.Instance.PlayerProfile.AddWatchedVideos();
		GameManager.Instance.PlayerProfile.AddVideoCountIn5Match();
		GameManager.Instance.PlayerProfile.AddStackVideoInDay();
		// A completed ad resets the no-booster streak that Close increments.
		GameManager.Instance.PlayerProfile.NoBoosterPlaytime = 0;

		GameManager.Instance.VideoBooster = boosterRandomizer.GetRandom();

		// Indexes arrSprite by the enum value minus one, so a booster whose value is 1 shows the
		// first sprite. arrSprite must be ordered by enum value.
		iconReward.sprite = arrSprite[(byte)GameManager.Instance.VideoBooster - 1];
		StartCoroutine(ShowReward());
	}

	private void AdsRemovedHandler()
	{
		Advertising.AdsRemoved -= AdsRemovedHandler;
	}

	IEnumerator ShowReward()
	{
		SoundController.Instance.PlayOneShot(SoundType.OpenBoxMusic);

		// Disables the button so a second ad can't be started while the reward plays.
		watchVideoBut.interactable = false;
		bgReward.SetActive(true);
		// Zero-duration tweens hide the reward parts and reset their scale at once. A previous run
		// may have left the icon at 0.8 or the text at 1.2.
		iconReward.DOFade(0, 0);
		sunRotato.DOFade(0, 0);
		textDollar.DOFade(0, 0);

		iconReward.transform.DOScale(1, 0f);
		textDollar.transform.DOScale(1, 0f);

		// Timeline: 0.5 s pause, then the open animation, then 0.8 s until the reward pops in,
		// then 3 s of display before it fades and flies off.
		yield return WaitUtils.Wait0p5Sec;
		StartCoroutine(CrtOpenGift(0, openAnim, false));
		yield return WaitUtils.Wait0p8Sec;
		textDollar.gameObject.SetActive(true);
		iconReward.gameObject.SetActive(true);
		sunRotato.gameObject.SetActive(true);
		
		sunRotato.DOFade(1, 0.1f);
		iconReward.DOFade(1, 0.1f);
		sunRotato.transform.rotation = Quaternion.Euler(0, 0, 0);
		// Rotates 360 degrees every 10 seconds with linear easing and infinite incremental loops,
		// so the sun spins at a steady 36 degrees per second.
		sunRotato.transform.DORotate(vector3Rotato, 10, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
		// The icon overshoots to 1.4 and then settles at 0.8.
		iconReward.gameObject.transform.DOScale(1.4f, 0.25f).SetEase(Ease.OutBack).OnComplete(() =>
		{
			iconReward.gameObject.transform.DOScale(0.8f, 0.25f).SetEase(Ease.InBack);
		});

		// The text waits 0.2 s, then fades in and overshoots to 1.4 before settling at 1.2.
		textDollar.gameObject.transform.DOScale(1, 0.2f).OnComplete(() =>
		{
			textDollar.DOFade(1, 0.1f);
			textDollar.gameObject.transform.DOScale(1.4f, 0.25f).SetEase(Ease.OutBack).OnComplete(() =>
			{
				textDollar.gameObject.transform.DOScale(1.2f, 0.25f).SetEase(Ease.InBack);
			});
		});
		yield return WaitUtils.Wait3Secs;

		textDollar.DOFade(0, 1);
		sunRotato.DOFade(0, 1);

		// The icon flies to the level position of whichever HUD belongs to the current scene.
		// OnHideReward runs when it arrives.
		if (GameManager.Instance.currentScene == (int) MatchScene.Map)
		{
			GameManager.Instance.Macth3Effect.MoveEffectObject(iconReward.gameObject, rewardPos.position,
				MainMenuUIController.Instance.PlayerHudPanel.LevelPosition, false, OnHideReward);
		}
		else
		{
			GameManager.Instance.Macth3Effect.MoveEffectObject(iconReward.gameObject, rewardPos.position,
				BattleUIController.Instance.TopUIPanel.LevelPosition, false, OnHideReward);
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

	private void OnHideReward()
	{
		// Picks the same scene-specific HUD that ShowReward used as the flight target.
		if (GameManager.Instance.currentScene == (int) MatchScene.Map)
		{
			GameManager.Instance.Macth3Effect.ShowTargetBarReceive(MainMenuUIController.Instance.PlayerHudPanel
				.LevelPosition);
		}
		else
		{
			GameManager.Instance.Macth3Effect.ShowTargetBarReceive(BattleUIController.Instance.TopUIPanel.LevelPosition);
		}

		bgReward.SetActive(false);
		iconReward.gameObject.SetActive(false);
		sunRotato.gameObject.SetActive(false);
		textDollar.gameObject.SetActive(false);
		// ShowGamePlay waits 0.8 s, plays the close animation, waits 0.5 s more and then loads
		// gameplay.
		StartCoroutine(ShowGamePlay());

		if (GameManager.Instance.currentScene == (int) MatchScene.Map)
		{
			MainMenuUIController.Instance.PlayerHudPanel.ShowHideAllTopBar(false);
		}
		else
		{
			BattleUIController.Instance.TopUIPanel.ShowHideAllTopBar(false);
		}
	}

	IEnumerator ShowGamePlay()
	{
		yield return WaitUtils.Wait0p8Sec;
		StartCoroutine(CrtOpenGift(0, idleClose, false));
		yield return WaitUtils.Wait0p5Sec;
		GoToGamePlay();
	}

	/// <summary>
	/// The bool goes to Spine's loop flag, so breakAnim loops while the other animations play once.
	/// The animation is set one frame after the coroutine starts.
	/// </summary>
	IEnumerator CrtOpenGift(int index, string name, bool delay)
	{
		yield return WaitUtils.WaitForFrame;
		videoAnim.AnimationState.SetAnimation(0, name, delay);
	}

	/// <summary>
	/// Costs one life and then loads the gameplay scene. Close does the same and also increments
	/// NoBoosterPlaytime.
	/// </summary>
	private void GoToGamePlay()
	{
		uIElement.Hide();
		GameManager.Instance.PlayerProfile.LiveProfile.AddLive(-1);
		GameManager.Instance.SetLevelDifficult();
		LoadingScreen.Instance.LoadScene((int) MatchScene.Gameplay);
	}

	public void BuyBoosterByDollar()
	{
		// AddDollar takes the negated price and reports whether the deduction succeeded. On false,
		// no booster is chosen and the not-enough-dollar popup opens.
		if (GameManager.Instance.PlayerProfile.AddDollar(-GameManager.Instance.gameConfig.RandomBoosterPrice))
		{
			TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Event_Buy_Random_Booster,
				TrackingParameter.Buy_Method, TrackingParameter.Dollar);
			// The dollar path skips the reward animation and goes straight to gameplay.
			GameManager.Instance.VideoBooster = boosterRandomizer.GetRandom();
			GoToGamePlay();
		}
		else
		{
			ShowNotEnoughDollar();
		}
	}

	private void ShowNotEnoughDollar()
	{
		// Hides this panel before the popup opens. The popup's callbacks either open the shop or
		// restore the previous screen through BackToPreBattle.
		uIElement.Hide();
		if (GameManager.Instance.currentScene == (int) MatchScene.Map)
		{
			MainMenuUIController.Instance.PopupNotificationUI.ShowPanel(NotificationPopup.Dollar, GoToShop,
				BackToPreBattle);
		}
		else
		{
			BattleUIController.Instance.NotEnoughResoucePanel.ShowPanel(NotificationPopup.Dollar, GoToShop,
				BackToPreBattle);
		}
	}

	public void BuyBoosterByWatchingVideo()
	{
		SoundController.Instance.PlayOneShot(SoundType.ButtonClick);
		// In the editor no ad is shown, and the completed handler runs directly with placeholder
		// network and placement values.
		if (!Application.isEditor)
		{
			Advertising.ShowRewardedAd();
		}
		else
		{
			ShowRewardAdsCompleted(RewardedAdNetwork.AdMob, AdPlacement.Default);
		}
	}

	public void Show()
	{
		uIElement.Show();
	}

	public void BackToPreBattle()
	{
		// Shows and hides the screens recorded in the last navigation history entry, returning to
		// whatever was open before this panel.
		var itemFromNavigationHistory = DoozyUI.UINavigation.GetLastItemFromNavigationHistory();
		DoozyUI.UINavigation.Show(itemFromNavigationHistory.show);
		DoozyUI.UINavigation.Hide(itemFromNavigationHistory.hide);
	}

	public void GoToShop()
	{
		if (GameManager.Instance.currentScene == (int) MatchScene.Map)
		{
			// In the map scene the shop gets BackToPreBattle as its return callback. In battle the
			// in-game shop opens with none.
			MainMenuUIController.Instance.ShopPanel.ShowResourceShop(BackToPreBattle);
		}
		else
		{
			BattleUIController.Instance.ShowInGameShop();
		}
	}


	public void Close()
	{
		uIElement.Hide();
		GameManager.Instance.PlayerProfile.LiveProfile.AddLive(-1);
		// Counts consecutive plays that start without a booster. ShowRewardAdsCompleted resets it
		// to 0.
		GameManager.Instance.PlayerProfile.NoBoosterPlaytime++;
		GameManager.Instance.SetLevelDifficult();
		LoadingScreen.Instance.LoadScene((int) MatchScene.Gameplay);
	}

	public override void OnInAnimationStart()
	{
		base.OnInAnimationStart();
		TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Event_Show_Random_Booster);
		bgReward.SetActive(false);
		vector3Rotato = new Vector3(0, 0, 360);
		// These handlers are added on every show. The completed and skipped handlers are removed
		// in OnOutAnimationStart, and AdsRemovedHandler removes itself.
		Advertising.RewardedAdCompleted += OnRewardAdsCompleted;
		Advertising.RewardedAdSkipped += OnRewardAdsSkipped;
		Advertising.AdsRemoved += AdsRemovedHandler;

		if (Advertising.IsAdRemoved())
		{
			Advertising.ResetRemoveAds();
		}

		// Outside the editor the offer appears only when a rewarded ad is ready. Otherwise the
		// panel closes at once and gameplay starts without a booster.
		if (!Application.isEditor)
		{
			if (Advertising.IsRewardedAdReady())
			{
				videoAnim.gameObject.SetActive(true);
				watchVideoBut.interactable = true;
				StartCoroutine(CrtOpenGift(0, breakAnim, true));
				if (GameManager.Instance.currentScene == (int) MatchScene.Map)
				{
					MainMenuUIController.Instance.PlayerHudPanel.ShowHideTopBarEnum(TopPanelEnum.Re_Wind);
				}
				else
				{
					BattleUIController.Instance.TopUIPanel.ShowHideTopBarEnum(TopPanelEnum.Re_Wind);
				}
			}
			else
			{
				videoAnim.gameObject.SetActive(false);
				Close();
			}
		}
		else
		{
			// The editor always shows the offer, matching the simulated ad in
			// BuyBoosterByWatchingVideo.
			videoAnim.gameObject.SetActive(true);
			watchVideoBut.interactable = true;
			StartCoroutine(CrtOpenGift(0, breakAnim, true));
			if (GameManager.Instance.currentScene == (int) MatchScene.Map)
			{
				MainMenuUIController.Instance.PlayerHudPanel.ShowHideTopBarEnum(TopPanelEnum.Re_Wind);
			}
			else
			{
				BattleUIController.Instance.TopUIPanel.ShowHideTopBarEnum(TopPanelEnum.Re_Wind);
			}
		}
	}

	public override void OnOutAnimationStart()
	{
		base.OnOutAnimationStart();
		// Re-enables the button that ShowReward disabled, so the next show starts usable.
		watchVideoBut.interactable = true;
		Advertising.RewardedAdCompleted -= OnRewardAdsCompleted;
		Advertising.RewardedAdSkipped -= OnRewardAdsSkipped;
	}
}
