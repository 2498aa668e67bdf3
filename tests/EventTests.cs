/*
 * Drives the room scene's timed events end to end. Each test boots a returning player with Open,
 * then moves the device clock with Away or with a reopen at a later time. It then checks the event
 * profiles, the saved prefs and which objects are active. Open either wipes the save and seeds the
 * prefs such a player has, or quits and resets the engine so a new launch reads the same save and
 * clock. Next picks noon of the first day that matches a calendar rule, so the weekday and date
 * tests do not depend on the day they run. State carries through the engine host between calls, so
 * the order of Open, Away and reopen inside a test matters.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using CalreVex;
using UnityEngine;
using Xunit;

// The events as the room (scene 3) runs them, driven by the profiles' own public methods that a won level calls.
public class EventTests
{
    /// <summary>
    /// Fetched anew on every use, because after a reopen GameManager.Instance can be a different
    /// object and a kept profile would belong to the quit launch; the tests re-read profiles after
    /// each reopen for the same reason.
    /// </summary>
    static PlayerProfile P => GameManager.Instance.PlayerProfile;

    /// <summary>A returning player (match-3 level 20 unless given) opens the app (at a device time, if given); reopen: the same save,
    /// clock and a new process, i.e. no listeners of the earlier one.</summary>
    static void Open(DateTime? at = null, bool reopen = false, int level = 20)
    {
        // Quit comes first so that what the closing app saves is written before Reset drops the
        // objects; the save folder and the clock offset are left as they are.
        if (reopen) { EngineHost.Quit(); EngineHost.Reset(); }
        else
        {
            // Gives an empty save folder, a reset clock offset and a fixed random seed, so the
            // prefs below are the only saved state.
            Kit.Fresh();
            // The keys are spelled as the game reads them, "tutorialConplete" included: the
            // tutorial is marked done, a login time is set, 3 stars are held and the match-3 level
            // is the one the event level checks see.
            PlayerPrefs.SetInt("tutorialConplete", 1);
            PlayerPrefs.SetString("playerLastLoginTime", "1700000000");
            PlayerPrefs.SetInt("star", 3);
            PlayerPrefs.SetInt("match3Level", level);
        }
        // Advances the clock by the gap to the wanted time, so Now() reads `at` from here on; on a
        // reopen this jumps the clock across the closed time, e.g. at = Now + 2 days advances 2
        // days.
        if (at != null) UnbiasedTime.Advance(at.Value - UnbiasedTime.Instance.Now());
        ((IDictionary)typeof(EventManager).GetField("listeners", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(EventManager.Instance)).Clear();
        // Reset clears the registered scenes, so they are registered again before Start loads the
        // first one.
        Scenes.Register();
        EngineHost.Start();
        // Eight seconds of game time let the loading flow reach the room and the profiles run
        // their launch checks before any assert.
        EngineHost.RunFor(8);
    }

    /// <summary>The device clock moves while the app is in the background.</summary>
    static void Away(TimeSpan t)
    {
        // Pausing and resuming around the clock jump lets the game's pause and resume handlers see
        // the elapsed time; the 2 seconds after it let the room's timers react.
        EngineHost.Pause(true);
        UnbiasedTime.Advance(t);
        EngineHost.Pause(false);
        EngineHost.RunFor(2);
    }

    /// <summary>
    /// Find only returns active objects, so this reads as "the object is on screen".
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>
    /// Starts at noon of from's date and steps one day at a time until the rule holds; from a
    /// Wednesday with a Monday rule it returns the next Monday at 12:00, five days on.
    /// </summary>
    static DateTime Next(DateTime from, Func<DateTime, bool> ok)
    {
        var d = from.Date.AddHours(12);
        while (!ok(d)) d = d.AddDays(1);
        return d;
    }

    [Fact]
    public void WinSeriesCountsWinsResetsOnALossEndsOnTimeAndComesBackAfterTheWait()
    {
        Open();
        var ws = P.WinSeriesEventProfile;
        Assert.True(ws.WinSeriesEventIsRunning);
        Assert.True(Shown("winSeriesEventObject"));
        // Two wins and then ResetEvent, the lost level, bring the count back to 0 while the round
        // runs.
        ws.AddWinSeriesEvent();
        ws.AddWinSeriesEvent();
        ws.ResetEvent();
        Assert.Equal(0, ws.NumberWinSeriesBattle);
        for (int i = 0; i < 9; i++) ws.AddWinSeriesEvent();
        Assert.Equal(6, ws.NumberWinSeriesBattle); // capped one past the 5 reward entries

        // Three days away end the round: it must have stopped, be marked finished and its room
        // object must be hidden.
        Away(TimeSpan.FromDays(3));
        Assert.False(ws.WinSeriesEventIsRunning);
        Assert.True(ws.WinSeriesEventIsFinish);
        Assert.False(Shown("winSeriesEventObject"));
        ws.ResetEvent();
        Assert.Equal(6, ws.NumberWinSeriesBattle); // a finished round keeps its count

        // Two more days start the next round from 0, with a duration near the full 3 × 86400 =
        // 259200 seconds; up to 5 seconds may already be gone to the 2 seconds run after the
        // resume.
        Away(TimeSpan.FromDays(2));
        Assert.True(ws.WinSeriesEventIsRunning);
        Assert.Equal(0, ws.NumberWinSeriesBattle);
        Assert.InRange(ws.WinSeriesEventTimeDutation, 3 * 86400 - 5, 3 * 86400);
        Assert.True(Shown("winSeriesEventObject"));

        Open(reopen: true); // the new round's start is what the quit saves
        Assert.True(P.WinSeriesEventProfile.WinSeriesEventIsRunning);
    }

    [Fact]
    public void WinSeriesStaysClosedBelowItsLevel()
    {
        // At level 14 the event never starts, and wins are not counted.
        Open(level: 14);
        Assert.False(P.WinSeriesEventProfile.WinSeriesEventIsRunning);
        P.WinSeriesEventProfile.AddWinSeriesEvent();
        Assert.Equal(0, P.WinSeriesEventProfile.NumberWinSeriesBattle);
    }

    [Fact]
    public void OfflineTowerOpensOnALevelUpPaysItsFloorsClosesAtTheTopAndReopensTheNextDay()
    {
        Open();
        var tower = P.OfflineEventProfileFix;
        Assert.False(tower.OfflineEventIsRunning);
        // The tower opens on a level-up, not at launch; RunFor(1) lets the room pick up the
        // change.
        GameManager.Instance.SetNextLevel();
        EngineHost.RunFor(1);
        Assert.True(tower.OfflineEventIsRunning);

        long gold = P.GoldCount, dollar = P.DollarCount;
        // Floors pay in turn: win 1 pays nothing, win 2 pays 100 gold, win 4 pays 5 dollars, and
        // by win 6 gold is up 400 in all and an InfinityLive power-up runs. The tower then counts
        // as finished and closed.
        tower.AddNumberWinCampain();
        Assert.Equal(gold, (long)P.GoldCount);
        tower.AddNumberWinCampain();
        Assert.Equal(gold + 100, (long)P.GoldCount);
        tower.AddNumberWinCampain();
        tower.AddNumberWinCampain();
        Assert.Equal(dollar + 5, (long)P.DollarCount);
        tower.AddNumberWinCampain();
        tower.AddNumberWinCampain();
        EngineHost.RunFor(1);
        Assert.Equal(gold + 400, (long)P.GoldCount);
        Assert.Equal(1, P.PowerUpProfile.GetCurrentPowerUpId(PowerUpType.InfinityLive));
        Assert.False(tower.OfflineEventIsRunning);
        Assert.True(tower.IsFinishOfflineEvent);
        // A seventh win after the top is not counted: the count stays at 6.
        tower.AddNumberWinCampain();
        Assert.Equal(6, tower.NumberWinCampainMode);

        // A day later the tower reopens with 0 wins.
        Away(TimeSpan.FromDays(1));
        Assert.True(tower.OfflineEventIsRunning);
        Assert.Equal(0, tower.NumberWinCampainMode);
    }

    [Fact]
    public void ARelaunchInTheTowersDayResumesItAndOneAfterItStartsANewDayFromNoWins()
    {
        Open();
        GameManager.Instance.SetNextLevel();
        EngineHost.RunFor(1);
        P.OfflineEventProfileFix.AddNumberWinCampain();
        // The saved start time of the tower's day; a relaunch on the same clock must keep it and
        // the one win.
        int start = PlayerPrefs.GetInt(PlayerPrefParams.OFFLINE_EVENT_START_TIME);
        Open(reopen: true);
        Assert.Equal(start, PlayerPrefs.GetInt(PlayerPrefParams.OFFLINE_EVENT_START_TIME));
        Assert.Equal(1, P.OfflineEventProfileFix.NumberWinCampainMode);

        // Two days on, that day is over, so the launch starts a new running tower with no wins.
        Open(UnbiasedTime.Instance.Now().AddDays(2), reopen: true);
        Assert.True(P.OfflineEventProfileFix.OfflineEventIsRunning);
        Assert.Equal(0, P.OfflineEventProfileFix.NumberWinCampainMode);
    }

    [Fact]
    public void LeagueCreatesItsBotsCountsRocketsMovesTheBotsAndPromotesTheWinnerWhenItEnds()
    {
        // Monday noon lies in the league's days, so it starts at launch.
        var monday = Next(UnbiasedTime.Instance.Now(), d => d.DayOfWeek == DayOfWeek.Monday);
        Open(monday);
        var ev = P.OnlineEventsProfile;
        Assert.True(ev.OnlineEventIsRunning);
        Assert.Equal(OnlineEventType.FireworkShow, ev.OnlineEventType);
        var bots = ev.BotLogicProfile.BotListLogicProfile;
        // Indexes 0 to 28 are bots and index 29 is the player, who starts in place 30.
        Assert.Equal(30, bots.Count);
        Assert.Equal(30, bots[29].InitPlace);
        // Every bot name comes from the fixed-name table or is a prefix and a suffix from the
        // combine table, joined by a space.
        var names = GameManager.Instance.BotFixNameInfoData.botFixNameInfos.Select(n => n.BotName)
            .Concat(GameManager.Instance.BotCombineNameInfoData.botCombineNameInfos.Select(n => n.Prefix + " " + n.Suffix));
        Assert.All(bots.Take(29), b => Assert.Contains(b.Name, names));
        Assert.Equal(30, bots[10].CurrentPoint); // a day-by-day bot: day 1 of 3 towards its end rank 90

        // The player's 200 rockets show as entry 29's points; the won battle moves the bots.
        ev.AddNumberRocketInBattles(200);
        ev.AddWinBattleEvent();
        Assert.Equal(200, ev.NumberRocketInBattles);
        Assert.Equal(200, bots[29].CurrentPoint);
        int bot1 = bots[0].CurrentPoint;
        // A day away moves the day-by-day bot from 30 to 60, a further third of its 90.
        Away(TimeSpan.FromDays(1));
        Assert.Equal(60, bots[10].CurrentPoint);
        Assert.True(bots[0].CurrentPoint > bot1); // its two-hour step came due while away

        // Three days on, the league has ended at launch: the player with 200 points placed first,
        // the event is cleared and the league stored under "FireworkShow" goes from 1 to 2.
        Open(monday.AddDays(3), reopen: true);
        ev = P.OnlineEventsProfile;
        Assert.False(ev.OnlineEventIsRunning);
        Assert.Equal(OnlineEventType.None, ev.OnlineEventType);
        Assert.Equal(1, ev.TopOnlineEvent);
        Assert.Equal(2, PlayerPrefs.GetInt("FireworkShow"));
        ev.AddWinBattleEvent(); // no event: no bots to move, nothing counted
        Assert.Equal(0, ev.WinBattleEvent);
        Assert.False(Shown("btnOnlineEvent"));
    }

    [Fact]
    public void TheLeagueStartsWhenItsDayComesWhileTheAppRuns()
    {
        // Sunday noon has no league yet; a day away crosses into Monday, and the countdown started
        // at launch opens it with its 30 entries.
        Open(Next(UnbiasedTime.Instance.Now(), d => d.DayOfWeek == DayOfWeek.Sunday));
        var ev = P.OnlineEventsProfile;
        Assert.False(ev.OnlineEventIsRunning);
        Away(TimeSpan.FromDays(1)); // its countdown to Monday ends
        Assert.True(ev.OnlineEventIsRunning);
        Assert.Equal(30, ev.BotLogicProfile.BotListLogicProfile.Count);
    }

    [Fact]
    public void LeagueBotsComeBackAfterARestartWithTheirNamesAndPoints()
    {
        var tuesday = Next(UnbiasedTime.Instance.Now(), d => d.DayOfWeek == DayOfWeek.Tuesday);
        Open(tuesday);
        // This first snapshot is replaced below, once the player's points are in.
        var before = P.OnlineEventsProfile.BotLogicProfile.BotListLogicProfile.Select(b => (b.Name, b.CurrentPoint)).ToList();
        P.OnlineEventsProfile.AddNumberRocketInBattles(7);
        P.OnlineEventsProfile.AddWinBattleEvent();
        before = P.OnlineEventsProfile.BotLogicProfile.BotListLogicProfile.Select(b => (b.Name, b.CurrentPoint)).ToList();

        // The reopen reads the bots back: the 29 names, the player's 7 points and place 30, and
        // the points of bots 10 to 28. Bots 0 to 9 are left out of the points check.
        Open(reopen: true);
        var after = P.OnlineEventsProfile.BotLogicProfile.BotListLogicProfile;
        Assert.Equal(before.Select(b => b.Name).Take(29), after.Select(b => b.Name).Take(29));
        Assert.Equal(7, after[29].CurrentPoint);
        Assert.Equal(30, after[29].InitPlace);
        for (int i = 10; i < 29; i++) Assert.Equal(before[i].CurrentPoint, after[i].CurrentPoint);
    }

    [Fact]
    public void HalloweenStartsByDateOnALevelUpTakesSilverSwitchesTheMusicAndEnds()
    {
        var now = UnbiasedTime.Instance.Now();
        // November 2 lies in the event's dates, but the event only starts on a level-up.
        Open(Next(now, d => d.Month == 11 && d.Day == 2));
        var h = P.DecorHalloweenEventProfile;
        Assert.False(h.HalloweenEventIsRunning);
        GameManager.Instance.SetNextLevel();
        EngineHost.RunFor(1);
        Assert.True(h.HalloweenEventIsRunning);
        h.AddHalloweenSilver(120);
        Assert.False(h.HalloweenEventIsFinish); // the room's finish check keeps the session's silver
        Assert.Equal(120, h.HalloweenSilver);

        // After a reopen the silver is read back, the sound controller's private config is the
        // Halloween music set and the event button shows.
        Open(reopen: true);
        h = P.DecorHalloweenEventProfile;
        Assert.Equal(120, h.HalloweenSilver);
        Assert.Equal("HalloweenMusicSoundData", ((SoundData)typeof(SoundController).GetField("soundConfig", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(SoundController.Instance)).name);
        Assert.True(Shown("btnHalloweenEvent"));
        var decor = SerializedSingleton<DecorationController>.Instance; // the Halloween item (100 silver) is paid in silver
        // 120 silver less the 100 for item 8 leaves 20; a second buy with only 20 is refused and
        // takes nothing.
        Assert.True(decor.BuyDecorItem(8, 1));
        Assert.Equal(20, h.HalloweenSilver);
        Assert.Equal(1, P.DecorationProfile.HalloweenDecorItemDict[8].RemainingQuantity);
        Assert.False(decor.BuyDecorItem(8, 1));
        Assert.Equal(20, h.HalloweenSilver);
        long gold = P.GoldCount;
        // 60 progress reaches the first milestone; showing the panel animates the bar, and after 3
        // seconds 200 gold is paid and reward pref 0 is stored as 1.
        h.AddHalloweenSilverProgress(60);
        var ui = MainMenuUIController.Instance.HalloweenDecorUI;
        ui.UiElement.Show(false); // its bar moves to the progress and pays the milestone reached
        EngineHost.RunFor(3);
        Assert.Equal(gold + 200, (long)P.GoldCount);
        Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefParams.HALLOWEEN_REWARD_INDEX + 0));

        // Six days later the event has finished and its button is gone.
        Away(TimeSpan.FromDays(6));
        Assert.True(h.HalloweenEventIsFinish);
        Assert.False(Shown("btnHalloweenEvent"));
    }

    [Fact]
    public void NoHalloweenOutsideItsDays()
    {
        var now = UnbiasedTime.Instance.Now();
        // December 1 is outside the event's dates: a level-up does not start it and silver is not
        // added.
        Open(Next(now, d => d.Month == 12 && d.Day == 1));
        GameManager.Instance.SetNextLevel();
        EngineHost.RunFor(1);
        Assert.False(P.DecorHalloweenEventProfile.HalloweenEventIsRunning);
        P.DecorHalloweenEventProfile.AddHalloweenSilver(50);
        Assert.Equal(0, P.DecorHalloweenEventProfile.HalloweenSilver);
    }

    [Fact]
    public void PowerUpRunsItsHoursOneOfAKindAndSurvivesARestart()
    {
        Open();
        var pu = P.PowerUpProfile;
        // StartPowerUp takes an id: ids 2 and 1 are both InfinityLive, while 4 is InfinityBomb and
        // runs beside it.
        Assert.True(pu.StartPowerUp(2));
        Assert.False(pu.StartPowerUp(1)); // same type while it runs: a mail instead
        Assert.Equal(2, pu.GetCurrentPowerUpId(PowerUpType.InfinityLive));
        Assert.True(pu.StartPowerUp(4));
        // A bare item whose serialized blanks the host fills in. About 3.5 seconds after id 4
        // started, its only text must begin "59:5", so the bomb runs one hour.
        var item = new GameObject("PowerUpItemUI").AddComponent<PowerUpItemUI>();
        EngineHost.FillBlanks(item.gameObject);
        EngineHost.RunFor(2);
        item.SetInfo(PowerUpType.InfinityBomb, 4);
        EngineHost.RunFor(1.5f);
        var text = item.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Single();
        Assert.StartsWith("59:5", text.text);

        // Two hours away end the one-hour bomb, while the live still has 3580 to 3600 seconds
        // left, so it ran about three hours in all.
        Away(TimeSpan.FromHours(2));
        Assert.Equal(0, pu.GetCurrentPowerUpId(PowerUpType.InfinityBomb));
        Assert.InRange(pu.GetCurrentTimePowerup(PowerUpType.InfinityLive), 3580, 3600);

        // Time with the app closed counts: after 30 minutes the live still runs, and a further 31
        // minutes pass its last roughly 30 minutes and end it.
        Open(UnbiasedTime.Instance.Now().AddMinutes(30), reopen: true); // closed for half an hour
        Assert.Equal(2, P.PowerUpProfile.GetCurrentPowerUpId(PowerUpType.InfinityLive));
        Open(UnbiasedTime.Instance.Now().AddMinutes(31), reopen: true);
        Assert.Equal(0, P.PowerUpProfile.GetCurrentPowerUpId(PowerUpType.InfinityLive));
    }

    [Fact]
    public void NotificationsAreCancelledOnStartAndScheduledOnLeaving()
    {
        Open();
        var pending = EasyMobile.Notifications.PendingLocalNotifications;
        // The same list object is kept across the reopen, so the request added by hand must be
        // gone from it once the launch has cancelled pending notifications.
        pending.Add(new EasyMobile.NotificationRequest());
        Open(reopen: true);
        Assert.Empty(pending);
        // Quitting schedules the leave notifications: exactly one uses entry 8's title or message,
        // it is due 23.9 to 36 hours on, four are pending in all and each is titled with the
        // product name.
        EngineHost.Quit();
        var data = GameManager.Instance.NotificationData.notifications;
        var days = pending.Where(n => n.content.body == Polyglot.Localization.Get(data[8].title) || n.content.body == Polyglot.Localization.Get(data[8].message)).ToList();
        Assert.Single(days); // NotComeBackOneDay
        Assert.InRange((days[0].nextTriggerDate - DateTime.Now).TotalHours, 23.9, 36);
        Assert.Equal(4, pending.Count);
        Assert.All(pending, n => Assert.Equal(Application.productName, n.content.title));
    }

    [Fact]
    public void TheLeaguesFirstPlaceIsPaidTheFirstPlacePrize()
    {
        var monday = Next(UnbiasedTime.Instance.Now(), d => d.DayOfWeek == DayOfWeek.Monday);
        Open(monday);
        // 200 rockets on day one place the player first, so the league ending three days on pays
        // the gold of the first info's first-place prize.
        P.OnlineEventsProfile.AddNumberRocketInBattles(200);
        P.OnlineEventsProfile.AddWinBattleEvent();
        var prize = P.OnlineEventsProfile.OnlineEventDataScripable.fireworkShowInfos[0].FirstPlaceReward;
        long gold = P.GoldCount;

        Open(monday.AddDays(3), reopen: true);
        Assert.Equal(1, P.OnlineEventsProfile.TopOnlineEvent);
        Assert.Equal(gold + prize.Where(r => r.Key == (int)RewardType.Gold).Sum(r => r.Value), (long)P.GoldCount);
    }

    [Fact]
    public void TheLeagues10thPlaceGoesUpAndIsPaidThe27thStaysThe28thGoesDownOverThreeWeeks()
    {
        var monday = Next(UnbiasedTime.Instance.Now(), d => d.DayOfWeek == DayOfWeek.Monday);
        Open(monday);
        var prize = P.OnlineEventsProfile.OnlineEventDataScripable.fireworkShowInfos[0].FourToTenPlaceReward;
        long gold = P.GoldCount;
        // Each week sets how many bots end above the player: 9 ahead leaves place 10 and promotion
        // to league 2, 26 ahead leaves 27 and a stay, and 27 ahead leaves 28 and a drop to league
        // 1. Gold must stay at one four-to-ten prize, paid only in the first week.
        foreach (var (week, ahead, league) in new[] { (0, 9, 2), (1, 26, 2), (2, 27, 1) }) // league 1, then league 2 twice
        {
            if (week > 0) Open(monday.AddDays(7 * week), reopen: true);
            P.OnlineEventsProfile.AddNumberRocketInBattles(40);
            P.OnlineEventsProfile.AddWinBattleEvent();
            var bots = P.OnlineEventsProfile.BotLogicProfile.BotListLogicProfile;
            Assert.Equal(30, bots.Count);
            for (int i = 0; i < 29; i++) // `ahead` of the 29 bots above the player's 40, the others below
            {
                // Bots ahead get 41 + i points, e.g. 41 to 49 when 9 are ahead; the rest get i -
                // ahead, from 0 up, so none ties the player's 40. Each is saved so the reopen
                // reads it.
                bots[i].CurrentPoint = i < ahead ? 41 + i : i - ahead;
                bots[i].SaveBotLeagueData();
            }

            // Three days into the week, the league ends at launch and the new league is read from
            // the "FireworkShow" pref.
            Open(monday.AddDays(7 * week + 3), reopen: true);
            Assert.Equal(league, PlayerPrefs.GetInt("FireworkShow"));
            Assert.Equal(gold + prize.Where(r => r.Key == (int)RewardType.Gold).Sum(r => r.Value), (long)P.GoldCount);
        }
    }

    [Fact]
    public void AWonLevelDuringHalloweenMovesItsProgress()
    {
        Open(Next(UnbiasedTime.Instance.Now(), d => d.Month == 11 && d.Day == 2), level: 1);
        GameManager.Instance.gameConfig.openEventMatch3Level = 1; // the events open here at level 2, a level the data holds
        GameManager.Instance.SetNextLevel(); // the event opens; level 3 is played
        // The difficulty is set before the gameplay scene loads; 12 seconds let the level load so
        // that Kit.Win can finish it.
        GameManager.Instance.SetLevelDifficult();
        LoadingScreen.Instance.LoadScene(UnityConstants.Scenes.GamePlay);
        EngineHost.RunFor(12);
        Kit.Win();
        // The won level adds 1 to the Halloween progress.
        Assert.Equal(1, P.DecorHalloweenEventProfile.HalloweenSilverProgress);
    }

    [Fact]
    public void AHalloweenItemPickedOnTheEventPanelIsBoughtWithSilverAndPlaced()
    {
        Open(Next(UnbiasedTime.Instance.Now(), d => d.Month == 11 && d.Day == 2));
        foreach (var (slot, item) in new[] { (11, 1), (12, 4), (13, 6) }) // room 1 decorated: the lantern's slot is open
        {
            // Each slot gets state 3, its item, and that item marked used; these go into the live
            // prefs, and the reopen below saves and reads them.
            PlayerPrefs.SetInt("decorSlotState" + slot, 3);
            PlayerPrefs.SetInt("decorSlotItem" + slot, item);
            PlayerPrefs.SetInt("decorItemUsed" + item, 1);
        }
        GameManager.Instance.SetNextLevel();
        EngineHost.RunFor(1);
        P.DecorHalloweenEventProfile.AddHalloweenSilver(120);
        Open(reopen: true);
        // Clicks in panel order: open the event, pick the item, buy it and place it. The 2 seconds
        // after each click let the panels react.
        foreach (var name in new[] { "btnHalloweenEvent", "selectToggle", "btnBuyDecor", "useButton" })
        {
            Assert.True(Kit.Click(name), name);
            EngineHost.RunFor(2);
        }
        // 120 - 100 silver leaves 20, the placed item counts as used once among the regular decor
        // items, and the host recorded no exception.
        Assert.Equal(20, P.DecorHalloweenEventProfile.HalloweenSilver);
        Assert.Equal(1, P.DecorationProfile.DecorItemDict[8].UsedQuantity);
        Assert.Empty(EngineHost.Exceptions);
    }
}
