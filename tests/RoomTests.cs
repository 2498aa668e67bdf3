/*
 * Plays the room hub end to end on a simulated engine. Boot seeds saved prefs for a returning
 * player and starts the host, and each test then steps the game by clicking named objects and
 * advancing time. ClearPopups drains the startup popup queue so later taps reach the room, and
 * DoQuestWith completes the first open quest. Assertions read the player profile, saved prefs and
 * UI visibility only after fixed RunFor spans, so those waits decide when each result is checked.
 */
using CalreVex;
using CodeStage.AntiCheat.ObscuredTypes;
using Lean.Touch;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The room hub (scene 3) as the Host builds it, played through its buttons, rows and slots.
public class RoomTests
{
    /// <summary>
    /// An expression body, so each access reads GameManager.Instance again; after Kit.Relaunch it
    /// points at the new profile rather than an old one.
    /// </summary>
    static PlayerProfile Player => GameManager.Instance.PlayerProfile;

    /// <summary>A returning player (decor tutorial done) with the given stars and gold, in the room.</summary>
    static void Boot(int stars = 3, int gold = 500, bool inRoom2 = false)
    {
        Kit.Fresh();
        // The prefs are written before EngineHost.Start, so they are already in place when the
        // game first reads them.
        ObscuredPrefs.SetLong(PlayerPrefParams.PLAYER_PREF_LAST_LOGIN_TIME, 1700000000);
        ObscuredPrefs.SetBool(PlayerPrefParams.IS_TUTORIAL_COMPLETE, true);
        ObscuredPrefs.SetInt(PlayerPrefParams.STAR_COUNT, stars);
        ObscuredPrefs.SetInt(PlayerPrefParams.GOLD_COUNT, gold);
        // Marks quests 1 and 2 done and sets the quest room to 2. The quest test below reaches
        // this same state by playing two quests.
        if (inRoom2)
        {
            ObscuredPrefs.SetInt(PlayerPrefParams.QUEST_ROOM, 2);
            ObscuredPrefs.SetBool(PlayerPrefParams.QUEST_STATUS + 1, true);
            ObscuredPrefs.SetBool(PlayerPrefParams.QUEST_STATUS + 2, true);
        }
        Scenes.Register();
        EngineHost.Start();
        // The host gets 12 seconds to load, and the assert then requires the main menu scene to be
        // active. A slower load fails here rather than in a later step.
        EngineHost.RunFor(12);
        Assert.Equal(UnityConstants.Scenes.MainMenu, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    static void Tap(string name, float wait = 0.1f)
    {
        // The name is the assert message, so a missing object is reported by name. The wait then
        // lets the click's effects settle before the next step.
        Assert.True(Kit.Click(name), name);
        EngineHost.RunFor(wait);
    }

    /// <summary>The hub's popup queue at start: the daily gift, collected; its reward popup, taken; then a tip, closed.</summary>
    static void ClearPopups()
    {
        // These steps must run in this order: the test below shows each popup appears only after
        // the one before it closes.
        Object.FindObjectOfType<DailyGiftUICanvas>().GotoX2Reward();
        EngineHost.RunFor(2);
        Object.FindObjectOfType<RewardVideoPopup>().OnTapReceived();
        EngineHost.RunFor(3);
        Tap("tipPopup(Clone)/close", 2);
    }

    /// <summary>The first room quest still open: its row's button, then the item row chosen in the panel it opens.</summary>
    static void DoQuestWith(string itemRow)
    {
        // Relies on ClearPopups having run, or the task button sits under a popup. The 10 seconds
        // after useButton let the purchase and build settle.
        Tap("btnTask", 1);
        Tap("doQuest0", 2);
        Tap(itemRow);
        Tap("useButton", 10);
    }

    static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;

    [Fact]
    public void TheHubShowsItsPopupsOneAfterAnother()
    {
        Boot();
        var ui = MainMenuUIController.Instance;
        Assert.True(Object.FindObjectOfType<DailyGiftUICanvas>().UiElement.isVisible);
        Object.FindObjectOfType<DailyGiftUICanvas>().GotoX2Reward();
        EngineHost.RunFor(2);
        Assert.False(Object.FindObjectOfType<DailyGiftUICanvas>().UiElement.isVisible);
        Assert.True(Object.FindObjectOfType<RewardVideoPopup>().UiElement.isVisible);
        Assert.False(ui.TipPopup.UiElement.isVisible);
        Object.FindObjectOfType<RewardVideoPopup>().OnTapReceived();
        EngineHost.RunFor(3);
        Assert.Equal(600, (long)Player.GoldCount);
        Assert.True(ui.TipPopup.UiElement.isVisible);
        Tap("tipPopup(Clone)/close", 2);
        Assert.False(ui.TipPopup.UiElement.isVisible);
        // Once the tip closes, the hub's action queue must hold nothing.
        Assert.Empty(ui.ManagerQueueAction);
    }

    [Fact]
    public void DecoratingASlotBuysTheItemBuildsItAndSavesTheSlot()
    {
        Boot();
        ClearPopups();
        DoQuestWith("item0");
        var slot = Player.DecorationProfile.RoomDecorSlotDict[1][1];
        Assert.Equal((DecorSlotState.Decorated, 1), (slot.State, slot.CurItemId));

        // A 1.5 second hold on the slot's screen point enters decor mode.
        LeanTouch.SimulateHold(Camera.main.WorldToScreenPoint(new Vector3(-1, -2)), 1.5f);
        EngineHost.RunFor(2);
        Assert.True(DecorationController.Instance.IsDecorMode);
        // At 600 gold the row item2 is refused: gold is unchanged and a notification shows
        // instead.
        Tap("item2");
        Tap("useButton", 1);
        Assert.Equal(600, (long)Player.GoldCount);
        Assert.Equal("Not enough gold", Text("popupNotificationUI/uiPanel/txtTitle"));

        // item1 costs 100 here, taking 600 to 500. The slot then shows item id 2 in StateRaced
        // until the build finishes.
        Tap("item1");
        Tap("useButton", 5);
        Assert.Equal(500, (long)Player.GoldCount);
        Assert.Equal((DecorSlotState.StateRaced, 2), (slot.State, slot.CurItemId));
        Assert.Equal(1, Player.DecorationProfile.DecorItemDict[1].RemainingQuantity);
        // After 65 seconds the build is done. It yields 5 EXP and level 2, and slot 3 in room 1
        // unlocks.
        EngineHost.RunFor(65);
        Assert.Equal(DecorSlotState.Decorated, slot.State);
        Assert.True(Object.FindObjectOfType<PopupPlayerLevelInfo>().UiElement.isVisible);
        Assert.Equal(5, (long)Player.Exp);
        Assert.Equal(2, (int)Player.PlayerLevel);
        Assert.Equal(DecorSlotState.Unlock, Player.DecorationProfile.RoomDecorSlotDict[1][3].State);
    }

    [Fact]
    public void RoomQuestsSpendStarsMoveToTheNextRoomAndTooFewStarsAreRefused()
    {
        Boot();
        ClearPopups();
        // Three stars go to 2 after the first quest and to 0 after the second, so the second quest
        // costs 2. With it done, the quest room moves to 2.
        DoQuestWith("item0");
        Assert.Equal(2, (int)Player.StarCount);
        DoQuestWith("item0");
        Assert.Equal(0, (int)Player.StarCount);
        Assert.Equal(2, (int)Player.DecorationProfile.CurQuestRoomId);
        Assert.True(ObscuredPrefs.GetBool(PlayerPrefParams.QUEST_STATUS + 2));

        // With zero stars the quest is refused, and confirming the notice opens the
        // PreBattlePanel.
        Tap("btnTask", 1);
        Tap("doQuest0", 1);
        Assert.Equal(0, (int)Player.StarCount);
        Assert.Equal("Not enough stars", Text("popupNotificationUI/uiPanel/txtTitle"));
        Tap("btnConfirm", 1);
        Assert.Contains(Object.FindObjectsOfType<DoozyUI.UIElement>(), e => e.elementName == "PreBattlePanel" && e.isVisible);
    }

    [Fact]
    public void ATalkQuestSpendsItsStarPlaysItsLinesAndCompletes()
    {
        // Room 2 with 2 stars; the talk quest in row 1 spends one of them.
        Boot(stars: 2, inRoom2: true);
        ClearPopups();
        Tap("btnTask", 1);
        Tap("doQuest1", 8);
        Assert.Equal(1, (int)Player.StarCount);
        Assert.Equal("The kitchen is a mess. Who can help me?", Text("txtConversion"));
        Tap("btnTapContinue", 3);
        Assert.Equal("Leave it to me. It will shine again!", Text("txtConversion"));
        Tap("btnTapContinue", 3);
        // The third continue ends the talk and closes the panel, and quest 4 is saved as done.
        Tap("btnTapContinue", 3);
        Assert.False(MainMenuUIController.Instance.TalkQuestPanel.UiElement.isVisible);
        Assert.True(ObscuredPrefs.GetBool(PlayerPrefParams.QUEST_STATUS + 4));
    }

    [Fact]
    public void TheGuestsADecorBringsArriveAndWalkTheRoom()
    {
        Boot();
        ClearPopups();
        DoQuestWith("item0");
        // The first decor records 2 guests for room 1.
        Assert.Equal(2, Player.DecorationProfile.GuestCount[1]);
        EngineHost.RunFor(30);
        var guests = Object.FindObjectsOfType<GuestAIController>();
        Assert.NotEmpty(guests);
        // Positions are captured after 30 seconds and compared by array index 10 seconds later; at
        // least one guest must have moved.
        var start = System.Array.ConvertAll(guests, g => g.transform.position);
        EngineHost.RunFor(10);
        Assert.Contains(guests, g => g.transform.position != start[System.Array.IndexOf(guests, g)]);
    }

    [Fact]
    public void AGuestTeamOnceMetPaysItsBonusInTheGuestCollection()
    {
        Boot();
        ClearPopups();
        DoQuestWith("item0");
        Object.FindObjectOfType<SlideMenuRightPanel>().ShowGuestpedia();
        EngineHost.RunFor(2);
        // Claiming the team bonus pays 5 dollars and sets team 1's status to 2.
        Tap("btnClaim", 3);
        Assert.Equal(5, (long)Player.DollarCount);
        Assert.Equal(2, Player.DecorationProfile.GuestTeamStatus[1]);

        Kit.Relaunch(); // a second team claimed after a relaunch: the teams' total counts both
        int teams = 0;
        // The assert follows the call with no RunFor between, so the event must be raised during
        // SetGuestTeamStatus. The listener must therefore be added first.
        EventManager.Instance.AddListener<TotalGuestTeamEvent>(e => teams = e.guestTeamTotal);
        Player.DecorationProfile.SetGuestTeamStatus(2, 2);
        Assert.Equal(2, teams);
    }

    [Fact]
    public void AnUpOrDownSwipeMovesBetweenRoomsAndReleasesTheRoomTutorialsHoldOnThePopups()
    {
        Boot();
        ClearPopups();
        DoQuestWith("item0");
        DoQuestWith("item0");
        EngineHost.RunFor(3);
        var ui = MainMenuUIController.Instance;
        Assert.Equal(20, Camera.main.transform.position.y, 2); // room 2, its unlock tutorial holding the queue
        Assert.True(ui.TutorialControllUI.UiElement.isVisible);
        Assert.False(Object.FindObjectOfType<PopupPlayerLevelInfo>().UiElement.isVisible);

        // A swipe from screen y 1200 down to y 700 moves the camera from y 20 to y 0. It hides the
        // tutorial, and the queue resumes with the level popup.
        LeanTouch.SimulateSwipe(new Vector2(540, 1200), new Vector2(540, 700)); // down
        EngineHost.RunFor(2);
        Assert.Equal(0, Camera.main.transform.position.y, 2);
        Assert.False(ui.TutorialControllUI.gameObject.activeSelf);
        Assert.True(Object.FindObjectOfType<PopupPlayerLevelInfo>().UiElement.isVisible); // the next in the queue

        // The reverse swipe returns the camera to room 2 at y 20.
        LeanTouch.SimulateSwipe(new Vector2(540, 700), new Vector2(540, 1200)); // up
        EngineHost.RunFor(2);
        Assert.Equal(20, Camera.main.transform.position.y, 2);
    }

    [Fact]
    public void AVipGuestsRewardRowPaysOnceAndGoes()
    {
        Boot(gold: 4900);
        ClearPopups();
        // Click returns false when no row exists, so this checks that the row list starts empty.
        Assert.False(Kit.Click("guestReward0")); // no guest yet, no row
        DoQuestWith("item2"); // the royal sofa brings the VIP star
        Object.FindObjectOfType<GuestBeginShow>().TabClose();
        EngineHost.RunFor(2);
        Tap("guestReward0", 4);
        // After one claim the row is gone, and room 2's reward entry in GuestEffectRewardDict
        // reads 0.
        Assert.False(Kit.Click("guestReward0"));
        EngineHost.RunFor(2);
        Assert.Equal(10, (long)Player.GoldCount);
        Assert.Equal(0, Player.DecorationProfile.GuestEffectRewardDict[2]);
    }

    [Fact]
    public void TheLevelUpRewardIsPaidWhenClaimed()
    {
        Boot();
        ClearPopups();
        long gold = Player.GoldCount;
        GameManager.Instance.PlayerLevelData.playerLevelInfos[1].Rewards = new System.Collections.Generic.List<ValtaRa.Utils.PairIntLong>
            { new ValtaRa.Utils.PairIntLong { Key = (int)RewardItemType.Ticket, Value = 2 } }; // no gold or dollars: nothing flies
        Player.DecorationProfile.AddGuestCount(1, 4); // EXP 4: level 2
        EngineHost.RunFor(6);
        var popup = Object.FindObjectOfType<PopupPlayerLevelInfo>();
        Assert.True(popup.UiElement.isVisible);
        popup.Claimed();
        EngineHost.RunFor(3);
        Assert.Equal(2, ObscuredPrefs.GetLong(PlayerPrefParams.TICKET_COUNT));
        Player.DecorationProfile.AddGuestCount(1, 8); // EXP 12: level 3 in the same run, whose reward is 100 gold
        EngineHost.RunFor(6);
        Assert.True(popup.UiElement.isVisible);
        popup.Claimed();
        EngineHost.RunFor(3);
        // Gold is compared against the value read before either claim, so only the 100 from the
        // level 3 reward may be added.
        Assert.Equal(gold + 100, ObscuredPrefs.GetLong(PlayerPrefParams.GOLD_COUNT));
    }
}
