/*
 * Central asset of UI and board sprites, grouped by feature and mostly keyed by enum in
 * Odin-serialized dictionaries. The Get methods turn a reward, mission, shop, notification or mail
 * key into one sprite. Each returns null for any key its switch does not handle. GetRewardSprite,
 * GetRewardDailySprite, GetAchievementSprite, GetDailyMissionSprite and GetGiftRewardSprite read
 * the dictionaries of GameManager's singleton SpriteCollection, not this instance's fields, so
 * they need that singleton ready. The other lookups use this instance directly. A handled key
 * missing from its dictionary makes the indexer throw KeyNotFoundException.
 */
using System.Collections.Generic;
using CalreVex;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(
    fileName = "Sprite Colectiion",
    menuName = "CalreVex/Sprite Colectiion",
    order = 3)]
public class SpriteColectiion : SerializedScriptableObject
{
    [Header("Preview Sprites")]    
    public Dictionary<ChipType, Sprite> previewChipPrebatleSprites;
    public Dictionary<ChipType, Sprite> previewChipSprites;
    public Dictionary<BlockType, Sprite> blockSprites;
    public Dictionary<GroundType, Sprite> groundSprites;
    public List<Sprite> cakeSprites;
    [Header("Slot sprites")] 
    public List<Sprite> borderSprites;
    public List<Sprite> slotBackgroundSprites;
    
    [Header("Main Menu UI")]
    public Dictionary<MoneyType, Sprite> moneySprite;
    
    [Header("Achievement sprites")]
    public Dictionary<AchievementType, Sprite> achievementSprite;
    public Dictionary<AchievementParamType, Sprite> achievementParamSprite;
    
    [Header("DailyMission sprites")]
    public Dictionary<DailyMissionType, Sprite> dailyMissionSprite;
    public Dictionary<DailyMissionParamType, Sprite> dailyMissionParamSprite;
    
    [Header("Gift Item sprites")]
    public Dictionary<BoosterType, Sprite> boosterDefaultSprites;
    /// <summary>
    /// Read by GetRewardSprite and GetRewardDailySprite for Booster rewards, keyed by the gift type
    /// rather than the reward item.
    /// </summary>
    public Dictionary<BoosterGifType, Sprite> boosterGifSprites;
    /// <summary>
    /// Needs entries for Gold, Dollar, Ticket and Life, the four reward items that index it
    /// directly.
    /// </summary>
    public Dictionary<RewardItemType, Sprite> rewardGiftSprites;

    [Header("Power up sprites")]
    public Dictionary<PowerUpType, Sprite> powerUpSprites;
    public List<Sprite> powerupBackgroundSprites;
    
    [Header("Other Sprite")] 
    public Sprite greenTick;
    public Sprite plus;
    public Sprite Sun;
    
    [Header("Shop Sprite")]
    public Dictionary<ShopItemType, Sprite> shopItemTypeSprite;
    public Dictionary<ShopPackageEnum,Sprite> shopPackageSprite;
    /// <summary>
    /// GetGiftRewardSprite needs entries for Gold, Dollar, Rainbow, TwoBomb, RainbowBomb and
    /// Hammer.
    /// </summary>
    public Dictionary<RewardType,Sprite> rewardTypeSprite;
    
    [Header("Special Offer Dollar Sprite")]
    public Dictionary<ShopPackageEnum,Sprite> specialOfferDollarType;
    
    [Header("Popup Notification")]
    public Dictionary<NotificationPopup, Sprite> notificationPopup;
    
    [Header("Mail System")]
    public Dictionary<MailBoxType, Sprite> mailBoxSprite;
    
    [Header("Reward Sprite Mail")]
    public Sprite mailAddLife;
    public Sprite mailInfinityLife;
    public Sprite mailInfinityTime;
    
    [Header("Light Dark")]
    public Sprite lights;
    public Sprite lightsDark;

    [Header("Win series bonus")] 
    public Dictionary<int, Sprite> bonusWinSeriesEventSprite;
    public Dictionary<int, Sprite> bonusItemSprite;
    public List<Sprite> roomPreviewSprites;
    
    /// <summary>
    /// Must hold at least one sprite, or GetRandomCongratSentence throws.
    /// </summary>
    public List<Sprite> congratSentences;

    [Header("prebattle bg")]
    public Sprite[] prebattleBgList;
    public Sprite[] prebattleTitleBgList;
    public Sprite[] prebattleTitleInnerBgList;

    public Sprite[] prebattleTitleList;
    
