/*
 * Boots the game through the scenes that Scenes.Register sets up, checking that the first launch
 * goes to the story scene and a save with stars goes to the room. A second test hides the config
 * folder in a copied data tree: the boot stops on the loading scene with an error popup, and after
 * the folder is restored, RetryLoading finishes the boot.
 */
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using DoozyUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The boot through the Host's own scene setup, as `dotnet run --project Host` does it.
public class BootTests
{
    static void Boot(string dataPath = null)
    {
        // DataPath is set before Start so the loader reads from the given tree.
        if (dataPath != null) EngineHost.DataPath = dataPath;
        Scenes.Register();
        EngineHost.Start();
        EngineHost.RunFor(10);
    }

    [Fact]
    public void ANewPlayerGoesToTheStoryAndAReturningOneToTheRoom()
    {
        Kit.Fresh();
        Boot();
        Assert.Equal(UnityConstants.Scenes.Scn_Story, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameManager.Instance.PlayerProfile);

        // The star count is written before Quit so it is in the save the second boot reads.
        ObscuredPrefs.SetInt(PlayerPrefParams.STAR_COUNT, 3);
        EngineHost.Quit();
        EngineHost.Reset();
        Boot();
        Assert.Equal(UnityConstants.Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(3, (int)GameManager.Instance.PlayerProfile.StarCount);
    }

    [Fact]
    public void AMissingConfigBundleShowsTheErrorAndRetryLoadsOnceItIsBack()
    {
        Kit.Fresh();
        // The data is copied into the save folder so the real data tree is never renamed, and the
        // next Kit.Fresh deletes the copy with the save folder.
        string data = EngineHost.DataPath, copy = Path.Combine(EngineHost.SavePath, "data");
        foreach (var file in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(copy, Path.GetRelativePath(data, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        // Renaming the config folder makes it missing for the boot without deleting it.
        Directory.Move(Path.Combine(copy, "config"), Path.Combine(copy, "config.off"));
        try
        {
            Boot(copy);
            Assert.Equal(UnityConstants.Scenes.Scn_Loading, SceneManager.GetActiveScene().buildIndex);
            Assert.True(GameObject.Find("ErrorMessagePopup").GetComponent<UIElement>().isVisible);

            Directory.Move(Path.Combine(copy, "config.off"), Path.Combine(copy, "config"));
            Object.FindObjectOfType<LoadingUIPanel>().RetryLoading();
            EngineHost.RunFor(10);
            Assert.Equal(UnityConstants.Scenes.Scn_Story, SceneManager.GetActiveScene().buildIndex);
        }
        finally { EngineHost.DataPath = data; }
    }
}
