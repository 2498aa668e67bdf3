/*
 * Drives one booster slot: SetInfo sets the icon and starting state from the owned count,
 * OnBoosterChosen switches between selected and not selected, and UpdateStateUI turns the state
 * into visibility of the count badge, tick and plus marker. An empty slot instead opens a
 * fast-purchase popup. Before opening it, ShowFasPurchase hides PreBattlePanel and pushes a
 * navigation history entry. The popup and shop callbacks later pop that entry to hide the popup
 * and then, after a wait, show PreBattlePanel again.
 */
using DG.Tweening;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// ReSharper disable once CheckNamespace
public class AutoBoosterItemUI : MonoBehaviour {

    [SerializeField]
    private Image iconImg;
    [SerializeField]
    private TextMeshProUGUI countTxt;
    [SerializeField]
    private Image tickImg;
    [SerializeField]
    private GameObject countBg;
    [SerializeField]
    private GameObject plus;

    public CalreVex.AutoBoosterStatus Status { get; set; }
    public CalreVex.BoosterGifType BoosterType { get; set; }

    public void SetInfo(int boosterType, int count) {
        // The int passes through byte before becoming the enum, so only its low 8 bits count: 257
        // maps the same as 1.
        BoosterType = (CalreVex.BoosterGifType) (byte) boosterType;
        iconImg.sprite =
            GameManager.Instance.SpriteCollection.boosterGifSprites[(CalreVex.BoosterGifType) (byte) boosterType];
        countTxt.text = count.ToString();
        // A count of zero or below gives None, which shows the plus marker in place of the count;
        // a positive count starts as NotUse, never as Used.
        if (count <= 0) {
            Status = CalreVex.AutoBoosterStatus.None;
        }
        else {
            Status = CalreVex.AutoBoosterStatus.NotUse;
        }
        UpdateStateUI();
    }

    void UpdateStateUI() {
        // Each handled state shows exactly one of badge, tick or plus; a Status outside these
        // three cases leaves visibility as it was.
        switch (Status) {
            case CalreVex.AutoBoosterStatus.None:
                countBg.gameObject.SetActive(false);
                tickImg.gameObject.SetActive(false);
                plus.SetActive(true);
                break;
            case CalreVex.AutoBoosterStatus.NotUse:
                countBg.gameObject.SetActive(true);
                tickImg.gameObject.SetActive(false);
                plus.SetActive(false);
                break;
            case CalreVex.AutoBoosterStatus.Used:
                countBg.gameObject.SetActive(false);
                tickImg.gameObject.SetActive(true);
                plus.SetActive(false);
                break;
        }

    }

    public void OnBoosterChosen() {
        switch (Status) {
            // Status stays None here; in this class the count text and state change again only
            // when SetInfo runs.
            case CalreVex.AutoBoosterStatus.None:
                Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
                ShowFasPurchase();
                break;
            case CalreVex.AutoBoosterStatus.NotUse:
                Singleton<SoundController>.Instance.PlayOneShot(SoundType.DoJob);
                // NotUse and Used flip into each other, so tapping a stocked slot twice returns it
                // to unselected.
                Status = CalreVex.AutoBoosterStatus.Used;
                break;
            case CalreVex.AutoBoosterStatus.Used:
                Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
                Status = CalreVex.AutoBoosterStatus.NotUse;
                break;
        }
        UpdateStateUI();
    }

    CalreVex.ShopItemType GetShopType() {
        // Booster types without a case keep None, which makes ShowFasPurchase return before
        // touching any UI.
        var shopType = CalreVex.ShopItemType.None;
        switch (BoosterType) {
            case CalreVex.BoosterGifType.RainbowBall:
                shopType = CalreVex.ShopItemType.Rainbow;
                break;
            case CalreVex.BoosterGifType.TwoBomb:
                shopType = CalreVex.ShopItemType.TwoBomb;
                break;
            case CalreVex.BoosterGifType.RainbowBallBomb:
                shopType = CalreVex.ShopItemType.RainbowBomb;
                break;
        }
        return shopType;
    }

    void ShowFasPurchase() {
        var shopType = GetShopType();
        if(CalreVex.ShopItemType.None == shopType)
            return;
        
        var fastPurchaseInfo = GameManager.Instance.FastPurchaseInfoData.GetFastPurchaseInfo(shopType, CalreVex.MoneyType.None);
        if(fastPurchaseInfo == null)
            return;

        // The history entry is pushed before the popup opens, so the callbacks below find it as
        // the last item: its hide list removes PopupFastPurchase and its show list restores
        // PreBattlePanel.
        UIManager.HideUiElement("PreBattlePanel", "Match3");
        NavigationPointerData popUpFastPurchaseData = new NavigationPointerData();
        popUpFastPurchaseData.hide.Add(new NavigationPointer("Match3", "PopupFastPurchase"));
        popUpFastPurchaseData.show.Add(new NavigationPointer("Match3", "PreBattlePanel"));
        UINavigation.AddItemToHistory(popUpFastPurchaseData);

        StartCoroutine(ShowPopupFastPurchasre(fastPurchaseInfo));
    }

    System.Collections.IEnumerator ShowPopupFastPurchasre(FastPurchaseInfo purchaseInfo)
    {
        yield return WaitUtils.Wait0p3Sec;
        // currentScene picks which controller owns the popup; PopUpFastPurchaseCallback is passed
        // as both the second and fourth arguments.
        if (GameManager.Instance.currentScene == 3)
        {
            Singleton<MainMenuUIController>.Instance.PopupFastPurchaseUI.SetInfo(purchaseInfo,PopUpFastPurchaseCallback,GotoShop,PopUpFastPurchaseCallback);
        }
        else
        {
           
            Singleton<BattleUIController>.Instance.FastPurchasePanel.SetInfo(purchaseInfo, PopUpFastPurchaseCallback,GotoShop, PopUpFastPurchaseCallback);
        }
    }
    void PopUpFastPurchaseCallback()
    {
        // Pops the entry pushed in ShowFasPurchase; its hide list is applied at once, while
        // ShowNavigation applies the show list only after WaitUtils.Wait0p3Sec.
        var last = UINavigation.GetLastItemFromNavigationHistory(true);
        UINavigation.Hide(last.hide);
        StartCoroutine(ShowNavigation(last));
    }

    System.Collections.IEnumerator ShowNavigation(NavigationPointerData data)
    {
        yield return WaitUtils.Wait0p3Sec;
        UINavigation.Show(data.show);
    }
    void GotoShop()
    {
        // Same scene test as ShowPopupFastPurchasre; both shop paths receive PrebattleCallback.
        if (GameManager.Instance.currentScene == 3)
        {
            Singleton<MainMenuUIController>.Instance.ShopPanel.ShowResourceShop(PrebattleCallback);
        }
        else
            Singleton<BattleUIController>.Instance.ShowInGameShop(PrebattleCallback, 4);
    }
    void PrebattleCallback()
    {
        // Same steps as PopUpFastPurchaseCallback, so the history entry is popped whether the flow
        // ends in the popup or in the shop.
        var last = UINavigation.GetLastItemFromNavigationHistory(true);
        UINavigation.Hide(last.hide);
        StartCoroutine(ShowNavigation(last));
    }
}
