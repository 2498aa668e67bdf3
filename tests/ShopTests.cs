/*
 * Exercises purchases in the room hub and in battle. Boot writes the currencies into ObscuredPrefs
 * before the engine starts, so the profile loads them, then clears the recorded analytics so each
 * test sees only its own events. Buttons are pressed by name through Kit.Click and followed by
 * engine time, and private UI fields are read by reflection through Get. Most tests first check
 * that an unpaid attempt changes no balance, then complete the purchase with
 * SimulatePurchaseCompletedForTest and check the credit, the pay group, the bonus tier and the
 * tracked event.
 */
using System.Linq;
using System.Reflection;
using CalreVex;
using CodeStage.AntiCheat.ObscuredTypes;
using EasyMobile;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using Xunit;

// The shop, fast purchase, piggy bank and ads gate in the room hub as the Host builds it.
// Billing answers unpaid; only SimulatePurchaseCompletedForTest completes a purchase.
public class ShopTests
{
    static PlayerProfile Player => GameManager.Instance.PlayerProfile;
    static MainMenuUIController Menu => MainMenuUIController.Instance;

    /// <summary>A returning player in the room, or (battle) a new one who skipped the story into the first level.</summary>
    static void Boot(long dollars = 20, int gold = 500, bool battle = false)
    {
        Kit.Fresh();
        if (!battle)
        {
            // Written before EngineHost.Start so the profile reads them on load; a battle boot
            // skips this and keeps a new player's defaults.
            ObscuredPrefs.SetInt(PlayerPrefParams.STAR_COUNT, 3);
            ObscuredPrefs.SetLong(PlayerPrefParams.DOLLAR_COUNT, dollars);
            ObscuredPrefs.SetInt(PlayerPrefParams.GOLD_COUNT, gold);
        }
        Scenes.Register();
        EngineHost.Start();
        EngineHost.RunFor(10);
        if (battle)
        {
            // Skipping the story as a new player leads into the first level on the gameplay scene.
            Object.FindObjectOfType<StoryController>().BtnSkipClick();
            EngineHost.RunFor(10);
        }
        Assert.Equal(battle ? UnityConstants.Scenes.GamePlay : UnityConstants.Scenes.MainMenu, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        // Drops the events recorded during boot.
        Analytics.Recorded.Clear();
    }

    static void Tap(string name, float wait = 1)
    {
        // Kit.Click returns false when no button of that name is found; the name becomes the
        // assert message.
        Assert.True(Kit.Click(name), name);
        EngineHost.RunFor(wait);
    }

    static T Get<T>(object o, string field)
    {
        // Walks up the base types with DeclaredOnly, so a private field declared on a base class
        // is still found. The most derived declaring type wins, and a MissingFieldException is
        // thrown when no type declares the field.
        for (var t = o.GetType(); t != null; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly) is FieldInfo f)
                return (T)f.GetValue(o);
        throw new System.MissingFieldException(field);
    }

    /// <summary>
    /// The description text of the purchase message popup.
    /// </summary>
    static string MessageTitle => Get<TextMeshProUGUI>(Menu.MessagePurcharseUI, "textDescription").text;

    [Fact]
    public void AShopPurchaseIsUnpaidAndOnlyACompletedOneCreditsThePackThenTheFirstPurchaseBonus()
    {
        Boot(dollars: 20);
        Menu.PlayerHudPanel.ShowShop();
        EngineHost.RunFor(1);
        Tap("buyResource0");
        // The unpaid answer shows the failure message and credits nothing; the pay group stays
        // StartUser.
        Assert.Equal("Purchase failed", MessageTitle);
        Assert.Equal(20, (long)Player.DollarCount);
        Assert.Equal((int)UserPayGroup.StartUser, (int)Player.UserPayGroupProfile.UserPayGroupType);

        InAppPurchasing.SimulatePurchaseCompletedForTest("dollar_1");
        EngineHost.RunFor(1);
        // The completed pack turns 20 dollars into 30 and the player into a PaidUser, with 0.99
        // recorded as paid (compared to 3 decimals).
        Assert.Equal(30, (long)Player.DollarCount);
        Assert.Equal((int)UserPayGroup.PaidUser, (int)Player.UserPayGroupProfile.UserPayGroupType);
        Assert.True(Player.PiggyBankEventProfile.IsFirstTimePurchase);
        Assert.Equal(0.99f, Player.TotalDollarPaidInGame, 3);
        Assert.Contains(Analytics.Recorded, e => e.Key == TrackingEvent.Event_IAP && (string)e.Value[TrackingParameter.Purchase_Product] == "Pile of Dollars");

        // Closing the message hands out the first-purchase bonus once (30 dollars, 3 lives, a rainbow) and moves to the next tier.
        Tap("purchaseOk", 3);
        // The bonus adds 30 more, 30 to 60, and the first-purchase tier index moves to 1.
        Assert.Equal(60, (long)Player.DollarCount);
        Assert.Equal(1, (int)Player.PiggyBankEventProfile.FirstTimePurcharseIndex);
        Assert.False(Player.PiggyBankEventProfile.IsFirstTimePurchase);
    }

