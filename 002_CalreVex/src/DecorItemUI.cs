/*
 * One selectable row in the decoration item list. SetInfo stores the item, slot count, list index
 * and parent callback, and RefreshUI chooses between showing owned stock and showing a price. The
 * toggle handlers report the row's index back through the callback and enlarge or recolour the
 * row; while the row is selected, its toggle is made non-interactive, so it is not switched off
 * from this row itself. OnToggleChanged switches the row off when another toggle turns on.
 */
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.UI.Extensions;

public class DecorItemUI : MonoBehaviour
{
    [SerializeField] private Image background;
    [SerializeField] private Image itemIconImg;

    [SerializeField] private GameObject quantityGroup;
    [SerializeField] private TextMeshProUGUI quantityTxt;

    [SerializeField] private GameObject priceGroup;
    [SerializeField] private Image priceImg;
    [SerializeField] private GameObject ownedImg;
    [SerializeField] private TextMeshProUGUI priceTxt;
          
    [SerializeField] private ExtensionsToggle selectToggle;
    [SerializeField] private GameObject imgSelect;
    [SerializeField] private Image guestVipIcon;


    public bool IsSelected { get; set; }
    public Image GuestVipIcon => guestVipIcon;


    /// <summary>
    /// Created in Awake and reused for the video price text, so SetInfo or RefreshUI must not run
    /// before Awake.
    /// </summary>
    private StringBuilder strBuilder;

    private int index;
    /// <summary>
    /// Number of slots being filled; it multiplies the displayed price.
    /// </summary>
    private int quantity;

    private PlayerDecorItem itemData;
    private System.Action<int> selectedCallback;

    private Vector3 itemScaleVector = new Vector3(1.3f, 1.3f, 1.3f);

    [SerializeField] private Image iconBg;

    private void Awake()
    {
        strBuilder = new StringBuilder();
    }

    public ExtensionsToggle SelectToggle => selectToggle;
    public PlayerDecorItem ItemData { get => itemData; set => itemData = value; }
    public TextMeshProUGUI PriceTxt { get => priceTxt; set => priceTxt = value; }
    public GameObject PriceGroup { get => priceGroup; set => priceGroup = value; }
    public GameObject QuantityGroup => quantityGroup;
    public GameObject OwnedImg=> ownedImg;
    
    private void Start()
    {
        // Scale used to enlarge the row when selected; also set at declaration, so a selection
        // before Start uses the same scale.
        itemScaleVector = new Vector3(1.3f, 1.3f, 1.3f);
    }

    /// <summary>
    /// Stores the data and callback, then redraws at once; the index is what OnSelect and
    /// OnSelectItem pass back.
    /// </summary>
    public void SetInfo(PlayerDecorItem itemData, bool isSelected, int quantity, int index, System.Action<int> selectedCallback)
    {
        this.itemData = itemData;
        this.quantity = quantity;
        IsSelected = isSelected;
        this.index = index;
        this.selectedCallback = selectedCallback;

        RefreshUI();
    }
    /// <summary>
    /// Fills the row from base info only; the price is the event price times the number of room
    /// slots, e.g. 50 with 3 slots shows 150.
    /// </summary>
    public void SetInfo( DecorItemInfo  itemData, int index, System.Action<int> selectedCallback)
    {
        
        this.index = index;
        this.selectedCallback = selectedCallback;

        quantityGroup.SetActive(false);
        OwnedImg.SetActive(false);
       
        priceTxt.text = (itemData.eventPrice * itemData.RoomDecorSlots.Count).ToString();
        itemIconImg.sprite = itemData.Icon;
        guestVipIcon.enabled = false;
        EnableGuestVipIcon(itemData);
    }
    public void RefreshUI()
    {
        guestVipIcon.enabled = false;
        PriceTxt.gameObject.SetActive(true);
       
        OwnedImg.SetActive(false);
        itemIconImg.sprite = itemData.BaseInfo.Icon;

        // Owned stock shows a count in place of a price, e.g. 2 left shows "2".
        if (itemData.RemainingQuantity > 0)
        {
            quantityGroup.SetActive(true);
            priceGroup.SetActive(false);
            quantityTxt.text = itemData.RemainingQuantity.ToString();
        }
        else
        {
            quantityGroup.SetActive(false);
            priceGroup.SetActive(true);
            // A MoneyType of 0 leaves the price group hidden.
            if ((byte)itemData.MoneyType == 0)
            {
                priceGroup.SetActive(false);
            }
            else
            {
                priceGroup.SetActive(true);
                priceImg.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection.moneySprite[itemData.MoneyType];

                // Video prices read watched/required, e.g. 2 videos watched, price 3 and quantity
                // 1 gives "2/3".
                if (itemData.MoneyType == CalreVex.MoneyType.Video)
                {
                    strBuilder.Clear();
                    strBuilder.Append((int)SerializedSingleton<GameManager>.Instance.PlayerProfile.WatchedVideos);
                    strBuilder.Append("/");
                    strBuilder.Append(itemData.GetPrice() * quantity);
                    priceTxt.text = strBuilder.ToString();
                }
                else
                {
                    priceTxt.text = (itemData.GetPrice() * quantity).ToString();
                }
            }
            // The VIP icon is checked only in the price branch; rows with stock keep it disabled.
            EnableGuestVipIcon(itemData.BaseInfo);
        }

        selectToggle.IsOn = IsSelected;
    }

