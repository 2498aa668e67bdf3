/*
 * Turns a swipe recorded by WaitForInputAction into a swap of the selected chip with its neighbor
 * in the swipe's direction. OnEnter finds that neighbor from the stored swipe delta and applies
 * the tutorial, chip and pairing rules, returning to WaitForInput whenever one fails. When all
 * rules pass, SwapItem runs as a coroutine started on GameController. It plays the FreeSwitch
 * booster effect when that booster is active, tweens the two chips past each other and calls
 * FinishSwap on the shared WaitForUserAction when the tween ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CalreVex;
using DG.Tweening;

public class SwipeAction : ValtaRa.FSM.FSMAction {
    WaitForUserAction waitForUserAction;
    Slot tempItem;
    Vector3 direction;
    Vector3 lastInputWorldPos;

    public SwipeAction(ValtaRa.FSM.FSMState owner) : base(owner) {

    }

    public void Init(WaitForUserAction _waitForUserAction) {
        waitForUserAction = _waitForUserAction;
    }

    public override void OnEnter() 
    {
        // Without a selected chip there is nothing to swipe from, so the state reverts at once.
        if ( waitForUserAction.firstItem == null) {
            waitForUserAction.ChangeState(UserInputState.WaitForInput);
            return;
        }

        FindSecondItem();

        // Runs after FindSecondItem so that a tutorial step can drop a neighbor it does not
        // highlight, letting the null check below send input back.
        CheckInTutorial();

        if ( waitForUserAction.secondItem == null || !waitForUserAction.secondItem.IsContainSwapableChip() || !waitForUserAction.secondItem.IsContainMovableChip()) 
        {   
            waitForUserAction.ChangeState(UserInputState.WaitForInput);  
            return;
        }

        // A RainbowBreaker may not be swapped with a Topping, in either order.
        if ( (waitForUserAction.firstItem.InnerChip.GetChipType() == ChipType.RainbowBreaker && waitForUserAction.secondItem.InnerChip.GetChipCategory() == ChipCategory.Topping) 
            || ( waitForUserAction.secondItem.InnerChip.GetChipType() == ChipType.RainbowBreaker && waitForUserAction.firstItem.InnerChip.GetChipCategory() == ChipCategory.Topping))
        {
            waitForUserAction.ChangeState(UserInputState.WaitForInput);
            return;
        }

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
                waitForUserAction.ChangeState(UserInputState.WaitForInput);
                return;
            }
        }

        Singleton<GameController>.Instance.StartCoroutine(SwapItem());
        
    }

    /// <summary>
    /// Only acts during an unfinished tutorial step: a second item outside the tutorial's
    /// highlighted slots is cleared.
    /// </summary>
    void CheckInTutorial()
    {
        if (!Singleton<BattleUIController>.Instance.IsInTutorial || Singleton<BattleUIController>.Instance.TutorialPanel.IsFinishStep) {
            return;
        }

        if (waitForUserAction.secondItem == null) {
            return;
        }

        if (Singleton<BattleUIController>.Instance.TutorialPanel.ContainInHightlightSlots(waitForUserAction.secondItem) == false)
        {
            waitForUserAction.secondItem = null;
        }
        
    }

    /// <summary>
    /// Checks again that the second chip can move. With the FreeSwitch booster active, it marks the
    /// booster used in the player profile and spawns a hand effect on the first slot; after the
    /// 0.35-second wait the effect glides to the second chip.
    /// </summary>
    IEnumerator SwapItem()
    {
        if (!waitForUserAction.secondItem.IsContainMovableChip())
        {
            waitForUserAction.ChangeState(UserInputState.WaitForInput);
            yield break;
        }

        if (Singleton<GameController>.Instance.BoosterController.CurrentBooster == BoosterType.FreeSwitch)
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.isUsedBooster = true;
            GameObject freeSwitchEff = Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.FreeSwapHand, waitForUserAction.firstItem.transform.position);
            yield return WaitUtils.Wait0p35Sec;
            freeSwitchEff.transform.DOMove(waitForUserAction.secondItem.InnerChip.transform.position, Singleton<GameController>.Instance.Match3Config.SwapTime).SetEase(Singleton<GameController>.Instance.Match3Config.SwapEaseType);
        }

        // Both tweens share SwapTime, so only the second calls FinishSwap. Input moves to NoInput
        // only after the tweens start, so during the booster wait this action is still the Swipe
        // state.
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ChipSwap);
        waitForUserAction.firstItem.InnerChip.transform.DOMove(waitForUserAction.secondItem.InnerChip.transform.position, Singleton<GameController>.Instance.Match3Config.SwapTime).SetEase(Singleton<GameController>.Instance.Match3Config.SwapEaseType);
        waitForUserAction.secondItem.InnerChip.transform.DOMove(waitForUserAction.firstItem.InnerChip.transform.position, Singleton<GameController>.Instance.Match3Config.SwapTime).SetEase(Singleton<GameController>.Instance.Match3Config.SwapEaseType).OnComplete(waitForUserAction.FinishSwap);
        waitForUserAction.isSwaping = true;

        waitForUserAction.ChangeState(UserInputState.NoInput);
    }

    /// <summary>
    /// Picks the neighbor by the larger axis of the swipe delta. Example: (30, -10) has |x| &gt;
    /// |y| and x &gt; 0, so the right neighbor is tried, while (10, -30) tries the bottom one.
    /// Equal magnitudes use the vertical branch.
    /// </summary>
    void FindSecondItem()
    {
        direction = waitForUserAction.lasInputPosition;

        if (Mathf.Abs(direction.x) > Mathf.Abs (direction.y)) 
        {
            if (direction.x > 0) 
            {
                BaseSlot slot = waitForUserAction.firstItem.RightNeighbor();
                // A neighbor is assigned only when it exists and is a Normal slot.
                if (slot != null && slot.SlotType == SlotType.Normal)
                {
                    waitForUserAction.secondItem = (Slot) slot;
                } 

                // A wall on either facing side blocks the swap: a right wall on the first slot or
                // a left wall on the neighbor clears the choice.
                if (waitForUserAction.firstItem.HasWall(WallType.Right)) 
                {
                    waitForUserAction.secondItem = null;
                }

                if (waitForUserAction.secondItem != null && waitForUserAction.secondItem.HasWall(WallType.Left))
                {
                    waitForUserAction.secondItem = null;
                    return;
                }
            } 
            else 
            {
                // Mirror of the right case: left neighbor, blocked by a Left wall on the first
                // slot or a Right wall on the neighbor.
                BaseSlot slot = waitForUserAction.firstItem.LeftNeighbor();
                if (slot != null && slot.SlotType == SlotType.Normal)
                {
                    waitForUserAction.secondItem = (Slot) slot;
                }

                if (waitForUserAction.firstItem.HasWall(WallType.Left)) 
                {
                    waitForUserAction.secondItem = null;
                }

                if (waitForUserAction.secondItem != null && waitForUserAction.secondItem.HasWall(WallType.Right))
                {
                    waitForUserAction.secondItem = null;
                    return;
                }
            }
        } 
        else 
        {
            if (direction.y > 0) 
            {
                // Upward swipe: top neighbor, blocked by a Top wall on the first slot or a Bottom
                // wall on the neighbor.
                BaseSlot slot = waitForUserAction.firstItem.TopNeighbor();
                if (slot != null && slot.SlotType == SlotType.Normal)
                {
                    waitForUserAction.secondItem = (Slot) slot;
                }

                if (waitForUserAction.firstItem.HasWall(WallType.Top)) 
                {
                    waitForUserAction.secondItem = null;
                }

                if (waitForUserAction.secondItem != null && waitForUserAction.secondItem.HasWall(WallType.Bottom))
                {
                    waitForUserAction.secondItem = null;
                    return;
                }
            } 
            else 
            {
                // Downward swipe, which also covers a zero y delta: bottom neighbor, blocked by a
                // Bottom wall on the first slot or a Top wall on the neighbor.
                BaseSlot slot = waitForUserAction.firstItem.BottomNeighbor();
                if (slot != null && slot.SlotType == SlotType.Normal)
                {
                    waitForUserAction.secondItem = (Slot) slot;
                }

                if (waitForUserAction.firstItem.HasWall(WallType.Bottom)) 
                {
                    waitForUserAction.secondItem = null;
                }

                if (waitForUserAction.secondItem != null && waitForUserAction.secondItem.HasWall(WallType.Top))
                {
                    waitForUserAction.secondItem = null;
                }
            }
        }
    }
    
}
