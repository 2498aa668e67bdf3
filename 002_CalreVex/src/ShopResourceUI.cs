/*
 * Builds the main-menu shop, which has a package tab and a resource tab, along with the row and
 * slot components those tabs fill. Type 1 packages appear in a loop list whose ShopItemsUI rows
 * are produced by OnGetItemByIndex, and type 2 packages fill fixed ShopResourceUI slots in
 * catalogue order. Every buy button calls back into ShopUI.OnPurchase. Results are handled only
 * between the start of the in-animation and the start of the out-animation. isShowPackageAtStart
 * picks the tab shown on opening; ShowResourceShop clears it so the resource tab opens and the
 * finish callback runs on close.
 */
using CalreVex;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SuperScrollView;
using DG.Tweening;
using DoozyUI;
using EasyMobile;
using Polyglot;
using TMPro;
using UnityEngine.Purchasing;
using ValtaRa.Utils;


#region ITEM
/// <summary>
/// Displays one package or item, filled by one of two SetInfo overloads: either a bare icon and
/// count, or a full package card with its buy button.
/// </summary>
public class ShopItemsUI : MonoBehaviour
{
    [SerializeField] private Image iconPackage;
    [SerializeField] private LocalizedTextMeshProUGUI packageName;
    [SerializeField] private TextMeshProUGUI textPrice;
    [SerializeField] private Image[] itemSprite;
    [SerializeField] private TextMeshProUGUI[] itemValue;
    [SerializeField] private GameObject[] itemObj;

    [SerializeField] private Button priceIap;
    [SerializeField] private Image iconMoney;
    [SerializeField] private Image iconItem;
    [SerializeField] private TextMeshProUGUI txtPrice;
    [SerializeField] private CanvasGroup canvasGroup;

    public CanvasGroup CanvasGroup => canvasGroup;

    /// <summary>
    /// Shows an icon and an amount. For any type other than Dollar the amount is prefixed with x,
    /// so 5 becomes "x5"; a Dollar item leaves the text as it was.
    /// </summary>
    public void SetInfo(Sprite img, long number, ShopItemType type)
    {
        iconItem.sprite = img;

        if (type != ShopItemType.Dollar)
        {
            txtPrice.text = "x" + number;
        }
    }

    /// <summary>
    /// Fills a package card. The icon is chosen by the package Id, the name is set as a
    /// localization key, and the price text is built by IapUtils from the product id and catalogue
    /// price. The null checks let a prefab omit the name and the money icon.
    /// </summary>
    public void SetInfo(IapPackageInfo info, Action<IapPackageInfo> iapPurchare, int index)
    {
        iconPackage.sprite = GameManager.Instance.SpriteCollection.shopPackageSprite[(ShopPackageEnum) info.Id];
        if (packageName != null)
        {
            packageName.Key = info.Name;
        }

        textPrice.text = IapUtils.GetPriceValue(info.packageId, info.Price.ToString());

        if (iconMoney != null)
        {
            iconMoney.sprite = GameManager.Instance.SpriteCollection.moneySprite[MoneyType.Dollar];
        }

        // Activates one slot per package item by position, so the three slot arrays need at least
        // info.Items.Count elements; slots past that count are left as they were.
        for (int i = 0; i < info.Items.Count; i++)
        {
            PairIntLong pair = info.Items[i];
            itemSprite[i].sprite = GameManager.Instance.SpriteCollection.shopItemTypeSprite[(ShopItemType)pair.Key];
            itemValue[i].text = string.Format("{0}", pair.Value);
            itemObj[i].SetActive(true);
        }

        // Clearing first keeps a single handler when the same row is filled again with another
        // package.
        priceIap.onClick.RemoveAllListeners();
        priceIap.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
            iapPurchare(info);
        });
    }
}

#endregion

#region RESOURCE

/// <summary>
/// Represents one purchasable resource slot with an icon, price, quantity and buy button; its
/// CanvasGroup is what ShopUI fades and scales.
/// </summary>
public class ShopResourceUI : MonoBehaviour
{
    [SerializeField] private Image iconItems;
    [SerializeField] private TextMeshProUGUI textValue;
    [SerializeField] private Button buttonsIap;
    [SerializeField] private Image iconMoney;
    [SerializeField] private TextMeshProUGUI quantity;
    [SerializeField] private CanvasGroup canvasGroup;
    public CanvasGroup CanvasGroup => canvasGroup;

