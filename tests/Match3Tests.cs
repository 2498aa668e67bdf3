/*
 * Plays match-3 levels end to end on the gameplay scene. Each test boots a fresh player through
 * the engine host, picks or builds a level, loads the scene and waits for the controller's
 * WaitingUser state before any input. Moves are simulated Lean Touch swipes between the screen
 * points of two cells, and special pieces fire on two taps; every input is followed by engine time
 * so drops and refills settle. PlayBestSwap searches a copy of the board for the richest match,
 * and Board flattens the cells into a string so a test can compare the board before and after a
 * swap.
 */
using System.Linq;
using CalreVex;
using DoozyUI;
using Lean.Touch;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Match-3 levels on scene 4 as the Host builds it (Host/Match3Scene.cs), played by Lean Touch swipes.
public class Match3Tests
{
    /// <summary>A new player booted to the story, then scene 4 with the given level (PreStartPanel's part: the
    /// level index, its LevelSetting, the load); level 1's tutorial counts as done.</summary>
    static GameController Play(int level)
    {
        // Boot has to come first: it resets the saves and starts the engine, so GameManager and
        // LoadingScreen exist for the calls below.
        Boot();
        GameManager.Instance.SetNextLevel(level);
        // Called once per load; the level 2 test shows that a further call moves on to the next
        // difficulty in the level's list.
        GameManager.Instance.SetLevelDifficult();
        LoadingScreen.Instance.LoadScene(UnityConstants.Scenes.GamePlay);
        // Twelve seconds of engine time cover the scene load and board setup; the two asserts fail
        // at once if that was not enough.
        EngineHost.RunFor(12);
        Assert.Equal(UnityConstants.Scenes.GamePlay, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(GameState.WaitingUser, State);
        return GameController.Instance;
    }

    /// <summary>A new player booted to the story, level 1's tutorial done.</summary>
    static void Boot()
    {
        Kit.Fresh(); // also drops listeners of an earlier test's (destroyed) board: EventManager outlives scenes
        Scenes.Register();
        EngineHost.Start();
        EngineHost.RunFor(8);
        // Index 0 is level 1, the same numbering Play(0) uses.
        GameManager.Instance.PlayerProfile.TutorialProfile.SetFinishMatch3Tutorial(0);
    }

    /// <summary>
    /// Read live from the FSM, so each use sees the state after the latest RunFor.
    /// </summary>
    static GameState State => (GameState)GameController.Instance.GameFsm.GetCurrentState();

    static void Swap(int c1, int r1, int c2, int r2, float settle = 6)
    {
        var gc = GameController.Instance;
        // Both cells go through the main camera to screen points, so the swipe lands on the pieces
        // wherever the board is laid out.
        LeanTouch.SimulateSwipe(Camera.main.WorldToScreenPoint(gc.GetPosition(c1, r1)), Camera.main.WorldToScreenPoint(gc.GetPosition(c2, r2)));
        EngineHost.RunFor(settle);
    }

    /// <summary>A double tap on a cell, as a player fires a special piece.</summary>
    static void DoubleTap(int c, int r, float settle)
    {
        var at = Camera.main.WorldToScreenPoint(GameController.Instance.GetPosition(c, r));
        LeanTouch.SimulateTap(at);
        // A tenth of a second separates the two taps; settle then leaves time for the fired
        // piece's effect to finish.
        EngineHost.RunFor(0.1f);
        LeanTouch.SimulateTap(at);
        EngineHost.RunFor(settle);
    }

    /// <summary>The swap whose match takes most pieces of the given colour (any match if none), as a player picks it.</summary>
    static void PlayBestSwap(GameController gc, ChipType want)
    {
        int cols = gc.Setting.totalColumns, rows = gc.Setting.totalRows;
        // Gives -1 outside the board, so each neighbour walk below stops at an edge as well as at
        // a cell of another colour.
        int At(int[,] g, int c, int r) => c < 0 || r < 0 || c >= cols || r >= rows ? -1 : g[c, r];
        var best = (score: -1, c: 0, r: 0, dc: 0, dr: 0);
        var board = new int[cols, rows];
        for (int c = 0; c < cols; c++)
            for (int r = 0; r < rows; r++)
            {
                var slot = gc.GetNormalSlot(c, r);
                // Only swappable simple chips keep their colour. Empty, missing or special cells
                // become -1, which never extends a run and is never swapped.
                board[c, r] = slot != null && slot.IsContainSwapableChip() && slot.InnerChip.GetChipCategory() == ChipCategory.SimpleChip ? slot.InnerChip.Info.color : -1;
            }
        for (int c = 0; c < cols; c++)
            for (int r = 0; r < rows; r++)
                foreach (var (dc, dr) in new[] { (1, 0), (0, 1) })
                {
                    // Only the right and lower neighbours are tried, which covers each adjacent
                    // pair exactly once.
                    if (At(board, c, r) < 0 || At(board, c + dc, r + dr) < 0) continue;
                    // The swap is made on a clone so the real grid stays intact for the next
                    // candidate pair.
                    var g = (int[,])board.Clone();
                    (g[c, r], g[c + dc, r + dr]) = (g[c + dc, r + dr], g[c, r]);
                    int score = -1;
                    foreach (var (x, y) in new[] { (c, r), (c + dc, r + dr) })
                    {
                        // h counts the run along columns and w the run along rows, each starting
                        // at 1 for the swapped cell itself.
                        int v = g[x, y], h = 1, w = 1;
                        for (int k = 1; At(g, x - k, y) == v; k++) h++;
                        for (int k = 1; At(g, x + k, y) == v; k++) h++;
                        for (int k = 1; At(g, x, y - k) == v; k++) w++;
                        for (int k = 1; At(g, x, y + k) == v; k++) w++;
                        // A run counts only at length 3 or more, and an L or T through the cell
                        // adds both runs. For example, a row run of 3 and a column run of 3 give n
                        // = 6, because the cell is counted in each.
                        int n = (h >= 3 ? h : 0) + (w >= 3 ? w : 0);
                        // Matches of the wanted colour score 100 plus their length, so any of them
                        // beats any other match: a 3-run of the wanted colour scores 103, while a
                        // 5-run of another colour scores 5.
                        if (n > 0) score = System.Math.Max(score, v == (int)want ? 100 + n : n);
                    }
                    // Strict greater-than keeps the first pair found among equal scores, so the
                    // choice depends only on the board.
                    if (score > best.score) best = (score, c, r, dc, dr);
                }
        // Score stays -1 when no pair makes a run, so the test fails here instead of swiping at
        // nothing.
        Assert.True(best.score > 0, "no swap makes a match");
        Swap(best.c, best.r, best.c + best.dc, best.r + best.dr, 6);
    }

    /// <summary>
    /// Cells go row by row: index i is column i % columns and row i / columns. A missing slot or
    /// chip prints '.', any other cell prints its item type.
    /// </summary>
    static string Board(GameController gc) => string.Concat(Enumerable.Range(0, gc.Setting.totalRows * gc.Setting.totalColumns)
        .Select(i => gc.GetNormalSlot(i % gc.Setting.totalColumns, i / gc.Setting.totalColumns)?.InnerChip?.Info.itemType.ToString() ?? "."));

    [Fact]
    public void Level1IsWonBySwapsAndTheSaveMovesOn()
    {
        var gc = Play(0);
        // Level 1 at the chosen difficulty starts with 15 moves.
        Assert.Equal(15, (int)gc.Moves);
        Assert.Equal(LevelResult.NotFinished, gc.CheckFinishLevel());

        // No match: the pieces go back and no move is spent.
        string before = Board(gc);
        Swap(0, 6, 1, 6);
        Assert.Equal(before, Board(gc));
        Assert.Equal(15, (int)gc.Moves);

        // This match spends a move, brings target 0 down to one, and, as the bomb test shows,
        // leaves a BombBreaker at (4,1).
        Swap(4, 3, 4, 4);
        Assert.Equal(14, (int)gc.Moves);
        Assert.Equal(1, gc.TargetController.TargetDict[0].remainingCount);
        Assert.DoesNotContain('.', Board(gc)); // dropped and refilled

        // the board refills from the level's seeded generator; the next swaps are found on it
        for (int i = 0; i < 12 && State == GameState.WaitingUser; i++) PlayBestSwap(gc, ChipType.Red);
        // Forty seconds let the end-of-level sequence run before the GameOver state is checked.
        EngineHost.RunFor(40);
        Assert.True(gc.IsFinishAllTargets);
        Assert.Equal(GameState.GameOver, State);
        Assert.Equal(1, (int)GameManager.Instance.PlayerProfile.Match3Level);
        Assert.Equal(1, (int)GameManager.Instance.PlayerProfile.StarCount);

        // Continuing from the win panel takes the player back to the main menu scene, checked
        // next.
        Object.FindObjectOfType<WinBattlePanel>().BtnContinueClick();
        EngineHost.RunFor(10);
        Assert.Equal(UnityConstants.Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        var player = GameManager.Instance.PlayerProfile; // the win's gold and dollars paid, with no room built before it
        Assert.True((long)player.GoldCount > 0);
        Assert.Equal(2, (long)player.DollarCount);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Level2IsLostWhenTheMovesRunOut()
    {
        var gc = Play(1);
        // Level 2 gives only 3 moves here. Three swaps use them up without meeting the targets, so
        // play stops at PreGameOver, not GameOver.
        Assert.Equal(3, (int)gc.Moves);
        for (int i = 0; i < 3; i++) PlayBestSwap(gc, ChipType.Green);
        Assert.Equal(0, (int)gc.Moves);
        Assert.Equal(GameState.PreGameOver, State);

        // GoToGameOver leaves the pre-end panel for the lose panel.
        Object.FindObjectOfType<PreEndPanel>().GoToGameOver();
        EngineHost.RunFor(3);
        Assert.True(Object.FindObjectOfType<LoseBattlePanel>().GetComponent<UIElement>().isVisible);
        Assert.Equal(1, (int)GameManager.Instance.PlayerProfile.Match3Level);
        // No star is paid for a loss.
        Assert.Equal(0, (int)GameManager.Instance.PlayerProfile.StarCount);

        // The retry takes the next difficulty of the level's list (Normal, then Easy with 20 moves).
        GameManager.Instance.SetLevelDifficult();
        Assert.Equal(LevelDifficult.Easy, GameManager.Instance.LevelInfo.levelDifficult);
    }

    [Fact]
    public void ABombMadeFromAnLShapeClearsTheSquareAroundItWhenDoubleTapped()
    {
        var gc = Play(0);
        // The same opening swap as in the level 1 test, which leaves the bomb at (4,1).
        Swap(4, 3, 4, 4);
        var bomb = gc.GetNormalSlot(4, 1);
        Assert.Equal(ChipType.BombBreaker, bomb.InnerChip.GetChipType());
        // The 3x3 block of columns 3 to 5 and rows 0 to 2 is centred on the bomb at (4,1).
        var around = Enumerable.Range(3, 3).SelectMany(c => Enumerable.Range(0, 3).Select(r => gc.GetNormalSlot(c, r).InnerChip)).ToList();
        var far = gc.GetNormalSlot(0, 0).InnerChip;
        DoubleTap(4, 1, 1);
        // Firing spends a move: 15 at the start, 14 after the swap, 13 after the double tap.
        Assert.Equal(13, (int)gc.Moves);
        // Passes if the chip has left its slot, or if its slot now holds a different chip.
        Assert.All(around, chip => Assert.NotSame(chip, chip.Slot?.InnerChip));
        // (0,0) lies outside the block, so its chip is untouched.
        Assert.Same(far, gc.GetNormalSlot(0, 0).InnerChip);
    }

    [Fact]
    public void ABoardWithoutAnyMoveIsShuffledAtTheStartOfTheTurn()
    {
        // Boot only, without Play: the level below is built in code and assigned straight to
        // LevelInfo, with no SetLevelDifficult.
        Boot();
        // 4x4, four colours in a pattern no swap can match
        const string stuck = "RGPYPYRGRGPYPYRG";
        var level = ScriptableObject.CreateInstance<LevelSetting>();
        level.id = "1";
        level.totalColumns = level.totalRows = 4;
        // Refills draw the four colours at 25 percent each.
        level.chipList = "RGPY".Select(c => new ChipGeneration { Type = Color(c), GeneratePercent = 25 }).ToList();
        level.targets = new System.Collections.Generic.List<LevelTarget> { new LevelTarget { Type = (byte)TargetType.ItemCollection, Chip = 1, Count = 10 } };
        // Every cell exists and is passable. Slot i sits at column i % 4, row i / 4, the same
        // layout the stuck string is read with (col + row * 4).
        level.slots = Enumerable.Range(0, 16).Select(i => new SlotInfo { col = i % 4, row = i / 4, isExisted = true, isPassable = true }).ToArray();
        foreach (var slot in level.slots) slot.itemList[(byte)ItemCategory.Chip] = new ItemInfo((byte)ItemLayer.Chip, Color(stuck[slot.col + slot.row * 4]), 0);
        // New pieces enter along row 3, one generator per column; there are no exit points.
        level.chipGeneratePointList = Enumerable.Range(0, 4).Select(c => new Vector2Int(c, 3)).ToList();
        level.exitPointList = new System.Collections.Generic.List<Vector2Int>();
        GameManager.Instance.LevelInfo = level;
        LoadingScreen.Instance.LoadScene(UnityConstants.Scenes.GamePlay);
        EngineHost.RunFor(12);

        var gc = GameController.Instance;
        Assert.Equal(GameState.WaitingUser, State);
        // The board after setup is no longer the stuck pattern, so it was shuffled, and the hint
        // finder now finds a move on it.
        Assert.NotEqual(string.Concat(stuck.Select(c => Color(c).ToString())), Board(gc));
        Assert.NotNull(gc.HintFinder.FindHint());
    }

    [Fact]
    public void Level11IsFetchedFromTheNextLevelBundleWhenItsSceneLoads()
    {
        var gc = Play(10); // CheckLoadMoreLevel reads bundle "level20"
        Assert.Equal("11", gc.Setting.id);
        // Loading the scene adds level "11" to levelInfoDict.
        Assert.True(GameManager.Instance.levelInfoDict.ContainsKey("11"));
    }

    /// <summary>
    /// Any letter other than R, G or P maps to Yellow.
    /// </summary>
    static byte Color(char c) => (byte)(c == 'R' ? ChipType.Red : c == 'G' ? ChipType.Green : c == 'P' ? ChipType.Purple : ChipType.Yellow);

    [Fact]
    public void TheFinishCheckNeedsTheWaitingStateAndTheTargetsOrTheMoves()
    {
        var gc = Play(0);
        // Fields are set directly. Zero moves alone give Lose, finished targets turn that into
        // Win, and the Execution state gives NotFinished whatever the other fields hold.
        gc.Moves = 0;
        Assert.Equal(LevelResult.Lose, gc.CheckFinishLevel());
        gc.IsFinishAllTargets = true;
        Assert.Equal(LevelResult.Win, gc.CheckFinishLevel());
        gc.ChangeState(GameState.Execution);
        Assert.Equal(LevelResult.NotFinished, gc.CheckFinishLevel());
    }

    [Fact]
    public void IceHoldsItsPieceUntilAMatchTakesIt()
    {
        // Level 3, index 2, has a hint at the start, even though its iced slots hold pieces that
        // cannot be swapped.
        var gc = Play(2);
        Assert.NotNull(gc.HintFinder.FindHint());
        var ice = gc.GetNormalSlot(3, 3);
        Assert.NotNull(ice.InnerChip);
        Assert.False(ice.IsContainSwapableChip());
        // a match that takes the yellow under the ice at (4,2) breaks the ice; the piece there is free again
        Assert.False(gc.GetNormalSlot(4, 2).IsContainSwapableChip());
        Swap(6, 2, 6, 3);
        // An empty InnerBlock at (4,2) means the ice there is gone.
        Assert.Empty(gc.GetNormalSlot(4, 2).InnerBlock);
        Assert.True(gc.GetNormalSlot(4, 2).IsContainSwapableChip());
        // The ice at (3,3) is untouched by that match.
        Assert.False(ice.IsContainSwapableChip());
    }

    [Fact]
    public void ATOrLOfSixMakesDynamiteAndTheLevelGoesOnUntilItFires()
    {
        var gc = Play(1);
        Swap(2, 2, 3, 2); // six purples: an L whose corner is (2,1)
        Assert.Equal(ChipType.Dynamite, gc.GetNormalSlot(2, 1).InnerChip.GetChipType());
        // Level 2 starts with 3 moves; making the dynamite spent one.
        Assert.Equal(2, (int)gc.Moves);
        Assert.Equal(GameState.WaitingUser, State);
        // The 3x3 block of columns 1 to 3 and rows 0 to 2 is centred on the dynamite at (2,1).
        var around = Enumerable.Range(1, 3).SelectMany(c => Enumerable.Range(0, 3).Select(r => gc.GetNormalSlot(c, r).InnerChip)).ToList();
        DoubleTap(2, 1, 4);
        Assert.Equal(1, (int)gc.Moves);
        Assert.All(around, chip => Assert.NotSame(chip, chip.Slot?.InnerChip));
        // One move is left, so the level waits for the player again instead of ending.
        Assert.Equal(GameState.WaitingUser, State);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ASavePastTheLastShippedLevelBootsAndPlaysTheLevelTheCycleGives()
    {
        Kit.Fresh();
        PlayerPrefs.SetInt("tutorialConplete", 1);
        // A finished tutorial and a saved last login time, set before start, send the boot to the
        // main menu, as asserted below.
        PlayerPrefs.SetString("playerLastLoginTime", "1700000000");
        PlayerPrefs.SetInt("match3Level", 24); // level 25: 20 levels ship (MaximunMatch3Level), so level 5 replays
        Scenes.Register();
        EngineHost.Start();
        EngineHost.RunFor(8);
        Assert.Equal(UnityConstants.Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        // The cycle maps the saved level 25 onto level "5".
        Assert.Equal("5", GameManager.Instance.LevelInfo.id);

        GameManager.Instance.SetLevelDifficult();
        LoadingScreen.Instance.LoadScene(UnityConstants.Scenes.GamePlay);
        EngineHost.RunFor(12);
        var gc = GameController.Instance;
        Assert.Equal(GameState.WaitingUser, State);
        Assert.Equal("5", gc.Setting.id);
        int moves = gc.Moves;
        PlayBestSwap(gc, ChipType.Red);
        // One swap on the replayed level spends exactly one move.
        Assert.Equal(moves - 1, (int)gc.Moves);
    }
}
