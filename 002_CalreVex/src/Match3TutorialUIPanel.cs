/*
 * Runs the per-level match-3 tutorial as a chain of steps loaded from the tutorial data for the
 * player's current level. CheckStartTutorial loads the steps and starts step 0 one frame later.
 * Each step registers a start trigger, runs DoTutorialStep when it fires, then waits for its
 * finish trigger or the next button before FinishTutorialStep undoes every change and
 * MoveToNextStep starts the next one. Steps with a message first reveal the text letter by letter,
 * and only then accept the finish trigger. After the last step, the level is marked finished in
 * the player's tutorial profile.
 */
using DoozyUI;
using CalreVex;
using Polyglot;
using QuickEngine.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Match3TutorialUIPanel : BaseUI
{
    /// <summary>
    /// Filled from BattleUIController in GetTutorialStep, so any value assigned in the inspector is
    /// replaced before use.
    /// </summary>
    [SerializeField] private Match3TutorialData tutorialData;
    [SerializeField] private UIElement tutorialPanel = null;
    [SerializeField] private UIElement instructionPanel = null;
    [SerializeField] private LocalizedTextMeshProUGUI localizedInstructionTxt = null;
    [SerializeField] private TextMeshProUGUI instructionTxt = null;
    [SerializeField] private Button nextButton = null;
    [SerializeField] private RectTransform smallBackground = null;
    [SerializeField] private TutorialMoveAnim pointArrow = null;
    [SerializeField] private TutorialMoveAnim swapHand = null;

    /// <summary>
    /// Stays null when the level has no tutorial or has already finished it; CheckStartTutorial
    /// uses that null to decide whether to start.
    /// </summary>
    private List<Match3TutorialStepData> curLevelTutorialSteps;
    /// <summary>
    /// The step currently waiting to start or being shown; it is set to null when the tutorial
    /// completes or is skipped.
    /// </summary>
    public Match3TutorialStepData CurStepData { get; private set; }
    /// <summary>
    /// False from the moment a step is shown until FinishTutorialStep runs for it.
    /// </summary>
    public bool IsFinishStep { get; set; } = false;

    /// <summary>
    /// Index into curLevelTutorialSteps, advanced only by MoveToNextStep and set by
    /// SkipTutComplete.
    /// </summary>
    private int curStepIndex;
    WaitForSeconds waitToShowText = WaitUtils.Wait0p03Sec;
    /// <summary>
    /// Handle of the letter-by-letter text coroutine, kept so the next button or the skip can stop
    /// it and show the whole text.
    /// </summary>
    private Coroutine showTxtCoroutine;

    private void Start()
    {
        CharacterAnim.SetActive(false);
    }

    private void OnDisable()
    {
        // Drops the current step's EventManager listeners when the panel is disabled, so no
        // trigger event calls back into this panel afterwards.
        if (Singleton<BattleUIController>.Instance.IsInTutorial && CurStepData != null)
        {
            RemoveStepListener(CurStepData.StartTrigger, OnStartTriggered);
            RemoveStepListener(CurStepData.FinishTrigger, OnFinishTriggered);
        }
        CharacterAnim.SetActive(false);
    }

    private void GetTutorialStep()
    {
        // The profile level is cast to Match3Level and used both to look up steps and to pick the
        // extra UI lookups below.
        Match3Level curLevel = (Match3Level)(int)SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level;
        tutorialData = Singleton<BattleUIController>.Instance.TutorialData;

        if (tutorialData.TutorialDataDict.ContainsKey((int)curLevel))
        {
            // Steps load only when the level has tutorial data and the profile has not marked it
            // finished; otherwise curLevelTutorialSteps keeps the null set by CheckStartTutorial.
            if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsFinishMatch3Tutorial((int)curLevel))
            {
                curLevelTutorialSteps = tutorialData.TutorialDataDict[(int)curLevel];

                // Levels 1 and 4 also resolve scene objects by hierarchy path through
                // tutorialData.FindUIElement before any step runs.
                if (curLevel == Match3Level.Match3Level_1)
                {
                    tutorialData.FindUIElement(0, 1, "/MasterCanvas/UIE - BattleInfoPanel/Panel/Targets&Moves/Order list");

                }
                else if (curLevel == Match3Level.Match3Level_4)
                {
                    tutorialData.FindUIElement(3, 0, "/MasterCanvas/UIE - BattleInfoPanel/Panel/Move&Time");
                    tutorialData.FindUIElement(3, 1, "/MasterCanvas/UIE - BonusPanel");
                }
            }
        }
    }

    IEnumerator StartTutorial()
    {
        TrackingManager.UnityTracking.TutorialStart(TrackingEvent.Tutorial_Match3 + Singleton<GameController>.Instance.Setting.id);
        // The first step starts one frame after tracking begins.
        yield return WaitUtils.WaitForFrame;
        StartTutorialStep(curStepIndex);
    }

    private void StartTutorialStep(int stepIndex)
    {
        Debug.Log("current step : " + stepIndex);
        // Tracking uses a 1-based step number, so step index 0 is reported as step 1.
        TrackingManager.UnityTracking.TutorialStepTrackingEvent(stepIndex + 1, TrackingEvent.Tutorial_Match3 + Singleton<GameController>.Instance.Setting.id);
        CurStepData = curLevelTutorialSteps[stepIndex];
        // With a None start trigger, AddStepListener calls OnStartTriggered(null) at once, so the
        // step shows immediately.
        AddStepListener(CurStepData.StartTrigger, OnStartTriggered);
    }

    private IEnumerator CoActiveCharacterAnim(string animName)
    {
        // The character is turned on one frame after instructionPanel.Show(); an empty or null
        // animation name shows it without firing any trigger.
        yield return WaitUtils.WaitForFrame;
        CharacterAnim.SetActive(true);
        if (!animName.IsNullOrEmpty())
        {
            AnimatorControll.SetTrigger(animName);
        }
    }

    private void DoTutorialStep()
    {
        IsFinishStep = false;
        // The start listener is removed first so a repeated start event cannot run the same step's
        // setup twice.
        RemoveStepListener(CurStepData.StartTrigger, OnStartTriggered);

        tutorialPanel.Show();

        if (CurStepData.Message != null && CurStepData.Message.Trim() != string.Empty)
        {
            localizedInstructionTxt.Key = CurStepData.Message;
            // The position is set before Show so the instruction panel appears at this step's own
            // position.
            instructionPanel.customStartAnchoredPosition = CurStepData.InstructionPosition;
            instructionPanel.Show();

            StartCoroutine(CoActiveCharacterAnim(CurStepData.CharacterAnimationName));
        }

        if (CurStepData.HighlightSlots != null && CurStepData.HighlightSlots.Count > 0)
        {
            HightlightSlots(CurStepData.HighlightSlots);
        }

        if (CurStepData.InteractableSlots != null && CurStepData.InteractableSlots.Count > 0)
        {
            // Limits touch input to the step's slots; FinishTutorialStep lifts this with
            // ResetTouchAllSlot.
            Singleton<GameController>.Instance.SetTouchableSlot(CurStepData.InteractableSlots);
        }

        if (CurStepData.HightlightUIElements != null && CurStepData.HightlightUIElements.Count > 0)
        {
            HighlightUiElement(CurStepData.HightlightUIElements);
        }

        if (CurStepData.NeedSmallBG)
        {
            smallBackground.gameObject.SetActive(true);
            smallBackground.localPosition = CurStepData.SmallBGPosition;
            smallBackground.sizeDelta = CurStepData.SmallBGSize;
        }

        // Every treasure in the TreasureList is moved to the tutorial layer; FinishTutorialStep
        // moves them back under the same condition.
        if (CurStepData.NeedHightlightFishcake && Singleton<GameController>.Instance.TreasureController.TreasureList != null && Singleton<GameController>.Instance.TreasureController.TreasureList.Count > 0)
        {
            for (int i = 0; i < Singleton<GameController>.Instance.TreasureController.TreasureList.Count; i++)
            {
                Singleton<GameController>.Instance.TreasureController.TreasureList[i].SetToTutorialLayer();
            }
        }

        // A step with a message finishes only after the typed text is complete; without one it
        // moves straight to its finish trigger. A null or blank message counts as no message, as in
        // the Trim check above.
        if (CurStepData.Message != null && CurStepData.Message.Trim() != string.Empty)
        {
            // RemoveStepListener above left the button disabled, so it is re-enabled here to let
            // the player finish the typing early.
            nextButton.interactable = true;
            nextButton.onClick.RemoveAllListeners();
            nextButton.onClick.AddListener(FinishInstructionTxt);
        }
        else
        {
            nextButton.onClick.RemoveAllListeners();
            nextButton.onClick.AddListener(FinishTutorialStep);
            AddStepListener(CurStepData.FinishTrigger, OnFinishTriggered);
        }

        // The arrow and hand are started only when the step asks for them, but FinishTutorialStep
        // turns both off for every step.
        if (CurStepData.NeedPointArrow)
        {
            pointArrow.StartAnim(CurStepData.ArrowPosition);
        }

        if (CurStepData.NeedSwapHand)
        {
            swapHand.StartAnim(CurStepData.SwapHandStartPosition, CurStepData.SwapHandEndPosition);
        }
    }

    private void FinishTutorialStep()
    {
        // The finish listener is removed before cleanup so a second finish event or button press
        // cannot finish this step again.
        IsFinishStep = true;
        RemoveStepListener(CurStepData.FinishTrigger, OnFinishTriggered);

        pointArrow.gameObject.SetActive(false);
        swapHand.gameObject.SetActive(false);
        tutorialPanel.Hide();
        if (CurStepData.Message != null && CurStepData.Message.Trim() != string.Empty)
        {
            CharacterAnim.SetActive(false);
            instructionPanel.Hide();
        }

        if (CurStepData.HighlightSlots != null && CurStepData.HighlightSlots.Count > 0)
        {
            DehighlightSlots(CurStepData.HighlightSlots);
        }

        if (CurStepData.InteractableSlots != null && CurStepData.InteractableSlots.Count > 0)
        {
            Singleton<GameController>.Instance.ResetTouchAllSlot();
        }

        if (CurStepData.HightlightUIElements != null && CurStepData.HightlightUIElements.Count > 0)
        {
            DehighlightUiElement(CurStepData.HightlightUIElements);
        }

        if (CurStepData.NeedHightlightFishcake && Singleton<GameController>.Instance.TreasureController.TreasureList != null && Singleton<GameController>.Instance.TreasureController.TreasureList.Count > 0)
        {
            for (int i = 0; i < Singleton<GameController>.Instance.TreasureController.TreasureList.Count; i++)
            {
                Singleton<GameController>.Instance.TreasureController.TreasureList[i].ResetToNormalLayer();
            }
        }

        if (CurStepData.NeedSmallBG)
        {
            smallBackground.gameObject.SetActive(false);
        }

        // Cleanup runs before the next step starts. A next step with a None start trigger runs
        // DoTutorialStep within this call, and cleanup done after it would hide that new step's
        // panel.
        MoveToNextStep();
    }

    private void FinishInstructionTxt()
    {
        // Acts only while typing is still running; it stops the coroutine, shows the full text,
        // and then does what the typing callback in OnShowText would have done.
        if (showTxtCoroutine != null && instructionTxt.maxVisibleCharacters < instructionTxt.text.Length)
        {
            StopCoroutine(showTxtCoroutine);
            instructionTxt.maxVisibleCharacters = instructionTxt.text.Length;
            nextButton.onClick.RemoveAllListeners();
            nextButton.onClick.AddListener(FinishTutorialStep);
            AddStepListener(CurStepData.FinishTrigger, OnFinishTriggered);
        }
    }

    private void AddStepListener(Match3TutorialTrigger trigger, EventManager.EventDelegate<Match3TutEvent> callback)
    {
        // The button starts disabled for every trigger, and only TouchOnScreen enables it again,
        // so tapping can advance a step only for that trigger.
        nextButton.interactable = false;

        switch (trigger)
        {
            case Match3TutorialTrigger.None:
                // None fires the callback at once with a null event, which the trigger handlers
                // accept as a match.
                callback(null);
                break;

            case Match3TutorialTrigger.FinishSwap:
            case Match3TutorialTrigger.MoveToTarget:
            case Match3TutorialTrigger.StartTurn:
            case Match3TutorialTrigger.BonusFull:
                // Event-based triggers share one listener type, so the handlers must filter by the
                // trigger value carried in the event.
                EventManager.Instance.AddListener(callback);
                break;

            case Match3TutorialTrigger.TouchOnScreen:
                nextButton.interactable = true;
                break;

            default:
                break;
        }
    }

    private void RemoveStepListener(Match3TutorialTrigger trigger, EventManager.EventDelegate<Match3TutEvent> callback)
    {
        nextButton.interactable = false;

        switch (trigger)
        {
            case Match3TutorialTrigger.FinishSwap:
            case Match3TutorialTrigger.MoveToTarget:
            case Match3TutorialTrigger.StartTurn:
            case Match3TutorialTrigger.BonusFull:
                EventManager.Instance.RemoveListener(callback);
                break;

            case Match3TutorialTrigger.TouchOnScreen:
                nextButton.interactable = false;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Runs the step when the event is null (a None trigger) or carries this step's start trigger;
    /// events for other triggers are ignored.
    /// </summary>
    private void OnStartTriggered(Match3TutEvent e)
    {
        if (e == null || CurStepData.StartTrigger == e.trigger)
        {
            DoTutorialStep();
        }
    }

    /// <summary>
    /// Finishes the step for a null event or for an event carrying this step's finish trigger.
    /// </summary>
    private void OnFinishTriggered(Match3TutEvent e)
    {
        if (e == null || CurStepData.FinishTrigger == e.trigger)
        {
            FinishTutorialStep();
        }
    }

    public bool ContainInHightlightSlots(Slot checkSlot)
    {
        bool isContain = false;

        // Reads the step at curStepIndex from the list rather than CurStepData.
        Match3TutorialStepData curStepData = curLevelTutorialSteps[curStepIndex];
        if (curStepData.HighlightSlots != null && curStepData.HighlightSlots.Count > 0)
        {
            // Highlight entries are (column, row), matching GetNormalSlot(x, y) below, so a slot
            // in column 2, row 5 is looked up as (2, 5).
            Vector2Int checkSlotPos = new Vector2Int(checkSlot.Col, checkSlot.Row);
            if (curStepData.HighlightSlots.Contains(checkSlotPos))
            {
                isContain = true;
            }
        }

        return isContain;
    }
    #region Highlight functions
    /// <summary>
    /// Moves each non-null canvas to a fixed sorting layer id; DehighlightUiElement sets them to
    /// another fixed id.
    /// </summary>
    public void HighlightUiElement(List<Canvas> uiList)
    {
        for (int i = 0; i < uiList.Count; i++)
        {
            if (uiList[i] != null)
            {
                uiList[i].sortingLayerID = 1580452059;
            }
        }
    }

    public void DehighlightUiElement(List<Canvas> uiList)
    {
        for (int i = 0; i < uiList.Count; i++)
        {
            if (uiList[i] != null)
            {
                uiList[i].sortingLayerID = 1217509345;
            }
        }
    }

    private void HightlightSlots(List<Vector2Int> slots)
    {
        for (int i = 0; i < slots.Count; i++)
        {
            // Positions with no normal slot return null and are skipped.
            Slot temp = Singleton<GameController>.Instance.GetNormalSlot(slots[i].x, slots[i].y);
            if (temp != null)
            {
                temp.SetToTutorialLayer();
            }
        }
    }

    private void DehighlightSlots(List<Vector2Int> slots)
    {
        for (int i = 0; i < slots.Count; i++)
        {
            Slot temp = Singleton<GameController>.Instance.GetNormalSlot(slots[i].x, slots[i].y);
            if (temp != null)
            {
                temp.ResetToNormalLayer();
            }
        }
    }

    #endregion

    public void CheckStartTutorial()
    {
        // The step list and tutorial flag are reset first, so a level without a pending tutorial
        // leaves IsInTutorial false.
        curLevelTutorialSteps = null;
        Singleton<BattleUIController>.Instance.IsInTutorial = false;
        
        GetTutorialStep();

        if (curLevelTutorialSteps != null)
        {
            Singleton<BattleUIController>.Instance.IsInTutorial = true;
            // The next button finishes the step until a message step replaces its listeners.
            nextButton.onClick.AddListener(FinishTutorialStep);
            StartCoroutine(StartTutorial());
        }
    }

    public void MoveToNextStep()
    {
        curStepIndex++;
        // Once the index passes the last step, the tutorial completes. For example, with 3 steps,
        // finishing index 2 makes it 3, which is not below 3.
        if (curStepIndex < curLevelTutorialSteps.Count)
        {
            StartTutorialStep(curStepIndex);
        }
        else
        {
            TrackingManager.UnityTracking.TutorialCompelte(TrackingEvent.Tutorial_Match3 + Singleton<GameController>.Instance.Setting.id);
            Singleton<BattleUIController>.Instance.IsInTutorial = false;
            CurStepData = null;
            // Marking the level finished makes GetTutorialStep skip it on the next
            // CheckStartTutorial.
            SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.SetFinishMatch3Tutorial((int)SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level);
        }
    }

    IEnumerator CoShowInstructionText(TextMeshProUGUI instructionTxt, Action finishShowTextAction)
    {
        // The loop runs to Length inclusive, so the last pass shows the whole text. A 4-character
        // text goes through 0, 1, 2, 3 and 4 visible characters before the callback runs.
        for (int i = 0; i <= instructionTxt.text.Length; i++)
        {
            instructionTxt.maxVisibleCharacters = i;
            yield return waitToShowText;
        }

        finishShowTextAction?.Invoke();
    }

    public void OnShowText()
    {
        // Once typing ends, the callback swaps the button to FinishTutorialStep and arms the
        // finish trigger. The CurStepData check guards against the tutorial having completed or
        // been skipped while the text was still typing.
        showTxtCoroutine = StartCoroutine(CoShowInstructionText(instructionTxt, () =>
        {
            nextButton.onClick.RemoveAllListeners();
            nextButton.onClick.AddListener(FinishTutorialStep);
            if (CurStepData != null)
            {
                AddStepListener(CurStepData.FinishTrigger, OnFinishTriggered);
            }
        }));
    }

    public void SkipTutComplete()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);

        if (showTxtCoroutine != null && instructionTxt.maxVisibleCharacters < instructionTxt.text.Length)
        {
            StopCoroutine(showTxtCoroutine);
            instructionTxt.maxVisibleCharacters = instructionTxt.text.Length;
            nextButton.onClick.RemoveAllListeners();
        }

        // Setting the index to the last step makes the MoveToNextStep call inside
        // FinishTutorialStep take the completion branch. For example, with 4 steps the index
        // becomes 3, then 4.
        curStepIndex = curLevelTutorialSteps.Count - 1;
        FinishTutorialStep();
        Singleton<BattleUIController>.Instance.IsInTutorial = false;
        CurStepData = null;
        SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.SetFinishMatch3Tutorial((int)SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level);
    }
}
