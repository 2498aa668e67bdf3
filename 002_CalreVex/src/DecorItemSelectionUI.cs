/*
 * Drives the panel where the player picks a decoration item for one slot type, sees what it
 * brings, and applies it. Show fills a reusable list of DecorItemUI rows from the profile's items
 * for that slot type. It gives each row OnItemPreview as its callback, so picking a row updates
 * selectedIndex and redraws the detail area through ShowSelectedItemInfo. OnItemSelected then buys
 * the item if needed, asks DecorationController to decorate, and reacts to the DecorateResult it
 * gets back. selectedIndex, slotQuantity and haveToBuy are shared between these methods, so Show
 * has to run first and ShowSelectedItemInfo has to run before OnItemSelected.
 */
using UnityEngine;
using System.Collections.Generic;
using DoozyUI;
using TMPro;
using DG.Tweening;
using UnityEngine.UI.Extensions;
using Polyglot;
using CalreVex;




public class DecorItemSelectionUI : MonoBehaviour
{
    [SerializeField] private UIElement uiPanel;
    /// <summary>
    /// Row pool; it must hold at least one row, because extra rows are cloned from the first.
    /// </summary>
    [SerializeField] private List<DecorItemUI> itemUIList;
    [SerializeField] private UnityEngine.UI.ExtensionsToggleGroup itemGroupToggle;
    [SerializeField] private TextMeshProUGUI itemNameTxt;
    [SerializeField] private TextMeshProUGUI guestInfoTxt;
    [SerializeField] private TextMeshProUGUI guestNumber;

    [SerializeField] private TextMeshProUGUI effectNumber;
    [SerializeField] private UnityEngine.UI.Image iconEffect;
    [SerializeField] private UnityEngine.UI.Image moneyIcon;
    [SerializeField] private UnityEngine.UI.Image plusIcon;

    [SerializeField] private UIButton useButton;
    [SerializeField] private LocalizedTextMeshProUGUI useButtonTxt;

    [SerializeField] private GameObject chosePanel;
    [SerializeField] private ChosePanelDecor chosePanelDecor;
    [SerializeField] private ScrollSnap scrollSnap;

    public UIElement UIPanel => uiPanel;
    /// <summary>
    /// Index into decorItemList of the previewed row; -1 means nothing is chosen.
    /// </summary>
    private int selectedIndex;
    private List<PlayerDecorItem> decorItemList;
    /// <summary>
    /// The item already in the slot, cached by ShowSelectedItemInfo so that later previews can
    /// still tell when the player returns to it.
    /// </summary>
    private PlayerDecorItem decorItem;
    private bool isDoingQuest;
    
