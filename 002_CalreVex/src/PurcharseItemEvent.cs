/*
 * Fills one reward cell with an icon and a value text, taking both from the GameManager singleton:
 * either a shop item type with an amount, or a power-up entry shown by its duration in hours.
 * Start hides the first-time image and the review button. SetInfoFirstTime shows them again, hides
 * the item object and can attach a click callback. RemoveListener later detaches that same
 * callback.
 */
using CalreVex;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PurcharseItemEvent : MonoBehaviour
{
    [SerializeField] private Image iconReward, firstTimeImg;
    [SerializeField] private GameObject imgItem;
    [SerializeField] private Image imgBg, imgInfinity;
    [SerializeField] private TextMeshProUGUI valueText;
    [SerializeField] private Button btnReviewInfo;
    [SerializeField] private Image crossImage;
    private UnityAction reviewInfoAction;
    public Image BgImage => imgBg;
    public Image InfinityImage => imgInfinity;
    public Image CrossImage => crossImage;
    public TextMeshProUGUI ValueText => valueText;

    private void Start()
    {
        if(firstTimeImg != null)
            firstTimeImg.enabled = false;
        if (btnReviewInfo != null)
            btnReviewInfo.gameObject.SetActive(false);
    }

    public void SetInfo(int shopItemType, long value)
    {
        // The int is cast to ShopItemType to pick the sprite, and the amount is printed
        // unformatted, so 500 shows as "500".
        iconReward.sprite =
            SerializedSingleton<GameManager>.Instance.SpriteCollection.shopItemTypeSprite[(ShopItemType)shopItemType];
        valueText.text = $"{value}";
    }

    public void SetInfo(long type)
    {
        // The type is 1-based: type 1 reads powerUpInfos[0], and type 0 would ask for index -1,
        // which is out of range.
        PowerUpInfo powerUpInfo =
            SerializedSingleton<GameManager>.Instance.PowerUpData.powerUpInfos[(int) type - 1];
        iconReward.sprite =
            SerializedSingleton<GameManager>.Instance.SpriteCollection.powerUpSprites[
                (PowerUpType) powerUpInfo.Type];
        // An entry with AffectedTimeInHours 24 shows "24h".
        valueText.text = $"{powerUpInfo.AffectedTimeInHours}h";
    }

    public void SetInfoFirstTime(UnityAction reviewInfoAction = null)
    {
        // Unlike Start, this method has no null checks, so firstTimeImg and btnReviewInfo must be
        // assigned before calling it.
        firstTimeImg.enabled = true;
        if (imgItem != null)
        {
            imgItem.SetActive(false);
        }
        
        btnReviewInfo.gameObject.SetActive(true);
        if (reviewInfoAction != null)
        {
            // Keeping the delegate lets RemoveListener detach the exact instance that was added.
            this.reviewInfoAction = reviewInfoAction;
            btnReviewInfo.onClick.AddListener(this.reviewInfoAction);
        }
    }

    public void RemoveListener()
    {
        if (this.reviewInfoAction != null)
        {
            btnReviewInfo.onClick.RemoveListener(this.reviewInfoAction);
        }
    }
}
