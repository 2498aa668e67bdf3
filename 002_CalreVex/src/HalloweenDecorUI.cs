/*
 * Runs the decor event screen: item rows built from the classified Halloween decor data, silver
 * balance and event time updated from EventManager events, and a chooser panel for the selected
 * row. Other UI reaches its child panels through the public properties. Start shows the balance
 * and the decor panel, builds the rows and then marks owned rows, in that order because the
 * marking indexes itemUIList by item position. Selecting a row stores its index and player item,
 * and buying then leads to the decoration selection flow, a silver notification or an unlock
 * popup.
 */
using System.Collections;
using System.Collections.Generic;
using DoozyUI;
using CalreVex;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HalloweenDecorUI : BaseUI
{
    [SerializeField] private TextMeshProUGUI txtEventTime;
    [SerializeField] private TextMeshProUGUI txtHalloweenCoin;
    [SerializeField] private GameObject rewardPanel;
    [SerializeField] private GameObject decorPanel;

    [SerializeField] private RewardUI rewardUI;

    [SerializeField] private GiftRewardUI giftRewardUI;

    [SerializeField] private List<DecorItemUI> itemUIList;
    [SerializeField] private Transform contentItemList;

    [SerializeField] private UIButton useButton;
    [SerializeField] private GameObject chosePanel;
    [SerializeField] private TextMeshProUGUI itemNameTxt;
    [SerializeField] private LocalizedTextMeshProUGUI useButtonTxt;

    private List<DecorItemInfo> decorItemList;
    private PlayerDecorItem playerDecorItem;

    private int slotQuantity;
    /// <summary>
    /// -1 means no row is selected. The value is set through the row callback.
    /// </summary>
    private int selectedIndex = -1;
    [SerializeField] private GameObject timeBar;
    [SerializeField] private GameObject decoritemListView;
    [SerializeField] private GameObject pumkilCoinBar;
    [SerializeField] private LocalizedTextMeshProUGUI txtFinishHalloween;
    /// <summary>
    /// Read through MainMenuUIController by GiftRewardUI and RewardUI to switch between the decor
    /// and reward panels.
    /// </summary>
    public GiftRewardUI GiftRewardUI => giftRewardUI;

    public RewardUI RewardUI => rewardUI;

    public GameObject RewardPanel => rewardPanel;

    public GameObject DecorPanel => decorPanel;


    public PlayerDecorItem PlayerDecorItem => playerDecorItem;

    /// <summary>
    /// Paired with OnDisable, so the labels follow events only while the panel is enabled.
    /// </summary>
    private void OnEnable()
    {
        EventManager.Instance.AddListener<HalloweenEventTime>(HalloweenEventTimeCallback);
        EventManager.Instance.AddListener<HalloweenSilverChange>(HalloweenSilverChangeCallback);
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<HalloweenEventTime>(HalloweenEventTimeCallback);
        EventManager.Instance.RemoveListener<HalloweenSilverChange>(HalloweenSilverChangeCallback);
    }

    private void HalloweenSilverChangeCallback(HalloweenSilverChange e)
    {
        txtHalloweenCoin.text = e.Silver.ToString();
    }

    void Start()
    {
        txtHalloweenCoin.text = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorHalloweenEventProfile.HalloweenSilver.ToString();
        rewardPanel.SetActive(false);
        DecorPanel.SetActive(true);
        LoadDataDecorItem();
        RefeshUIInit();
    }

    /// <summary>
    /// The row count comes from the player's Halloween decor dictionary, while item data is read
    /// from DecorItemList by the same index, so the list needs at least that many entries. Existing
    /// rows are reused, extra rows are cloned from the first one under the content, and surplus
    /// rows are hidden. With 3 rows and 5 items, two clones are added; with 2 items, row 2 is
    /// hidden.
    /// </summary>
    private void LoadDataDecorItem()
    {
        var len = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.HalloweenDecorItemDict.Count;
        decorItemList = SerializedSingleton<GameManager>.Instance.ClassifiedHalloweenDecorItemData.DecorItemList;
        for (var i = 0; i < len; i++)
        {
            DecorItemUI itemUI;
            if (i < itemUIList.Count)
            {
                itemUI = itemUIList[i];
            }
            else
            {
                itemUI = Instantiate(itemUIList[0], contentItemList);
                itemUIList.Add(itemUI);
            }

            var itemInfo = SerializedSingleton<GameManager>.Instance.ClassifiedHalloweenDecorItemData.DecorItemList[i];
            // Each row gets its list index, which comes back through OnItemPreview.
            itemUI.SetInfo(itemInfo, i,OnItemPreview);
        }

        if (len < itemUIList.Count)
        {
            for (int i = len; i < itemUIList.Count; i++)
            {
                itemUIList[i].gameObject.SetActive(false);
            }
        }
    }


    private void HalloweenEventTimeCallback(HalloweenEventTime e)
    {
        txtEventTime.text = e.CurrentEventTime;
    }

    private void OnItemPreview(int newSelectIndex)
    {
        selectedIndex = newSelectIndex;
        ShowSelectedItemInfo();
    }

    #region Setup

    /// <summary>
    /// A used item hides the chooser. Otherwise the chooser shows the localized name, and the
    /// button key changes only when the item has an event price, so for other items the label keeps
    /// whatever key it had.
    /// </summary>
    private void ShowSelectedItemInfo()
    {
        playerDecorItem = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.HalloweenDecorItemDict[decorItemList[selectedIndex].Id];
        if (selectedIndex < 0)
        {
            chosePanel.SetActive(false);
            return;
        }

        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.HalloweenDecorItemDict[playerDecorItem.BaseInfo.Id].UsedQuantity > 0)
        {
            chosePanel.SetActive(false);
        }
        else
        {
            chosePanel.SetActive(true);
            
            if (decorItemList[selectedIndex].eventPrice > 0)
            {
                useButtonTxt.Key = "T_BT_14";
            }
            
            itemNameTxt.text = Localization.Get(decorItemList[selectedIndex].Name);
        }
    }

    #endregion

    /// <summary>
    /// Buying goes ahead only when the first slot of the item's room is Decorated and the balance
    /// covers GetPrice. All of the item's slots replace SelectedDecorSlots. The last slot collected
    /// supplies the selection panel's slot type, its current item and the camera focus, and the
    /// panel is also passed the slot count.
    /// </summary>
    public void OnBuyDecorItem()
    {
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.RoomDecorSlotDict[
                playerDecorItem.BaseInfo.RequiredUnlockRoom][playerDecorItem.BaseInfo.RoomDecorSlots[0]].State ==
            DecorSlotState.Decorated)
        {
            if (SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorHalloweenEventProfile.HalloweenSilver >= playerDecorItem.GetPrice())
            {
                DecorationSlot selectedSlot = null;
                SerializedSingleton<DecorationController>.Instance.SelectedDecorSlots.Clear();
                for (int i = 0; i < playerDecorItem.BaseInfo.RoomDecorSlots.Count; i++)
                {
                    selectedSlot = SerializedSingleton<DecorationController>.Instance
                        .RoomDict[playerDecorItem.BaseInfo.RequiredUnlockRoom]
                        .DecorSlotDict[playerDecorItem.BaseInfo.RoomDecorSlots[i]];
                    SerializedSingleton<DecorationController>.Instance.SelectedDecorSlots.Add(selectedSlot);
                }

                MainMenuUIController.Instance.ShowDecorItemSelection(selectedSlot.RoomSlotInfo.DecorSlotType,
                    selectedSlot.CurrentItemInfo.Id, false, playerDecorItem.BaseInfo.RoomDecorSlots.Count, null);
                SerializedSingleton<DecorationController>.Instance.PreviewSelectedSlot(decorItemList[selectedIndex].Id);
                MainMenuUIController.Instance.DecorItemSelectionPanel.UIPanel.Show(false);
                MainMenuUIController.Instance.DecorItemSelectionPanel.SetSelectIndex();
                SerializedSingleton<DecorationController>.Instance.CameraController.FocusOn(
                    selectedSlot.transform.position + selectedSlot.DeltaPosition);
            }
            else
            {
                // With too little silver, a notification opens whose callback shows PreBattlePanel
                // in the Match3 category.
                MainMenuUIController.Instance.PopupNotificationUI.ShowPanel(NotificationPopup.Silver,
                    GotoPrebattle, null);
            }
        }
        else
        {
            // If the room slot isn't decorated yet, the coroutine shows the unlock popup one frame
            // later.
            StartCoroutine(IeRequireUnlockDecor());
        }
        // Runs after every branch, so in scene 3 this UI hides whatever the outcome.
        if(SerializedSingleton<GameManager>.Instance.currentScene == 3)
            MainMenuUIController.Instance.HalloweenDecorUI.UiElement.Hide(false);
    }

    private IEnumerator IeRequireUnlockDecor()
    {
        yield return WaitUtils.WaitForFrame;
        MainMenuUIController.Instance.PopupRequireUnlockDecor.Show(false);
    }

    private void GotoPrebattle()
    {
        UIManager.ShowUiElement("PreBattlePanel", "Match3");
    }

    /// <summary>
    /// Moves the item list content back to a fixed anchored position.
    /// </summary>
    public void SetPositonContentScrollView()
    {
        contentItemList.GetComponent<RectTransform>().anchoredPosition = new Vector2(-302, 83);
    }

    /// <summary>
    /// Hides the chooser only when nothing is selected. With a selection, the panel is left as it
    /// is.
    /// </summary>
    public void CheckActiveBtnBuyDecor()
    {
        if (selectedIndex < 0)
        {
            chosePanel.SetActive(false);
        }
    }
    

    /// <summary>
    /// Reads quantities from the general DecorItemDict, not the Halloween one. If the selected item
    /// has an id above 0 and has been used or still has stock, its row at selectedIndex is shown as
    /// owned.
    /// </summary>
    public void CheckDecorBuy()
    {
        
        if (playerDecorItem!=null)
        {
            var useQuantity = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile
                .DecorItemDict[playerDecorItem.BaseInfo.Id].UsedQuantity;
            var remainQuantity = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile
                .DecorItemDict[playerDecorItem.BaseInfo.Id].RemainingQuantity;
            
            if (playerDecorItem.BaseInfo.Id > 0)
            {
                if (useQuantity > 0 || remainQuantity > 0)
                {
                    chosePanel.SetActive(false);
                    UpdateDecorUIBuy(playerDecorItem.BaseInfo.Id, useQuantity, remainQuantity, selectedIndex);
                }
            }
        }
    }
    /// <summary>
    /// Marks each row whose item the player has used or still holds, using quantities from the
    /// Halloween decor dictionary by item id. Row i must already exist for list item i.
    /// </summary>
    private void RefeshUIInit()
    {
        int lenHalloween = SerializedSingleton<GameManager>.Instance.ClassifiedHalloweenDecorItemData.DecorItemList.Count;
        for (int i = 0; i < lenHalloween; i++)
        {
            int decorId = SerializedSingleton<GameManager>.Instance.ClassifiedHalloweenDecorItemData.DecorItemList[i].Id;
            int useQuantity = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile
                .HalloweenDecorItemDict[decorId].UsedQuantity;
            int remainQuantity = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile
                .HalloweenDecorItemDict[decorId].RemainingQuantity;
            
            UpdateDecorUIBuy(decorId, useQuantity, remainQuantity, i);
        }
    }

    /// <summary>
    /// Ids of 0 or below are ignored. An owned item hides the chooser and the row's price and
    /// quantity groups and shows its owned image, and nothing is shown again for items that aren't
    /// owned.
    /// </summary>
    private void UpdateDecorUIBuy(int decorId, int useQuantity, int remainQuantity, int itemIndex)
    {
        if (decorId > 0)
        {
            if (useQuantity > 0 || remainQuantity > 0)
            {
                chosePanel.SetActive(false);
                itemUIList[itemIndex].PriceGroup.SetActive(false);
                itemUIList[itemIndex].QuantityGroup.SetActive(false);
                itemUIList[itemIndex].OwnedImg.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides the time bar, gift progress, silver bar, item list and chooser, leaving only the
    /// finished text.
    /// </summary>
    public void ShowTextHalloweenFinish()
    {
        timeBar.SetActive(false);
        giftRewardUI.gameObject.SetActive(false);
        pumkilCoinBar.SetActive(false);
        decoritemListView.SetActive(false);
        chosePanel.gameObject.SetActive(false);
        txtFinishHalloween.gameObject.SetActive(true);
    }

    #region BaseUI

    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
    }

    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
    }

    #endregion

   
}