    [Theory]
    [InlineData(ShopItemType.RainbowBomb, MoneyType.Dollar, 15, 0, true)]   // 2 for 10 dollars
    [InlineData(ShopItemType.RainbowBomb, MoneyType.Dollar, 9, 0, false)]
    [InlineData(ShopItemType.Rainbow, MoneyType.Gold, 0, 300, true)]        // 2 for 300 gold
    [InlineData(ShopItemType.Rainbow, MoneyType.Gold, 50, 299, false)]
    [InlineData(ShopItemType.TwoBomb, MoneyType.Video, 50, 500, true)]      // a video plays to its end
    public void AFastPurchaseBuysWithEnoughMoneyAndOtherwiseShowsTheNotEnoughPopup(ShopItemType item, MoneyType money, long dollars, int gold, bool bought)
    {
        // Each row either has enough money or falls just short: 9 dollars against a price of 10,
        // 299 gold against 300. With 15 dollars, two rainbow bombs leave 5.
        Boot(dollars, gold);
        var info = GameManager.Instance.FastPurchaseInfoData.GetFastPurchaseInfo(item, money);
        // Maps the shop item to the booster slot it fills.
        var booster = item == ShopItemType.RainbowBomb ? BoosterGifType.RainbowBallBomb : item == ShopItemType.Rainbow ? BoosterGifType.RainbowBall : BoosterGifType.TwoBomb;
        Menu.PopupFastPurchaseUI.SetInfo(info);
        EngineHost.RunFor(1);
        // Four seconds leave time for the video row's video to play to its end.
        Tap("buttonsIap", 4);
        Assert.Equal(bought ? info.Count : 0, (int)Player.BoosterGiftList[(int)booster]);
        Assert.Equal(dollars - (bought && money == MoneyType.Dollar ? info.Price : 0), (long)Player.DollarCount);
        Assert.Equal(gold - (bought && money == MoneyType.Gold ? info.Price : 0), (long)Player.GoldCount);
        var kind = money == MoneyType.Gold ? NotificationPopup.Gold : money == MoneyType.Video ? NotificationPopup.Video : NotificationPopup.Dollar;
        // After a purchase the notification icon stays null; after a failure it shows the sprite
        // for the money type that ran short.
        Assert.Equal(bought ? null : GameManager.Instance.SpriteCollection.GetNotificationPopupSprite(kind), Get<UnityEngine.UI.Image>(Menu.PopupNotificationUI, "imgIcon").sprite);
    }

