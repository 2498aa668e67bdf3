/*
 * Serializable settings for one tutorial step. They cover which board slots to highlight and which
 * accept input, the UI canvases to highlight, the message and character animation, and the start
 * and finish triggers. Optional overlays are a small background, a pointing arrow and a swap hand.
 * Each bool flag only shows or hides its position and size fields in the Odin inspector through
 * ShowIf. Those values stay serialized and readable either way, so consumers should check the flag
 * before using them. HightlightUIElements is the only writable member, and
 * Match3TutorialData.FindUIElement uses it to create or refill the list.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class Match3TutorialStepData
{
    [SerializeField] List<Vector2Int> highlightSlots;

    [SerializeField] List<Vector2Int> interactableSlots;

    /// <summary>
    /// Filled by scene-path lookup in Match3TutorialData.FindUIElement. It can be null until that
    /// method creates the list.
    /// </summary>
    [SerializeField] List<Canvas> hightlightUIElements;

    [SerializeField] string message;

    [SerializeField] string animName;

    [SerializeField] Vector3 instructionPosition;

    [SerializeField] Match3TutorialTrigger startTrigger;

    [SerializeField] Match3TutorialTrigger finishTrigger;

    [SerializeField] bool needSmallBG;

    /// <summary>
    /// ShowIf affects only the inspector. SmallBGPosition returns this value even when needSmallBG
    /// is false.
    /// </summary>
    [ShowIf("needSmallBG", true)]
    [SerializeField] Vector3 smallBGPosition;

    [ShowIf("needSmallBG", true)]
    [SerializeField] Vector2 smallBGSize;

    [SerializeField] bool needHightlightFishcake;

    [SerializeField] bool needPointArrow;

    [ShowIf("needPointArrow", true)]
    [SerializeField] Vector2 arrowPosition;

    [SerializeField] bool needSwapHand;

    [ShowIf("needSwapHand", true)]
    [SerializeField] Vector2 swapHandStartPosition;

    [ShowIf("needSwapHand", true)]
    [SerializeField] Vector2 swapHandEndPosition;

    public List<Vector2Int> HighlightSlots
    {
        get
        {
            return highlightSlots;
        }
    }

    public string Message
    {
        get
        {
            return message;
        }
    }

    /// <summary>
    /// Exposes the serialized animName under a different name.
    /// </summary>
    public string CharacterAnimationName
    {
        get
        {
            return animName;
        }
    }

    public Vector3 InstructionPosition
    {
        get
        {
            return instructionPosition;
        }
    }

    /// <summary>
    /// The setter lets FindUIElement replace a null list with a new one.
    /// </summary>
    public List<Canvas> HightlightUIElements
    {
        get
        {
            return hightlightUIElements;
        }
        set
        {
            hightlightUIElements = value;
        }
    }

    public Match3TutorialTrigger StartTrigger
    {
        get
        {
            return startTrigger;
        }
    }

    public Match3TutorialTrigger FinishTrigger
    {
        get
        {
            return finishTrigger;
        }
    }

    public Vector3 SmallBGPosition
    {
        get
        {
            return smallBGPosition;
        }
    }

    public Vector2 SmallBGSize
    {
        get
        {
            return smallBGSize;
        }
    }

    public bool NeedSmallBG
    {
        get
        {
            return needSmallBG;
        }
    }

    public bool NeedHightlightFishcake
    {
        get
        {
            return needHightlightFishcake;
        }
    }

    public List<Vector2Int> InteractableSlots
    {
        get
        {
            return interactableSlots;
        }
    }

    public bool NeedPointArrow
    {
        get
        {
            return needPointArrow;
        }
    }

    public Vector2 ArrowPosition
    {
        get
        {
            return arrowPosition;
        }
    }

    public bool NeedSwapHand
    {
        get
        {
            return needSwapHand;
        }
    }

    public Vector2 SwapHandStartPosition
    {
        get
        {
            return swapHandStartPosition;
        }
    }

    public Vector2 SwapHandEndPosition
    {
        get
        {
            return swapHandEndPosition;
        }
    }
}
