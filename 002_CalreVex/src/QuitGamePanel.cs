/*
 * Handles the in-game quit dialog, with a sad character animation shown while it is open. QuitGame
 * first restores the previous navigation state through ResumeGame. It then records a quit with no
 * result, resets the win series event, loads the main menu scene and adds a value to the profile's
 * wintList.
 */
using ValtaRa.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuitGamePanel : BaseUI
{
    private void Start()
    {
        CharacterAnim.SetActive(false);
    }
    public void QuitGame()
    {
        ResumeGame();
        // A null level id is sent as an empty string.
        TrackingManager.UnityTracking.LevelQuitTrackEvent(Singleton<GameController>.Instance.Setting.id ?? "", null,null,null,null);
        SerializedSingleton<GameManager>.Instance.PlayerProfile.WinSeriesEventProfile.ResetWinSeriesEvent();
        TrackingManager.TrackEvent(TrackingEvent.Event_match3_Finish, TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id, TrackingParameter.Match3_Result, TrackingParameter.Match3_Result_None);
        Singleton<LoadingScreen>.Instance.LoadScene(UnityConstants.Scenes.MainMenu);
        SerializedSingleton<GameManager>.Instance.PlayerProfile.wintList.AddValueToList(5, SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete, -1);
    }

    public void ResumeGame()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        // Restores the last navigation history entry by showing what it showed and hiding what it
        // hid.
        var navigationModel = DoozyUI.UINavigation.GetLastItemFromNavigationHistory(true);
        DoozyUI.UINavigation.Show(navigationModel.show, false);
        DoozyUI.UINavigation.Hide(navigationModel.hide, false, false);
    }

    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        CharacterAnim.SetActive(true);
        // The character is activated before the trigger is set so its animator can receive it;
        // OnOutAnimationFinish turns it off again.
        AnimatorControll.SetTrigger(AnimatorParameters.Sad);
    }

    public override void OnOutAnimationFinish()
    {
        base.OnOutAnimationFinish();
        CharacterAnim.SetActive(false);
    }
}