    [Fact]
    public void ThePiggyBankCapsAtAHundredAndBuyingItIsUnpaidUntilCompleted()
    {
        Boot(dollars: 0);
        var bank = Player.PiggyBankEventProfile;
        Assert.Equal(0, (int)bank.CurrentDollarPiggyBank);
        Assert.True(bank.AddDollarPiggyBank(40));
        // An amount that would take the balance below zero is refused. Four more adds of 40 would
        // reach 200, but the bank holds 100.
        Assert.False(bank.AddDollarPiggyBank(-41));
        for (int i = 0; i < 4; i++) bank.AddDollarPiggyBank(40);
        Assert.Equal(100, (int)bank.CurrentDollarPiggyBank); // capped
        Tap("PiggyBank");
        Assert.Equal("100", Get<TextMeshProUGUI>(Menu.PiggyBankUI, "rewardDollar").text);
        Assert.True(Get<UnityEngine.UI.Button>(Menu.PiggyBankUI, "buyButton").interactable); // at least the minimum of 50
        Tap("buyButton");
        Assert.Equal("Purchase failed", MessageTitle);
        // The unpaid bank purchase credits nothing.
        Assert.Equal(0, (long)Player.DollarCount);

        InAppPurchasing.SimulatePurchaseCompletedForTest(GameManager.Instance.PiggyBankData.packageId);
        EngineHost.RunFor(1);
        Assert.Equal(100, (long)Player.DollarCount);
        Assert.Equal(-1, (int)bank.CurrentDollarPiggyBank); // emptied and waiting out its reset time
        // The reset comes about 72 hours after the purchase; the 0.1-hour margin covers the time
        // the test itself runs.
        Assert.InRange((TimeUtils.ConvertToDateTimeLong(bank.ResetTimeBank) - UnbiasedTime.Instance.Now()).TotalHours, 71.9, 72);
        Assert.Contains(Analytics.Recorded, e => e.Key == TrackingEvent.Piggy_Bank_Buy);
    }

    [Fact]
    public void TheSpecialOfferShowsItsItemsAndDiscountAndTheFirstPurchaseBonus()
    {
        Boot();
        Tap("specialOffer");
        var offer = GameManager.Instance.SpecialOfferData.specialOffers[0];
        // The special offer reuses the piggy bank UI's item rows; item values are compared in
        // order, for as many rows as the offer has items.
        var rows = Get<PurcharseItemEvent[]>(Menu.PiggyBankUI, "purcharseItems");
        Assert.Equal(offer.Items.Select(i => i.Value.ToString()), rows.Take(offer.Items.Count).Select(r => r.ValueText.text));
        // The discount label as the offer data sets it.
        Assert.Equal("50%OFF", Get<TextMeshProUGUI>(Menu.PiggyBankUI, "txtDiscount").text);
        Assert.Contains(Analytics.Recorded, e => e.Key == TrackingEvent.Special_Offer_Show);

        Tap("btnReviewInfo"); // the first-purchase bonus, offered until the first purchase
        var bonus = GameManager.Instance.timePurchaseData.firstTimePurchases[0].Items;
        Assert.Equal(bonus.Select(i => i.Value.ToString()), Get<PurcharseItemEvent[]>(Menu.PiggyBankUI, "reviewItemList").Take(bonus.Count).Select(r => r.ValueText.text));
    }

    [Fact]
    public void InterstitialsWaitForLevelTenTenMinutesAndANonPayingUser()
    {
        Boot();
        var ads = Player.AdsvertiseProfile;
        // UnbiasedTime.Advance moves the clock the ads gate reads. Eleven minutes is already past
        // the ten-minute wait, so the level and the first day are what keep the gate shut.
        UnbiasedTime.Advance(System.TimeSpan.FromMinutes(11));
        Assert.False(ads.ShouldShowInterstitalAds()); // level 0, first day

        Player.Match3Level = 10;
        Assert.False(ads.ShouldShowInterstitalAds()); // still a StartUser
        UnbiasedTime.Advance(System.TimeSpan.FromDays(2));
        // After two more days, recomputing the pay group makes the player a VideoUser, which opens
        // the gate.
        Player.UserPayGroupProfile.InitUserPayGroup();
        Assert.Equal((int)UserPayGroup.VideoUser, (int)Player.UserPayGroupProfile.UserPayGroupType);
        Assert.True(ads.ShouldShowInterstitalAds());
        // The gate is open, but no interstitial is loaded to show.
        Assert.False(Advertising.IsInterstitialAdReady());

        // Resetting starts the ten-minute wait again; the gate reopens once exactly ten minutes
        // have passed.
        ads.ResetInterstitalAdsTime();
        Assert.False(ads.ShouldShowInterstitalAds());
        UnbiasedTime.Advance(System.TimeSpan.FromMinutes(10));
        Assert.True(ads.ShouldShowInterstitalAds());

        // Recording a dollar payment shuts the gate again.
        Player.UserPayGroupProfile.SetUserPayDollarLastTime(new System.Collections.Generic.List<ValtaRa.Utils.PairIntLong> { new ValtaRa.Utils.PairIntLong { Key = 1, Value = 10 } });
        Assert.False(ads.ShouldShowInterstitalAds());
    }

