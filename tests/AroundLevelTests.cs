/*
 * Drives the game from a seeded save through the room's pre-start panel, a level in the gameplay
 * scene, the out-of-moves offers, the win and lose panels and the lives clock, asserting on scene
 * index, saved prefs and profile counts. Each test starts with Room, then uses Level, OutOfMoves
 * and the panel helpers in that order, because each helper finds objects that the earlier step's
 * scene created. Time moves only through EngineHost.RunFor, so every action is followed by a run
 * long enough for its transitions to finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalreVex;
using CodeStage.AntiCheat.ObscuredTypes;
using DoozyUI;
using Lean.Touch;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Around a level, through scenes 3 and 4 as the Host builds them (Host/AroundLevel.cs).
public class AroundLevelTests
{
    /// <summary>A player past the room tutorial, level 2 (or the next given) next, with the given lives and dollars, in the room.</summary>
    static PlayerProfile Room(int lives = 5, int dollars = 12, int level = 1)
    {
        // Fresh comes first so the prefs written below go into the new, empty save folder rather
        // than the previous test's.
        Kit.Fresh();
        ObscuredPrefs.SetBool(PlayerPrefParams.IS_TUTORIAL_COMPLETE, true);
        ObscuredPrefs.SetString(PlayerPrefParams.PLAYER_PREF_LAST_LOGIN_TIME, "1700000000"); // a returning player
        // A star count is what sends boot to the room instead of the story scene, as BootTests
        // shows.
        ObscuredPrefs.SetInt(PlayerPrefParams.STAR_COUNT, 3);
        ObscuredPrefs.SetInt("match3Level", level);
        ObscuredPrefs.SetInt("lives", lives);
        ObscuredPrefs.SetLong("dollar", dollars);
        // One charge each, so a single use brings the saved count to 0, as the Play and hammer
        // tests check.
        ObscuredPrefs.SetInt("boosters_gift1", 1);
        ObscuredPrefs.SetInt("boosters1", 1);
        Scenes.Register();
        EngineHost.Start();
        // Eight seconds of engine time covers boot and the scene changes; the assert stops a test
        // early if boot landed elsewhere.
        EngineHost.RunFor(8);
        Assert.Equal(UnityConstants.Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        // Tests keep this reference and read counts from it after later scene loads.
        return GameManager.Instance.PlayerProfile;
    }

    static PreStartPanel OpenPreStart()
    {
        UIManager.ShowUiElement("PreBattlePanel", "Match3");
        // Two seconds let the panel show before its component is looked up; FindObjectOfType gives
        // null if it never appeared.
        EngineHost.RunFor(2);
        return UnityEngine.Object.FindObjectOfType<PreStartPanel>();
    }

    static GameController Level(PlayerProfile p)
    {
        GameManager.Instance.SetLevelDifficult();
        LoadingScreen.Instance.LoadScene(UnityConstants.Scenes.GamePlay);
        // Twelve seconds cover the loading screen and the board setup of the gameplay scene.
        EngineHost.RunFor(12);
        return GameController.Instance;
    }

    /// <summary>The level as PreGameOverAction finds it when the last move is spent.</summary>
    static PreEndPanel OutOfMoves()
    {
        // Zero moves plus PreGameOver reproduces the state the game reaches on the last move; one
        // second lets the PreEndPanel appear.
        GameController.Instance.Moves = 0;
        GameController.Instance.ChangeState(GameState.PreGameOver);
        EngineHost.RunFor(1);
        return UnityEngine.Object.FindObjectOfType<PreEndPanel>();
    }

    /// <summary>
    /// Looks up by object name, so an inactive or missing toggle makes this throw.
    /// </summary>
    static Toggle Booster(string name) => GameObject.Find(name).GetComponent<Toggle>();

    [Fact]
    public void PlaySpendsTheChosenGiftBoosterAndALifeAndPlacesItOnTheBoard()
    {
        var p = Room();
        var pre = OpenPreStart();
        pre.GetComponentsInChildren<AutoBoosterItemUI>()[0].OnBoosterChosen();
        pre.Play();
        EngineHost.RunFor(12);
        Assert.Equal(UnityConstants.Scenes.GamePlay, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(0, (int)p.BoosterGiftList[(int)BoosterGifType.RainbowBall]);
        // Room's five lives minus the one spent on Play.
        Assert.Equal(4, ObscuredPrefs.GetInt("lives", 0));
        var gc = GameController.Instance;
        // Scans a 7 by 7 board: index i is column i % 7 and row i / 7, so i = 10 is cell (3, 1);
        // ?. skips positions that have no normal slot.
        Assert.Contains(Enumerable.Range(0, 49).Select(i => gc.GetNormalSlot(i % 7, i / 7)?.InnerChip), c => c != null && c.GetChipType() == ChipType.RainbowBreaker);
    }

    [Fact]
    public void TheRandomBoosterBoughtForDollarsStartsTheLevelWithIt()
    {
        var p = Room(level: 7);
        OpenPreStart().Play();
        EngineHost.RunFor(2);
        MainMenuUIController.Instance.RandomBoosterPanelUI.BuyBoosterByDollar();
        EngineHost.RunFor(12);
        Assert.Equal(UnityConstants.Scenes.GamePlay, SceneManager.GetActiveScene().buildIndex);
        // Room's 12 dollars minus 10 for the random booster leaves 2.
        Assert.Equal(2, (long)p.DollarCount);
        var gc = GameController.Instance;
        var boosters = new[] { ChipType.HorizontalLineBreaker, ChipType.VerticalLineBreaker, ChipType.BombBreaker, ChipType.RainbowBreaker };
        // Same scan on a 9 by 9 board, where i = 80 is cell (8, 8).
        Assert.Contains(Enumerable.Range(0, 81).Select(i => gc.GetNormalSlot(i % 9, i / 9)?.InnerChip), c => c != null && boosters.Contains(c.GetChipType()));
    }

    [Fact]
    public void PlayWithNoLivesOpensTheBuyLivesPanelAndStaysInTheRoom()
    {
        Room(lives: 0);
        OpenPreStart().Play();
        EngineHost.RunFor(2);
        Assert.Equal(UnityConstants.Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        Assert.True(MainMenuUIController.Instance.BuyLivesPanelUI.UiElement.isVisible);
        Assert.False(MainMenuUIController.Instance.PreStartPanel.isVisible);
    }

    [Fact]
    public void TheHammerClearsTheTappedCellAndSpendsOneThatIsSaved()
    {
        var p = Room();
        var gc = Level(p);
        // The chip reference is kept so the cell can be checked for a different (or no) chip after
        // the tap.
        var before = gc.GetNormalSlot(3, 3).InnerChip;
        Booster("hammer").isOn = true;
        Assert.Equal(BoosterType.ClearOneBlock, gc.BoosterController.CurrentBooster);
        // The tap is simulated at the screen point of the cell's world position as seen by the
        // main camera.
        LeanTouch.SimulateTap(Camera.main.WorldToScreenPoint(gc.GetPosition(3, 3)));
        EngineHost.RunFor(4);
        Assert.NotSame(before, gc.GetNormalSlot(3, 3).InnerChip);
        // Default -1 makes a missing key fail instead of passing as 0.
        Assert.Equal(0, ObscuredPrefs.GetInt("boosters1", -1));
        Assert.Equal(BoosterType.None, gc.BoosterController.CurrentBooster);
        Assert.False(Booster("hammer").isOn);
    }

    [Fact]
    public void ABoosterWithNoneLeftOpensTheFastPurchaseInsteadOfArming()
    {
        // Room saves no charge for this toggle's booster, only boosters1.
        var gc = Level(Room());
        var free = Booster("freeSwitch");
        free.isOn = true;
        EngineHost.RunFor(1);
        Assert.False(free.isOn);
        Assert.Equal(BoosterType.None, gc.BoosterController.CurrentBooster);
        Assert.True(BattleUIController.Instance.FastPurchasePanel.UiElement.isVisible);
    }

    [Fact]
    public void OutOfMovesFiveMoreAreBoughtForDollarsAndPlayGoesOn()
    {
        var p = Room();
        Level(p);
        OutOfMoves().AddMoreMoveByDollar();
        EngineHost.RunFor(1);
        Assert.Equal(5, (int)GameController.Instance.Moves);
        // Twelve dollars minus 5 for five moves leaves 7.
        Assert.Equal(7L, (long)p.DollarCount);
        Assert.Equal(GameState.WaitingUser, (GameState)GameController.Instance.GameFsm.GetCurrentState());
    }

    [Fact]
    public void OutOfMovesAVideoGivesFiveMovesForNoDollarsAndAnotherDoublesTheWinsGold()
    {
        var p = Room(level: 7);
        var gc = Level(p);
        OutOfMoves().AddMoveByWatchVideo();
        EngineHost.RunFor(1);
        Assert.Equal(5, (int)gc.Moves);
        // Dollars stay at Room's 12 because the moves came from the video.
        Assert.Equal(12L, (long)p.DollarCount);
        Kit.Win();
        // The bonus is read before doubling; the fresh save holds no gold, so after the doubled
        // payout the total is exactly 2 * bonus.
        int bonus = gc.BonusGold;
        var win = UnityEngine.Object.FindObjectOfType<WinBattlePanel>();
        win.OnXGoldClicked();
        EngineHost.RunFor(2);
        win.BtnContinueClick();
        EngineHost.RunFor(10);
        Assert.Equal(2 * bonus, (long)p.GoldCount);
        // One video for the moves and one for the doubled gold.
        Assert.Equal(2, (int)p.WatchedVideos);
    }

    [Fact]
    public void OnceAVideoHasPaidASecondOutOfMovesOffersOnlyDollars()
    {
        Level(Room());
        OutOfMoves();
        // Kit.Click returns false when no active object has that name, which is how the second
        // offer is shown to lack the video button.
        Assert.True(Kit.Click("btnMovesByVideo"));
        EngineHost.RunFor(1);
        Assert.Equal(5, (int)GameController.Instance.Moves);
        OutOfMoves();
        Assert.False(Kit.Click("btnMovesByVideo"));
        Assert.NotNull(GameObject.Find("btnMoreMoves"));
    }

    [Fact]
    public void ALevelLostOnTheLastLifeOffersALifeByVideoAndItsCloseGoesToTheRoom()
    {
        var p = Room(lives: 0);
        // Level does not check lives, so the level is entered with none.
        Level(p);
        OutOfMoves();
        Assert.True(Kit.Click("btnGiveUp"));
        EngineHost.RunFor(3);
        UnityEngine.Object.FindObjectOfType<LoseBattlePanel>().Retry();
        EngineHost.RunFor(3);
        Assert.True(BattleUIController.Instance.BuyLivePanel.UiElement.isVisible);
        Assert.True(Kit.Click("refillOneLive"));
        EngineHost.RunFor(1);
        Assert.Equal(1, (int)p.LiveProfile.LiveCount);
        Assert.Equal(1, (int)p.WatchedVideos);
        // GameObject.Find with a path picks the close button under the cloned buy-lives panel.
        Assert.True(Kit.Click("buyLivesPanelUI(Clone)/closeBut"));
        EngineHost.RunFor(8);
        Assert.Equal(UnityConstants.Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void OutOfMovesWithTooFewDollarsOpensTheShopAndSpendsNothing()
    {
        var p = Room(dollars: 4);
        Level(p);
        var end = OutOfMoves();
        // Four dollars are below the 5 that five moves cost in the dollar test.
        end.AddMoreMoveByDollar();
        EngineHost.RunFor(2);
        Assert.Equal(0, (int)GameController.Instance.Moves);
        Assert.Equal(4L, (long)p.DollarCount);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<InGameShopUI>());
        end.GoToGameOver();
        EngineHost.RunFor(3);
        Assert.True(UnityEngine.Object.FindObjectOfType<LoseBattlePanel>().GetComponent<UIElement>().isVisible);
    }

    [Fact]
    public void QuitFromThePauseResetsTheWinSeriesAndGoesBackToTheRoom()
    {
        var p = Room();
        Level(p);
        // A win series of 2 gives the reset to 0 something to show.
        p.WinSeriesEventProfile.NumberWinSeriesBattle = 2;
        var settings = UnityEngine.Object.FindObjectOfType<BattleSettingPanel>();
        settings.OnSoundClick();
        Assert.False(p.IsSoundOn);
        settings.OnQuitButtonClick();
        EngineHost.RunFor(2);
        var quit = UnityEngine.Object.FindObjectOfType<QuitGamePanel>();
        Assert.True(quit.UiElement.isVisible);
        quit.QuitGame();
        EngineHost.RunFor(8);
        Assert.Equal(UnityConstants.Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(0, p.WinSeriesEventProfile.NumberWinSeriesBattle);
        // The sound setting lands in plain PlayerPrefs; default 1 makes a missing key fail.
        Assert.Equal(0, PlayerPrefs.GetInt("isSoundOn", 1));
    }

    [Fact]
    public void LivesComeBackWithTheClockOnePerHalfHourUpToTheMaximum()
    {
        var lives = Room(lives: 0).LiveProfile;
        // The clock jump is made while paused so the lives are recounted on resume from the
        // elapsed device time.
        EngineHost.Pause(true);
        long left = ObscuredPrefs.GetLong(PlayerPrefParams.LIVE_COUNT_DOWN_TIME);
        UnbiasedTime.Advance(TimeSpan.FromMinutes(65));
        EngineHost.Pause(false);
        Assert.Equal(3, (int)lives.LiveCount); // one for the wait, two whole cooldowns more
        EngineHost.Pause(true); // the time past the last whole cooldown is spent on the next one
        // After 3900 seconds, the time past the first life is split into whole 1800 s cooldowns,
        // and the rest is taken off the next one; with left = 100, 3800 s give two more lives with
        // 200 s over, so the countdown reads 1600, and the lower bound allows one second of
        // rounding.
        Assert.InRange(ObscuredPrefs.GetLong(PlayerPrefParams.LIVE_COUNT_DOWN_TIME), 1799 - (3900 - left) % 1800, 1800 - (3900 - left) % 1800);
        EngineHost.Pause(false);
        Assert.True(lives.AddLive(1));
        // 4 - 5 would go below zero, so the call returns false and the count stays at 4.
        Assert.False(lives.AddLive(-5)); // below zero: refused
        Assert.Equal(4, (int)lives.LiveCount);
        EngineHost.Pause(true);
        UnbiasedTime.Advance(TimeSpan.FromHours(5));
        EngineHost.Pause(false);
        // Five hours is more than enough to refill from 4, so the saved lives stop at the maximum
        // of 5.
        Assert.Equal(5, ObscuredPrefs.GetInt("lives", 0));
    }
}
