/*
 * Lets a tester pick a level index from a dropdown and start it: NextLevel hands the selected
 * index to the GameManager singleton and then loads the GamePlay scene, the back button loads
 * LoadLevelSetting, and the mouse handlers only log.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestLevelPanel : MonoBehaviour
{
    [SerializeField]
    private Dropdown levelDropdown;
    private void Start()
    {
    }

    public void NextLevel()
    {
        SerializedSingleton<GameManager>.Instance.SetNextLevel(levelDropdown.value);
        SceneManager.LoadScene("GamePlay");
    }

    public void BackToSelectAssetBundle()
    {
        SceneManager.LoadScene("LoadLevelSetting");
    }

    public void MouseDown()
    {
        Debug.Log("MouseDown");
    }

    public void MouseUp()
    {
        Debug.Log("MouseUp");
    }
}
