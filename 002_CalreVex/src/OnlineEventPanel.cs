/*
 * Fills the online-event intro panel from config entries keyed by the profile's current event
 * type: background, event icon, optional instruction image, banners, and localized title and body
 * text. The character is hidden on Start. When the in-animation starts, the panel shows the league
 * icon and plays the character's Question trigger, and the out-animation hides the character
 * again. ShowOnlineEventElectricPanel opens the leaderboard popup when the main menu holds one.
 */
using CalreVex;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OnlineEventPanel : BaseUI
{
    [SerializeField] private Image iconLeague;
    [SerializeField] private Image imgIconEvent;
    [SerializeField] private Image imgBg;
    [SerializeField] private Image imgIntruct;
    [SerializeField] private Image bannerLeft;
    [SerializeField] private Image bannerRight;
    
    [SerializeField] private TextMeshProUGUI txtContent;
    [SerializeField] private TextMeshProUGUI txtTitle;

    [SerializeField] private Sprite[] bgEventSprites;
    [SerializeField] private Sprite[] iconEventSprites;
    [SerializeField] private Sprite[] bannerSprites;
    [SerializeField] private Sprite[] intructSprites;

    private void Start()
    {
        CharacterAnim.SetActive(false);
        SetData();
    }

    private void SetData()
    {
        imgBg.sprite = 
            SerializedSingleton<GameManager>.Instance.onlineEventConfig.onlineEventBgDict[SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventType];

        imgIconEvent.sprite = SerializedSingleton<GameManager>.Instance.onlineEventConfig.iconEventDict[SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventType];

        // A null instruction sprite for this event type disables the image instead of showing an
        // empty one.
        if (SerializedSingleton<GameManager>.Instance.onlineEventConfig.intructSpriteDict[SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventType] != null)
        {
            imgIntruct.enabled = true;
            imgIntruct.sprite = SerializedSingleton<GameManager>.Instance.onlineEventConfig.intructSpriteDict[SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventType];
        }
        else
        {
            imgIntruct.enabled = false;
        }
        bannerLeft.sprite = bannerRight.sprite =
            SerializedSingleton<GameManager>.Instance.onlineEventConfig.bannerSpriteDict[SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventType];

        // Title and content entries in the config are localization keys resolved through
        // Localization.Get.
        txtTitle.text =  Localization.Get(
            SerializedSingleton<GameManager>.Instance.onlineEventConfig.titlePopup[
                SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventType]);
        txtContent.text =  Localization.Get( 
            SerializedSingleton<GameManager>.Instance.onlineEventConfig.contentPopup[
                SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventType]);
    }

    public void ShowOnlineEventElectricPanel()
    {
        // Opens the leaderboard only if the main menu has a reference to it.
        if (Singleton<MainMenuUIController>.Instance.OnlineEventElectricUI != null)
        {
            Singleton<MainMenuUIController>.Instance.OnlineEventElectricUI.UiElement.Show(false);
        }
    }

     
    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();

        SetLeagueIcon();

        CharacterAnim.SetActive(true);
        AnimatorControll.SetTrigger(AnimatorParameters.Question);
    }

    /// <summary>
    /// leagueIconList is indexed by the one-based leagueId directly.
    /// </summary>
    private void SetLeagueIcon()
    {
        int leagueId = SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.BotLogicProfile.LeagueId;
        iconLeague.sprite = SerializedSingleton<GameManager>.Instance.onlineEventConfig.leagueIconList[leagueId];
    }

    public override void OnOutAnimationFinish()
    {
        base.OnOutAnimationFinish();
        CharacterAnim.SetActive(false);
    }
}