    /// <summary>
    /// Used by the main-menu resource tab. The quantity is the first item's value, so info.Items
    /// must not be empty. The icon comes from shopPackageSprite, keyed by the package Id.
    /// </summary>
    public void SetInfo(IapPackageInfo info, Action<IapPackageInfo> iapPurchare)
    {
        PairIntLong pair = info.Items[0];

        iconItems.sprite = GameManager.Instance.SpriteCollection.shopPackageSprite[(ShopPackageEnum) info.Id];

        textValue.text = IapUtils.GetPriceValue(info.packageId, info.Price.ToString());

        if (iconMoney != null)
        {
            iconMoney.sprite = GameManager.Instance.SpriteCollection.moneySprite[MoneyType.Dollar];
        }

        quantity.text = string.Format("{0}", pair.Value);

        buttonsIap.onClick.RemoveAllListeners();
        buttonsIap.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
            iapPurchare(info);
        });
    }


    /// <summary>
    /// Works like SetInfo, but takes the icon from the special-offer sprite set and leaves the
    /// money icon untouched; the in-game shop calls it.
    /// </summary>
    public void SetInfoItem(IapPackageInfo info, Action<IapPackageInfo> iapPurchare)
    {
        PairIntLong pair = info.Items[0];

        iconItems.sprite = GameManager.Instance.SpriteCollection.specialOfferDollarType[(ShopPackageEnum) info.Id];
        textValue.text = IapUtils.GetPriceValue(info.packageId, info.Price.ToString());

        quantity.text = string.Format("{0}", pair.Value);

        buttonsIap.onClick.RemoveAllListeners();
        buttonsIap.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
            iapPurchare(info);
        });
    }
}

#endregion

#region Shop

public class ShopUI : BaseUI
{
    [SerializeField] private ShopResourceUI[] shopResources;
    [SerializeField] private UIElement packagePanel;
    [SerializeField] private LoopListView2 mLoopListView;
    [SerializeField] private UIElement resourcePanel;
    [SerializeField] private GameObject packageBackground;
    [SerializeField] private GameObject resourceBackground;
    [SerializeField] private TextMeshProUGUI packageText;
    [SerializeField] private TextMeshProUGUI resourceText;
    /// <summary>
    /// When true, the package tab opens. ShowResourceShop clears it, and OnOutAnimationStart sets
    /// it back.
    /// </summary>
    private bool isShowPackageAtStart = true;
    private IapPackageInfo itemsInfo;
    private byte isCloseApp;
    private WaitForSeconds waitForSeconds;
    private Color32 colorShadow;
    private Color32 colorDefault;
    private System.Action finishAction;
    /// <summary>
    /// Number of type 1 packages, set when the list is built; zero means the list has not been
    /// initialized yet.
    /// </summary>
    private int packageCount;

    /// <summary>
    /// Initializes purchasing, caches the tab colors and fills both tabs, then hides both panels so
    /// OnInAnimationStart decides which one appears.
    /// </summary>
    private void Start()
    {
        InAppPurchasing.InitializePurchasing();
        waitForSeconds = WaitUtils.Wait0p1Sec;
        colorShadow = new Color32(197, 119, 13, 255);
        colorDefault = new Color32(255, 238, 86, 255);

        LoadPackageShop();
        LoadRescourceShop();

        packagePanel.Hide(false);
        resourcePanel.Hide(false);
    }

    /// <summary>
    /// Gives the chosen tab label the default color and the other the shadow color, and swaps the
    /// backgrounds. It also records the active tab in tabPackage and tabResource, which ShowPackage
    /// and ShowResource read to ignore repeat presses.
    /// </summary>
    private void ChangeTextColor(bool isPackage)
    {
        if (isPackage)
        {
            packageText.color = colorDefault;
            resourceText.color = colorShadow;
            resourceBackground.SetActive(false);
            packageBackground.SetActive(true);
            tabPackage = true;
            tabResource = false;
        }
        else
        {
            packageText.color = colorShadow;
            resourceText.color = colorDefault;
            resourceBackground.SetActive(true);
            packageBackground.SetActive(false);
            tabPackage = false;
            tabResource = true;
        }
    }


    private bool tabPackage = false;
    private bool tabResource = false;

    /// <summary>
    /// Does nothing when the package tab is already active. Otherwise it hides the resource panel
    /// and instantly resets every resource slot to transparent at 0.8 scale, so switching back can
    /// animate them in. It then shows the package list after a short wait.
    /// </summary>
    public void ShowPackage()
    {
        if (tabPackage)
        {
            return;
        }

        UIManager.HideUiElement("ResourceShop", "Match3");
        for (int i = 0; i < shopResources.Length; i++)
        {
            shopResources[i].CanvasGroup.DOFade(0, 0);
            shopResources[i].CanvasGroup.transform.DOScale(0.8f, 0);
        }

        StartCoroutine(ShowUiElementPackage());
        ChangeTextColor(true);
    }

