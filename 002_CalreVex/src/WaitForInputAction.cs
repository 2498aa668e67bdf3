/*
 * Idle input state of the board. It selects chips on touch and swaps a tapped neighbor directly.
 * It passes swipes to the Swipe state and long holds to HoldOn, and sends double taps on a special
 * chip and booster touches to GameController's Execution state. Selection data and the hint timer
 * live on the shared WaitForUserAction set by Init, while a local timer counts how long the finger
 * is held and is reset on entry, finger down and tap. When the game is not paused and no tutorial
 * is running, OnUpdate counts toward showing a hint.
 */
using System.Collections;
using UnityEngine;
using Lean.Touch;
using DG.Tweening;
using CalreVex;

public class WaitForInputAction : ValtaRa.FSM.FSMAction {
    float timer;
    float timeToSwipe;

    Slot tempItem;
    WaitForUserAction waitForUserAction;

    int touchLayerMask = LayerMask.GetMask("Slot", "Tutorial");

    

    public WaitForInputAction(ValtaRa.FSM.FSMState owner) : base(owner)
    {
        // Hold duration, read once from Match3Config at construction; once a hold reaches it,
        // OnFingerSet switches to HoldOn.
        timeToSwipe = Singleton<GameController>.Instance.Match3Config.TimeToSwipe;
    }

    public void Init(WaitForUserAction _waitForUserAction) {
        waitForUserAction = _waitForUserAction;
    }

    public override void OnEnter() 
    {
        Singleton<GameController>.Instance.DeHighlightChip();
        timer = 0f;

        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerSet += OnFingerSet;
        LeanTouch.OnFingerSwipe += OnFingerSwipe;
        LeanTouch.OnFingerTap += OnFingerTap;
    }

    public override void OnExit()
    {
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerSet -= OnFingerSet;
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
        LeanTouch.OnFingerTap -= OnFingerTap;
    }

