/*
 * Drives the drag-to-preview part of a swap while the player keeps a finger on a selected chip. On
 * each held frame, the slot under the finger goes to CheckPreviewSwap, which throttles and filters
 * candidates and then calls PreviewSwap. PreviewSwap queues an undo of the previous preview plus
 * the new pair. Tweens play one pair at a time, and FinishPreviewSwap chains the next pair from
 * each completion callback. Selection, the current preview pair, the second item and the isSwaping
 * flag live on the shared WaitForUserAction, so Init must run before OnEnter attaches the touch
 * handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using Lean.Touch;
using DG.Tweening;
using CalreVex;

public class HoldOnAction : ValtaRa.FSM.FSMAction {
    WaitForUserAction waitForUserAction;
    Slot tempItem;

    /// <summary>
    /// Pending preview swaps, oldest first; each pair is animated by moving the two inner chips to
    /// each other's positions. 5 is only the initial capacity.
    /// </summary>
    Queue<KeyValuePair<Slot, Slot>> swapQueue;
    float lastPreviewSwapTime;

    public HoldOnAction(ValtaRa.FSM.FSMState owner) : base(owner) {
        swapQueue = new Queue<KeyValuePair<Slot, Slot>> (5);
    }

    /// <summary>
    /// Fires on every frame a finger is held. It acts only for the first finger, with input open,
    /// user action allowed by the booster controller and a chip selected. The slot under the finger
    /// is found with a 2D point overlap at its world position.
    /// </summary>
    void OnFingerSet(LeanFinger fingerInfo)
    {
        if (fingerInfo.Index != 0) {
            return;
        }

        if (!waitForUserAction.canTakeInput) {
            return;
        }

        if (!Singleton<GameController>.Instance.BoosterController.IsAllowUserAction()) {
            return;
        }

        if (waitForUserAction.isSelected) {
            Collider2D col = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(fingerInfo.ScreenPosition), 1024);
            if (col != null) {
                tempItem = col.gameObject.GetComponent<Slot>();
                CheckPreviewSwap(tempItem);
            }
        }
    }

    /// <summary>
    /// Ends the hold. If a preview tween is still running, input is closed instead, and
    /// FinishPreviewSwap calls FinishSwap once the queue drains because isSelected is already false
    /// by then.
    /// </summary>
    void OnFingerUp(LeanFinger fingerInfo)
    {
        if (fingerInfo.Index != 0) {
            return;
        }

        if (!waitForUserAction.canTakeInput) {
            return;
        }

        if (!Singleton<GameController>.Instance.BoosterController.IsAllowUserAction()) {
            return;
        }
        
        if (waitForUserAction.isSelected) {
            waitForUserAction.isSelected = false;
            if (waitForUserAction.firstItem.InnerChip.GetChipCategory() == ChipCategory.SpeicialChip) 
            {
                waitForUserAction.firstItem.InnerChip.Highlight (false);
            }
            if (!waitForUserAction.isSwaping)
            {
                waitForUserAction.FinishSwap();
            }
            else
            {
                waitForUserAction.canTakeInput = false;
            }
        }
    }


    public void Init(WaitForUserAction _waitForUserAction) {
        this.waitForUserAction = _waitForUserAction;
    }

    public override void OnEnter() 
    {   
        LeanTouch.OnFingerUp += OnFingerUp;
        LeanTouch.OnFingerSet += OnFingerSet;
    }

    public override void OnExit()
    {
        LeanTouch.OnFingerUp -= OnFingerUp;
        LeanTouch.OnFingerSet -= OnFingerSet;
    }

    public override void OnDestroy()
    {
        LeanTouch.OnFingerUp -= OnFingerUp;
        LeanTouch.OnFingerSet -= OnFingerSet;
    }

    public override void OnUpdate() {
       
    }

    void PreviewClearPath(Slot curItem)
    {
        if (curItem == waitForUserAction.firstItem) {
            waitForUserAction.secondItem = null;
        }
        else if (curItem.IsInSameRowOrSameColumn(waitForUserAction.firstItem)) {
            waitForUserAction.secondItem = curItem;
            Singleton<GameController>.Instance.GetDirection(waitForUserAction.firstItem, waitForUserAction.secondItem);
        }
    }
 
    /// <summary>
    /// Example with SwapPreviewDeltaTime 0.2: a preview accepted at Time.time 1.0 blocks new
    /// candidates until just after 1.2. OnFingerSet fires every frame, so the same slot is simply
    /// retried on a later frame.
    /// </summary>
    void CheckPreviewSwap(Slot curItem) {
        if (curItem == null) {
            return;
        }

        if (Time.time - lastPreviewSwapTime <= Singleton<GameController>.Instance.Match3Config.SwapPreviewDeltaTime) {
            return;
        }
           
        // Rejects the slot if there is no first item, or if its chip cannot move or swap. It also
        // rejects the first item itself when no preview is active, since there is nothing to undo,
        // and any slot that is not a neighbor of the first item.
        if (waitForUserAction.firstItem == null || !curItem.IsContainMovableChip() || 
            !curItem.IsContainSwapableChip() || 
            ((curItem == waitForUserAction.firstItem && waitForUserAction.curSwapPair.Key == null) || 
            (curItem != waitForUserAction.firstItem && !waitForUserAction.firstItem.IsNeighborhood(curItem)))) {
                return;
            }

        // Keeps the same preview from being queued again on every frame the finger rests on it.
        if (waitForUserAction.secondItem != null && waitForUserAction.secondItem == curItem) {
            return;
        }
        
        if (waitForUserAction.firstItem.IsSeparateByWall(curItem))
        {
            return;
        }

        if ( (waitForUserAction.firstItem.InnerChip.GetChipType() == ChipType.RainbowBreaker && curItem.InnerChip.GetChipCategory() == ChipCategory.Topping) 
            || ( curItem.InnerChip.GetChipType() == ChipType.RainbowBreaker && waitForUserAction.firstItem.InnerChip.GetChipCategory() == ChipCategory.Topping))
        {
            return;
        }

        // The throttle time and the second item are set before the tutorial check, so a candidate
        // the tutorial rejects still counts as the latest preview.
        lastPreviewSwapTime = Time.time;
        waitForUserAction.secondItem = curItem;

        // In a tutorial step with a non-empty interactable list, both slots must be on it,
        // compared as (Col, Row).
        if (Singleton<BattleUIController>.Instance.IsInTutorial &&
            Singleton<BattleUIController>.Instance.TutorialPanel.CurStepData.InteractableSlots != null &&
            Singleton<BattleUIController>.Instance.TutorialPanel.CurStepData.InteractableSlots.Count > 0)
        {
            Vector2Int firstItemPos = new Vector2Int(waitForUserAction.firstItem.Col, waitForUserAction.firstItem.Row);
            Vector2Int secondItemPos = new Vector2Int(waitForUserAction.secondItem.Col, waitForUserAction.secondItem.Row);
            if (!Singleton<BattleUIController>.Instance.TutorialPanel.CurStepData.InteractableSlots.Contains(firstItemPos) ||
                !Singleton<BattleUIController>.Instance.TutorialPanel.CurStepData.InteractableSlots.Contains(secondItemPos))
            {
                return;
            }
        }

        PreviewSwap();
    }

    /// <summary>
    /// Example: dragging from A onto neighbor B queues (A,B) and sets curSwapPair to (A,B).
    /// Dragging back onto A queues the undo (B,A) and clears curSwapPair, since first and second
    /// are then equal. Dragging onto C next queues only (A,C).
    /// </summary>
    void PreviewSwap()
    {
        if (waitForUserAction.curSwapPair.Key != null)
        {
            swapQueue.Enqueue(new KeyValuePair<Slot, Slot> (waitForUserAction.curSwapPair.Value, waitForUserAction.curSwapPair.Key));
        }

        if (waitForUserAction.firstItem != waitForUserAction.secondItem) 
        {
            swapQueue.Enqueue(new KeyValuePair<Slot, Slot> (waitForUserAction.firstItem, waitForUserAction.secondItem));
            waitForUserAction.curSwapPair = new KeyValuePair<Slot, Slot> (waitForUserAction.firstItem, waitForUserAction.secondItem);
        }
        else
        {
            waitForUserAction.curSwapPair = new KeyValuePair<Slot, Slot> (null, null);
        }


        // While a tween runs, new pairs just wait in the queue for FinishPreviewSwap to play them
        // in order.
        if (!waitForUserAction.isSwaping && swapQueue.Count > 0) 
        {
            KeyValuePair<Slot, Slot> swapSlot = swapQueue.Dequeue();
            
            Singleton<SoundController>.Instance.PlayOneShot(SoundType.ChipSwap);
            swapSlot.Key.InnerChip.transform.DOMove(swapSlot.Value.InnerChip.transform.position, Singleton<GameController>.Instance.Match3Config.SwapTime).SetEase(Singleton<GameController>.Instance.Match3Config.SwapEaseType);
            // Both chips use SwapTime, so only the second tween carries the callback that advances
            // the queue.
            swapSlot.Value.InnerChip.transform.DOMove(swapSlot.Key.InnerChip.transform.position, Singleton<GameController>.Instance.Match3Config.SwapTime).SetEase(Singleton<GameController>.Instance.Match3Config.SwapEaseType).OnComplete(FinishPreviewSwap);
            waitForUserAction.isSwaping = true;
            return;
        }
        
    }

    /// <summary>
    /// Plays the next queued pair. When none is left, it clears isSwaping and calls FinishSwap if
    /// the finger has already been lifted.
    /// </summary>
    void FinishPreviewSwap()
    {
        if (swapQueue.Count > 0)
        {   
            KeyValuePair<Slot, Slot> swapSlot = swapQueue.Dequeue();
           
            Singleton<SoundController>.Instance.PlayOneShot(SoundType.ChipSwap);
            swapSlot.Key.InnerChip.transform.DOMove(swapSlot.Value.InnerChip.transform.position, Singleton<GameController>.Instance.Match3Config.SwapTime).SetEase(Singleton<GameController>.Instance.Match3Config.SwapEaseType);
            swapSlot.Value.InnerChip.transform.DOMove(swapSlot.Key.InnerChip.transform.position, Singleton<GameController>.Instance.Match3Config.SwapTime).SetEase(Singleton<GameController>.Instance.Match3Config.SwapEaseType).OnComplete(FinishPreviewSwap);
            return;
        }
        else
        {
            waitForUserAction.isSwaping = false;
        }

        if (!waitForUserAction.isSelected) 
        {
            waitForUserAction.FinishSwap();
        }
    }
}