    /// <summary>
    /// Gold, Dollar, Ticket and Life all read rewardGiftSprites keyed by the reward item itself.
    /// Booster reads boosterGifSprites keyed by boosterGifType, which every other case ignores.
    /// None, Guest and any value not listed leave the result null.
    /// </summary>
    public Sprite GetRewardSprite(RewardItemType rewardItem,BoosterGifType boosterGifType)
    {
        Sprite sp = null;
        switch (rewardItem)
        {
            case RewardItemType.Gold:
            case RewardItemType.Dollar:
            case RewardItemType.Ticket:
            case RewardItemType.Life:
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardGiftSprites[rewardItem];
                break;
            case RewardItemType.Booster:
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.boosterGifSprites[boosterGifType];
                break;
            case RewardItemType.None:
                break;
            case RewardItemType.Guest:
                break;
        }

        return sp;
    }
    
    /// <summary>
    /// Same mapping as GetRewardSprite plus BoosterDefault, which reads boosterDefaultSprites with
    /// the booster argument. For example, (Booster, g, b) looks up g and ignores b, while
    /// (BoosterDefault, g, b) looks up b and ignores g.
    /// </summary>
    public Sprite GetRewardDailySprite(RewardItemType rewardItem, BoosterGifType boosterGifType, BoosterType booster)
    {
        Sprite sp = null;
        switch (rewardItem)
        {
            case RewardItemType.Gold:
            case RewardItemType.Dollar:
            case RewardItemType.Ticket:
            case RewardItemType.Life:
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardGiftSprites[rewardItem];
                break;
            case RewardItemType.Booster:
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.boosterGifSprites[boosterGifType];
                break;
            case RewardItemType.BoosterDefault:
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.boosterDefaultSprites[booster];
                break;
            case RewardItemType.None:
                break;
            case RewardItemType.Guest:
                break;
        }

        return sp;
    }

    /// <summary>
    /// The eight listed achievement types read achievementSprite keyed by the type, and param is
    /// ignored for them. Only MakeChipType uses param, against achievementParamSprite. Unlisted
    /// types return null.
    /// </summary>
    public Sprite GetAchievementSprite(AchievementType type, AchievementParamType param)
    {
        Sprite sp = null;
        switch (type)
        {
            case AchievementType.CollectDecor:
            case AchievementType.CollectGuest:
            case AchievementType.CollectVipGuest:
            case AchievementType.CollectGuestTeam:
            case AchievementType.UseBooster:
            case AchievementType.WinBattle:
            case AchievementType.WatchVideo:
            case AchievementType.BuyDecor:
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.achievementSprite[type];
                break;
            case AchievementType.MakeChipType:
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.achievementParamSprite[param];
                break;
        }

        return sp;
    }
    
    /// <summary>
    /// Mirrors GetAchievementSprite for daily missions, except that MakeChipType only looks up a
    /// sprite for three param values.
    /// </summary>
    public Sprite GetDailyMissionSprite(DailyMissionType type, DailyMissionParamType param)
    {
        Sprite sp = null;
        switch (type)
        {
            case DailyMissionType.CollectDecor:
            case DailyMissionType.CollectGuest:
            case DailyMissionType.CollectVipGuest:
            case DailyMissionType.CollectGuestTeam:
            case DailyMissionType.UseBooster:
            case DailyMissionType.WinBattle:
            case DailyMissionType.WatchVideo:
            case DailyMissionType.BuyDecor:
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.dailyMissionSprite[type];
                break;
            case DailyMissionType.MakeChipType:
                // Any other param skips the lookup and returns null rather than throwing, so
                // dailyMissionParamSprite needs entries only for these three values.
                if (param == DailyMissionParamType.HorizontalLineBreaker ||
                    param == DailyMissionParamType.VerticalLineBreaker ||
                    param == DailyMissionParamType.TwoBomb)
                {
                    sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.dailyMissionParamSprite[param];
                }
                break;
        }

        return sp;
    }

