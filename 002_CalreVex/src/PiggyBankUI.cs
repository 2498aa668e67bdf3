/*
 * A purchase popup that shows one of three offers (special offer, first-time purchase or piggy
 * bank) inside one UI element. It fills shared item slots and price texts from game manager data.
 * LoadDataAndShow stores the chosen kind in purchaseEnum and starts IeShow, which shows the
 * element and fills the matching panel. OnPurchase, OnPurchaseCompleted, OnPurchaseFailed and
 * OnReceived all switch on that same stored value, so it must be set before the buy button is
 * pressed. Store callbacks and the PiggyBankEvent listener are attached when the in animation
 * starts and detached when the out animation starts.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using DoozyUI;
using EasyMobile;
using ValtaRa.Utils;
using CalreVex;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PiggyBankUI : BaseUI
{
    /// <summary>
    /// Indexed by offer kind in ShowHidePanelEnum (0 special offer, 1 first-time purchase, 2 piggy
    /// bank), so it needs at least three entries.
    /// </summary>
    [SerializeField]
    private GameObject[] backgroundPanel;

    [SerializeField]
    private TextMeshProUGUI rewardDollar;

    [SerializeField]
    private LocalizedTextMeshProUGUI textTitle;

    [SerializeField]
    private LocalizedTextMeshProUGUI panelTitle;
    [SerializeField]
    private TextMeshProUGUI PiggyBankTimeText;
    [SerializeField]
    private TextMeshProUGUI txtDiscount;
    [SerializeField]
    private TextMeshProUGUI txtOriginPrice;
    [SerializeField]
    private TextMeshProUGUI txtPrice;
    [SerializeField]
    private TextMeshProUGUI txtBuyClaim;
    /// <summary>
    /// Kind last passed to LoadDataAndShow; it keeps its value after the popup closes, and every
    /// purchase and reward handler below branches on it.
    /// </summary>
    private PurchaseEventPanelEnum purchaseEnum;

    /// <summary>
    /// Slots shared by the special offer and first-time purchase panels and filled by item index,
    /// so the array must be at least as long as the longest item list in either data set.
    /// </summary>
    [SerializeField]
    private PurcharseItemEvent[] purcharseItems;

    /// <summary>
    /// Row for key 11 items of a special offer; its last slot is also used as the first-time
    /// purchase bonus button that opens the review popup.
    /// </summary>
    [SerializeField]
    private PurcharseItemEvent[] bonusItemsList;

    /// <summary>
    /// Filled by ShowReviewBonusItem with one entry per item of the current first-time purchase
    /// entry.
    /// </summary>
    [SerializeField]
    private PurcharseItemEvent[] reviewItemList;

    [SerializeField]
    private UIElement piggyBankPanel;

    [SerializeField]
    private UIElement specialOfferFirsTimePurchasePanel;

    [SerializeField]
    private Button buyButton;

    [SerializeField]
    private Button btnBuyandClaim;

    [SerializeField]
    private TextMeshProUGUI priceText;

    [SerializeField]
    private LocalizedTextMeshProUGUI localizedText;

    private SpecialOffer specialOffer;

    private SpecialOfferEvent specialOfferEvent;

    /// <summary>
    /// Items of the first-time purchase entry at FirstTimePurcharseIndex; set by IeShow and
    /// ShowReviewBonusItem, read by OnPurchase and OnReceived, and replaced with an empty list once
    /// OnReceived has granted them.
    /// </summary>
    private List<PairIntLong> firstTimePurchase;
    [SerializeField]
    private GameObject cross1;
    [SerializeField]
    private GameObject cross2;
    [SerializeField]
    private GameObject reviewInfo;
    [SerializeField]
    private Image imgTitle;
    [SerializeField]
    private Sprite[] titleSprite;
    [SerializeField]
    private Image imgClose;
    /// <summary>
    /// Clicks on the bonus slot since the popup last closed; odd counts open the review popup and
    /// even counts close it, and OnOutAnimationFinish resets it so the next first click opens
    /// again.
    /// </summary>
    private int clickBonusItemCount;
    /// <summary>
    /// Only updates the countdown while the popup is visible; a cooldown of zero or less leaves the
    /// previous text in place.
    /// </summary>
    public void OnPiggyBankEvent(PiggyBankEvent bankEvent)
    {
        if (UiElement.isVisible)
        {
            if (bankEvent.CoolDownBuyTimeEvent > 0)
            {
                PiggyBankTimeText.text = bankEvent.CoolDownBuyTimeEvent < 1L ? "" : TimeUtils.FormatTime(bankEvent.CoolDownBuyTimeEvent);
            }
        }

    }

    /// <summary>
    /// Creates the single SpecialOfferEvent object that OnPurchaseCompleted raises, and hides both
    /// inner panels, the review popup and the character animation before any LoadDataAndShow call.
    /// </summary>
    private void Start()
    {
        InAppPurchasing.InitializePurchasing();
        specialOfferEvent = new SpecialOfferEvent();
        reviewInfo.SetActive(false);
        CloseClick();
        CharacterAnim.SetActive(false);
    }
    /// <summary>
    /// After the popup has fully animated out, detaches bonus slot handlers and closes the review
    /// popup, and resets the counter so a reopened popup starts with the review hidden.
    /// </summary>
    public override void OnOutAnimationFinish()
    {
        base.OnOutAnimationFinish();
        RemoveListener();
        reviewInfo.gameObject.SetActive(false);
        clickBonusItemCount = 0;
    }
    /// <summary>
    /// Turns every background off and then only the one for the chosen kind on, re-enabling the buy
    /// button; IeShow may disable it again for the first-time purchase or piggy bank panel.
    /// </summary>
    private void ShowHidePanelEnum(PurchaseEventPanelEnum purchaseEventPanelEnum)
    {
        buyButton.interactable = true;
        for (int i = 0; i < backgroundPanel.Length; i++)
        {
            backgroundPanel[i].gameObject.SetActive(false);
        }
        switch (purchaseEventPanelEnum)
        {
            case PurchaseEventPanelEnum.SpecialOffer:
                {
                    backgroundPanel[0].SetActive(true);
                    buyButton.gameObject.SetActive(true);
                    break;
                }
            case PurchaseEventPanelEnum.FirstTimePurchase:
                {
                    backgroundPanel[1].SetActive(true);
                    buyButton.gameObject.SetActive(true);
                    break;
                }
            case PurchaseEventPanelEnum.PiggyBank:
                {
                    backgroundPanel[2].SetActive(true);
                    buyButton.gameObject.SetActive(true);
                    break;
                }
        }
    }
    public void LoadDataAndShow(PurchaseEventPanelEnum purchaseEventPanelEnum)
    {
        purchaseEnum = purchaseEventPanelEnum;
        StartCoroutine(IeShow(purchaseEventPanelEnum));
    }
    /// <summary>
    /// Showing and filling happen one frame after LoadDataAndShow returns, and the panel contents
    /// are set after UiElement.Show is called.
    /// </summary>
    private IEnumerator IeShow(PurchaseEventPanelEnum purchaseEventPanelEnum)
    {
        yield return WaitUtils.WaitForFrame;
        UiElement.Show(false);
        ShowHidePanelEnum(purchaseEventPanelEnum);
        // All shared slots are hidden first so slots left over from a longer list shown earlier do
        // not stay visible.
        for (int i = 0; i < purcharseItems.Length; i++)
        {
            purcharseItems[i].gameObject.SetActive(false);
        }
        switch (purchaseEventPanelEnum)
        {
            case PurchaseEventPanelEnum.SpecialOffer:
                {
                    TrackingManager.TrackEvent(TrackingEvent.Special_Offer_Show);
                    TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Special_Offer_Show);
                    Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideTopBarEnum(TopPanelEnum.PlayerLevelBar, TopPanelEnum.DollarBar);
                    piggyBankPanel.Hide(true);
                    specialOfferFirsTimePurchasePanel.Show(true);
                    // set  imgTitle
                    imgTitle.sprite = titleSprite[0];
                    // Buy and claim stays clickable only while SpecialOfferStatus is zero or less;
                    // OnPurchaseCompleted sets it to 1 after a special offer is bought.
                    btnBuyandClaim.interactable = SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.SpecialOfferStatus <= 0;
                    ObscuredInt id = SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.SpecialOfferId;
                    specialOffer = SerializedSingleton<GameManager>.Instance.SpecialOfferData.specialOffers.Find((x) => x.Id == id);
                    // Cleared on each showing so key 11 items from an earlier showing are not
                    // collected twice.
                    bonusList.Clear();
                    for (int i = 0; i < specialOffer.Items.Count; i++)
                    {
                        PairIntLong pairInt = specialOffer.Items[i];
                        purcharseItems[i].SetInfo((int)pairInt.Key, pairInt.Value);
                        purcharseItems[i].ValueText.fontMaterial = Localization.Instance.languagesFonts[0].material[7];
                        // Key 11 items are kept out of the main slots and collected in bonusList
                        // for the bonus row, hiding cross2; any other item shows its slot and
                        // turns cross1 on.
                        if (specialOffer.Items[i].Key == 11)
                        {
                            purcharseItems[i].gameObject.SetActive(false);
                            bonusList.Add(specialOffer.Items[i]);
                            cross2.gameObject.SetActive(false);
                        }
                        else
                        {
                            purcharseItems[i].gameObject.SetActive(true);
                            // set clos image
                            cross1.gameObject.SetActive(true);
                        }
                        // Key 1 and key 9 items hide their slot background, and key 1 also
                        // replaces the material 7 set above with material 5.
                        if (specialOffer.Items[i].Key == 1)
                        {
                            purcharseItems[i].BgImage.enabled = false;
                            // set color yellow
                            purcharseItems[i].ValueText.fontMaterial = Localization.Instance.languagesFonts[0].material[5];
                        }
                        if (specialOffer.Items[i].Key == 9)
                        {
                            purcharseItems[i].BgImage.enabled = false;
                        }
                    }
                    string currencyCode = IapUtils.GetCurrencyCode(specialOffer.packageId);
                    txtPrice.text = IapUtils.GetPriceValue(specialOffer.packageId, specialOffer.Price.ToString());
                    txtDiscount.text = specialOffer.Discount + "%OFF";
                    // The store price is used when available, and the configured Price only when
                    // GetPrice returns 0.
                    float price = (float)IapUtils.GetPrice(specialOffer.packageId);
                    if (price == 0)
                    {
                        price = specialOffer.Price;
                    }
                    // The pre-discount price divides by the remaining fraction: price 4.99 with
                    // Discount 50 gives 4.99 / 0.5 = 9.98, and the format drops trailing zero
                    // decimals, so 10.00 would show as 10 followed by the currency code.
                    float originPrice = price / (1 - (specialOffer.Discount / 100f));
                    txtOriginPrice.text = string.Format("{0:#,###,##0.##} {1}", originPrice, currencyCode);
                    //set active false bonus item List
                    if (bonusItemsList.Length > bonusList.Count)
                    {
                        for (int i = bonusList.Count; i < bonusItemsList.Length; i++)
                        {
                            bonusItemsList[i].gameObject.SetActive(false);
                        }
                        for (int i = 0; i < bonusList.Count; i++)
                        {
                            bonusItemsList[i].gameObject.SetActive(true);
                            bonusItemsList[i].SetInfo(bonusList[i].Value);
                        }
                    }
                    // set cross image for Infitifi item
                    if (SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CheckAndShowBonusPopup())
                    {
                        cross2.gameObject.SetActive(true);
                        bonusItemsList[bonusItemsList.Length - 1].gameObject.SetActive(true);
                        bonusItemsList[bonusItemsList.Length - 1].SetInfoFirstTime(ShowReviewBonusItem);
                    }
                    btnBuyandClaim.gameObject.SetActive(true);
                    txtBuyClaim.text = Localization.Get("T_B_B_1"); // Buy N Claim

                    break;
                }
            // Buy is clickable only while IsFirstTimePurchase is true, which OnPurchaseCompleted
            // sets after a special offer or piggy bank purchase; the items come from the entry at
            // FirstTimePurcharseIndex and are granted by OnPurchase without a store purchase.
            case PurchaseEventPanelEnum.FirstTimePurchase:
                {
                    piggyBankPanel.Hide(true);
                    specialOfferFirsTimePurchasePanel.Show(true);
                    imgTitle.sprite = titleSprite[1];
                    btnBuyandClaim.gameObject.SetActive(false);
                    buyButton.interactable = SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsFirstTimePurchase;
                    int index = SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.FirstTimePurcharseIndex;
                    firstTimePurchase = SerializedSingleton<GameManager>.Instance.timePurchaseData.firstTimePurchases[index].Items;
                    for (int i = 0; i < firstTimePurchase.Count; i++)
                    {
                        purcharseItems[i].SetInfo((int)firstTimePurchase[i].Key, firstTimePurchase[i].Value);
                        purcharseItems[i].gameObject.SetActive(true);
                    }
                    break;
                }
            // Shows the banked dollar amount and unlocks buy only once it reaches
            // PiggyBankData.Min, which also swaps the description key for PiggyBankData.Title;
            // with Min 100 and 80 banked the button stays locked under the default description.
            case PurchaseEventPanelEnum.PiggyBank:
                {
                    // set piggybank panel
                    piggyBankPanel.Show(true);
                    specialOfferFirsTimePurchasePanel.Hide(true);
                    // send analytic
                    TrackingManager.TrackEvent(TrackingEvent.Piggy_Bank_Show);
                    TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Piggy_Bank_Show);
                    Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideTopBarEnum(TopPanelEnum.DollarBar);
                    // set title name
                    panelTitle.Key = "T_PB_N_1"; // Piggy bank
                    textTitle.Key = "T_PB_D_1"; // Piggy bank
                    priceText.text = IapUtils.GetPriceValue(SerializedSingleton<GameManager>.Instance.PiggyBankData.packageId, SerializedSingleton<GameManager>.Instance.PiggyBankData.Price.ToString());
                    int currentDollar = SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank;
                    rewardDollar.text = currentDollar.ToString();
                    if (SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank >= SerializedSingleton<GameManager>.Instance.PiggyBankData.Min)
                    {
                        textTitle.Key = SerializedSingleton<GameManager>.Instance.PiggyBankData.Title;
                        buyButton.interactable = true;
                    }
                    else
                    {
                        //set locker
                        buyButton.interactable = false;
                    }
                    break;
                }
        }
    }
    List<PairIntLong> bonusList = new List<PairIntLong>();
    /// <summary>
	/// Show review bonus item
	/// </summary>
    private void ShowReviewBonusItem()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        clickBonusItemCount++;
        if (clickBonusItemCount % 2 == 1)
        {
            imgClose.transform.localScale = Vector3.one;
            imgClose.transform.DOScale(Vector3.zero, 0.3f);
            reviewInfo.gameObject.SetActive(true);
            reviewInfo.transform.localScale = Vector3.zero;
            reviewInfo.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
            int index = SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.FirstTimePurcharseIndex;
            firstTimePurchase = new List<PairIntLong>();
            firstTimePurchase = SerializedSingleton<GameManager>.Instance.timePurchaseData.firstTimePurchases[index].Items;

            for (int i = 0; i < firstTimePurchase.Count; i++)
            {
                reviewItemList[i].SetInfo((int)firstTimePurchase[i].Key, firstTimePurchase[i].Value);
                // Every cross image is turned off here, and only key 11 items turn theirs back on
                // below.
                reviewItemList[i].CrossImage.enabled = false;
                //review Item List image change
                reviewItemList[i].ValueText.fontMaterial = Localization.Instance.languagesFonts[0].material[7];
                if (firstTimePurchase[i].Key == 1)
                {
                    reviewItemList[i].BgImage.enabled = false;
                    // set color yellow
                    reviewItemList[i].ValueText.fontMaterial = Localization.Instance.languagesFonts[0].material[5];
                }
                if (firstTimePurchase[i].Key == 9)
                {
                    reviewItemList[i].BgImage.enabled = false;
                }
                // Key 11 items show the infinity and cross images and are refilled through the
                // single-value SetInfo after the key and value call above; every other item hides
                // the infinity image.
                if (firstTimePurchase[i].Key == 11)
                {
                    reviewItemList[i].InfinityImage.enabled = true;
                    reviewItemList[i].SetInfo(firstTimePurchase[i].Value);
                    reviewItemList[i].CrossImage.enabled = true;
                }
                else
                {
                    reviewItemList[i].InfinityImage.enabled = false;
                    
                }
                reviewItemList[i].gameObject.SetActive(true);
            }
        }
        else
        {
            imgClose.transform.localScale = Vector3.zero;
            imgClose.transform.DOScale(Vector3.one, 0.2f);
            reviewInfo.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).OnComplete(delegate ()
            {
                reviewInfo.gameObject.SetActive(false);
            });
        }
    }
    /// <summary>
    /// Detaches the bonus slot click handlers, including the one that SetInfoFirstTime attached to
    /// the last slot.
    /// </summary>
    private void RemoveListener()
    {
        for (int i = 0; i < bonusItemsList.Length; i++)
        {
            bonusItemsList[i].RemoveListener();
        }
    }
    /// <summary>
    /// For the first-time purchase kind no store call is made: a reward effect starts from each
    /// slot whose value is positive, passing OnReceived as its callback, and the popup hides at
    /// once. The other kinds start a store purchase whose result arrives through
    /// OnPurchaseCompleted or OnPurchaseFailed, and only while those handlers are subscribed.
    /// </summary>
    public void OnPurchase() // button buy onclick
    {
        switch (purchaseEnum)
        {
            case PurchaseEventPanelEnum.FirstTimePurchase:
                {
                    for (int i = 0; i < firstTimePurchase.Count; i++)
                    {
                        if (firstTimePurchase[i].Value > 0)
                        {
                            Singleton<MainMenuUIController>.Instance.MoveRewardEffect.ShowEffectShop(purcharseItems[i].transform.position, (ShopItemType)firstTimePurchase[i].Key, OnReceived);
                        }
                    }
                    UiElement.Hide(false);
                    break;
                }
            case PurchaseEventPanelEnum.SpecialOffer:
                {
                    InAppPurchasing.PurchaseWithId(specialOffer.packageId);
                    break;
                }
            case PurchaseEventPanelEnum.PiggyBank:
                {
                    if (SerializedSingleton<GameManager>.Instance.PiggyBankData != null)
                    {
                        InAppPurchasing.PurchaseWithId(SerializedSingleton<GameManager>.Instance.PiggyBankData.packageId);
                    }
                    break;
                }
        }
    }
    /// <summary>
    /// Records the paid price for any completed product, then chooses the branch from purchaseEnum
    /// rather than from the product that completed.
    /// </summary>
    private void OnPurchaseCompleted(IAPProduct product)
    {
        string h2 = Localization.Get("T_PUPC_SN");
        string h3 = "";
        SerializedSingleton<GameManager>.Instance.AddDollarPaidInGame(product.Price);
        switch (purchaseEnum)
        {
            case PurchaseEventPanelEnum.SpecialOffer:
                {
                    TrackingManager.TrackEvent(TrackingEvent.Special_Offer_Buy, TrackingParameter.Purchase_Product, specialOffer.packageId);
                    TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Special_Offer_Buy, TrackingParameter.Purchase_Product, specialOffer.packageId);
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.UserPayGroupProfile.SetUserPayDollarLastTime(specialOffer.Items);
                    // show message String ID: T_PUPC_SN/ D _1
                    //String Text: 	 $1 dollar, 2 heart and 3 hammer has been added to your account.
                    h3 = string.Format(Localization.Get("T_PUPC_D_1"), specialOffer.Name);
                    Singleton<MainMenuUIController>.Instance.MessagePurcharseUI.SetMessage(h2, h3, specialOffer.Items);
                    // Status 1 disables Buy and Claim the next time the special offer is shown,
                    // and the raised event carries IsPurcharseCompleteEvent set to true for its
                    // listeners.
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.SpecialOfferStatus = 1;
                    specialOfferEvent.IsPurcharseCompleteEvent = true;
                    buyButton.interactable = false;
                    EventManager.Instance.Raise(specialOfferEvent);
                    // Setting IsFirstTimePurchase unlocks the buy button of the first-time
                    // purchase panel; the piggy bank branch below does the same.
                    if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsFirstTimePurchase)
                    {
                        SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsFirstTimePurchase = true;
                    }
                    UiElement.Hide(false);
                    break;
                }
            case PurchaseEventPanelEnum.PiggyBank:
                {
                    // The banked amount is read before PurcharseCallBack runs, and that read value
                    // is what gets tracked, shown and recorded.
                    int currentPiggyDollar = SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank;
                    TrackingManager.TrackEvent(TrackingEvent.Piggy_Bank_Buy, TrackingParameter.Dollar, currentPiggyDollar);
                    TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Piggy_Bank_Buy, TrackingParameter.Dollar, currentPiggyDollar);
                    // show message String ID: T_PUPC_SN/ D _1
                    //String Text: 	 $1 dollar, 2 heart and 3 hammer has been added to your account.
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsEveryTimeBuy = false;
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.PurcharseCallBack();
                    h3 = string.Format(Localization.Get("T_PUPC_D_1"), SerializedSingleton<GameManager>.Instance.PiggyBankData.Name);
                    // The message and pay record get a single item with key 1 whose value is the
                    // banked amount, so 80 banked gives one pair with Key 1 and Value 80.
                    List<PairIntLong> itemList = new List<PairIntLong>();
                    PairIntLong item = new PairIntLong();
                    item.Key = 1;
                    item.Value = currentPiggyDollar;
                    itemList.Add(item);
                    Singleton<MainMenuUIController>.Instance.MessagePurcharseUI.SetMessage(h2, h3, itemList);
                    if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsFirstTimePurchase)
                    {
                        SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsFirstTimePurchase = true;
                    }
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.UserPayGroupProfile.SetUserPayDollarLastTime(itemList);
                    UiElement.Hide(false);
                    break;
                }
        }
    }
    /// <summary>
    /// Acts only for the first-time purchase kind. It adds each positive-value item to the profile
    /// with its reward effect, and plays the receive sound once whenever the list is non-empty. It
    /// then empties the list, so any later run before the next showing grants nothing, but still
    /// marks the claim and calls InitBonusFirstTimePurchase.
    /// </summary>
    private void OnReceived()
    {
        switch (purchaseEnum)
        {
            case PurchaseEventPanelEnum.FirstTimePurchase:
                {
                    // send for only first time purchase
                    TrackingManager.TrackEvent(TrackingEvent.First_Time_Purchase_Reward);
                    TrackingManager.UnityTracking.TrackEvent(TrackingEvent.First_Time_Purchase_Reward);
                    for (int i = 0; i < firstTimePurchase.Count; i++)
                    {
                        if (firstTimePurchase[i].Value > 0)
                        {
                            SerializedSingleton<GameManager>.Instance.PlayerProfile.AddItemBuyShop((int)firstTimePurchase[i].Key, (int)firstTimePurchase[i].Value);
                            Singleton<MainMenuUIController>.Instance.MoveRewardEffect.OnReceivedEffectShop((ShopItemType)firstTimePurchase[i].Key);
                        }
                    }
                    if (firstTimePurchase.Count > 0)
                    {
                        Singleton<SoundController>.Instance.PlayOneShot(SoundType.GoldReceive);
                    }
                    firstTimePurchase = new List<PairIntLong>();
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.IsFirstTimeClaimed = true;

                    SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.InitBonusFirstTimePurchase();
                    break;
                }
        }
    }

    /// <summary>
    /// Shows a failure message with an empty item list; the piggy bank body is a fixed English
    /// string rather than a localized key, and other kinds leave the body empty.
    /// </summary>
    private void OnPurchaseFailed(IAPProduct product)
    {
        string h2 = Localization.Get("T_PUPC_FN");
        string h3 = "";
        switch (purchaseEnum)
        {
            case PurchaseEventPanelEnum.SpecialOffer:
                {
                    h3 = string.Format(Localization.Get("T_PUPC_FD"), specialOffer.Name);
                    break;
                }
            case PurchaseEventPanelEnum.PiggyBank:
                {
                    h3 = string.Format("The purchase of product {0} has failed.", SerializedSingleton<GameManager>.Instance.PiggyBankData.Name);
                    break;
                }
        }
        Singleton<MainMenuUIController>.Instance.MessagePurcharseUI.SetMessage(h2, h3, new List<PairIntLong>(), false);
    }

    /// <summary>
    /// Paired with OnOutAnimationStart, which removes these same three handlers, so store results
    /// and cooldown updates reach this class only from the start of the in animation to the start
    /// of the out animation.
    /// </summary>
    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        InAppPurchasing.PurchaseCompleted += OnPurchaseCompleted;
        InAppPurchasing.PurchaseFailed += OnPurchaseFailed;
        EventManager.Instance.AddListener<PiggyBankEvent>(OnPiggyBankEvent);
    }

    /// <summary>
    /// Also restores all top bars, which IeShow narrowed to the bars for the offer kind, and hides
    /// both inner panels through CloseClick.
    /// </summary>
    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
        InAppPurchasing.PurchaseCompleted -= OnPurchaseCompleted;
        InAppPurchasing.PurchaseFailed -= OnPurchaseFailed;
        EventManager.Instance.RemoveListener<PiggyBankEvent>(OnPiggyBankEvent);
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideAllTopBar(true);
        CloseClick();
    }

    /// <summary>
    /// Hides both inner panels; called from Start and when the out animation starts, and IeShow
    /// shows the needed one again on the next showing.
    /// </summary>
    public void CloseClick()
    {
        piggyBankPanel.Hide(false);
        specialOfferFirsTimePurchasePanel.Hide(false);
    }
}