    /// <summary>
    /// Number of slots the choice fills at once; it scales prices and guest counts.
    /// </summary>
    private int slotQuantity;
    /// <summary>
    /// Set by ShowSelectedItemInfo and read by OnItemSelected to decide between buying and using
    /// owned stock.
    /// </summary>
    private bool haveToBuy = false;
    private DecorationSlot decorSlotInfo;
    /// <summary>
    /// Rebuilds the list for decorSlotType and marks the row whose item id equals currentItemId.
    /// The selection is reset before the loop, so if no item matches, selectedIndex stays -1 and
    /// the detail area is blanked.
    /// </summary>
    public void Show(int decorSlotType, int currentItemId, bool isDoingQuest, int quantity = 1, DecorationSlot decorSlotInfo = null)
    {
        this.isDoingQuest = isDoingQuest;
        slotQuantity = quantity;

        selectedIndex = -1;
        decorItem = null;
        decorItemList = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.DecorItemTypeDict[decorSlotType];
        for (int i = 0; i < decorItemList.Count; i++)
        {
            bool isSelectedItem = decorItemList[i].BaseInfo.Id == currentItemId;

            DecorItemUI decorItemUI;
            // Existing rows are reused; when there are more items than rows, the first row is
            // cloned under the same parent and kept for later calls.
            if (i < itemUIList.Count)
            {
                decorItemUI = itemUIList[i];
            }
            else
            {
                decorItemUI = Instantiate(itemUIList[0], itemUIList[0].transform.parent);
                itemUIList.Add(decorItemUI);
            }
            decorItemUI.SetInfo(decorItemList[i], isSelectedItem, quantity, i, OnItemPreview);

            if (isSelectedItem)
            {
                selectedIndex = i;
            }
          

        }
        // Passing currentItemId lets the detail area mark the item already in the slot as used.
        ShowSelectedItemInfo(currentItemId);
        
        // Both branches show the first Count rows and hide event items (eventId 1) that have
        // neither remaining nor used quantity; only this branch also hides the leftover pooled
        // rows past the list length.
        if (decorItemList.Count < itemUIList.Count)
        {
            
            for (int i = 0; i < decorItemList.Count; i++)
            {
                itemUIList[i].gameObject.SetActive(true);

                if (decorItemList[i].BaseInfo.eventId == 1 && SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.DecorItemDict[decorItemList[i].BaseInfo.Id].RemainingQuantity <= 0 && SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.DecorItemDict[decorItemList[i].BaseInfo.Id].UsedQuantity <= 0)
                {
                    itemUIList[i].gameObject.SetActive(false);
                }
            }
            for (int i = decorItemList.Count; i < itemUIList.Count; i++)
                itemUIList[i].gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < decorItemList.Count; i++)
            {
                itemUIList[i].gameObject.SetActive(true);

                if (decorItemList[i].BaseInfo.eventId == 1 && SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.DecorItemDict[decorItemList[i].BaseInfo.Id].RemainingQuantity <= 0 && SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.DecorItemDict[decorItemList[i].BaseInfo.Id].UsedQuantity <= 0)
                {
                    itemUIList[i].gameObject.SetActive(false);
                }

            }
        }
       
    }

    public void Hide()
    {
        uiPanel.Hide(false);
    }

    /// <summary>
    /// Applies the previewed item, indexing decorItemList by selectedIndex, so a row must already
    /// be chosen.
    /// </summary>
    public void OnItemSelected()
    {
        if (Singleton<MainMenuUIController>.Instance.BottomPanel.isVisible)
        {
            Singleton<MainMenuUIController>.Instance.BottomPanel.Hide(false);
            Singleton<MainMenuUIController>.Instance.BackToHomeModeUI.ShowUIElement();
        }
        PlayerDecorItem playerDecorItem = decorItemList[selectedIndex];
        // Stays FailNotEnoughItem when the purchase fails, which sends the flow to the
        // not-enough-item branch below.
        DecorateResult result = DecorateResult.FailNotEnoughItem;
        if (haveToBuy)
        {
            if (SerializedSingleton<DecorationController>.Instance.BuyDecorItem(playerDecorItem.BaseInfo.Id, slotQuantity))
            {
                
                // The true argument is passed because the items were just bought.
                result = SerializedSingleton<DecorationController>.Instance.DecorateSlot(playerDecorItem.BaseInfo.Id, true);
                if (result == DecorateResult.Success)
                {
                    TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Event_Buy_Decor_Item, TrackingParameter.Decor_Item, Localization.Get(playerDecorItem.BaseInfo.Name), null, null, null, null);
                    TrackingManager.TrackEvent(TrackingEvent.Event_Buy_Decor_Item, TrackingParameter.Decor_Item, playerDecorItem.BaseInfo.Name);
                    
                }
            }

        }
        else
        {
            bool forceAddedItem = false;
            // During a quest, missing stock is bought automatically and the decoration is forced.
            // The result of that purchase is not checked here.
            if (isDoingQuest && playerDecorItem.RemainingQuantity < slotQuantity)
            {
                SerializedSingleton<DecorationController>.Instance.BuyDecorItem(playerDecorItem.BaseInfo.Id, slotQuantity);
                forceAddedItem = true;
            }
            
            result = SerializedSingleton<DecorationController>.Instance.DecorateSlot(playerDecorItem.BaseInfo.Id, forceAddedItem);
        }

        switch (result)
        {
            case DecorateResult.FailNoSlot:
                Debug.Log("<color=gray>->FailNoSlot!</color>");
                break;

            // In decor mode the panel stays as it is; otherwise the side and bottom panels come
            // back.
            case DecorateResult.FailSameItem:
                Debug.Log("<color=gray>->FailSameItem!</color>");

                if (SerializedSingleton<DecorationController>.Instance.IsDecorMode)
                    return;

                Singleton<MainMenuUIController>.Instance.ShowLeftRightBottomPanel();
                break;

            case DecorateResult.FailNotEnoughItem:
                // The preview is always dropped; the panel closes only outside decor mode.
                SerializedSingleton<DecorationController>.Instance.CancelPreviewSelectedSlot();
                if (SerializedSingleton<DecorationController>.Instance.IsDecorMode)
                    return;
                HidePanel();
                break;

            // Raced is handled like Success: the camera centres on the room of the first selected
            // slot, the change flag and preview are cleared, and quest completion is checked.
            case DecorateResult.Success:
            case DecorateResult.Raced:
                if (SerializedSingleton<DecorationController>.Instance.SelectedDecorSlots != null && SerializedSingleton<DecorationController>.Instance.SelectedDecorSlots.Count > 0)
                {
                    var roomId = SerializedSingleton<DecorationController>.Instance.SelectedDecorSlots[0].RoomSlotInfo.RoomId;
                    var roomPosition = SerializedSingleton<DecorationController>.Instance.RoomDict[roomId].transform.position;
                    SerializedSingleton<DecorationController>.Instance.CameraController.FocusOn(roomPosition);
                }
                SerializedSingleton<DecorationController>.Instance.DecorChangeEvent.IsChangeDecor = false;
                SerializedSingleton<DecorationController>.Instance.CancelPreviewSelectedSlot();
                SerializedSingleton<DecorationController>.Instance.CheckFinishQuest();

                // Only purchases count toward the daily buy total.
                if (haveToBuy)
                    SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.AddBuyDecorInDayCount();
                SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.DoTutorial();
                break;
        }
    }

    /// <summary>
    /// Callback handed to every row in Show; the row reports its own list index.
    /// </summary>
    private void OnItemPreview(int newSelectedIndex)
    {
        selectedIndex = newSelectedIndex;
        ShowSelectedItemInfo();

       
    }


    /// <summary>
    /// Shows the previewed row as owned by swapping its price and quantity groups for the owned
    /// image, and hides the use button.
    /// </summary>
    private void SetItemUsed()
    {
        chosePanel.SetActive(true);
        useButton.gameObject.SetActive(false);
        itemUIList[selectedIndex].PriceGroup.SetActive(false);
        itemUIList[selectedIndex].QuantityGroup.SetActive(false);
        itemUIList[selectedIndex].OwnedImg.SetActive(true);
    }
    
    /// <summary>
    /// Redraws the detail area for selectedIndex. It resets the buy state and the button key first,
    /// so each call starts from the "use" layout. Show passes the slot's current item id; previews
    /// pass the default -1 and fall back to the cached decorItem.
    /// </summary>
    private void ShowSelectedItemInfo(int currentItemId = -1)
    {
        haveToBuy = false;
        useButtonTxt.Key = "T_BT_19";
        chosePanel.SetActive(true);
        // With no selection, the whole detail area is emptied and hidden.
        if (selectedIndex < 0)
        {
            chosePanelDecor.gameObject.SetActive(false);
            useButton.gameObject.SetActive(false);
            useButton.Interactable = false;
            itemNameTxt.text = string.Empty;
            guestInfoTxt.text = string.Empty;
            chosePanel.SetActive(false);
            return;
        }
        
        useButton.Interactable = true;
        
        useButton.gameObject.SetActive(true);
        // Show's path reads the current item from the dictionary and caches it for the preview
        // path below.
        if (currentItemId > 0)
        {
            decorItem = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.DecorItemDict[currentItemId];   
            if (decorItem.BaseInfo.Id == decorItemList[selectedIndex].BaseInfo.Id)
            {
                SetItemUsed();
                useButton.Interactable = false;
                useButton.gameObject.SetActive(false);
            }

        }
        else if ( decorItem != null &&  decorItem.BaseInfo.Id == decorItemList[selectedIndex].BaseInfo.Id)
        {
            SetItemUsed();
            useButton.Interactable = false;
            useButton.gameObject.SetActive(false);
        }

        // Buying is needed only for a priced item with less stock than slots, e.g. 1 left for 3
        // slots; with 3 or more left, the item is used from stock.
        if (decorItemList[selectedIndex].GetPrice() > 0 && decorItemList[selectedIndex].RemainingQuantity < slotQuantity)
        {
            useButtonTxt.Key = "T_BT_14";
            haveToBuy = true;
            useButtonTxt.Key = "T_BT_14";

            // HalloweenSilver items show only the buy layout and the name, then return before the
            // guest and effect section.
            if (decorItemList[selectedIndex].MoneyType == CalreVex.MoneyType.HalloweenSilver)
            {
                useButtonTxt.Key = "T_BT_14";

                chosePanelDecor.DecorName.gameObject.SetActive(true);
                guestInfoTxt.text = string.Empty;

                chosePanelDecor.SetButtonBuySprite();
                chosePanelDecor.IconPrice.gameObject.SetActive(true);
                chosePanelDecor.SetPriceIcon(CalreVex.MoneyType.HalloweenSilver);
                SetTextDecorItem();
                return;

            }
            else
            {
                chosePanelDecor.SetPrice(decorItemList[selectedIndex].GetPrice());

            }


        }
        guestNumber.text = "";
        effectNumber.text = "";
        bool hadVIPGuest = false;
        // Each pass overwrites the shared texts and icons, so when an item has several guests the
        // last one's values are what remains.
        foreach (var guestInfo in decorItemList[selectedIndex].BaseInfo.Guests)
        {
            
            // Guest keys are 1-based positions in guestInfos, e.g. key 3 reads guestInfos[2].
            var info = SerializedSingleton<GameManager>.Instance.GuestData.guestInfos[guestInfo.Key - 1];

            // Guests per item times slots, e.g. 2 guests with 3 slots shows "6".
            guestNumber.text = $"{guestInfo.Value * slotQuantity}";
            guestInfoTxt.text = Localization.Get(info.Name);
            // A guest of Type 1 sets hadVIPGuest.
            if (info.Type == 1)
            {
                hadVIPGuest = true;
            }
            chosePanelDecor.SetGuestIcon(info.Image);
            chosePanelDecor.SetPriceIcon(decorItemList[selectedIndex].MoneyType);
            var guestEffectInfo = SerializedSingleton<GameManager>.Instance.ClassifiedGuestPediaInfoData.GuestEffectByGuest[info.Id];
            if (guestEffectInfo != null)
            {
                iconEffect.gameObject.SetActive(true);
                plusIcon.gameObject.SetActive(false);
                moneyIcon.gameObject.SetActive(false);

                iconEffect.sprite = guestEffectInfo.Image;
                effectNumber.text = "";
                string textLocal = string.Format(Localization.Get("T_DL_D_1"), "");
                // TimeType 1 shows the value over the localized text, e.g. "5/<text>"; any other
                // TimeType shows "+5".
                effectNumber.text = (guestEffectInfo.TimeType == 1)
                    ? string.Format("{0}/{1}", guestEffectInfo.Value, textLocal)
                    : string.Format("+{0}", guestEffectInfo.Value);
                switch ((EffectType)guestEffectInfo.ObjectType)
                {
                    case EffectType.BUFF_SUN:
                        // An effect whose name contains "Everyday" gets the Sun sprite instead of
                        // the plus sprite.
                        plusIcon.sprite = guestEffectInfo.Name.Contains("Everyday")
                            ? SerializedSingleton<GameManager>.Instance.SpriteCollection.Sun
                            : SerializedSingleton<GameManager>.Instance.SpriteCollection.plus;
                        plusIcon.gameObject.SetActive(true);
                        break;
                    case EffectType.BUFF_COIN:
                        plusIcon.sprite = guestEffectInfo.Name.Contains("Everyday")
                            ? SerializedSingleton<GameManager>.Instance.SpriteCollection.Sun
                            : SerializedSingleton<GameManager>.Instance.SpriteCollection.plus;
                        plusIcon.gameObject.SetActive(true);
                        moneyIcon.sprite =
                            SerializedSingleton<GameManager>.Instance.SpriteCollection.moneySprite[MoneyType.Coin];
                        moneyIcon.gameObject.SetActive(true);
                        break;
                    case EffectType.BUFF_GEM:
                        plusIcon.sprite = guestEffectInfo.Name.Contains("Everyday")
                            ? SerializedSingleton<GameManager>.Instance.SpriteCollection.Sun
                            : SerializedSingleton<GameManager>.Instance.SpriteCollection.plus;
                        plusIcon.gameObject.SetActive(true);
                        moneyIcon.sprite =
                            SerializedSingleton<GameManager>.Instance.SpriteCollection.moneySprite[MoneyType.Gem];
                        moneyIcon.gameObject.SetActive(true);
                        break;
                    // These effect types leave the plus and money icons hidden.
                    case EffectType.PAINTING_I:
                    case EffectType.PAINTING_II:
                    case EffectType.PAINTING_III:
                    case EffectType.BUFF_PERIODIC:
                    case EffectType.BUFF_AMOUNT:
                        break;

                }
            }
            else
            {
                plusIcon.gameObject.SetActive(false);
                moneyIcon.gameObject.SetActive(false);
                iconEffect.gameObject.SetActive(false);
            }
        }


        // Chooses between the buy layout, with price icon, background and buy sprite, and the use
        // layout. The name is shown in every case; guest info is set active in every case except
        // the hadVIPGuest use layout.
        if (hadVIPGuest)
        {
            if (haveToBuy)
            {
                chosePanelDecor.DecorName.gameObject.SetActive(true);
                chosePanelDecor.GuestInfo.gameObject.SetActive(true);
                chosePanelDecor.BgPrice.SetActive(true);
                chosePanelDecor.IconPrice.gameObject.SetActive(true);
                chosePanelDecor.SetButtonBuySprite();
            }
            else
            {
                chosePanelDecor.SetButtonUseSprite();
                chosePanelDecor.IconPrice.gameObject.SetActive(false);
                chosePanelDecor.BgPrice.SetActive(false);
                chosePanelDecor.DecorName.gameObject.SetActive(true);
            }
        }
        else
        {
            if (haveToBuy)
            {
                chosePanelDecor.IconPrice.gameObject.SetActive(true);
                chosePanelDecor.BgPrice.SetActive(true);
                chosePanelDecor.SetButtonBuySprite();
                chosePanelDecor.GuestInfo.gameObject.SetActive(true);
                chosePanelDecor.DecorName.gameObject.SetActive(true);
            }
            else
            {
                chosePanelDecor.SetButtonUseSprite();
                chosePanelDecor.IconPrice.gameObject.SetActive(false);
                chosePanelDecor.BgPrice.SetActive(false);
                chosePanelDecor.GuestInfo.gameObject.SetActive(true);
                chosePanelDecor.DecorName.gameObject.SetActive(true);
            }
         
        }
        SetTextDecorItem();
    }

    /// <summary>
    /// Prefixes the count when several slots are filled, e.g. slotQuantity 3 gives "3
    /// &lt;name&gt;".
    /// </summary>
    private void SetTextDecorItem()
    {
        if (slotQuantity > 1)
        {
            var nameTranslate = Localization.Get(decorItemList[selectedIndex].BaseInfo.Name);
            itemNameTxt.text = $"{slotQuantity} {nameTranslate}";
        }
        else
        {
            itemNameTxt.text = Localization.Get(decorItemList[selectedIndex].BaseInfo.Name);
        }
    }
    /// <summary>
    /// Closes through MainMenuUIController and brings the side and bottom panels back, dropping the
    /// slot preview first.
    /// </summary>
    public void HideDecorPanel()
    {
        SerializedSingleton<DecorationController>.Instance.CancelPreviewSelectedSlot();
        Singleton<MainMenuUIController>.Instance.HideDecorItemSelection();
        Singleton<MainMenuUIController>.Instance.DecorItemSelectionPanel.UIPanel.Hide();
        Singleton<MainMenuUIController>.Instance.ShowLeftRightBottomPanel();
    }

    /// <summary>
    /// Shows this panel, hides the main panels, and pushes a history entry whose show list restores
    /// them and whose hide list closes the chosen panel, for HidePanel or back navigation to apply.
    /// </summary>
    public void ShowPanel()
    {
        uiPanel.Show(false);

        Singleton<MainMenuUIController>.Instance.RightMainPanel.Hide();
        Singleton<MainMenuUIController>.Instance.LeftMainPanel.Hide();
        Singleton<MainMenuUIController>.Instance.BottomPanel.Hide();

        NavigationPointerData _NavigationPointerData = new NavigationPointerData();
        _NavigationPointerData.show.Add(new NavigationPointer("Match3", "RightMain"));
        _NavigationPointerData.show.Add(new NavigationPointer("Match3", "LeftMain"));
        _NavigationPointerData.show.Add(new NavigationPointer("Match3", "BottomMain"));
        _NavigationPointerData.hide.Add(new NavigationPointer("Match3", "DecorItemChosenPanel"));
        UINavigation.AddItemToHistory(_NavigationPointerData);
    }

    /// <summary>
    /// Drops the preview, then applies the show and hide lists of the last navigation history
    /// entry, such as the one ShowPanel pushes.
    /// </summary>
    public void HidePanel()
    {
        SerializedSingleton<DecorationController>.Instance.CancelPreviewSelectedSlot();
        NavigationPointerData _NavigationPointerData = UINavigation.GetLastItemFromNavigationHistory();
        UINavigation.Show(_NavigationPointerData.show, false);
        UINavigation.Hide(_NavigationPointerData.hide);
    }
    /// <summary>
    /// Selects the last item in the list, gives its row the PlayerDecorItem held by
    /// HalloweenDecorUI, and previews it. It then shows again any eventId 1 rows that Show hid,
    /// while the Halloween event is running.
    /// </summary>
    public void SetSelectIndex()
    {
        selectedIndex = decorItemList.Count - 1;
        itemUIList[selectedIndex].ItemData = Singleton<MainMenuUIController>.Instance.HalloweenDecorUI.PlayerDecorItem;
        OnItemPreview(selectedIndex);

        for (int i = 0; i < decorItemList.Count; i++)
        {
            if (SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorHalloweenEventProfile.HalloweenEventIsRunning && decorItemList[i].BaseInfo.eventId == 1)
            {
                itemUIList[i].gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Scroll snapping is on only from the start of the in-animation until the out-animation
    /// begins.
    /// </summary>
    public void OnInAnimationStart()
    {
        scrollSnap.enabled = true;

    }

    public void OnOutAnimationStart()
    {
        scrollSnap.enabled = false;
    }
}
