/*
 * Runs the shop panel shown during a match. It offers one package and one single resource item,
 * and which catalogue entries it uses depends on how many extra-move purchases the caller reports.
 * ShowShop fills in prices, item icons and button handlers. Every buy button ends in OnPurchase,
 * which remembers the package and starts the store purchase. Purchase result handlers are attached
 * when the in-animation starts and removed when the out-animation starts, so results are handled
 * only in that window. A separate toggle previews the first-purchase bonus list loaded in Start,
 * and Close hides the panel and runs the callback passed to ShowShop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DoozyUI;
using CalreVex;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using ValtaRa.Utils;
using CodeStage.AntiCheat.ObscuredTypes;
using EasyMobile;

#region Shop
public class InGameShopUI : BaseUI
{
    [SerializeField] private ShopItemsUI shopItemDollar = default;
    [SerializeField] private ShopResourceUI shopResource = default;
    [SerializeField] private GameObject bonus1StPurchase = default;

    [SerializeField] private List<ShopItemsUI> shopItemUiList = default;

    [SerializeField] private Button btnBuyPack1;
    [SerializeField] private Button btnBuyPack2;

    [SerializeField] private Sprite spDollarVali;

    /// <summary>
    /// Callback supplied to ShowShop and run by Close; it is null when none was given.
    /// </summary>
    private System.Action finishAction;
    /// <summary>
    /// Package of the latest purchase attempt. It is kept so the failure message can name it,
    /// because the failure handler does not look the package up from the product.
    /// </summary>
    private IapPackageInfo itemsInfo;
    [SerializeField] private TextMeshProUGUI textPricePack1;
    [SerializeField] private TextMeshProUGUI textPricePack2;
    [SerializeField] private Transform imgTalk;

    private void Awake()
    {
        InAppPurchasing.InitializePurchasing();
    }


    /// <summary>
    /// Counts presses of the bonus preview button; its parity decides whether ShowReviewBonusItem
    /// opens or closes the preview.
    /// </summary>
    private int clickBonusItemCount = 0;
    [SerializeField] private PurcharseItemEvent[] reviewItemList;
    private List<PairIntLong> firstTimePurchase;

    private void Start()
    {
        // Starts empty so the preview loop draws nothing when no first-purchase bonus applies.
        firstTimePurchase = new List<PairIntLong>();
        
        if (GameManager.Instance.PlayerProfile.PiggyBankEventProfile.CheckAndShowBonusPopup())
        {
            // The profile's index selects which first-time purchase set supplies the bonus items
            // to preview.
            int index = (int)GameManager.Instance.PlayerProfile.PiggyBankEventProfile.FirstTimePurcharseIndex;
            firstTimePurchase = GameManager.Instance.timePurchaseData.firstTimePurchases[index].Items;
            
            bonus1StPurchase.SetActive(true);
        }
        else
        {
            bonus1StPurchase.SetActive(false);
        }
        imgTalk.gameObject.SetActive(false);
        reviewInfo.SetActive(false);
    }

    /// <summary>
    /// Waits half a second, then pops the speech image up from the zero scale set in
    /// OnInAnimationStart.
    /// </summary>
    private IEnumerator TalkImageAnimation()
    {
        yield return WaitUtils.Wait0p5Sec;
        imgTalk.DOScale(Vector3Utils.One, 0.25f).SetEase(Ease.OutBack);
    }

    private void AddListenerBtnBuy(Button btn, IapPackageInfo info)
    {
        // Clearing first keeps one handler per button when ShowShop runs again with another
        // package.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
            OnPurchase(info);
        });
    }


    public IEnumerator ShowShop(int moreMoveBuyCount, System.Action _finishAction = null)
    {
        yield return WaitUtils.WaitForFrame;
        finishAction = _finishAction;
        Singleton<BattleUIController>.Instance.TopUIPanel.ShowHideTopBarEnum(TopPanelEnum.PlayerLevelBar,
            TopPanelEnum.DollarBar);
        uIElement.Show(false);
        // Fewer than four extra-move purchases selects packages 2 and 7, otherwise 3 and 8. For
        // example, a count of 3 gives 2 and 7, and a count of 4 gives 3 and 8. The first of each
        // pair fills the package slot and the second fills the single item slot.
        if (moreMoveBuyCount < 4)
        {
            IapPackageInfo packageShop = GameManager.Instance.IapPackageInfoData.iapPackageInfos.Find(x => x.Id == 2);
            textPricePack2.text = IapUtils.GetPriceValue(packageShop.packageId, packageShop.Price.ToString());
            SetInfo1StPurchasePopup(packageShop);
            AddListenerBtnBuy(btnBuyPack2, packageShop);

            IapPackageInfo itemShop = GameManager.Instance.IapPackageInfoData.iapPackageInfos.Find(x => x.Id == 7);
            shopResource.SetInfoItem(itemShop, OnPurchase);

            // The first price label shows the single item's price, in addition to the price
            // shopResource writes into its own label.
            textPricePack1.text = IapUtils.GetPriceValue(itemShop.packageId, itemShop.Price.ToString());
        }
        else
        {
            IapPackageInfo packageShop = GameManager.Instance.IapPackageInfoData.iapPackageInfos.Find(x => x.Id == 3);
            textPricePack2.text = IapUtils.GetPriceValue(packageShop.packageId, packageShop.Price.ToString());
            SetInfo1StPurchasePopup(packageShop);
            AddListenerBtnBuy(btnBuyPack2, packageShop);

            IapPackageInfo itemShop = GameManager.Instance.IapPackageInfoData.iapPackageInfos.Find(x => x.Id == 8);
            shopResource.SetInfoItem(itemShop, OnPurchase);

            textPricePack1.text = IapUtils.GetPriceValue(itemShop.packageId, itemShop.Price.ToString());
        }
    }

    /// <summary>
    /// Fills one shopItemUiList entry per package item by position, so the list needs at least as
    /// many entries as the package has items. An item whose key is 1 is moved out of the list: its
    /// list entry is hidden and its amount is shown in shopItemDollar with the special-offer sprite
    /// instead.
    /// </summary>
    private void SetInfo1StPurchasePopup(IapPackageInfo packageShop)
    {
        for (int i = 0; i < packageShop.Items.Count; i++)
        {
            Sprite typeSprite =
                GameManager.Instance.SpriteCollection.shopItemTypeSprite[(ShopItemType) packageShop.Items[i].Key];
            shopItemUiList[i].SetInfo(typeSprite, packageShop.Items[i].Value, (ShopItemType) packageShop.Items[i].Key);

            if ((byte) packageShop.Items[i].Key == 1)
            {
                Sprite sprOveri =
                    GameManager.Instance.SpriteCollection.specialOfferDollarType[ShopPackageEnum.shop_nganh_vali];
                shopItemUiList[i].gameObject.SetActive(false);
                shopItemDollar.SetInfo(sprOveri, packageShop.Items[i].Value, (ShopItemType) packageShop.Items[i].Key);
            }
        }
    }

    /// <summary>
    /// Shared by both package buttons and the resource slot; results arrive through the handlers
    /// subscribed in OnInAnimationStart.
    /// </summary>
    private void OnPurchase(IapPackageInfo info)
    {
        itemsInfo = info;
        InAppPurchasing.PurchaseWithId(info.packageId);
    }

    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();

        // Zero scale hides the speech image until TalkImageAnimation scales it up.
        imgTalk.localScale = Vector3Utils.Zero;
        InAppPurchasing.PurchaseCompleted += OnPurchaseShopCompleted;
        InAppPurchasing.PurchaseFailed += OnPurchaseShopFailed;

        StartCoroutine(TalkImageAnimation());

        AnimatorControll.SetTrigger(AnimatorParameters.Talk);
    }

    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();

        InAppPurchasing.PurchaseCompleted -= OnPurchaseShopCompleted;
        InAppPurchasing.PurchaseFailed -= OnPurchaseShopFailed;
        Singleton<BattleUIController>.Instance.TopUIPanel.ShowHideAllTopBar(false);
    }

    public override void OnInAnimationFinish()
    {
        base.OnInAnimationFinish();
        imgTalk.gameObject.SetActive(true);
    }

    public override void OnOutAnimationFinish()
    {
        base.OnOutAnimationFinish();
        imgTalk.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Looks up the bought package by store product id. When it is found, records the payment with
    /// its items and shows a thank-you message listing them. The first-purchase flag and the paid
    /// amount are updated even when no package matches.
    /// </summary>
    private void OnPurchaseShopCompleted(IAPProduct product)
    {
        TrackingManager.TrackEvent(TrackingEvent.Event_IAP,
            TrackingParameter.Purchase_Product, product.Name,
            TrackingParameter.Buy_Place, TrackingParameter.Match3_Shop);
        IapPackageInfo purchased =
            GameManager.Instance.IapPackageInfoData.iapPackageInfos.Find(x => x.packageId == product.Id);
        if (purchased != null)
        {
            GameManager.Instance.PlayerProfile.UserPayGroupProfile.SetUserPayDollarLastTime(purchased.Items);
            string thank = Localization.Get("T_PUPC_SN");
            string message = String.Format(Localization.Get("T_PUPC_D_1"), Localization.Get(purchased.Name));
            Singleton<BattleUIController>.Instance.MessagePanel.SetMessage(thank, message, purchased.Items,
                true);
        }

        if (!(bool) GameManager.Instance.PlayerProfile.PiggyBankEventProfile.IsFirstTimePurchase)
        {
            GameManager.Instance.PlayerProfile.PiggyBankEventProfile.IsFirstTimePurchase = true;
        }

        GameManager.Instance.AddDollarPaidInGame(product.Price);
    }

    private void OnPurchaseShopFailed(IAPProduct product)
    {
        // In the event of a failed purchase, display a message to the player about what happened
        string thank = Localization.Get("T_PUPC_FN");
        // Names the package stored by OnPurchase, so the message reflects the last buy button
        // pressed in this panel.
        string message = String.Format(Localization.Get("T_PUPC_FD"), Localization.Get(itemsInfo.Name));
        Singleton<BattleUIController>.Instance.MessagePanel.SetMessage(thank, message, new List<PairIntLong>(),false);
    }


    [SerializeField] private GameObject reviewInfo;
    [SerializeField] private Image imgClose;


    /// <summary>
    /// Odd presses open the preview and even presses close it: the first press opens, the second
    /// closes, the third opens again. Opening shrinks the close image away and pops the preview in.
    /// Closing reverses both and deactivates the preview once its shrink finishes.
    /// </summary>
    public void ShowReviewBonusItem()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        clickBonusItemCount++;
        if (clickBonusItemCount % 2 == 1)
        {
            imgClose.transform.localScale = Vector3Utils.One;
            imgClose.transform.DOScale(Vector3Utils.Zero, .3f);
            reviewInfo.gameObject.SetActive(true);
            reviewInfo.transform.localScale = Vector3Utils.Zero;
            reviewInfo.transform.DOScale(Vector3Utils.One, .2f).SetEase(Ease.OutBack);

            // Sets per-entry visuals after SetInfo. The cross image is turned off and font
            // material slot 7 is applied, then overridden by key. Key 1 hides the background and
            // uses material slot 5, key 9 hides the background, and key 11 shows the infinity
            // image, sets the value alone and turns the cross back on.
            void ResetCross(int index)
            {
                reviewItemList[index].CrossImage.enabled = false;
                reviewItemList[index].ValueText.fontMaterial =
                    Localization.Instance.languagesFonts[0].material[7];
                if (firstTimePurchase[index].Key == 1)
                {
                    reviewItemList[index].BgImage.enabled = false;
                    reviewItemList[index].ValueText.fontMaterial =
                        Localization.Instance.languagesFonts[0].material[5];
                }

                if (firstTimePurchase[index].Key == 9)
                {
                    reviewItemList[index].BgImage.enabled = false;
                }


                if (firstTimePurchase[index].Key == 11)
                {
                    reviewItemList[index].InfinityImage.enabled = true;
                    reviewItemList[index].SetInfo(firstTimePurchase[index].Value);
                    reviewItemList[index].CrossImage.enabled = true;
                }
                else
                {
                    reviewItemList[index].InfinityImage.enabled = false;
                }
            }
            
            // Entries are matched to bonus items by index, so reviewItemList needs at least
            // firstTimePurchase.Count entries.
            for (int i = 0; i < firstTimePurchase.Count; i++)
            {
                reviewItemList[i].SetInfo(firstTimePurchase[i].Key, firstTimePurchase[i].Value);
                ResetCross(i);

                reviewItemList[i].gameObject.SetActive(true);
            }
        }
        else
        {
            imgClose.transform.localScale = Vector3Utils.Zero;
            imgClose.transform.DOScale(Vector3Utils.One, .2f);
            reviewInfo.transform.DOScale(Vector3Utils.Zero, .2f).SetEase(Ease.InBack).OnComplete(() =>
            {
                reviewInfo.gameObject.SetActive(false);
            });
        }
    }
    
    /// <summary>
    /// Hides the panel, then runs the callback given to ShowShop if there is one.
    /// </summary>
    public void Close()
    {
        uIElement.Hide(false);
        finishAction?.Invoke();
    }
}
#endregion