    public void ShowResource()
    {
        // Scrolls the package list to its first item even when the resource tab is already active.
        mLoopListView.MovePanelToItemIndex(0, 0);
        if (tabResource)
        {
            return;
        }

        packagePanel.Hide(false);
        StartCoroutine(ShowUiElementResource());
        ChangeTextColor(false);
    }

    /// <summary>
    /// Builds the list on first use and afterwards only refreshes the rows on screen. While
    /// packageCount is 0, including when the catalogue has no type 1 package, each call builds the
    /// list again.
    /// </summary>
    public void LoadPackageShop()
    {
        if (packageCount == 0)
        {
            CreateListPackageShopItem();
        }
        else
        {
            mLoopListView.RefreshAllShownItemWithFirstIndex(0);
            mLoopListView.RefreshAllShownItem();
        }

        ExLoopListView2.OnBeginShowItem(mLoopListView, false);
    }

    private void CreateListPackageShopItem()
    {
        int type = 1;
        packageCount =
            GameManager.Instance.IapPackageInfoData.iapPackageInfos.Where(x => x.PackageType == type)
                .Count();
        mLoopListView.InitListView(packageCount, OnGetItemByIndex);
    }

    /// <summary>
    /// Row factory for the loop list. It returns null for indexes outside 0 to packageCount-1 or
    /// without data; otherwise it takes a PackageShopItem row and fills it for that package.
    /// </summary>
    private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        if (index < 0 || index >= packageCount)
        {
            return null;
        }

        IapPackageInfo itemData = GetShopPackageItemDataByIndex(index);
        if (itemData == null)
            return null;

        LoopListViewItem2 item = listView.NewListViewItem("PackageShopItem");

        ShopItemsUI ShopPackageItem = item.GetComponent<ShopItemsUI>();
        ShopPackageItem.SetInfo(itemData, OnPurchase, index);