    /// <summary>
    /// For PowerUp, quantity is a 1-based index into the GameManager's powerUpInfos, not an amount.
    /// The chosen info's Type is cast to PowerUpType to pick the sprite, so quantity 1 reads
    /// powerUpInfos[0]. Each other handled key reads rewardTypeSprite with itself as the key.
    /// Unhandled keys return null.
    /// </summary>
    public Sprite GetGiftRewardSprite(RewardType key,int quantity)
    {
        Sprite sp = null;
        switch (key)
        {
            case RewardType.PowerUp:
                // Requires quantity between 1 and the list's count; 0 gives index -1 and the
                // indexer throws.
                var powerUpInfo = SerializedSingleton<GameManager>.Instance.PowerUpData.powerUpInfos[quantity-1];
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.powerUpSprites[(PowerUpType)powerUpInfo.Type];
                break;
            case RewardType.Gold:
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardTypeSprite[RewardType.Gold];
                break;
            case RewardType.Dollar:
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardTypeSprite[RewardType.Dollar];
                break;
            case RewardType.Rainbow:
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardTypeSprite[RewardType.Rainbow];
                break;
            case RewardType.TwoBomb:
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardTypeSprite[RewardType.TwoBomb];
                break;
            case RewardType.RainbowBomb:
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardTypeSprite[RewardType.RainbowBomb];
                break;
            case RewardType.Hammer:
                sp = SerializedSingleton<GameManager>.Instance.SpriteCollection.rewardTypeSprite[RewardType.Hammer];
                break;
        }

        return sp;
    }

    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so the index runs from 0 to Count-1.
    /// With an empty list Range returns 0 and the indexer throws.
    /// </summary>
    public Sprite GetRandomCongratSentence()
    {
        int rand = Random.Range(0, congratSentences.Count);
        
        return congratSentences[rand];
    }

    /// <summary>
    /// Unlike the reward lookups, this reads this instance's shopItemTypeSprite, with each listed
    /// type as its own key. Other ShopItemType values return null.
    /// </summary>
    public Sprite GetGiftHalloweenSprite(ShopItemType key)
    {
        Sprite sp = null;
        switch (key)
        {
            case ShopItemType.Dollar:
                sp = shopItemTypeSprite[ShopItemType.Dollar];
                break;
            case ShopItemType.Hammer:
                sp = shopItemTypeSprite[ShopItemType.Hammer];
                break;
            case ShopItemType.Rainbow:
                sp = shopItemTypeSprite[ShopItemType.Rainbow];
                break;
            case ShopItemType.TwoBomb:
                sp = shopItemTypeSprite[ShopItemType.TwoBomb];
                break;
            case ShopItemType.RainbowBomb:
                sp = shopItemTypeSprite[ShopItemType.RainbowBomb];
                break;
            case ShopItemType.FreeSwitch:
                sp = shopItemTypeSprite[ShopItemType.FreeSwitch];
                break;
            case ShopItemType.Cleaner:
                sp = shopItemTypeSprite[ShopItemType.Cleaner];
                break;
            case ShopItemType.Gold:
                sp = shopItemTypeSprite[ShopItemType.Gold];
                break;
            case ShopItemType.Decor:
                sp = shopItemTypeSprite[ShopItemType.Decor];
                break;
        }

        return sp;
    }

    /// <summary>
    /// Each of the five listed kinds indexes notificationPopup with itself; an unlisted value
    /// returns null, and a listed one without an entry throws.
    /// </summary>
    public Sprite GetNotificationPopupSprite(NotificationPopup key)
    {
        Sprite popupSPrite = null;
        switch (key)
        {
            case NotificationPopup.Dollar:
                popupSPrite = notificationPopup[NotificationPopup.Dollar];
                break;
            case NotificationPopup.Silver:
                popupSPrite = notificationPopup[NotificationPopup.Silver];
                break;
            case NotificationPopup.Gold:
                popupSPrite = notificationPopup[NotificationPopup.Gold];
                break;
            case NotificationPopup.Star:
                popupSPrite = notificationPopup[NotificationPopup.Star];
                break;
            case NotificationPopup.Video:
                popupSPrite = notificationPopup[NotificationPopup.Video];
                break;
        }

        return popupSPrite;
    }
    
    /// <summary>
    /// Each of the four listed mailbox types indexes mailBoxSprite with itself; any other
    /// MailBoxType returns null.
    /// </summary>
    public Sprite GetMailBoxSprite(MailBoxType type)
    {
        Sprite sp = null;
        switch (type)
        {
            case MailBoxType.PowerUp:
                sp = mailBoxSprite[MailBoxType.PowerUp];
                break;
            case MailBoxType.Life:
                sp = mailBoxSprite[MailBoxType.Life];
                break;
            case MailBoxType.Event:
                sp = mailBoxSprite[MailBoxType.Event];
                break;
            case MailBoxType.System:
                sp = mailBoxSprite[MailBoxType.System];
                break;
        }
        return  sp;
    }
}
