/*
 * Exercises the room's reward panels by pressing their buttons with Kit.Click, running game time
 * between taps and then checking the profile's counters and balances. Boot starts from a wiped
 * save with a login time and any prefs a test adds, then asserts the main menu scene is active.
 * Most tests first collect the daily gift, the session's first popup, before opening other panels
 * from the "show more" menu. Tests that relaunch check what the profile saved and what a new
 * launch reads back.
 */
using CalreVex;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The reward panels of the room hub (scene 3) as the Host builds them, claimed through their buttons.
public class RewardTests
{
    static PlayerProfile Player => GameManager.Instance.PlayerProfile;

    /// <summary>A returning player (last seen long ago, so the decor tutorial counts as done) in the room.</summary>
    static void Boot(System.Action prefs = null)
    {
        Kit.Fresh();
        // Written before Start so the first launch sees a returning player; the prefs action runs
        // after it, so a test can add values the launch reads.
        ObscuredPrefs.SetLong(PlayerPrefParams.PLAYER_PREF_LAST_LOGIN_TIME, 1700000000);
        prefs?.Invoke();
        Scenes.Register();
        EngineHost.Start();
        EngineHost.RunFor(8);
        // Fails early if eight seconds were not enough to reach the main menu.
        Assert.Equal(UnityConstants.Scenes.MainMenu, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    static bool Tap(string name, float wait = 0.5f)
    {
        // Returns false without running time when no active object has the name; otherwise the
        // wait lets the panels the click opens appear.
        if (!Kit.Click(name)) return false;
        EngineHost.RunFor(wait);
        return true;
    }

    static void Open(string entry)
    {
        // The entries sit behind the "show more" button; whether that tap found its button is not
        // asserted.
        Tap("btnShowMore", 1);
        Assert.True(Tap(entry, 2));
    }

    static bool Active(string name) => GameObject.Find(name) != null;

    /// <summary>The session's first popup: the daily gift, collected through the reward popup.</summary>
    static void CollectDaily()
    {
        Assert.True(Tap("DailyCollect", 2));
        Assert.True(Tap("RewardCollect", 3));
    }

    [Fact]
    public void DailyGiftPaysTheUnlockedDayOnceAndUnlocksTheNextOnTheNextDay()
    {
        Boot();
        // Day 1 starts at status 1 and turns to 2 once collected; the day after, day 2 turns to 1.
        Assert.Equal(new byte[] { 1, 0, 0, 0, 0 }, Player.PlayerDayStatusList);
        Assert.True(Tap("DailyCollect", 2));
        Assert.True(Tap("RewardX2", 2)); // a video doubles the prize once; its button goes
        Assert.False(Tap("RewardX2"));
        Assert.True(Tap("RewardCollect", 3));
        Assert.Equal(200, (long)Player.GoldCount);
        Assert.Equal(new byte[] { 2, 0, 0, 0, 0 }, Player.PlayerDayStatusList);

        // A second collect from the menu on the same day pays nothing: gold stays at 200.
        Open("BtnDailyGift");
        Tap("DailyCollect", 3);
        Assert.Equal(200, (long)Player.GoldCount);

        // A day later, the pause's re-check unlocks day 2.
        UnbiasedTime.Advance(System.TimeSpan.FromDays(1));
        EngineHost.Pause(true); // saving on pause re-checks the login day
        Assert.Equal(new byte[] { 2, 1, 0, 0, 0 }, Player.PlayerDayStatusList);
    }

    [Fact]
    public void LuckyWheelSpinsFreeThenForATicketAndOffersTheVideoSpinAtOnce()
    {
        // With one ticket held, the first spin is free and the second one must take the ticket.
        Boot(() => ObscuredPrefs.SetLong(PlayerPrefParams.TICKET_COUNT, 1));
        CollectDaily();
        Open("BtnLuckySpin");
        Assert.True(Tap("WheelSpin", 6));
        Assert.True(Tap("WheelClaim", 3));
        Assert.Equal(1, (int)Player.PlayerSpinCount);
        var cooldown = GameManager.Instance.luckyWheelTimeCooldownList.luckyWheelCooldownInfos[1].CoolDownTime;
        // NextSpinTime is the last spin time plus that cooldown in seconds.
        Assert.Equal(TimeUtils.ConvertToDateTimeLong(Player.PlayerSpinLastTime).AddSeconds(cooldown), Player.NextSpinTime);

        long tickets = Player.TicketCount;
        Tap("WheelSpin", 6);
        Assert.Equal(tickets - 1, (long)Player.TicketCount);
        Assert.True(Tap("WheelClaim", 3));
        Assert.True(SpinButton().interactable); // the video spin at once (or a ticket the wheel paid)
    }

    /// <summary>
    /// Reads a private field of the scene's one wheel canvas.
    /// </summary>
    static object Wheel(string field) => typeof(LuckyWheelUICanvas).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
        .GetValue(Object.FindObjectOfType<LuckyWheelUICanvas>());

    static UnityEngine.UI.Button SpinButton() => (UnityEngine.UI.Button)Wheel("spinButton");

    /// <summary>The claim of the drawn prize: a gold, dollar or ticket prize adds its quantity to what the player holds.</summary>
    static void ClaimPays()
    {
        // rewardIndex is the drawn slot in the reward list; it must be -1 once the claim is
        // handled.
        var prize = GameManager.Instance.luckyWheelRewardList.luckyWheelRewardInfos[(int)Wheel("rewardIndex")];
        var kind = (RewardItemType)prize.ItemType;
        long Held() => kind == RewardItemType.Gold ? Player.GoldCount : kind == RewardItemType.Dollar ? Player.DollarCount : kind == RewardItemType.Ticket ? Player.TicketCount : 0;
        long before = Held();
        Assert.True(Tap("WheelClaim", 3));
        // Kinds at or below Ticket add their quantity. Held reads 0 for any kind other than gold,
        // dollar or ticket, so such a prize must leave it at 0.
        Assert.Equal(before + (kind <= RewardItemType.Ticket ? (long)prize.Quantity : 0), Held());
        Assert.Equal(-1, (int)Wheel("rewardIndex"));
    }

    [Fact]
    public void LuckyWheelWithNoTicketPaysTheFreeSpinThenAtOnceAVideoSpinThenStops()
    {
        Boot();
        CollectDaily();
        Open("BtnLuckySpin");
        Assert.True(Tap("WheelSpin", 6));
        ClaimPays();
        Assert.True(SpinButton().interactable);
        Assert.True(Tap("WheelSpin", 6)); // the connection probe is answered; the video plays to its end
        // The video spin counts one watched video.
        Assert.Equal(1, (int)Player.WatchedVideos);
        ClaimPays();
        // After the video spin, the button stays usable only while a ticket is held.
        Assert.Equal(Player.TicketCount > 0, SpinButton().interactable);
    }

    [Fact]
    public void OnlineGiftUnlocksAfterItsTimeAndIsPaidOnce()
    {
        Boot();
        CollectDaily();
        // 301 seconds pass the first online gift's wait, so its status turns to 1. The claim pays
        // 150 gold, marks it 2, adds one to the claimed count and hides its button.
        EngineHost.RunFor(301);
        Assert.Equal(1, Player.PlayerOnlineStatusList[0]);
        Open("BtnOnlineGift");
        Assert.True(Tap("onlineClaim0", 2));
        Assert.True(Tap("RewardCollect", 3));
        Assert.Equal(150, (long)Player.GoldCount);
        Assert.Equal(2, Player.PlayerOnlineStatusList[0]);
        Assert.Equal(1, Player.OnlineClaimedCount);
        Open("BtnOnlineGift");
        Assert.False(Active("onlineClaim0"));
    }

    [Fact]
    public void AFullStarChestOpensOnceAndOnlyItsOwnClaimEmptiesIt()
    {
        // A chest with 5 stars is full; claiming it sets the count to 0 and pays gold, dollars or
        // tickets.
        Boot(() => ObscuredPrefs.SetInt(PlayerPrefParams.PLAYER_PREF_STAR_CHEST_COUNT, 5));
        CollectDaily(); // another reward through the popup leaves the chest full
        Assert.Equal(5, (int)Player.StarChestCount);
        long paid = Player.GoldCount + Player.DollarCount + Player.TicketCount;
        Assert.True(Tap("StarChest", 4));
        Assert.True(Tap("RewardCollect", 3));
        Assert.Equal(0, (int)Player.StarChestCount);
        Assert.True(Player.GoldCount + Player.DollarCount + Player.TicketCount > paid);
        Tap("StarChest", 4);
        // The second tap must not open the reward popup on the empty chest.
        Assert.False(Object.FindObjectOfType<RewardVideoPopup>().UiElement.isVisible);
    }

    [Fact]
    public void RocketAchievementCountsRocketsAndItsTierIsClaimedOnce()
    {
        // Five rockets made complete the first tier of achievement 1; its claim pays 200 gold and
        // marks that tier 2, and a second tap pays nothing.
        Boot(() => ObscuredPrefs.SetInt(PlayerPrefParams.TOTAL_MAKE_ROCKET_COUNT, 5));
        CollectDaily();
        Open("BtnAchievement");
        Assert.True(Tap("achievementClaim", 3));
        Assert.Equal(200, (long)Player.GoldCount);
        Assert.Equal(new byte[] { 2, 0, 0 }, Player.AchievementStatus[1]);
        Tap("achievementClaim", 3);
        Assert.Equal(200, (long)Player.GoldCount);
    }

    [Fact]
    public void DecoratorAchievementCountsEachDecorItemOnce()
    {
        Boot();
        CollectDaily();
        Open("BtnAchievement");
        // One decor item moves achievement 1's value to 1.
        Player.DecorationProfile.AddDecorItem(1);
        Assert.Equal(1, Player.AchievementBaseInfoList[1].CurrentValue);
    }

    [Fact]
    public void DoneMissionAndTheMissionChestArePaidOnce()
    {
        Boot();
        CollectDaily();
        // Two watched videos complete mission 1, which pays 150 gold. The chest's first milestone
        // adds 100 more, for 250, and repeating both taps pays nothing.
        Player.AddWatchedVideos(2);
        Tap("btnTask", 1);
        Assert.True(Tap("BtnDailyMission", 2));
        Assert.True(Tap("missionClaim", 3));
        Assert.Equal(150, (long)Player.GoldCount);
        Assert.Equal(2, Player.DailyMissionProfile.DailyMissionsStatus[1]);
        Assert.True(Tap("milestone0", 6));
        Assert.Equal(250, (long)Player.GoldCount);
        Tap("missionClaim", 1);
        Tap("milestone0", 6);
        Assert.Equal(250, (long)Player.GoldCount);
    }

    [Fact]
    public void EachMissionKindCountsItsOwnEventInTheDay()
    {
        Boot();
        var missions = Player.DailyMissionProfile;
        // Each counter gets a different amount, so the check shows which mission reads which: id 1
        // videos, 2 wins, 3 rockets, 4 bombs, 5 rainbow balls.
        Player.AddWatchedVideos(1);
        missions.AddWinBattleInDayCount(2);
        Player.DecorationProfile.AddMakeRocket(3);
        Player.DecorationProfile.AddlMakeBomb(4);
        Player.DecorationProfile.AddlMakeRainbowBall(5);
        var counts = new System.Collections.Generic.Dictionary<int, int>();
        foreach (var m in missions.DailyMissionBaseList)
        {
            // GetTotalInDay refreshes CurrentValueInDay before it is read.
            m.GetTotalInDay();
            counts[m.BaseInfo.Id] = m.CurrentValueInDay;
        }
        Assert.Equal(new System.Collections.Generic.Dictionary<int, int> { [1] = 1, [2] = 2, [3] = 3, [4] = 4, [5] = 5 }, counts);
    }

    [Fact]
    public void MailPowerUpIsStartedAndDeletedWhileALifeAtFullLivesIsRefused()
    {
        Boot();
        CollectDaily();
        // Adds the menu helper's mails. Claiming the first, a power-up, starts it and removes it,
        // leaving 29; the next, a life at full lives, is refused with a message and stays.
        Object.FindObjectOfType<MenuMenuHack>().AddMail();
        var mails = Player.MailBoxProfile.MailBoxData;
        Open("BtnMailbox");
        Assert.True(Tap("mailClaim", 3));
        Assert.Equal(29, mails.Count);
        Assert.True(Player.PowerUpProfile.IsInfinity((int)PoweUpTypeEvent.InfinityLifeI));
        Assert.Equal(MailType.AddLife, mails[0].Type);
        Assert.True(Tap("mailClaim", 3));
        Assert.Equal(29, mails.Count);
        Assert.True(Object.FindObjectOfType<MessagePurcharse>().UiElement.isVisible);
    }

    [Fact]
    public void TheMissionCountsOfTheDayAreReadBackAndTheDayResetIsSavedSoASecondLaunchThatDayKeepsIt()
    {
        Boot();
        Player.DailyMissionProfile.AddWinBattleInDayCount(1);
        Player.DecorationProfile.AddDecorItem(1, 2);
        Kit.Relaunch(); // the same day
        // On the same day, the day's decor count of 2 is read back.
        Assert.Equal(2, (int)Player.DailyMissionProfile.CollectDecorInDayCount);
        UnbiasedTime.Advance(System.TimeSpan.FromDays(1));
        // The next day's launch resets the day's counts; a further launch that day must not bring
        // the old count back, so the reset was saved.
        Kit.Relaunch();
        Assert.Equal(0, (int)Player.DailyMissionProfile.WinBattleInDayCount);
        Kit.Relaunch();
        Assert.Equal(0, (int)Player.DailyMissionProfile.WinBattleInDayCount);
    }

    [Fact]
    public void GoldTakenInTheRoomAfterAWonLevelSurvivesARelaunch()
    {
        Boot(() =>
        {
            // Starts at level 1 with four chest stars, so the level won below leaves the chest
            // full.
            ObscuredPrefs.SetInt(PlayerPrefParams.MATCH3_LEVEL, 1);
            ObscuredPrefs.SetInt(PlayerPrefParams.PLAYER_PREF_STAR_CHEST_COUNT, 4);
        });
        CollectDaily();
        DoozyUI.UIManager.ShowUiElement("PreBattlePanel", "Match3");
        EngineHost.RunFor(2);
        // Play starts the level, 12 seconds load the gameplay scene before Kit.Win, and
        // BtnContinueClick returns to the room.
        Object.FindObjectOfType<PreStartPanel>().Play();
        EngineHost.RunFor(12);
        Kit.Win();
        Object.FindObjectOfType<WinBattlePanel>().BtnContinueClick();
        EngineHost.RunFor(12);
        long won = Player.GoldCount + Player.DollarCount;
        Assert.True(Tap("StarChest", 4)); // the win filled the chest
        Assert.True(Tap("RewardCollect", 3));
        long gold = Player.GoldCount, dollars = Player.DollarCount;
        Assert.True(gold + dollars > won);

        Kit.Relaunch();
        // The gold and dollars after the chest claim are what the relaunch reads, so both were
        // saved.
        Assert.Equal((gold, dollars), ((long)Player.GoldCount, (long)Player.DollarCount));
    }

    [Fact]
    public void AWinClosedOnItsPanelIsPaidWholeAtTheNextLaunchAndOnlyThen()
    {
        Boot(() => ObscuredPrefs.SetInt(PlayerPrefParams.MATCH3_LEVEL, 1));
        CollectDaily();
        DoozyUI.UIManager.ShowUiElement("PreBattlePanel", "Match3");
        EngineHost.RunFor(2);
        Object.FindObjectOfType<PreStartPanel>().Play();
        EngineHost.RunFor(12);
        long gold = Player.GoldCount, dollars = Player.DollarCount;
        // The win is not collected on its panel; the relaunch must pay exactly the level's bonus
        // gold and reward dollars.
        Kit.Win();
        long wonGold = GameController.Instance.BonusGold, wonDollars = GameController.Instance.LevelBalance.LevelRewardDollar;
        Assert.True(wonGold > 0);

        Kit.Relaunch();
        Assert.Equal((gold + wonGold, dollars + wonDollars), ((long)Player.GoldCount, (long)Player.DollarCount));
        // Spending 10 and relaunching again shows the win is not paid twice: gold is the earlier
        // total less 10.
        Assert.True(Player.AddGold(-10));
        Kit.Relaunch();
        Assert.Equal(gold + wonGold - 10, (long)Player.GoldCount);
    }
}