        return item;
    }

    /// <summary>
    /// Filters the catalogue again on every call and takes the index-th type 1 package, so the
    /// order follows the catalogue list.
    /// </summary>
    private IapPackageInfo GetShopPackageItemDataByIndex(int index)
    {
        if (index < 0 || index >= packageCount)
        {
            return null;
        }

        int type = 1;
        return GameManager.Instance.IapPackageInfoData.iapPackageInfos.Where(x => x.PackageType == type)
            .ElementAt(index);
    }

    /// <summary>
    /// Gives slot i the i-th type 2 package, so shopResources needs at least as many slots as there
    /// are such packages; extra slots are not changed here. Zero-duration tweens set each filled
    /// slot to transparent at 0.8 scale at once, ready for ShowUiElementResource.
    /// </summary>
    public void LoadRescourceShop()
    {
        int type = 2;
        IapPackageInfo[] resourceItem = GameManager.Instance.IapPackageInfoData.iapPackageInfos.Where(x => x.PackageType == type)
            .ToArray();
        for (int i = 0; i < resourceItem.Length; i++)
        {
            shopResources[i].SetInfo(resourceItem[i], OnPurchase);
            shopResources[i].gameObject.SetActive(true);
            shopResources[i].CanvasGroup.DOFade(0, 0);
            shopResources[i].CanvasGroup.transform.DOScale(0.8f, 0);
        }
    }


    /// <summary>
    /// Opens the shop on the resource tab and stores a callback that OnOutAnimationStart runs when
    /// the shop closes.
    /// </summary>
    public void ShowResourceShop(Action _finishAction = null)
    {
        finishAction = _finishAction;

        isShowPackageAtStart = false;
        UIManager.ShowUiElement("Shop", "Match3");
    }

    /// <summary>
    /// After a short wait, shows the resource panel and animates every slot to full opacity and
    /// scale. Each slot is delayed by (i % 3) * 0.1 s: slots 0 and 3 start at once, 1 and 4 after
    /// 0.1 s, and 2 and 5 after 0.2 s.
    /// </summary>
    private IEnumerator ShowUiElementResource()
    {
        yield return waitForSeconds;
        UIManager.ShowUiElement("ResourceShop", "Match3");

        for (int i = 0; i < shopResources.Length; i++)
        {
            shopResources[i].CanvasGroup.DOFade(1, 0.4f).SetDelay((i % 3) * 0.1f).SetEase(Ease.OutBack);
            shopResources[i].CanvasGroup.transform.DOScale(1, 0.3f).SetDelay((i % 3) * 0.1f).SetEase(Ease.OutBack);
        }
    }

    private IEnumerator ShowUiElementPackage()
    {
        mLoopListView.RefreshAllShownItemWithFirstIndex(0);
        mLoopListView.RefreshAllShownItem();
        yield return waitForSeconds;
        ExLoopListView2.OnBeginShowItem(mLoopListView, false);
        UIManager.ShowUiElement("PackageShop", "Match3");
    }


    public void ShowPackageShop()
    {
        resourcePanel.Hide(false);
        UIManager.HideUiElement("ResourceShop", "Match3");

        StartCoroutine(ShowUiElementPackage());
    }

    /// <summary>
    /// Records the package for the failure message, then starts the store purchase only when
    /// purchasing is initialized. Otherwise nothing is bought and no result handler runs.
    /// </summary>
    private void OnPurchase(IapPackageInfo info)
    {
        itemsInfo = info;
        if (InAppPurchasing.IsInitialized())
        {
            InAppPurchasing.PurchaseWithId(info.packageId);
        }
    }

    /// <summary>
    /// Looks up the bought package by product id. When it is found, records the payment and shows a
    /// thank-you message with its items in the main-menu purchase popup. The first-purchase flag
    /// and the paid amount update even without a match.
    /// </summary>
    private void OnPurchaseShopCompleted(IAPProduct product)
    {
      
        TrackingManager.TrackEvent(TrackingEvent.Event_IAP,
            TrackingParameter.Purchase_Product, product.Name,
            TrackingParameter.Buy_Place, TrackingParameter.MainMenu_Shop);
       
        IapPackageInfo purchased =
            GameManager.Instance.IapPackageInfoData.iapPackageInfos.Find(x => x.packageId == product.Id);
        if (purchased != null)
        {
            GameManager.Instance.PlayerProfile.UserPayGroupProfile.SetUserPayDollarLastTime(purchased.Items);

            string thank = Localization.Get("T_PUPC_SN");
            string message = String.Format(Localization.Get("T_PUPC_D_1"), Localization.Get(purchased.Name));
            Singleton<MainMenuUIController>.Instance.MessagePurcharseUI.SetMessage(thank, message, purchased.Items, true);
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
        ShowMessageFailed();
    }

    private void ShowMessageFailed()
    {
        string thank = Localization.Get("T_PUPC_FN");
        // Names the package remembered by OnPurchase, because the failure handler does not look it
        // up from the product.
        string message = String.Format(Localization.Get("T_PUPC_FD"), Localization.Get(itemsInfo.Name));
        Singleton<MainMenuUIController>.Instance.MessagePurcharseUI.SetMessage(thank, message, new List<PairIntLong>(),
            false);
    }


    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideTopBarEnum(TopPanelEnum.PlayerLevelBar,
            TopPanelEnum.DollarBar);
        InAppPurchasing.PurchaseCompleted += OnPurchaseShopCompleted;
        InAppPurchasing.PurchaseFailed += OnPurchaseShopFailed;

        TrackingManager.UnityTracking.ScreenVisitTrackEvent(TrackingScreen.Screen_Shop);
        TrackingManager.TrackScreen(TrackingScreen.Screen_Shop);
        
        LoadRescourceShop();
        // Both tabs are refilled every time the shop opens, before the chosen tab is shown.
        LoadPackageShop();
        
        if (isShowPackageAtStart)
        {
            UIManager.ShowUiElement("PackageShop", "Match3");
            UIManager.HideUiElement("ResourceShop", "Match3", true);
            ChangeTextColor(true);
        }
        else
        {
            // Clearing the flag first stops ShowResource's guard from skipping, since a previous
            // visit may have left the resource tab marked active.
            tabResource = false;
            ShowResource();
            UIManager.HideUiElement("PackageShop", "Match3", true);
            UIManager.ShowUiElement("ResourceShop", "Match3");
            ChangeTextColor(false);
            
        }
        
        packageText.gameObject.SetActive(true);
        resourceText.gameObject.SetActive(true);
    }

    public override void OnOutAnimationStart()
    {
        if (!InAppPurchasing.IsInitialized())
        {
            InAppPurchasing.InitializePurchasing();
        }

        InAppPurchasing.PurchaseCompleted -= OnPurchaseShopCompleted;
        InAppPurchasing.PurchaseFailed -= OnPurchaseShopFailed;

        resourcePanel.Hide(false);
        packagePanel.Hide(false);

        // The callback runs only when the shop was opened through ShowResourceShop; resetting the
        // flag afterwards makes the next plain opening show packages.
        if (!isShowPackageAtStart)
        {
            finishAction?.Invoke();
        }

        isShowPackageAtStart = true;
        UIManager.HideUiElement("ResourceShop", "Match3");
        UIManager.HideUiElement("PackageShop", "Match3");


        TrackingManager.TrackScreen(TrackingScreen.Screen_MainMenu);
        TrackingManager.UnityTracking.ScreenVisitTrackEvent(TrackingScreen.Screen_MainMenu);

        base.OnOutAnimationStart();
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideAllTopBar(true);
    }

   
}
#endregion
