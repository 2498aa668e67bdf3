// The scene ids the game's files name in several ways, each one a build index of UnityConstants.Scenes.
using UnityConstants;

public static class SceneName { public const int Room = Scenes.MainMenu, Story = Scenes.Scn_Story; }

public static class SceneState { public const int Decor = Scenes.MainMenu; }

public enum SceneIndexCollection { SceneMatch3Map = Scenes.MainMenu, SceneMatch3Level = Scenes.GamePlay }

public enum SceneType : byte { MainMenu = Scenes.MainMenu, Battle = Scenes.GamePlay }

public enum MatchScene { Map = Scenes.MainMenu, Gameplay = Scenes.GamePlay }
