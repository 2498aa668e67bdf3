/*
 * Byte-backed enums for level setup and play: environment and event boosters, stage, the game
 * loop's states and transition names, move or time mode, walls, results, teleports and difficulty.
 */
namespace CalreVex
{
    public enum EnvironmentType:byte
    {
        None=0,
        Conveer=1
    }
    public enum EventBoosterType:byte
    {
        None=0,
        Rocket=1,
        Bomb=2,
        RainbowBall=3,
        /// <summary>
        /// Nuke follows RainbowBall and so is 4.
        /// </summary>
        Nuke,
    }
    public enum GameStage:byte
    {
        Normal=1,
        Order,
    }
    /// <summary>
    /// Each transition name matches a GameState name, but values are offset by one: ToWaitForUser
    /// is 1 while WaitingUser is 2, so casting between them does not map by name.
    /// </summary>
    public enum FSMTransition : byte
    {
        ToWaitForUser=1,
        ToExecution,
        ToPreGameOver,
        ToGameOver
    }
    public enum GameState : byte
    {
        PreparingLevel = 1,
        WaitingUser,
        Execution,
        PreGameOver,
        GameOver
    }

    public enum GameMode : byte
    {
        Move = 1,
        Timeless
    }
    public enum WallType:byte
    {
        Top=1,
        Bottom,
        Left,
        Right
    }
    public enum LevelResult : byte
    {
        NotFinished = 0,
        Lose,
        Win,
        /// <summary>
        /// Unknown shares 0 with NotFinished, the value an unset LevelResult holds.
        /// </summary>
        Unknown = NotFinished,
    }
    public enum TeleportType:byte
    {
        None=0,
        TeleportIn,
        TeleportOut
    }
    public enum LevelDifficult
    {
        VeryEasy =1,
        Easy,
        Normal,
        Hard,
        VeryHard
    }

}
