/*
 * Shows one guest slot inside a team row: portrait, VIP or normal frame, an optional effect icon
 * and a new-guest bubble. Guests with a count of 0 or less are drawn as a dark translucent
 * silhouette with the button off, and tapping a met guest opens GuestpediaInfoUICanvas with the
 * data stored by SetInfo.
 */
using CalreVex;
using UnityEngine;
using UnityEngine.UI;

public class GuestpediaItemsUI : MonoBehaviour
{
    [SerializeField] private Image imgGuest;
    [SerializeField] private Image iconEffect;
    [SerializeField] private Image imgBackground;
    [SerializeField] private GameObject buubleNotification;
    [SerializeField] private Sprite boderVip;
    [SerializeField] private Sprite boderNormal;
    [SerializeField] private Button bg;
    private GuestpediaUICanvas root;
    private GuestInfo guestInfo;
    private GuestEffectInfo guestEffectInfo;
    /// <summary>
    /// An alpha of 76 out of 255 is about 30 percent, which gives the silhouette its see-through
    /// look.
    /// </summary>
    readonly Color32 colorShadow = new Color32(0,0,0,76);
    readonly Color32 colorDefault = new Color32(255,255,225,255);
    private bool isVipGuest;

    public void SetRoot(GuestpediaUICanvas root)
    {
        this.root = root;
    }

    public void SetInfo(GuestInfo _guestInfo, GuestEffectInfo _guestEffectInfo, int guestCount,byte status,bool isVip)
    {
        guestInfo = _guestInfo;
        guestEffectInfo = _guestEffectInfo;
        isVipGuest = isVip;
        imgBackground.sprite = isVip? boderVip: boderNormal;
        imgGuest.sprite = _guestInfo.Image;
        imgGuest.gameObject.SetActive(true);
        if (_guestEffectInfo == null)
        {
            iconEffect.gameObject.SetActive(false);
        }
        else
        {
            // The effect's ObjectType is cast straight to RewardItemType to pick the icon sprite.
            iconEffect.sprite =
                SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardGiftSprites[(RewardItemType)_guestEffectInfo.ObjectType];
            iconEffect.gameObject.SetActive(true);
        }
        // A zero or negative count turns off both the button and its tint, so unmet guests cannot
        // be opened.
        if (guestCount <= 0)
        {
            bg.interactable = false;
            bg.transition = Selectable.Transition.None;
            imgGuest.color = colorShadow;
        }
        else
        {
            bg.interactable = true;
            bg.transition = Selectable.Transition.ColorTint;
            imgGuest.color = colorDefault;
        }
        // Any non-zero NewGuestpedia status shows the bubble.
        buubleNotification.SetActive(status!=0);
    }

    public void ShowItemInfo()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        Singleton<MainMenuUIController>.Instance.GuestpediaInfoUICanvas.Show(guestInfo, guestEffectInfo,isVipGuest);
        // Only the bubble here is hidden; the stored status is reset by
        // GuestpediaInfoUICanvas.Show.
        buubleNotification.SetActive(false);
    }
}
