/*
 * Holds the references of one decor choice panel, exposes its texts and images read-only, and sets
 * its price text, price icon, guest icon and buy/use button sprite.
 */
using CalreVex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChosePanelDecor : MonoBehaviour
{
    [SerializeField] private Image imgBar;
    [SerializeField] private Image iconVipGuest;
    [SerializeField] private Image iconPrice;
    [SerializeField] private Image imgButton;
    /// <summary>
    /// Index 0 is the buy sprite and index 1 the use sprite.
    /// </summary>
    [SerializeField] private Sprite[] spButtons;
    /// <summary>
    /// Indexed by currency: 0 Dollar, 1 Gold, 2 Video, 3 HalloweenSilver, so at least four sprites
    /// are needed.
    /// </summary>
    [SerializeField] private Sprite[] spIconSrice;
    [SerializeField] private TextMeshProUGUI guestInfoTxt;
    [SerializeField] private TextMeshProUGUI decorNameTxt;
    [SerializeField] private TextMeshProUGUI priceTxt;
    [SerializeField] private GameObject bgPrice;
    public TextMeshProUGUI DecorName => decorNameTxt;
    public TextMeshProUGUI GuestInfo => guestInfoTxt;
    public TextMeshProUGUI Price => priceTxt;
    public Image IconPrice => iconPrice;
    public GameObject BgPrice => bgPrice;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetPrice(int price)
    {
        priceTxt.text = price.ToString(); 
    } 

    public void SetPriceIcon(MoneyType moneyType)
    {
        // Any other MoneyType leaves the current icon unchanged.
        switch (moneyType)
        {
            case MoneyType.Gold:
                iconPrice.sprite = spIconSrice[1];
                break;
            case MoneyType.Dollar:
                iconPrice.sprite = spIconSrice[0];
                break;
            case MoneyType.Video:
                iconPrice.sprite = spIconSrice[2];
                break;
            case MoneyType.HalloweenSilver:
                iconPrice.sprite = spIconSrice[3];
                break;
        }

     
    }

    public void SetGuestIcon(Sprite sp)
    {
        iconVipGuest.sprite = sp;
    }

    public void SetButtonBuySprite()
    {
        imgButton.sprite = spButtons[0];
    }
    public void SetButtonUseSprite()
    {
        imgButton.sprite = spButtons[1];
    }

}
