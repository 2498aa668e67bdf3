/*
 * Shows and handles the in-battle settings panel, reading and toggling sound and music flags
 * stored on the player profile held by the GameManager singleton. Each toggle flips the profile
 * flag and then sets the icon from the new value, so the icon always follows the saved state. The
 * quit button shows the quit panel through DoozyUI and adds a navigation history entry for it.
 */
using System.Collections;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;

public class BattleSettingPanel : MonoBehaviour
{
    [SerializeField] private UIElement uiElement = null;
    [SerializeField] private Sprite soundOn = null;
    [SerializeField] private Sprite soundOff = null;
    [SerializeField] private Sprite musicOn = null;
    [SerializeField] private Sprite musicOff = null;
    [SerializeField] private Image soundImg = null;
    [SerializeField] private Image musicImg = null;

    /// <summary>
    /// The icons start from the saved flags. The panel is shown only when Match3Level is 5 or more,
    /// so level 4 hides it and level 5 shows it.
    /// </summary>
    private void Start()
    {
        soundImg.sprite = SerializedSingleton<GameManager>.Instance.PlayerProfile.IsSoundOn ? soundOn : soundOff;
        musicImg.sprite = SerializedSingleton<GameManager>.Instance.PlayerProfile.IsMusicOn ? musicOn : musicOff;

        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level >= 5)
        {
            uiElement.Show(false);
        }
        else
        {
            uiElement.Hide(true);
        }
    }

    public void OnSoundClick()
    {
        SerializedSingleton<GameManager>.Instance.PlayerProfile.IsSoundOn =
            !SerializedSingleton<GameManager>.Instance.PlayerProfile.IsSoundOn;
        soundImg.sprite = SerializedSingleton<GameManager>.Instance.PlayerProfile.IsSoundOn ? soundOn : soundOff;
    }

    public void OnMusicClick()
    {
        SerializedSingleton<GameManager>.Instance.PlayerProfile.IsMusicOn =
            !SerializedSingleton<GameManager>.Instance.PlayerProfile.IsMusicOn;
        musicImg.sprite = SerializedSingleton<GameManager>.Instance.PlayerProfile.IsMusicOn ? musicOn : musicOff;
        // Music is restarted only when it is being switched on. With Moves at 3 or fewer and no
        // level bonus running, the last-turns track plays, so Moves 3 picks it and Moves 4 picks
        // the normal track.
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.IsMusicOn)
        {
            if (Singleton<GameController>.Instance.Moves <= 3 && !Singleton<GameController>.Instance.LevelBonus.IsInBonus)
            {
                Singleton<SoundController>.Instance.ChangeBackgroundMusic(SoundType.Match3MusicLast3Turn, true);
            }
            else
            {
                Singleton<SoundController>.Instance.ChangeBackgroundMusic(SoundType.Match3Music, true);
            }
        }
    }

    public void OnQuitButtonClick()
    {
        StartCoroutine(CoShowQuitPanel());
    }

    /// <summary>
    /// The one-frame wait and the show call happen only when the controller has a QuitGamePanel.
    /// The history entry, whose hide list names QuitMatch3Panel in Match3, is added in either case.
    /// </summary>
    private IEnumerator CoShowQuitPanel()
    {
        if (Singleton<BattleUIController>.Instance.QuitGamePanel != null)
        {
            yield return WaitUtils.WaitForFrame;
            UIManager.ShowUiElement("QuitMatch3Panel", "Match3");
        }

        NavigationPointerData data = new NavigationPointerData();
        data.hide.Add(new NavigationPointer("Match3", "QuitMatch3Panel"));
        UINavigation.AddItemToHistory(data);
    }
}