    /// <summary>
    /// Enables the icon when any guest of the item has Type 1. It never disables it, so callers
    /// turn it off first.
    /// </summary>
    private void EnableGuestVipIcon(DecorItemInfo itemData)
    {
        foreach (var guestInfo in itemData.Guests)
        {

            var info = SerializedSingleton<GameManager>.Instance.GuestData.guestInfos[guestInfo.Key - 1];
            if (info.Type == 1)
            {
                guestVipIcon.enabled = true;
            }
        }
    }

    /// <summary>
    /// On selection it previews the item in the slot, reports the index to the parent, and grows
    /// the row to 1.3 over 0.2 seconds. Deselection shrinks it back and makes the toggle clickable
    /// again.
    /// </summary>
    public void OnSelect(bool isOn)
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        IsSelected = isOn;
        if (IsSelected)
        {
            SerializedSingleton<DecorationController>.Instance.PreviewSelectedSlot(itemData.BaseInfo.Id);
            selectedCallback.Invoke(index);
            selectToggle.interactable = false;
            transform.DOScale(itemScaleVector, 0.2f);
            SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.DoTutorial();
        }
        else
        {
            transform.DOScale(Vector3.one, 0.2f);
            selectToggle.interactable = true;
        }
    }
    /// <summary>
    /// Same selection handling as OnSelect, but with no slot preview and no scaling; the icon
    /// background turns yellow instead.
    /// </summary>
    public void OnSelectItem(bool isOn)
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        IsSelected = isOn;
        if (IsSelected)
        {
            selectedCallback.Invoke(index);
            selectToggle.interactable = false;
            iconBg.color = yellow;
        }
        else
        {
            iconBg.color = Color.white;
            selectToggle.interactable = true;
        }
    }
    
    /// <summary>
    /// Switches this row off when a different toggle turns on, keeping a single row selected.
    /// </summary>
    public void OnToggleChanged(ExtensionsToggle changedToggle)
    {
        if (selectToggle != changedToggle && changedToggle.IsOn)
        {
            selectToggle.IsOn = false;
        }
    }

    /// <summary>
    /// Selected rows get a blue background and hide the price; others return to white and become
    /// clickable.
    /// </summary>
    public void ChangeToSelectState()
    {
        if (IsSelected)
        {
            background.color = Color.blue;
            selectToggle.interactable = false;
            priceGroup.gameObject.SetActive(false);
        }
        else
        {
            background.color = Color.white;
            selectToggle.interactable = true;
        }
    }

    /// <summary>
    /// Highlight colour for the selected row in OnSelectItem.
    /// </summary>
    Color yellow = new Color(1f, 0.8117647f, 0.015686275f, 1f);



    
}
