using System.Linq;
using CalreVex;
using DoozyUI;
using Lean.Touch;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J04/J05: match-3 levels on scene 4 as the Host builds it (Host/Match3Scene.cs), played by Lean Touch swipes.
public class Match3Tests
{
    /// <summary>A new player booted to the story, then scene 4 with the given level (PreStartPanel's part: the
    /// level index, its LevelSetting, the load); level 1's tutorial counts as done.</summary>
    static GameController Play(int level)
    {
        Kit.Fresh();
        Scenes.Register();
        EngineHost.Start();
        EngineHost.RunFor(8);
        GameManager.Instance.PlayerProfile.TutorialProfile.SetFinishMatch3Tutorial(0);
        GameManager.Instance.SetNextLevel(level);
        GameManager.Instance.SetLevelDifficult();
        LoadingScreen.Instance.LoadScene(UnityConstants.Scenes.GamePlay);
        EngineHost.RunFor(12);
        Assert.Equal(UnityConstants.Scenes.GamePlay, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(GameState.WaitingUser, State);
        return GameController.Instance;
    }

    static GameState State => (GameState)GameController.Instance.GameFsm.GetCurrentState();

    static void Swap(int c1, int r1, int c2, int r2, float settle = 4)
    {
        var gc = GameController.Instance;
        LeanTouch.SimulateSwipe(Camera.main.WorldToScreenPoint(gc.GetPosition(c1, r1)), Camera.main.WorldToScreenPoint(gc.GetPosition(c2, r2)));
        EngineHost.RunFor(settle);
    }

    static string Board(GameController gc) => string.Concat(Enumerable.Range(0, gc.Setting.totalRows * gc.Setting.totalColumns)
        .Select(i => gc.GetNormalSlot(i % gc.Setting.totalColumns, i / gc.Setting.totalColumns)?.InnerChip?.Info.itemType.ToString() ?? "."));

    [Fact]
    public void Level1IsWonBySwapsAndTheSaveMovesOn()
    {
        var gc = Play(0);
        Assert.Equal(15, (int)gc.Moves);
        Assert.Equal(LevelResult.NotFinished, gc.CheckFinishLevel());

        // No match: the pieces go back and no move is spent.
        string before = Board(gc);
        Swap(0, 6, 1, 6);
        Assert.Equal(before, Board(gc));
        Assert.Equal(15, (int)gc.Moves);

        Swap(4, 3, 4, 4);
        Assert.Equal(14, (int)gc.Moves);
        Assert.Equal(1, gc.TargetController.TargetDict[0].remainingCount);
        Assert.True(gc.Score > 0);
        Assert.DoesNotContain('.', Board(gc)); // dropped and refilled

        Swap(4, 5, 4, 6, 40);
        Assert.True(gc.IsFinishAllTargets);
        Assert.Equal(GameState.GameOver, State);
        Assert.Equal(1, (int)GameManager.Instance.PlayerProfile.Match3Level);
        Assert.Equal(1, (int)GameManager.Instance.PlayerProfile.StarCount);

        Object.FindObjectOfType<WinBattlePanel>().BtnContinueClick();
        EngineHost.RunFor(10);
        Assert.Equal(UnityConstants.Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void Level2IsLostWhenTheMovesRunOut()
    {
        var gc = Play(1);
        Assert.Equal(3, (int)gc.Moves);
        Swap(3, 4, 4, 4);
        Swap(1, 5, 2, 5);
        Swap(2, 5, 2, 6);
        Assert.Equal(0, (int)gc.Moves);
        Assert.Equal(GameState.PreGameOver, State);

        Object.FindObjectOfType<PreEndPanel>().GoToGameOver();
        EngineHost.RunFor(3);
        Assert.True(Object.FindObjectOfType<LoseBattlePanel>().GetComponent<UIElement>().isVisible);
        Assert.Equal(1, (int)GameManager.Instance.PlayerProfile.Match3Level);
        Assert.Equal(0, (int)GameManager.Instance.PlayerProfile.StarCount);
    }

    [Fact]
    public void TheFinishCheckNeedsTheWaitingStateAndTheTargetsOrTheMoves()
    {
        var gc = Play(0);
        gc.Moves = 0;
        Assert.Equal(LevelResult.Lose, gc.CheckFinishLevel());
        gc.IsFinishAllTargets = true;
        Assert.Equal(LevelResult.Win, gc.CheckFinishLevel());
        gc.ChangeState(GameState.Execution);
        Assert.Equal(LevelResult.NotFinished, gc.CheckFinishLevel());
    }

    [Fact]
    public void AStartBoardHasNoMatchButAHintAndIceHoldsItsPiece()
    {
        var gc = Play(2);
        Assert.NotNull(gc.HintFinder.FindHint());
        var ice = gc.GetNormalSlot(3, 3);
        Assert.NotNull(ice.InnerChip);
        Assert.False(ice.IsContainSwapableChip());
    }
}
