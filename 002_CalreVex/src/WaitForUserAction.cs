/*
 * Game-state action for the player's turn. On entry it either finishes the level or prepares a new
 * turn, which means finding hints or shuffling, running per-turn updates for butterflies, UFOs and
 * enemies, and then opening input. Input is handled by an inner FSM with WaitForInput, Swipe,
 * HoldOn and NoInput states whose action objects are given this instance as owner and share its
 * swap fields. FinishSwap judges a completed swap: it sends the game to Execution or animates the
 * chips back. Reset restores the per-turn fields and sets ShouldDecreaseMove again, and free swaps
 * or butterfly moves clear that flag so OnExit does not spend a move.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using ValtaRa.FSM;
using ValtaRa.Extensions;
using CalreVex;
using UnityEngine;

public class WaitForUserAction : FSMAction
{
    private GameController levelController;
    
    /// <summary>
    /// First slot picked by the player. The swap handling and FinishSwap rely on it being non-null.
    /// </summary>
    public Slot firstItem { get; set; }
    private Slot tempItem;
    public bool isSelected { get; set; }

    public bool isSwaping { get; set; }

    public bool canTakeInput { get; set; }

    public Slot secondItem { get; set; }
    
    /// <summary>
    /// Reset sets this to 0 at the start of each turn and after each swap.
    /// </summary>
    public float showHintTimer { get; set; }
    /// <summary>
    /// Chips to play the hint animation on. It is filled in CoPrepareForNewTurn and created with
    /// room for 3 chips.
    /// </summary>
    public List<Item> HintItems { get; private set; }

    private Shuffler shuffler;
    private bool isPreGameOverShown;
    private LevelResult result;
    
    public KeyValuePair<Slot,Slot> curSwapPair { get; set; }
    
    private Match3TutEvent tutorialEvent;

    // FSM and its states
    private FSM userInputFsm;

    private FSMState waitForInputState,
                     swipeState,
                     holdOnState,
                     noInputState;
    
    private WaitForInputAction waitForInputAction;
    private SwipeAction        swipeAction;
    private HoldOnAction        holdOnAction;
    private FSMAction          noInputAction;
    public Vector3 lasInputPosition { get; set; }
    /// <summary>
    /// Casts the inner FSM's current state id back to the enum. This works because the states are
    /// added with UserInputState values as their ids.
    /// </summary>
    public UserInputState CurState => (UserInputState)userInputFsm.GetCurrentState();

    public WaitForUserAction(FSMState owner) : base(owner)
    {
    }

    /// <summary>
    /// Must run before the state is entered. It builds the hint list, the shuffler and the inner
    /// FSM, and leaves input closed until a turn is prepared.
    /// </summary>
    public void Init(GameController _controller)
    {
        levelController = Singleton<GameController>.Instance;
        canTakeInput = false;
        isPreGameOverShown = false;
        HintItems = new List<Item>(3);
        shuffler = new Shuffler(levelController, this);
        this.InitFSM();
    }

    /// <summary>
    /// Inner input FSM. From WaitForInput, ids 1, 2 and 3 lead to Swipe, HoldOn and NoInput; Swipe
    /// and HoldOn lead back only to NoInput (3); NoInput returns to WaitForInput through id 4.
    /// </summary>
    private void InitFSM()
    {
        userInputFsm = new FSM("User Input FSM");

        waitForInputState   = userInputFsm.AddState((byte)UserInputState.WaitForInput);
        swipeState          = userInputFsm.AddState((byte)UserInputState.Swipe);
        holdOnState         = userInputFsm.AddState((byte)UserInputState.HoldOn);
        noInputState        = userInputFsm.AddState((byte)UserInputState.NoInput);
        
        // Init actions for the input states
        waitForInputAction  = new WaitForInputAction(waitForInputState);
        swipeAction         = new SwipeAction(swipeState);
        holdOnAction        = new HoldOnAction(holdOnState);
        // NoInput uses a plain FSMAction, so it needs no Init.
        noInputAction        = new FSMAction(noInputState);

        waitForInputState.AddTransition(1, swipeState);
        waitForInputState.AddTransition(2, holdOnState);
        waitForInputState.AddTransition(3, noInputState);
        
        swipeState.AddTransition(3, noInputState);
        holdOnState.AddTransition(3, noInputState);
        noInputState.AddTransition(4, waitForInputState);
        // init them
        waitForInputAction.Init(this);
        swipeAction.Init(this);
        holdOnAction.Init(this);
        
        tutorialEvent = new Match3TutEvent();

        // The FSM starts in NoInput, so no input is read until CoPrepareForNewTurn or a reset
        // moves it to WaitForInput.
        userInputFsm.Start((byte)UserInputState.NoInput);
    }

    public void ChangeState(UserInputState newState)
    {
        switch (newState)
        {
            case UserInputState.WaitForInput :
                userInputFsm.ChangeToState(waitForInputState);
                break;
            
            case UserInputState.HoldOn :
                userInputFsm.ChangeToState(holdOnState);
                break;
            
            case UserInputState.Swipe :
                userInputFsm.ChangeToState(swipeState);
                break;
            
            case UserInputState.NoInput :
                userInputFsm.ChangeToState(noInputState);
                break;
        }
    }

    /// <summary>
    /// The listener is added before the finish check. When targets are met but their effects are
    /// still playing, the event later calls OnTargetEffectFinished; when the effects are already
    /// done, the handler runs immediately and the listener is removed first so it cannot fire
    /// twice.
    /// </summary>
    public override void OnEnter()
    {
        levelController.FirstSwapItem = null;
        levelController.SecondSwapItem = null;
        
        if (BattleUIController.Instance.IsInTutorial)
        {
            tutorialEvent.trigger = Match3TutorialTrigger.StartTurn;
            EventManager.Instance.Raise(tutorialEvent);
        }
        
        EventManager.Instance.AddListener<TargetEffectFinishEvent>(OnTargetEffectFinished);
        result = levelController.CheckFinishLevel();
        if (result != LevelResult.Unknown)
        {
            if (levelController.TargetController.IsTargetEffectFinished())
            {
                EventManager.Instance.RemoveListener<TargetEffectFinishEvent>(OnTargetEffectFinished);
                OnTargetEffectFinished(null);
            }
        }
        else
        {
            levelController.StartCoroutine(CoPrepareForNewTurn());
        }
    }

    /// <summary>
    /// Hint logic: with no hint and no remaining special chip, the board is shuffled; with a hint,
    /// its chips are copied without duplicates; otherwise the first remaining special chip serves
    /// as the hint.
    /// </summary>
    private IEnumerator CoPrepareForNewTurn()
    {
        HintItems.Clear();
        
        var editedItems = levelController.HintFinder.FindHint();

        if (editedItems == null && levelController.RemaingSpecialChip.Count == 0)
        {
            levelController.ShuffleEffect.SetActive(true);
            shuffler.Shuffle();
        }
        else if(editedItems != null)
        {
            HintItems.AddRangeNoDuplicate(editedItems);
            levelController.HintFinder.ResetHintList();
        }
        else
        {
            HintItems.Add((Item)levelController.RemaingSpecialChip[0]);
        }

        if (levelController.ButterflyController != null)
        {
            levelController.ButterflyController.CheckGenerateButterfly();
        }

        // The per-turn updates run only when the previous turn spent a move. The enemy update is
        // waited on before input is reopened.
        if (levelController.ShouldDecreaseMove)
        {
            if (levelController.UfoController != null)
            {
                levelController.UfoController.UpdatePerTurn();
            }

            yield return Singleton<GameController>.Instance.StartCoroutine(levelController.EnemyController.UpdatePerTurn());

            // Reset sets ShouldDecreaseMove to true again. The butterfly branch clears it
            // afterwards so the extra Execution pass does not spend a move in OnExit.
            Reset();
            
            if (levelController.ButterflyController != null && levelController.ButterflyController.CheckMoveAndButterfly())
            {
                // Waits two swap durations before switching to Execution for the butterfly move.
                yield return new WaitForSeconds(Singleton<GameController>.Instance.Match3Config.SwapTime * 2);
                Singleton<GameController>.Instance.ShouldDecreaseMove = false;
                Singleton<GameController>.Instance.ChangeState(GameState.Execution);
                yield break;
            }
            else
            {
                ChangeState(UserInputState.WaitForInput);
            }
        }
        else
        {
            Reset();
            ChangeState(UserInputState.WaitForInput);
        }
    }
    
    /// <summary>
    /// After a 1.5 s delay, a Lose result goes to PreGameOver and every other result goes to
    /// GameOver.
    /// </summary>
    private IEnumerator WaitToCheckFinishGame(LevelResult result)
    {
        yield return WaitUtils.Wait1p5Sec;
        
        if (result == LevelResult.Lose)
        {
            levelController.ChangeState(GameState.PreGameOver);
        }
        else
        {
            levelController.ChangeState(GameState.GameOver);
        }
    }

    /// <summary>
    /// The move is charged on exit, while ShouldDecreaseMove still reflects whether the swap was
    /// free. The inner FSM is then parked in NoInput.
    /// </summary>
    public override void OnExit()
    {
        if (BattleUIController.Instance.IsInTutorial)
        {
            tutorialEvent.trigger = Match3TutorialTrigger.FinishSwap;
            EventManager.Instance.Raise(tutorialEvent);
        }
        if (Singleton<GameController>.Instance.ShouldDecreaseMove)
        {
            levelController.TargetController.DecreaseMove();
        }
        EventManager.Instance.RemoveListener<TargetEffectFinishEvent>(OnTargetEffectFinished);
        ChangeState(UserInputState.NoInput);
    }

    /// <summary>
    /// The event argument is ignored, so it can be called directly with null. An Unknown result
    /// causes no change.
    /// </summary>
    private void OnTargetEffectFinished(TargetEffectFinishEvent eventData)
    {
        if (result == LevelResult.Lose)
        {
            levelController.ChangeState(GameState.PreGameOver);
        }
        else if (result == LevelResult.Win)
        {
            levelController.ChangeState(GameState.GameOver);
        }
    }

    public override void OnUpdate()
    {
        userInputFsm.Update();
    }

    public override void OnDestroy()
    {
        userInputFsm.Destroy();
        userInputFsm = null;
    }
    
    // FSM END HERE

    public void FinishSwap()
    {
        canTakeInput = false;
        if(firstItem == null)
        {
            this.Reset();
            this.ChangeState(UserInputState.WaitForInput);
            return;
        }
        
        if (secondItem == null)
        {
            Reset();
            ChangeState(UserInputState.WaitForInput);
            return;
        }
        firstItem.MoveLogic.Swap(secondItem);

        // test1 is true when either chip is a special chip other than a rainbow. test2 is true
        // when a rainbow meets a chip that accepts a rainbow swap. Either case triggers Execution
        // without looking for matches.
        bool test1 =  ( firstItem.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip && firstItem.InnerChip.GetChipType() != ChipType.RainbowBreaker)
                   || ( secondItem.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip && secondItem.InnerChip.GetChipType() != ChipType.RainbowBreaker);
        bool test2 = (firstItem.InnerChip.GetChipType() == ChipType.RainbowBreaker && secondItem.InnerChip.CanSwapWithRainbow())
                   || (secondItem.InnerChip.GetChipType() == ChipType.RainbowBreaker && firstItem.InnerChip.CanSwapWithRainbow());
        if (test1 || test2)
        {
            // Picking the same slot twice leaves only one swap item for Execution.
            if (secondItem == firstItem)
            {
                secondItem = null;
            }
            levelController.DeHighlightChip();
            levelController.FirstSwapItem  = firstItem;
            levelController.SecondSwapItem = secondItem;
            // A free swap clears ShouldDecreaseMove so OnExit does not charge a move, and it
            // reports success so the booster can be marked as used.
            if (Singleton<GameController>.Instance.BoosterController.CurrentBooster == BoosterType.FreeSwitch)
            {
                Singleton<GameController>.Instance.ShouldDecreaseMove = false;
                Singleton<GameController>.Instance.BoosterController.RaiseSucessPlaceFreeSwapEvent();
            }
            levelController.ChangeState(GameState.Execution);
            return;
        }

        // Only the match counts are kept. Each result is returned to CombinePool right after it is
        // counted and must not be used after that.
        var firstMatches = firstItem.MatchingLogic.FindMatches(FindDirection.Both, 3);
        int firstCount   = firstMatches != null ? firstMatches.Items.Count : 0;
        if (firstMatches != null) Singleton<GameController>.Instance.CombinePool.Free(firstMatches);

        var secondMatches = secondItem.MatchingLogic.FindMatches(FindDirection.Both, 3);
        int secondCount   = secondMatches != null ? secondMatches.Items.Count : 0;
        if (secondMatches != null) Singleton<GameController>.Instance.CombinePool.Free(secondMatches);

        if (firstCount <= 0 && secondCount <= 0)
        {
            // With no match, a normal swap is reversed. A free swap keeps the new positions and
            // still ends the turn without a move.
            if (Singleton<GameController>.Instance.BoosterController.CurrentBooster != BoosterType.FreeSwitch)
            {
                this.AnimateSwapBack();
                return;
            }
            else
            {
                TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Event_Use_Default_Booster, TrackingParameter.Booster_Type, ShopItemType.FreeSwitch.ToString(), TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id);
                TrackingManager.TrackEvent(TrackingEvent.Event_Use_Default_Booster, TrackingParameter.Booster_Type, ShopItemType.FreeSwitch.ToString(), TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id);
                levelController.DeHighlightChip();
                // Reset sets ShouldDecreaseMove back to true, so the line clearing it must come
                // after the Reset call.
                Reset();
                Singleton<GameController>.Instance.ShouldDecreaseMove = false;
                Singleton<GameController>.Instance.BoosterController.RaiseSucessPlaceFreeSwapEvent();
                this.ChangeState(UserInputState.WaitForInput);
                return;
            }
        }

        levelController.DeHighlightChip();
        // In this branch the swap items are stored in reverse order compared with the special-chip
        // branch above.
        levelController.FirstSwapItem  = secondItem;
        levelController.SecondSwapItem = firstItem;
        if (Singleton<GameController>.Instance.BoosterController.CurrentBooster == BoosterType.FreeSwitch)
        {
            Singleton<GameController>.Instance.ShouldDecreaseMove = false;
            Singleton<GameController>.Instance.BoosterController.RaiseSucessPlaceFreeSwapEvent();
        }
        levelController.ChangeState(GameState.Execution);
    }

    /// <summary>
    /// Each chip is tweened to the other's position as read at this moment, over the same SwapTime
    /// and ease. Only the second tween calls FinishSwapBack, and since both have the same length
    /// they finish together.
    /// </summary>
    private void AnimateSwapBack()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ChipSwap);
        
        firstItem.InnerChip.transform.DOMove(secondItem.InnerChip.transform.position,
            Singleton<GameController>.Instance.Match3Config.SwapTime, false).SetEase(Singleton<GameController>.Instance.Match3Config.SwapEaseType);

        secondItem.InnerChip.transform.DOMove(firstItem.InnerChip.transform.position,
            Singleton<GameController>.Instance.Match3Config.SwapTime, false).SetEase(Singleton<GameController>.Instance.Match3Config.SwapEaseType).OnComplete(this.FinishSwapBack);
    }

    /// <summary>
    /// Restores the start-of-turn state. A highlighted special chip in the first slot is
    /// un-highlighted, input is reopened, the hint timer is restarted, the swap pair is set to its
    /// default, and the next turn is marked to spend a move.
    /// </summary>
    public void Reset()
    {
        if (firstItem != null && firstItem.InnerChip != null && firstItem.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip)
        {
            firstItem.InnerChip.Highlight(false);
        }
        firstItem = null;
        secondItem = null;
        this.isSwaping = false;
        this.isSelected = false;
        this.canTakeInput = true;
        this.showHintTimer = 0f;
        Singleton<GameController>.Instance.ShouldDecreaseMove = true;
        this.curSwapPair = new KeyValuePair<Slot,Slot>();
    }

    /// <summary>
    /// Swaps the grid data a second time, undoing the swap made in FinishSwap, so the data matches
    /// the chips' restored positions.
    /// </summary>
    private void FinishSwapBack()
    {
        levelController.DeHighlightChip();
        // Swap chip position in grid data
        firstItem.MoveLogic.Swap(secondItem);
        this.Reset();

        this.ChangeState(UserInputState.WaitForInput);
    }

    public void ShowHint()
    {
        foreach (var item in HintItems)
        {
            item.PlayHintAnim();
        }
    }

    /// <summary>
    /// Entries are null-checked here, unlike in ShowHint. An empty list returns at once.
    /// </summary>
    public void CancelHint()
    {
        if (HintItems.Count <= 0)
            return;
        foreach (var item in HintItems)
        {
            if (item != null)
                item.CancelHint();
        }
    }
}
