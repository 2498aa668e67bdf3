/*
 * Shows the level's targets at battle start, plays a win banner at the end, and then hands control
 * to the battle UI. Start fills the target items from the game settings and calls ShowTargets.
 * ShowTargets runs a coroutine that shows the panel after 1.5 s, hides it 5 s later and starts the
 * game 0.5 s after that. TapToContinue cuts the 5 s wait short through the shared
 * startGameCoroutine handle. ShowCompleteAllGoal swaps in the completion view; when its coroutine
 * ends, it opens either the piggy bank or the game-over panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using DoozyUI;

public class TargetPanel : BaseUI
{
    [SerializeField] private GameObject titleGo;
    [SerializeField] private GameObject completeAllTargetGo;
    [SerializeField] private GameObject targetpanelGo;
    [SerializeField] private List<TargetItem> targetList;
    [SerializeField] private UIButton tapToContinueBut;
    [SerializeField] private AudioClip happySound;

    private bool isStartGame;
    /// <summary>
    /// Holds the display coroutine only during the 1.5 s and 5 s waits; it is null at every other
    /// time, and TapToContinue acts only while it is set.
    /// </summary>
    private Coroutine startGameCoroutine;
  
    void Start()
    {
        SetInfo();
        ShowTargets();
        CharacterAnim.SetActive(false);
    }

    public override void OnOutAnimationFinish()
    {
        base.OnOutAnimationFinish();
        CharacterAnim.SetActive(false);
    }

    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        CharacterAnim.SetActive(true);

        // The completion view is active only after ShowCompleteAllGoal, so the win banner gets the
        // happy pose and the target list gets the question pose.
        if(!completeAllTargetGo.activeInHierarchy)
        {
            AnimatorControll.SetTrigger(AnimatorParameters.Question);
        }
        else
        {
            AnimatorControll.SetTrigger(AnimatorParameters.Happy);
        }
    }

    private void SetInfo()
    {
        // targetList must have at least as many items as there are configured targets. For
        // example, 3 targets with 5 items fill items 0 to 2 and hide items 3 and 4.
        for(int i=0;i<Singleton<GameController>.Instance.Setting.targets.Count;i++)
        {
            targetList[i].SetInfo(Singleton<GameController>.Instance.Setting.targets[i]);
        }

        if( Singleton<GameController>.Instance.Setting.targets.Count< targetList.Count)
        {
            for(int i= Singleton<GameController>.Instance.Setting.targets.Count;i < targetList.Count;i++)
            {
                targetList[i].gameObject.SetActive(false);
            }
        }
    }

    private void StartGame()
    {
        Singleton<GameController>.Instance.StartGame();

        // The tutorial panel is asked to start only when the battle UI reports that a tutorial is
        // due, and the HUD is shown in both cases.
        if (Singleton<BattleUIController>.Instance.CheckStartTutorial())
        {
            Singleton<BattleUIController>.Instance.TutorialPanel.CheckStartTutorial();
        }

        Singleton<BattleUIController>.Instance.ShowHud();
    }

    public void ShowTargets()
    {
        isStartGame = true;
        tapToContinueBut.Interactable = true;

        titleGo.SetActive(true);
        targetpanelGo.SetActive(true);
        completeAllTargetGo.SetActive(false);

        startGameCoroutine = StartCoroutine(CoStartGame());
    }

    private IEnumerator CoStartGame()
    {
        // Without a tap the timeline is: the panel appears at 1.5 s, hides at 6.5 s, and the game
        // starts at 7 s.
        yield return WaitUtils.Wait1p5Sec;
        uIElement.Show();

        yield return WaitUtils.Wait5Secs;
        uIElement.Hide();

        // The handle is cleared before the final step so that a tap now cannot stop this coroutine
        // or start a second CoWaitToStartGame.
        startGameCoroutine = null;
        yield return StartCoroutine(CoWaitToStartGame());
    }

    private IEnumerator CoWaitToStartGame()
    {
        yield return WaitUtils.Wait0p5Sec;

        // The button is turned off before StartGame so that no further taps arrive once play
        // begins.
        tapToContinueBut.Interactable = false;

        StartGame();
    }

    /// <summary>
    /// Skips the rest of the 5 s display. The handle is cleared, so a second tap in the 0.5 s
    /// window does nothing.
    /// </summary>
    public void TapToContinue()
    {
        if(startGameCoroutine!=null)
        {
            StopCoroutine(startGameCoroutine);
            startGameCoroutine = null;

            uIElement.Hide();
            StartCoroutine(CoWaitToStartGame());
        }
    }

    public void ShowCompleteAllGoal()
    {
        // Taps are off for the win banner, so this flow moves on only through CoShowWinPanel.
        tapToContinueBut.Interactable = false;

        isStartGame = false;
        titleGo.SetActive(false);
        targetpanelGo.SetActive(false);
        completeAllTargetGo.SetActive(true);

        uIElement.Show();

        StartCoroutine(CoShowWinPanel());

        CharacterAnim.SetActive(true);

        AnimatorControll.SetTrigger(AnimatorParameters.Happy);

        Singleton<SoundController>.Instance.PlayOneShot(happySound);
    }

    private IEnumerator CoShowWinPanel()
    {
        yield return WaitUtils.Wait2Secs;
        uIElement.Hide();

        yield return WaitUtils.Wait0p5Sec;

        var nowTime = UnbiasedTime.Instance.Now();
        // Both values are seconds from now: a positive value means the time is still ahead, and
        // zero or below means it has passed. For example, a collect time one hour ahead and a
        // reset time 10 s past give 3600 and -10.
        long collectTimeBank = (long)(TimeUtils.ConvertToDateTimeLong(SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CollectTimePiggyBank) - nowTime).TotalSeconds;
        long resetTimeBank = (long)(TimeUtils.ConvertToDateTimeLong(SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.ResetTimeBank) - nowTime).TotalSeconds;

        // The piggy bank opens only when all four hold: the level pays dollars, the collect time
        // is ahead, the reset time has passed, and the bank is below its maximum. Otherwise the
        // game-over panel opens with true.
        bool isPiggyBank = Singleton<GameController>.Instance.LevelBalance.LevelRewardDollar > 0
            && collectTimeBank > 0
            && resetTimeBank <= 0
            && SerializedSingleton<GameManager>.Instance.PlayerProfile.PiggyBankEventProfile.CurrentDollarPiggyBank < SerializedSingleton<GameManager>.Instance.PiggyBankData.Max;

        if (isPiggyBank)
        {
            Singleton<BattleUIController>.Instance.ShowPiggyBank();
        }
        else
        {
            Singleton<BattleUIController>.Instance.ShowGameOverPanel(true);
        }
    }
}