    public override void OnDestroy()
    {
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerSet -= OnFingerSet;
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
        LeanTouch.OnFingerTap -= OnFingerTap;
    }

  
    /// <summary>
    /// The swipe is resolved from the slot where the finger started, not where it ended. That slot
    /// becomes the first item, and its swipe delta is stored so SwipeAction can choose a direction.
    /// </summary>
    void OnFingerSwipe(LeanFinger fingerInfo)
    {
        if (fingerInfo.Index != 0) {
            return;
        }

        if (!Singleton<GameController>.Instance.BoosterController.IsAllowUserAction()) {
            return;
        }

        Collider2D col = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(fingerInfo.StartScreenPosition), 1024);
        if (col != null) {
            tempItem = col.gameObject.GetComponent<Slot>();
            if (tempItem != null && tempItem.IsContainSwapableChip()) {
                waitForUserAction.firstItem = tempItem;
                Singleton<GameController>.Instance.HighlightChip(waitForUserAction.firstItem.InnerChip);
                waitForUserAction.firstItem.InnerChip.Highlight (true);
                waitForUserAction.isSelected = true;
                waitForUserAction.lasInputPosition = fingerInfo.SwipeScreenDelta;
                waitForUserAction.ChangeState(UserInputState.Swipe);
            }
        }
    }

    void OnFingerUp(LeanFinger fingerInfo)
    {
        
    }
    
    /// <summary>
    /// Ignores touches over GUI and any finger but the first; touching any collider cancels a shown
    /// hint.
    /// </summary>
    void OnFingerDown(LeanFinger fingerInfo) {
        if (fingerInfo.IsOverGui || fingerInfo.Index != 0) {
            return;
        }

        timer = 0f;
        Collider2D col = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(fingerInfo.ScreenPosition), 1024);
        if (col != null) {
            waitForUserAction.CancelHint();

            tempItem = col.gameObject.GetComponent<Slot>();
            if (tempItem == null) 
            {
                return;
            }

            // The previous selection loses its highlight even when it stays selected below.
            if (waitForUserAction.firstItem != null && waitForUserAction.firstItem.InnerChip != null) {
                waitForUserAction.firstItem.InnerChip.Highlight (false);
            }

            // When the booster controller disallows normal user action, the touched slot goes to
            // GameController as FirstSwapItem, and the game enters Execution with
            // ShouldDecreaseMove false.
            if (!Singleton<GameController>.Instance.BoosterController.IsAllowUserAction() && tempItem != null) {
                Singleton<GameController>.Instance.ShouldDecreaseMove = false;
                Singleton<GameController>.Instance.FirstSwapItem = tempItem;
                Singleton<GameController>.Instance.ChangeState(GameState.Execution);
                return;
            }

            if (!tempItem.IsContainSelectableChip())
            {
                return;
            }
            
            // A swapable chip becomes the new selection unless it neighbors the current one; a
            // neighbor is left for OnFingerTap to swap.
            if (tempItem.IsContainSwapableChip()) {
                if (waitForUserAction.firstItem == null || !tempItem.IsNeighborhood(waitForUserAction.firstItem)) {
                    waitForUserAction.firstItem = tempItem;
                    Singleton<GameController>.Instance.HighlightChip(waitForUserAction.firstItem.InnerChip);
                    waitForUserAction.firstItem.InnerChip.Highlight (true);
                    waitForUserAction.isSelected = true;
                }
            }
        }
    }

    void OnFingerTap(LeanFinger fingerInfo)
    {
        if (fingerInfo.IsOverGui || fingerInfo.Index != 0) {
            return;
        }

        timer = 0f;

        Collider2D col = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(fingerInfo.ScreenPosition), 1024);
        if (col != null) {
            waitForUserAction.CancelHint();
            tempItem = col.gameObject.GetComponent<Slot>();
            if (tempItem == null) 
            {
                return;
            }
            
            // Odd multi-tap counts are ignored, so 2 and 4 taps act while 3 does not. An even
            // count on the selected special chip sends it to Execution with ShouldDecreaseMove
            // true; other multi-taps do nothing.
            if (fingerInfo.TapCount > 1) {

                if (fingerInfo.TapCount % 2 != 0) {
                    return;
                }

                if (waitForUserAction.firstItem != null && tempItem == waitForUserAction.firstItem && tempItem.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip)
                {
                    Singleton<GameController>.Instance.ShouldDecreaseMove = true;
                    Singleton<GameController>.Instance.FirstSwapItem = tempItem;
                    Singleton<GameController>.Instance.ChangeState(GameState.Execution);
                    return;
                }
                return;
            }
            // A single tap on a swapable neighbor of the selection that no wall separates from it
            // swaps the two.
            if (fingerInfo.TapCount == 1 &&  tempItem.IsContainSwapableChip() && waitForUserAction.firstItem != null && tempItem.IsNeighborhood(waitForUserAction.firstItem) && !tempItem.IsSeparateByWall(waitForUserAction.firstItem)) 
            {
                waitForUserAction.secondItem = tempItem;
                Singleton<GameController>.Instance.StartCoroutine(SwapItem());
                return;
            }
        }
    }

    /// <summary>
    /// Called on each frame a finger is held. Example: with TimeToSwipe 0.3 at 60 frames per
    /// second, about 18 held frames with a chip selected switch input to HoldOn.
    /// </summary>
    void OnFingerSet(LeanFinger fingerInfo)
    {
        if (fingerInfo.Index != 0) {
            return;
        }

        if (!Singleton<GameController>.Instance.BoosterController.IsAllowUserAction()) {
            return;
        }

        if (waitForUserAction.isSelected) {
            timer += Time.deltaTime;
            if (timer >= timeToSwipe) {
                waitForUserAction.ChangeState(UserInputState.HoldOn);
            }
        }
    }

    public override void OnUpdate() {
        if (!Singleton<GameController>.Instance.IsPause && !Singleton<BattleUIController>.Instance.IsInTutorial)
        {
            CheckShowHint();
        }
    }

    /// <summary>
    /// The hint timer is kept on WaitForUserAction and restarts from 0 after each hint. Example:
    /// with WaitShowHintTime 5, the hint appears on the first frame the total passes 5 seconds.
    /// </summary>
    private void CheckShowHint()
    {
        waitForUserAction.showHintTimer += Time.deltaTime;
        if (waitForUserAction.showHintTimer > Singleton<GameController>.Instance.Match3Config.WaitShowHintTime)
        {
            waitForUserAction.ShowHint();
            waitForUserAction.showHintTimer = 0;
        }
    }

    /// <summary>
    /// Returns to WaitForInput if the second chip cannot move. Unlike the swipe path, input moves
    /// to NoInput before the optional FreeSwitch wait. Only the second tween calls FinishSwap,
    /// since both tweens share SwapTime.
    /// </summary>
    IEnumerator SwapItem()
    {
        if (!waitForUserAction.secondItem.IsContainMovableChip())
        {
            waitForUserAction.ChangeState(UserInputState.WaitForInput);
            yield break;
        }

        waitForUserAction.ChangeState(UserInputState.NoInput);

        if (Singleton<GameController>.Instance.BoosterController.CurrentBooster == BoosterType.FreeSwitch)
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.isUsedBooster = true;
            GameObject freeSwitchEff = Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.FreeSwapHand, waitForUserAction.firstItem.transform.position);
            yield return WaitUtils.Wait0p35Sec;
            freeSwitchEff.transform.DOMove(waitForUserAction.secondItem.InnerChip.transform.position, Singleton<GameController>.Instance.Match3Config.SwapTime).SetEase(Singleton<GameController>.Instance.Match3Config.SwapEaseType);
        }
                
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ChipSwap);
        waitForUserAction.firstItem.InnerChip.transform.DOMove(waitForUserAction.secondItem.InnerChip.transform.position, Singleton<GameController>.Instance.Match3Config.SwapTime).SetEase(Singleton<GameController>.Instance.Match3Config.SwapEaseType);
        waitForUserAction.secondItem.InnerChip.transform.DOMove(waitForUserAction.firstItem.InnerChip.transform.position, Singleton<GameController>.Instance.Match3Config.SwapTime).SetEase(Singleton<GameController>.Instance.Match3Config.SwapEaseType).OnComplete(waitForUserAction.FinishSwap);
        waitForUserAction.isSwaping = true;
    }
}