    [Fact]
    public void AWonLevelsDollarsGoIntoThePiggyBankWhileItCollects()
    {
        Boot(battle: true);
        var bank = Player.PiggyBankEventProfile;
        Assert.Equal(PiggyBankStatus.CollectRunningTime, bank.piggyBankStatus); // a new cycle: no reset wait
        // Sets the level's dollar reward that ShowPiggyBank moves into the bank.
        GameController.Instance.LevelBalance.LevelRewardDollar = 7;
        BattleUIController.Instance.ShowPiggyBank(); // what TargetPanel does after a win that pays dollars
        EngineHost.RunFor(1);
        Assert.Equal(7, (int)bank.CurrentDollarPiggyBank);
        // Collecting a win's dollars does not set IsEveryTimeBuy.
        Assert.False(bank.IsEveryTimeBuy);
    }

    [Fact]
    public void TheBattleShopIsUnpaidAndACompletedPackIsCreditedThere()
    {
        Boot(battle: true);
        // A battle boot writes no dollar prefs, so the starting balance is read instead of
        // assumed.
        long dollars = Player.DollarCount;
        BattleUIController.Instance.ShowInGameShop();
        EngineHost.RunFor(1);
        Tap("buyPackage"); // the Expert Pack, offered after four bought move sets
        Assert.Equal("Purchase failed", Get<TextMeshProUGUI>(BattleUIController.Instance.MessagePanel, "textDescription").text);
        Assert.Equal(dollars, (long)Player.DollarCount);

        InAppPurchasing.SimulatePurchaseCompletedForTest("expert_pack");
        EngineHost.RunFor(1);
        // The completed Expert Pack adds 120 dollars.
        Assert.Equal(dollars + 120, (long)Player.DollarCount);
        // Bought in battle, the purchase is tracked with the match-3 shop as its place.
        Assert.Contains(Analytics.Recorded, e => e.Key == TrackingEvent.Event_IAP && (string)e.Value[TrackingParameter.Buy_Place] == TrackingParameter.Match3_Shop);
    }

    [Fact]
    public void ASecondFastPurchaseOpensAgain()
    {
        // 600 gold pays for two rainbow purchases at 300 each, ending at 0. Each round checks that
        // the popup shows again after the last purchase closed it.
        Boot(gold: 600);
        var info = GameManager.Instance.FastPurchaseInfoData.GetFastPurchaseInfo(ShopItemType.Rainbow, MoneyType.Gold);
        for (int i = 1; i <= 2; i++)
        {
            Menu.PopupFastPurchaseUI.SetInfo(info);
            EngineHost.RunFor(1);
            Assert.True(Menu.PopupFastPurchaseUI.UiElement.isVisible);
            Tap("buttonsIap", 4);
            Assert.Equal(i * info.Count, (int)Player.BoosterGiftList[(int)BoosterGifType.RainbowBall]);
        }
        Assert.Equal(0, (long)Player.GoldCount);
    }

    [Fact]
    public void BuyNClaimOnTheSpecialOfferIsUnpaidAndOnlyACompletedOneCreditsItsItems()
    {
        Boot(dollars: 20);
        Tap("specialOffer");
        Tap("btnBuyandClaim");
        Assert.Equal("Purchase failed", MessageTitle);
        Assert.Equal(20, (long)Player.DollarCount);

        var offer = GameManager.Instance.SpecialOfferData.specialOffers[0];
        InAppPurchasing.SimulatePurchaseCompletedForTest(offer.packageId);
        EngineHost.RunFor(1);
        // Only the offer's items keyed as dollars raise the balance.
        Assert.Equal(20 + offer.Items.Where(i => i.Key == (int)ShopItemType.Dollar).Sum(i => i.Value), (long)Player.DollarCount);
        // Completing the offer sets SpecialOfferStatus to 1.
        Assert.Equal(1, (int)Player.DailyMissionProfile.SpecialOfferStatus);
    }
}
