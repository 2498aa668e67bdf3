/*
 * Holds decor tutorial progress: a completion flag in ObscuredPrefs, plus a step counter and a
 * quit marker in plain PlayerPrefs, with each property reading its stored value again on every
 * get. The constructor settles the completion flag for returning versus new players. DoTutorial
 * raises the current step and advances it, and PreviousStepWhenQuitApp steps back when the app is
 * left partway through. Match-3 tutorial completion is tracked separately per level under
 * player-specific keys.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialProfile
{
    private PlayerProfile baseProfile;
    private TutorialEvent tutorialEvent;
    private int countStepChild;
    public bool IsTutorialDecorComplete
    {
        get
        {
            // The getter always rereads storage, so the field only mirrors the stored value and a
            // direct field write would not be seen.
            isTutorialDecor = ObscuredPrefs.GetBool(PlayerPrefParams.IS_TUTORIAL_COMPLETE);
            return isTutorialDecor;
        }
        set
        {
            Debug.Log($"IsTutorialDecorComplete set {value}");
            isTutorialDecor = value;
            ObscuredPrefs.SetBool(PlayerPrefParams.IS_TUTORIAL_COMPLETE, isTutorialDecor);
        }
    }

    private bool isTutorialDecor;

    public bool IsPause { get => isPause; set => isPause = value; }
    private int tutorialStepChild;
    public int TutorialStepChild
    {
        get
        {
            // Unlike the match-3 flags, this key and the quit key are not made player-specific
            // through GetPlayerPrefKey.
            tutorialStepChild = PlayerPrefs.GetInt(PlayerPrefParams.IS_TUTORIAL_STEP_CHILD, 0);
            return tutorialStepChild;
        }
        set
        {
            tutorialStepChild = value;
            PlayerPrefs.SetInt(PlayerPrefParams.IS_TUTORIAL_STEP_CHILD, tutorialStepChild) ;
        }
    }

    private int isQuitAppTutorial;
    public int IsQuitApptutorial
    {
        get
        {
            isQuitAppTutorial = PlayerPrefs.GetInt(PlayerPrefParams.IS_QUIT_TUTORIAL, 0);
            return isQuitAppTutorial;
        }
        set
        {
            isQuitAppTutorial = value;
            PlayerPrefs.SetInt(PlayerPrefParams.IS_QUIT_TUTORIAL, isQuitAppTutorial);
        }
    }
    
    private bool isPause;
    public TutorialProfile(PlayerProfile profile)
    {
        baseProfile = profile;
        tutorialEvent = new TutorialEvent();
        SetTutorialRunning();
    }
    private void SetTutorialRunning()
    {
        // A stored last-login time with no completion key marks the tutorial complete and sets the
        // step to 1000. Without a last-login time, false is written, which creates the completion
        // key.
        if (ObscuredPrefs.HasKey(PlayerPrefParams.PLAYER_PREF_LAST_LOGIN_TIME))
        {
            if (ObscuredPrefs.HasKey(PlayerPrefParams.IS_TUTORIAL_COMPLETE) == false)
            {
                PlayerPrefs.SetInt(PlayerPrefParams.IS_TUTORIAL_STEP_CHILD, 1000);
                SetCompleteTutorial();
            }
        }
        else
        {
            IsTutorialDecorComplete = false;
        }
    }
    public void DoTutorial()
    {
        if(IsTutorialDecorComplete == false)
        {
            // The event carries the step before the increment, so the first call raises step 0.
            tutorialEvent.stepChild = TutorialStepChild;
            EventManager.Instance.Raise(tutorialEvent);
            TutorialStepChild++;
        }
    }
    public void PreviousStepWhenQuitApp()
    {
        // Leaving the Decor scene partway through the tutorial, without a victory, undoes one step
        // and takes one star back.
        if(GameManager.Instance.currentScene == SceneState.Decor && IsTutorialDecorComplete == false && TutorialStepChild >0 && GameManager.Instance.PlayerProfile.IsVictory == false)
        {
            TutorialStepChild--;
            GameManager.Instance.PlayerProfile.AddStar(-1);
        }
        SetQuitAppVariable(1);
    }
    public void SetCompleteTutorial()
    {
        IsTutorialDecorComplete = true;
        TrackingManager.UnityTracking.TutorialCompelte(TrackingEvent.Tutorial_Decor);
    }
    public void SetQuitAppVariable(int value)
    {
        // The quit marker is written only while the tutorial is incomplete, and only when the
        // value changes.
        if(IsTutorialDecorComplete == false && IsQuitApptutorial != value)
        {
            IsQuitApptutorial = value;
        }
    }

    public bool IsFinishMatch3Tutorial(int match3Level)
    {
        // Any stored value above 0 counts as finished; levels that were never set read as 0.
        return PlayerPrefs.GetInt(baseProfile.GetPlayerPrefKey(new string[] { PlayerPrefParams.MATCH3_TUTORIAL_FINISH, match3Level.ToString() }),0) > 0 ;
    }

    public void SetFinishMatch3Tutorial(int match3Level)
    {
        PlayerPrefs.SetInt(baseProfile.GetPlayerPrefKey(new string[] { PlayerPrefParams.MATCH3_TUTORIAL_FINISH, match3Level.ToString() }), 1);       
    }
}
