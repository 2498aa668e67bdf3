/*
 * Four Unity UI components live here. PopupFastPurchase shows one item offer priced in dollars,
 * gold or a rewarded video. A click either plays a fly-to-counter effect whose completion grants
 * the items and charges the price, or starts an ad whose completion event leads to the same
 * effect. FirstTimePurchaseItem fills one reward cell, and FirstTimePurchaseUI only hides itself
 * on claim. GuestBeginShow queues an intro popup for a new guest, spawns the guest, loops its idle
 * and move animations and types out its intro text. GuestEffectRewardItemUI is one claimable
 * guest-effect reward row that hands itself back through a callback once it has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DoozyUI;
using EasyMobile;
using ValtaRa.Utils;
using CalreVex;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// SetInfo must run before the popup appears. It stores the callbacks, fills the view, rebinds the
/// buy button and shows the element.
/// </summary>
public class PopupFastPurchase : BaseUI
{
	[SerializeField]
	private Image iconItems;

	[SerializeField]
	private TextMeshProUGUI textValue;

	[SerializeField]
	private Button buttonsIap;

	[SerializeField]
	private Image iconMoney;

	[SerializeField]
	private TextMeshProUGUI quantityText;

	[SerializeField]
	private LocalizedTextMeshProUGUI textDes;

	[SerializeField]
	private LocalizedTextMeshProUGUI textName;

	[SerializeField]
	private Image sunRotato;

	/// <summary>
	/// Assigned only in OnPurchase, not in SetInfo. The ad handlers and OnReceived therefore act on
	/// the offer whose button was last clicked.
	/// </summary>
	private FastPurchaseInfo fastPurchaseInfo;

	private Action successAction;

	private Action failAction;

	private Action closeAction;

	[SerializeField]
	private UIElement character;

	/// <summary>
	/// Reset to false on every click and set true only when the balance covers the price.
	/// OnReceived returns without granting anything while it is false.
	/// </summary>
	private bool success;

	/// <summary>
	/// The ad handlers attached here are removed in OnOutAnimationStart. An ad that completes after
	/// the out-animation has started no longer reaches this popup.
	/// </summary>
	public override void OnInAnimationStart()
	{
		Advertising.RewardedAdSkipped += OnRewardedAdSkipped;
		Advertising.RewardedAdCompleted += OnRewardedAdCompleted;
		// Any scene other than 3 uses the battle controller's top bar; scene 3 uses the main-menu
		// HUD.
		if (SerializedSingleton<GameManager>.Instance.currentScene != 3)
		{
			Singleton<BattleUIController>.Instance.TopUIPanel.ShowHideAllTopBar(true);
		}
		else
		{
			Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideAllTopBar(true);
		}
		base.OnInAnimationStart();
		character.Show(true);
		CharacterAnim.SetActive(value: true);
		AnimatorControll.SetTrigger(AnimatorParameters.Talk);
	}

	public override void OnOutAnimationStart()
	{
		character.Hide(false);
		Advertising.RewardedAdSkipped -= OnRewardedAdSkipped;
		Advertising.RewardedAdCompleted -= OnRewardedAdCompleted;
		base.OnOutAnimationStart();
	}

	/// <summary>
	/// Asks for a load only when no rewarded ad is ready, so a ready ad is not reloaded.
	/// </summary>
	public void DetectIsRewardedAdReady()
	{
		if (!Advertising.IsRewardedAdReady())
		{
			Advertising.LoadRewardedAd();
		}
	}

	/// <summary>
	/// Relies on fastPurchaseInfo having been set by OnPurchase before ShowRewardedAd was called.
	/// </summary>
	private void OnRewardedAdCompleted(RewardedAdNetwork arg1, AdPlacement arg2)
	{
		TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Completed, TrackingParameter.Ads_Network, arg1.ToString(), TrackingParameter.Ads_Place, TrackingParameter.Fast_Purchase);
		OnWatchVideoComplete(fastPurchaseInfo);
	}

	/// <summary>
	/// A skip hides the popup without a reward and without invoking the fail or close callbacks.
	/// </summary>
	private void OnRewardedAdSkipped(RewardedAdNetwork arg1, AdPlacement arg2)
	{
		TrackingManager.TrackEvent(TrackingEvent.Video_Ads_Skipped, TrackingParameter.Ads_Network, arg1.ToString(), TrackingParameter.Ads_Place, TrackingParameter.Fast_Purchase);
		uIElement.Hide(false);
	}

	/// <summary>
	/// The character is hidden at start and only becomes visible in OnInAnimationStart.
	/// </summary>
	private void Start()
	{
		Advertising.LoadRewardedAd();
		character.Hide(false);
		CharacterAnim.SetActive(value: false);
	}

	public override void OnOutAnimationFinish()
	{
		base.OnOutAnimationFinish();
		CharacterAnim.SetActive(value: false);
	}

	public void SetInfo(FastPurchaseInfo info, Action _successAction = null, Action _failAction = null, Action _closeAction = null)
	{
		successAction = _successAction;
		failAction = _failAction;
		closeAction = _closeAction;
		iconItems.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.shopItemTypeSprite[(ShopItemType)info.ItemId];
		textDes.Key = info.Description;
		textName.Key = info.Name;
		// The rotation is zeroed so the tween starts from 0. A loop count of -1 with Incremental
		// keeps it turning one full circle every 10 seconds without end.
		sunRotato.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		sunRotato.transform.DORotate(Vector3Utils.P360, 10f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
		// A money type outside these three cases leaves the price, icon and count from the
		// previous call on screen.
		switch ((MoneyType)info.MoneyType)
		{
		case MoneyType.Dollar:
			textValue.text = info.Price.ToString();
			iconMoney.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.moneySprite[MoneyType.Dollar];
			quantityText.text = $"{info.Count}";
			break;
		case MoneyType.Gold:
			textValue.text = info.Price.ToString();
			iconMoney.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.moneySprite[MoneyType.Gold];
			quantityText.text = $"{info.Count}";
			break;
		case MoneyType.Video:
			textValue.text = $"Watch {info.Price}";
			iconMoney.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.moneySprite[MoneyType.Video];
			quantityText.text = $"{info.Count}";
			break;
		}
		// Old listeners are cleared first, so repeated SetInfo calls do not stack handlers and a
		// click buys only the latest offer.
		buttonsIap.onClick.RemoveAllListeners();
		buttonsIap.onClick.AddListener(delegate
		{
			OnPurchase(info);
		});
		StartCoroutine(IeShow());
	}

	private IEnumerator IeShow()
	{
		yield return WaitUtils.WaitForFrame;
		UiElement.Show(false);
	}

	/// <summary>
	/// For dollars or gold, the balance is only checked here. The price is deducted later in
	/// OnReceived, once the effect finishes. Example: 50 gold against a price of 80 leaves success
	/// false, so the popup hides and the gold notification follows.
	/// </summary>
	private void OnPurchase(FastPurchaseInfo info)
	{
		fastPurchaseInfo = info;
		Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
		success = false;
		switch ((MoneyType)fastPurchaseInfo.MoneyType)
		{
		case MoneyType.Dollar:
			// A balance exactly equal to the price counts as enough.
			if ((long)SerializedSingleton<GameManager>.Instance.PlayerProfile.DollarCount >= fastPurchaseInfo.Price)
			{
				success = true;
				if (SerializedSingleton<GameManager>.Instance.currentScene == 3)
				{
					Singleton<MainMenuUIController>.Instance.MoveRewardEffect.ShowEffectShop(iconItems.transform.position, (ShopItemType)info.ItemId, OnReceived);
				}
				else
				{
					Singleton<BattleUIController>.Instance.MoveRewardEffect.ShowEffectShop(iconItems.transform.position, (ShopItemType)info.ItemId, OnReceived);
				}
			}
			break;
		case MoneyType.Gold:
			if ((long)SerializedSingleton<GameManager>.Instance.PlayerProfile.GoldCount >= fastPurchaseInfo.Price)
			{
				success = true;
				if (SerializedSingleton<GameManager>.Instance.currentScene == 3)
				{
					Singleton<MainMenuUIController>.Instance.MoveRewardEffect.ShowEffectShop(iconItems.transform.position, (ShopItemType)info.ItemId, OnReceived);
				}
				else
				{
					Singleton<BattleUIController>.Instance.MoveRewardEffect.ShowEffectShop(iconItems.transform.position, (ShopItemType)info.ItemId, OnReceived);
				}
			}
			break;
		case MoneyType.Video:
			// The popup stays shown, its ad handlers attached, until the ad completes or is
			// skipped; both hide it. The reward arrives only through the RewardedAdCompleted
			// handler.
			Advertising.ShowRewardedAd();
			return;
		}
		// Dollar and gold reach this point, and so does any other money type. For another type
		// success stays false, so it gets the not-enough notice, which defaults to the dollar
		// notification.
		uIElement.Hide(false);
		if (!success)
		{
			ShowNotEnoughResource((MoneyType)fastPurchaseInfo.MoneyType);
		}
	}

	/// <summary>
	/// Runs when the fly-to effect ends. Example: offer of 5 items for 30 gold → AddItemBuyShop(id,
	/// 5), then AddGold(-30). In non-3 scenes it also hides the battle top bar that
	/// OnInAnimationStart showed.
	/// </summary>
	private void OnReceived()
	{
		if (!success)
		{
			return;
		}
		if (SerializedSingleton<GameManager>.Instance.currentScene == 3)
		{
			Singleton<MainMenuUIController>.Instance.MoveRewardEffect.OnReceivedEffectShop((ShopItemType)fastPurchaseInfo.ItemId);
		}
		else
		{
			Singleton<BattleUIController>.Instance.MoveRewardEffect.OnReceivedEffectShop((ShopItemType)fastPurchaseInfo.ItemId);
			Singleton<BattleUIController>.Instance.TopUIPanel.ShowHideAllTopBar(false);
		}
		// Items are granted before the currency is charged. Both steps happen only here, after the
		// effect, never at click time.
		SerializedSingleton<GameManager>.Instance.PlayerProfile.AddItemBuyShop(fastPurchaseInfo.ItemId, fastPurchaseInfo.Count);
		switch ((MoneyType)fastPurchaseInfo.MoneyType)
		{
		case MoneyType.Dollar:
			SerializedSingleton<GameManager>.Instance.PlayerProfile.AddDollar(-fastPurchaseInfo.Price);
			break;
		case MoneyType.Gold:
			SerializedSingleton<GameManager>.Instance.PlayerProfile.AddGold(-fastPurchaseInfo.Price);
			break;
		}
		Singleton<SoundController>.Instance.PlayOneShot(SoundType.GoldReceive);
		successAction?.Invoke();
	}

	/// <summary>
	/// The video reward path has no success guard. It raises each of the three video counters by 1,
	/// grants the items, hides the popup and runs successAction. Unlike OnReceived, it leaves the
	/// battle top bar as it is.
	/// </summary>
	private void OnReceivedVideo()
	{
		if (SerializedSingleton<GameManager>.Instance.currentScene == 3)
		{
			Singleton<MainMenuUIController>.Instance.MoveRewardEffect.OnReceivedEffectShop((ShopItemType)fastPurchaseInfo.ItemId);
		}
		else
		{
			Singleton<BattleUIController>.Instance.MoveRewardEffect.OnReceivedEffectShop((ShopItemType)fastPurchaseInfo.ItemId);
		}
		Singleton<SoundController>.Instance.PlayOneShot(SoundType.GoldReceive);
		SerializedSingleton<GameManager>.Instance.PlayerProfile.AddWatchedVideos(1);
		SerializedSingleton<GameManager>.Instance.PlayerProfile.AddVideoCountIn5Match(1);
		SerializedSingleton<GameManager>.Instance.PlayerProfile.AddStackVideoInDay(1);
		SerializedSingleton<GameManager>.Instance.PlayerProfile.AddItemBuyShop(fastPurchaseInfo.ItemId, fastPurchaseInfo.Count);
		uIElement.Hide(false);
		successAction?.Invoke();
	}

	/// <summary>
	/// The info passed in is the one OnPurchase stored. The effect's completion callback is
	/// OnReceivedVideo rather than OnReceived, so no currency is deducted.
	/// </summary>
	private void OnWatchVideoComplete(FastPurchaseInfo info)
	{
		if (SerializedSingleton<GameManager>.Instance.currentScene == 3)
		{
			Singleton<MainMenuUIController>.Instance.MoveRewardEffect.ShowEffectShop(iconItems.transform.position, (ShopItemType)info.ItemId, OnReceivedVideo);
		}
		else
		{
			Singleton<BattleUIController>.Instance.MoveRewardEffect.ShowEffectShop(iconItems.transform.position, (ShopItemType)info.ItemId, OnReceivedVideo);
		}
	}

	/// <summary>
	/// Routes a title and description to the current scene's message panel with an empty reward
	/// list.
	/// </summary>
	public void ShowPopupMessage(string title, string descriotion)
	{
		if (SerializedSingleton<GameManager>.Instance.currentScene == 3)
		{
			Singleton<MainMenuUIController>.Instance.MessagePurcharseUI.SetMessage(title, descriotion, new List<PairIntLong>(), false);
		}
		else
		{
			Singleton<BattleUIController>.Instance.MessagePanel.SetMessage(title, descriotion, new List<PairIntLong>(), false);
		}
	}

	/// <summary>
	/// The notification type starts as Dollar, so a money type outside the switch falls back to the
	/// dollar notice.
	/// </summary>
	public void ShowNotEnoughResource(MoneyType moneyType)
	{
		NotificationPopup type = NotificationPopup.Dollar;
		switch (moneyType)
		{
		case MoneyType.Gold:
			type = NotificationPopup.Gold;
			break;
		case MoneyType.Dollar:
			type = NotificationPopup.Dollar;
			break;
		case MoneyType.Video:
			type = NotificationPopup.Video;
			break;
		}
		// Only in scene 3 are failAction and closeAction passed on. Other scenes open the in-game
		// shop after 0.3 s instead, and those callbacks are not run.
		if (SerializedSingleton<GameManager>.Instance.currentScene == 3)
		{
			Singleton<MainMenuUIController>.Instance.PopupNotificationUI.ShowPanel(type, failAction, closeAction);
			return;
		}
		NavigationPointerData navigationPointerData = new NavigationPointerData();
		navigationPointerData.hide.Add(new NavigationPointer("Match3", "PopupFastPurchase"));
		navigationPointerData.show.Add(new NavigationPointer("Match3", "PreBattlePanel"));
		StartCoroutine(ShowShopPanelIngame());
	}

	private IEnumerator ShowShopPanelIngame()
	{
		yield return WaitUtils.Wait0p3Sec;
		Singleton<BattleUIController>.Instance.ShowInGameShop(PrebattleCallback, 4);
	}

	/// <summary>
	/// Takes the last navigation-history entry, hides its hide list at once and shows its show list
	/// 0.3 s later.
	/// </summary>
	private void PrebattleCallback()
	{
		NavigationPointerData lastItemFromNavigationHistory = UINavigation.GetLastItemFromNavigationHistory(true);
		UINavigation.Hide(lastItemFromNavigationHistory.hide, false, false);
		StartCoroutine(ShowNavigation(lastItemFromNavigationHistory));
	}

	private IEnumerator ShowNavigation(NavigationPointerData data)
	{
		yield return WaitUtils.Wait0p3Sec;
		UINavigation.Show(data.show, false);
	}

	/// <summary>
	/// closeAction runs before the element hides. The battle top bar is hidden only in scene 4;
	/// other non-3 scenes leave it shown.
	/// </summary>
	public void Close()
	{
		closeAction?.Invoke();
		if (SerializedSingleton<GameManager>.Instance.currentScene == 4)
		{
			Singleton<BattleUIController>.Instance.TopUIPanel.ShowHideAllTopBar(isShow: false);
		}
		uIElement.Hide(false);
	}
}
/// <summary>
/// Sets one reward cell's icon from the shop item type and prints the amount as plain digits.
/// </summary>
public class FirstTimePurchaseItem : MonoBehaviour
{
	[SerializeField]
	private Image iconReward;

	[SerializeField]
	private TextMeshProUGUI valueText;

	public void SetInfo(int shopItemType, long value)
	{
		iconReward.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.shopItemTypeSprite[(ShopItemType)shopItemType];
		valueText.text = $"{value}";
	}
}
/// <summary>
/// Beyond the base class, only OnClaimed acts, and it just hides the element; LoadData has an empty
/// body.
/// </summary>
public class FirstTimePurchaseUI : BaseUI
{
	[SerializeField]
	private FirstTimePurchaseItem[] firstTimePurchaseItems;

	[SerializeField]
	private Button btnClaimFistTimePurchase;

	private FirstTimePurchase first;

	public void LoadData()
	{
	}

	public void OnClaimed()
	{
		UiElement.Hide(false);
	}

	public override void OnInAnimationStart()
	{
		base.OnInAnimationStart();
	}

	public override void OnOutAnimationStart()
	{
		base.OnOutAnimationStart();
	}
}
public class GuestBeginShow : BaseUI
{
	[SerializeField]
	private TextMeshProUGUI guestName;

	[SerializeField]
	private TextMeshProUGUI textInfo;

	[SerializeField]
	private LocalizedTextMeshProUGUI textLocal;

	[SerializeField]
	private Transform resPos;

	private GuestAIController guest;

	private GuestInfo info;

	[SerializeField]
	private Image moneyIcon;

	[SerializeField]
	private Image plusIcon;

	[SerializeField]
	private Image iconEffect;

	[SerializeField]
	private LocalizedTextMeshProUGUI textEffectDescription;

	[SerializeField]
	private Button btnClose;

	private WaitForSeconds waitIdle;

	private WaitForSeconds waitMove;

	/// <summary>
	/// Set true in OnShowGuest and false in TabClose. OnGuestStatus checks it only after a full
	/// idle-then-move cycle, so the loop ends at the end of the current cycle.
	/// </summary>
	private bool isGuestVisiable;

	/// <summary>
	/// Handle to the typing coroutine, kept so TabClose can stop it early.
	/// </summary>
	private Coroutine showTextCoroutine;

	private void Start()
	{
	}

	/// <summary>
	/// Re-enables the guest controller that IeShow disabled, then hides its canvas. The typing
	/// coroutine is stopped only if it has not yet revealed every character.
	/// </summary>
	public void TabClose()
	{
		isGuestVisiable = false;
		Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
		// True only for guest Id 4; the same rule is used in IeShow.
		bool onlyShowCanvas = info.Id == 4;
		guest.enabled = true;
		guest.OnHideCanvasUI(onlyShowCanvas);
		btnClose.interactable = false;
		if (showTextCoroutine != null && textInfo.maxVisibleCharacters < textInfo.text.Length)
		{
			StopCoroutine(showTextCoroutine);
		}
		UiElement.Hide(false);
	}

	private IEnumerator OnGuestStatus(float timeIdle, float timeMove)
	{
		do
		{
			guest.SetAnimation(SpineAnimationName.IDLE);
			yield return waitIdle;
			guest.SetAnimation(SpineAnimationName.MOVE);
			yield return waitMove;
		}
		while (isGuestVisiable);
	}

	/// <summary>
	/// Events that are not new guests are ignored. guestInfos is indexed by GuestId - 1, so ids
	/// start at 1: GuestId 1 reads index 0.
	/// </summary>
	public void OnShowGuest(NewGuestEvent newGuest)
	{
		if (newGuest.isNewGuest)
		{
			isGuestVisiable = true;
			// info is set now, before the queued callback runs, because ShowGuest and IeShow read
			// it later.
			info = SerializedSingleton<GameManager>.Instance.GuestData.guestInfos[newGuest.GuestId - 1];
			Singleton<MainMenuUIController>.Instance.CheckAndShowPopupFromQueue(delegate
			{
				ShowGuest(newGuest);
			});
		}
	}

	/// <summary>
	/// Both effect icons are hidden first and then re-enabled by ObjectType. Type 1 shows only the
	/// plus icon, 2 adds the gold icon, 3 adds the dollar icon, and any other type keeps both
	/// hidden. The plus icon uses the Sun sprite when the effect name contains "Everyday".
	/// </summary>
	private void ShowGuest(NewGuestEvent newGuest)
	{
		btnClose.interactable = false;
		GuestEffectInfo guestEffectInfo = SerializedSingleton<GameManager>.Instance.ClassifiedGuestPediaInfoData.GuestEffectByGuest[info.Id];
		if (guestEffectInfo != null)
		{
			textEffectDescription.Key = guestEffectInfo.Description;
			iconEffect.sprite = guestEffectInfo.Image;
			plusIcon.gameObject.SetActive(value: false);
			moneyIcon.gameObject.SetActive(value: false);
			switch (guestEffectInfo.ObjectType)
			{
			case 1:
				plusIcon.sprite = (guestEffectInfo.Name.Contains("Everyday") ? SerializedSingleton<GameManager>.Instance.SpriteCollection.Sun : SerializedSingleton<GameManager>.Instance.SpriteCollection.plus);
				plusIcon.gameObject.SetActive(value: true);
				break;
			case 2:
				plusIcon.sprite = (guestEffectInfo.Name.Contains("Everyday") ? SerializedSingleton<GameManager>.Instance.SpriteCollection.Sun : SerializedSingleton<GameManager>.Instance.SpriteCollection.plus);
				plusIcon.gameObject.SetActive(value: true);
				moneyIcon.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.moneySprite[CalreVex.MoneyType.Gold];
				moneyIcon.gameObject.SetActive(value: true);
				break;
			case 3:
				plusIcon.sprite = (guestEffectInfo.Name.Contains("Everyday") ? SerializedSingleton<GameManager>.Instance.SpriteCollection.Sun : SerializedSingleton<GameManager>.Instance.SpriteCollection.plus);
				plusIcon.gameObject.SetActive(value: true);
				moneyIcon.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.moneySprite[CalreVex.MoneyType.Dollar];
				moneyIcon.gameObject.SetActive(value: true);
				break;
			}
		}
		StartCoroutine(IeShow());
	}

	/// <summary>
	/// After 0.2 s this shows the element and spawns the guest at resPos with its controller
	/// disabled until TabClose. The move wait is twice the clip length: idle 1.5 s and move 0.8 s
	/// give waits of 1.5 s and 1.6 s per cycle. Both waits are cached so every cycle reuses them.
	/// </summary>
	private IEnumerator IeShow()
	{
		yield return WaitUtils.Wait0p2Sec;
		UiElement.Show(false);
		guest = SerializedSingleton<GameManager>.Instance.GuestPooler.InstantiateGuest(info.Id, resPos.position, null, null);
		guest.enabled = false;
		bool onlyShowCanvas = info.Id == 4;
		float timeIdle = guest.GetTimeDuration(SpineAnimationName.IDLE);
		float timeMove = guest.GetTimeDuration(SpineAnimationName.MOVE) * 2f;
		waitIdle = new WaitForSeconds(timeIdle);
		waitMove = new WaitForSeconds(timeMove);
		guest.OnShowCanvasUI(onlyShowCanvas);
		// StartCoroutine runs ShowText up to its first yield, which sets maxVisibleCharacters to
		// 0. The loop bound re-reads text.text.Length on every step, so a text change made after
		// this call changes how many characters get revealed.
		showTextCoroutine = StartCoroutine(ShowText(textInfo));
		StartCoroutine(OnGuestStatus(timeIdle, timeMove));
		guestName.text = Localization.Get(info.Name);
		textLocal.Key = info.IntroTalkID;
		textInfo.maxVisibleCharacters = 0;
	}

	/// <summary>
	/// Reveals one more character every 0.03 s, from 0 up to the full length. A 40-character text
	/// takes 41 steps, about 1.2 s. Only after the last step does the close button become
	/// interactable; ShowGuest and TabClose both disable it.
	/// </summary>
	private IEnumerator ShowText(TextMeshProUGUI text)
	{
		for (int i = 0; i <= text.text.Length; i++)
		{
			text.maxVisibleCharacters = i;
			yield return WaitUtils.Wait0p03Sec;
		}
		btnClose.interactable = true;
	}

	/// <summary>
	/// Showing the guest intro switches decoration mode off when it is on.
	/// </summary>
	public override void OnInAnimationStart()
	{
		base.OnInAnimationStart();
		if (SerializedSingleton<DecorationController>.Instance.IsDecorMode)
		{
			SerializedSingleton<DecorationController>.Instance.IsDecorMode = false;
		}
	}

	public override void OnOutAnimationStart()
	{
		base.OnOutAnimationStart();
	}
}
/// <summary>
/// One reward row for a guest effect. The reward's amount is guestCount times the effect's Value,
/// and its kind comes from the effect's ObjectType.
/// </summary>
public class GuestEffectRewardItemUI : MonoBehaviour
{
	[SerializeField]
	private Image guestImg;

	[SerializeField]
	private Image rewardImg;

	[SerializeField]
	private UIElement uiElement;

	private GuestEffectInfo effectInfo;

	private int guestCount;

	private Action<GuestEffectRewardItemUI> receiveActionCallback;

	public GuestInfo GuestInfo { get; private set; }

	public RectTransform RectTrans { get; private set; }

	/// <summary>
	/// RectTrans stays null until Start has run.
	/// </summary>
	private void Start()
	{
		RectTrans = GetComponent<RectTransform>();
	}

	public void SetInfo(GuestInfo guestInfo, GuestEffectInfo effectInfo, int guestCount, Action<GuestEffectRewardItemUI> OnRewardReceivedCallback)
	{
		GuestInfo = guestInfo;
		this.effectInfo = effectInfo;
		this.guestCount = guestCount;
		guestImg.sprite = guestInfo.Image;
		SetRewardIcon((RewardItemType)effectInfo.ObjectType, guestInfo.EffectParam);
		receiveActionCallback = OnRewardReceivedCallback;
		uiElement.Show(false);
	}

	/// <summary>
	/// Booster rewards pick their sprite by the guest's EffectParam cast to BoosterGifType. The
	/// other listed types use fixed sprites, and an unlisted type keeps the previous sprite.
	/// </summary>
	private void SetRewardIcon(RewardItemType rewardType, int param)
	{
		switch (rewardType)
		{
		case RewardItemType.Guest:
			rewardImg.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardGiftSprites[RewardItemType.Guest];
			break;
		case RewardItemType.Gold:
			rewardImg.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardGiftSprites[RewardItemType.Gold];
			break;
		case RewardItemType.Dollar:
			rewardImg.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardGiftSprites[RewardItemType.Dollar];
			break;
		case RewardItemType.Ticket:
			rewardImg.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardGiftSprites[RewardItemType.Ticket];
			break;
		case RewardItemType.Life:
			rewardImg.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardGiftSprites[RewardItemType.Life];
			break;
		case RewardItemType.Booster:
			rewardImg.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.boosterGifSprites[(BoosterGifType)param];
			break;
		}
	}

	/// <summary>
	/// The row hides at once, but nothing is granted here. The reward is added in OnReceived when
	/// the effect calls back.
	/// </summary>
	public void ReceiveReward()
	{
		Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
		Singleton<MainMenuUIController>.Instance.MoveRewardEffect.ShowEffectClaimReward(guestImg.transform.position, (RewardItemType)effectInfo.ObjectType, (BoosterGifType)GuestInfo.EffectParam, OnReceived);
		uiElement.Hide(false);
	}

	/// <summary>
	/// Example: 3 guests with an effect Value of 20 and type Gold → AddGold(60). For the Guest
	/// type, EffectParam chooses whose guest count is raised.
	/// </summary>
	private void OnReceived()
	{
		switch ((RewardItemType)effectInfo.ObjectType)
		{
		case RewardItemType.Guest:
			SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.AddGuestCount(GuestInfo.EffectParam, guestCount * effectInfo.Value);
			break;
		case RewardItemType.Gold:
			SerializedSingleton<GameManager>.Instance.PlayerProfile.AddGold(guestCount * effectInfo.Value);
			break;
		case RewardItemType.Dollar:
			SerializedSingleton<GameManager>.Instance.PlayerProfile.AddDollar(guestCount * effectInfo.Value);
			break;
		case RewardItemType.Ticket:
			SerializedSingleton<GameManager>.Instance.PlayerProfile.AddTicket(guestCount * effectInfo.Value);
			break;
		case RewardItemType.Life:
			SerializedSingleton<GameManager>.Instance.PlayerProfile.LiveProfile.AddLive(guestCount * effectInfo.Value);
			break;
		case RewardItemType.Booster:
			SerializedSingleton<GameManager>.Instance.PlayerProfile.AddBoosterGift((BoosterGifType)GuestInfo.EffectParam, guestCount * effectInfo.Value);
			break;
		}
		Singleton<MainMenuUIController>.Instance.MoveRewardEffect.OnReceivedRewardEffect((RewardItemType)effectInfo.ObjectType);
		Singleton<SoundController>.Instance.PlayOneShot(SoundType.GoldReceive);
	}

	/// <summary>
	/// Records the claim with the guest's id and count, then passes this row to the callback. The
	/// callback is invoked without a null check, so SetInfo must have supplied one.
	/// </summary>
	public void OnFinishHiding()
	{
		SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.ReceiveGuestEffectReward(GuestInfo.Id, guestCount);
		receiveActionCallback(this);
	}

	public void Show()
	{
		uiElement.Show(false);
	}

	public void Hide(bool isInstant)
	{
		uiElement.Hide(isInstant);
	}
}
