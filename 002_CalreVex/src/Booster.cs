/*
 * Drives a UI toggle for one booster type, showing the player's stock and choosing the booster to
 * use. SetInfo draws either a count badge or a plus icon. When the booster is selected and in
 * stock, Select highlights it and sets BoosterController.CurrentBooster. With no stock, Select
 * turns the toggle off and opens the fast purchase popup, passing GoToShop and
 * PopUpFastPurchaseFailCallback as callbacks. Stock is read from PlayerProfile.BoosterList,
 * indexed by the booster type's byte value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CalreVex;

public class Booster : MonoBehaviour
{
    [SerializeField]
    private BoosterType type;

    [SerializeField]
    private Image chosenEffect;

    [SerializeField]
    private TMP_Text countText;

    [SerializeField]
    private GameObject countBG;

    [SerializeField]
    private Image plusImg;

    private Toggle toggle;
    private FastPurchaseInfo purchaseInfo;

    private void Awake()
    {
        toggle = GetComponent<Toggle>();
        // Hides the selection highlight instantly (zero duration), so each booster starts out
        // looking unselected.
        chosenEffect.CrossFadeAlpha(0, 0f, true); 	
    }

    public BoosterType Type { get { return type; } }

    /// <summary>
    /// A positive count shows the badge; zero or a negative count shows the plus icon. The text is
    /// set in both cases, so a hidden badge still holds the number.
    /// </summary>
    public void SetInfo(int count)
    {
        if (count > 0)
        {
            plusImg.gameObject.SetActive(false);
            countBG.SetActive(true);
        }
        else
        {
            plusImg.gameObject.SetActive(true);
            countBG.SetActive(false);
        }
        countText.text = count.ToString();
    }

    /// <summary>
    /// Takes one from the profile's stock and rereads the stored value for the label. SetInfo is
    /// not called, so the badge and plus icon stay as they were, even when the count reaches zero.
    /// </summary>
    public void DecreaseQuantity()
    {
        GameManager.Instance.PlayerProfile.AddBooster(type, -1);
        countText.text = GameManager.Instance.PlayerProfile.BoosterList[(byte)type].ToString();
    }

    /// <summary>
    /// Maps three booster types to shop items; any other type, None included, yields
    /// ShopItemType.None, which is then the item passed to the fast purchase lookup.
    /// </summary>
    private ShopItemType GetShopType()
    {
        ShopItemType result = ShopItemType.None;
        switch (type)
        {
            case BoosterType.ClearOneBlock:
                result = ShopItemType.Hammer;
                break;
            case BoosterType.OneCrossBreakChip:
                result = ShopItemType.Cleaner;
                break;
            case BoosterType.FreeSwitch:
                result = ShopItemType.FreeSwitch;
                break;
        }
        return result;
    }

    public void Select(bool isSelected)
    {
        // During a tutorial the call returns at once, leaving the highlight and CurrentBooster
        // unchanged.
        if (BattleUIController.Instance.IsInTutorial)
        {
            return;
        }

        BattleUIController.Instance.BoosterPanel.CancelRemindEffect();
        // Selecting a booster with zero or less in stock becomes a purchase offer instead of a
        // selection, so the toggle is forced back off.
        if (isSelected && GameManager.Instance.PlayerProfile.BoosterList[(byte)type] <= 0)
        {

            toggle.isOn = false;
            var purchaseInfo = GameManager.Instance.FastPurchaseInfoData.GetFastPurchaseInfo(GetShopType(), MoneyType.None);
            BattleUIController.Instance.FastPurchasePanel.SetInfo(purchaseInfo, null, GoToShop, PopUpFastPurchaseFailCallback);
            
            // Pushes a history entry whose hide list names the fast purchase and notification
            // popups on the Match3 screen, so a later step back through history can close both.
            DoozyUI.NavigationPointerData navigationPointer = new DoozyUI.NavigationPointerData();
            navigationPointer.hide.Add(new DoozyUI.NavigationPointer("Match3", "PopupFastPurchase"));
            navigationPointer.hide.Add(new DoozyUI.NavigationPointer("Match3", "PopupNotification"));
            DoozyUI.UINavigation.AddItemToHistory(navigationPointer);
        }
        else
        {
            // Fades the highlight in or out over 0.1 s, ignoring time scale, so it still animates
            // while the game is paused.
            chosenEffect.CrossFadeAlpha(isSelected ? 1 : 0, 0.1f, true);
            if (isSelected)
            {
                GameController.Instance.BoosterController.CurrentBooster = type;
                SoundController.Instance.PlayOneShot(SoundType.ButtonClick);
            }
            else
            {
                // Resets to None only when no toggle in the group is on, so deselecting this
                // booster while another one is on leaves CurrentBooster set to the other booster.
                if (!toggle.group.AnyTogglesOn())
                    GameController.Instance.BoosterController.CurrentBooster = BoosterType.None;
            }
        }

    }

    public void GoToShop()
    {
        // Scene index 3 opens the main menu's resource shop; any other scene opens the in-game
        // shop with argument 4.
        if (GameManager.Instance.currentScene == 3)
        {
            MainMenuUIController.Instance.ShopPanel.ShowResourceShop(null);
        }
        else
        {
            BattleUIController.Instance.ShowInGameShop(null, 4);
        }
    }

    private void PopUpFastPurchaseFailCallback()
    {
        // Takes the last navigation history entry and applies it: panels listed under show are
        // shown and panels listed under hide are hidden, which closes the popups recorded in
        // Select.
        DoozyUI.NavigationPointerData navigationPointer = DoozyUI.UINavigation.GetLastItemFromNavigationHistory(true);
        DoozyUI.UINavigation.Show(navigationPointer.show, false);
        DoozyUI.UINavigation.Hide(navigationPointer.hide, false, false);
    }
}
