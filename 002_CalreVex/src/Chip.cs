/*
 * Models one board chip: its slot and block links, visibility, and a gravity-driven fall along a
 * list of slots. Drop starts a fall, then each CheckDropPerUpdate call moves the chip one frame
 * through CheckOnWaiting, position interpolation and the segment checks. Chips that fall at the
 * same time share slots through each Slot's curDropChip field. A chip claims the next free Normal
 * slot it is heading for, and waits behind another falling chip that holds it. Destroy,
 * DestroyWithoutAnimation and SetNextItem update game counters and spawn any pending replacement.
 * The chip then either flies to the target panel or a lawn mower, slides into a new special chip,
 * or plays its die trigger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using ValtaRa;
using ValtaRa.Extensions;
using CalreVex;
using UnityEngine;

public class Chip : Item, IChip
{
    #region mixed
    /// <summary>
    /// Shared cached yield instruction, so coroutines in special chips can wait without allocating
    /// a new WaitForSeconds each time.
    /// </summary>
    protected static WaitForSeconds waitSpecialChip = WaitUtils.Wait0p2Sec;

    /// <summary>
    /// Alpha 0 colour used to hide a chip while keeping the sprite, size and layer in place;
    /// _shownColor restores full opacity.
    /// </summary>
    protected static readonly Color _hiddenColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    protected static readonly Color _shownColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    /// <summary>
    /// Sprite sizes: bigSize is twice normalSize and smallSize is 0.6 times it; the flying exits
    /// pulse from normalSize to bigSize and back.
    /// </summary>
    protected static Vector2 normalSize = new Vector2(1.28f, 1.28f);
    protected static Vector2 bigSize = new Vector2(2.56f, 2.56f);
    protected static Vector2 smallSize = new Vector2(0.768f, 0.768f);

    /// <summary>
    /// One cell height (same 1.28 as normalSize); used to fake a chip sliding down out of a
    /// teleport-in slot and down into the teleport-out slot.
    /// </summary>
    private static Vector3 teleportChipOffset = new Vector3(0, 1.28f, 0);
    public const int normalLayerID = UnityConstants.SortingLayers.Chip, movingEffectlayerID = UnityConstants.SortingLayers.UI, tutorialLayerID = UnityConstants.SortingLayers.Tutorial;

    public bool CanAddScore { get; set; }

    public CalreVex.SwipeDirection SpecialAbilityDirection { get; set; }

    public int DropWaitCount { get; private set; }

    public Block Block { get; set; }

    public bool IsDropping { get; private set; }

    public bool IsShown { get; set; } = true;

    public Vector2 ShownPos { get; set; }

    /// <summary>
    /// Clears any pending replacement so a fresh chip does not spawn another item when it is first
    /// destroyed.
    /// </summary>
    private void Start()
    {
        NextItemType = (int)CalreVex.ItemType.None;
        NextItemColor = (int)CalreVex.ChipColor.None;
    }

    /// <summary>
    /// Runs each time the object is enabled, so a reused chip drops the raised sorting layer, faded
    /// alpha and pulsed size left by a flying exit.
    /// </summary>
    public virtual void OnEnable()
    {
        ResetSpriteLayers();
        ResetAnimation();
    }

    /// <summary>
    /// Marks the chip to stay hidden while falling and to appear once it drops below _shownPos.y;
    /// CheckDropPerUpdate does that check each frame.
    /// </summary>
    public void SetShownPos(Vector3 _shownPos)
    {
        IsShownOnMoving = true;
        ShownPos = _shownPos;
    }

    public void ResetShownPos()
    {
        IsShownOnMoving = false;
    }

    /// <summary>
    /// Returns at once when the state already matches, so repeated calls do not start duplicate
    /// fades. Showing without immediately fades the light, glow and circle glow over DropTime and
    /// the body over DropTime / 3. Each fade object comes from SpriteFadePool, runs through the
    /// GameManager Processor and returns itself to the pool in its callback. Hiding is always
    /// instant: the animator is turned off, sizes and colours are reset, then every renderer gets
    /// alpha 0.
    /// </summary>
    public virtual void Show(bool isShown, bool immediately = false)
    {
        if (IsShown == isShown)
        {
            return;
        }

        IsShown = isShown;

        if (isShown)
        {
            if (immediately)
            {
                _renderer.color = _shownColor;
                if (lightRenderer != null)
                    lightRenderer.color = _shownColor;
                if (glowRenderer != null)
                    glowRenderer.color = _shownColor;
                if (circleGlowRenderer != null)
                    circleGlowRenderer.color = _shownColor;
            }
            else
            {
                if (lightRenderer != null)
                {
                    var lightRenderFade = Singleton<GameController>.Instance.SpriteFadePool.Get();
                    lightRenderFade.SetInfo(lightRenderer, 1.0f, Singleton<GameController>.Instance.Match3Config.DropTime, 0.0f, () =>
                    {
                        Singleton<GameController>.Instance.SpriteFadePool.Free(lightRenderFade);
                    });
                    SerializedSingleton<GameManager>.Instance.Processor.LaunchProcess(lightRenderFade);
                }

                if (glowRenderer != null)
                {
                    var glowRendererFade = Singleton<GameController>.Instance.SpriteFadePool.Get();
                    glowRendererFade.SetInfo(glowRenderer, 1.0f, Singleton<GameController>.Instance.Match3Config.DropTime, 0.0f, () =>
                    {
                        Singleton<GameController>.Instance.SpriteFadePool.Free(glowRendererFade);
                    });
                    SerializedSingleton<GameManager>.Instance.Processor.LaunchProcess(glowRendererFade);
                }

                if (circleGlowRenderer != null)
                {
                    var circleGlowRendererFade = Singleton<GameController>.Instance.SpriteFadePool.Get();
                    circleGlowRendererFade.SetInfo(circleGlowRenderer, 1.0f, Singleton<GameController>.Instance.Match3Config.DropTime, 0.0f, () =>
                    {
                        Singleton<GameController>.Instance.SpriteFadePool.Free(circleGlowRendererFade);
                    });
                    SerializedSingleton<GameManager>.Instance.Processor.LaunchProcess(circleGlowRendererFade);
                }

                var rendererFade = Singleton<GameController>.Instance.SpriteFadePool.Get();
                // When the body fade ends the animator comes back on. A chip that is falling and
                // has already started moving (IsDropping and IsAlreadlyDrop) resumes its Fall
                // pose. Any other chip plays Idle.
                rendererFade.SetInfo(_renderer, 1.0f, Singleton<GameController>.Instance.Match3Config.DropTime / 3, 0.0f, () =>
                {
                    Singleton<GameController>.Instance.SpriteFadePool.Free(rendererFade);
                    if (animator != null)
                    {
                        animator.enabled = true;
                        if (IsDropping && IsAlreadlyDrop)
                        {
                            animator.SetBool(AnimatorParameters.Fall, true);
                        }
                        else
                        {
                            animator.Play(AnimatorParameters.Idle);
                        }
                    }
                });
                SerializedSingleton<GameManager>.Instance.Processor.LaunchProcess(rendererFade);
            }
        }
        else
        {
            // The animator is disabled first because an active animation could drive the colour or
            // size that ResetAnimation and the alpha 0 assignment set below.
            if (animator != null)
            {
                animator.enabled = false;
            }

            ResetAnimation();
            _renderer.color = _hiddenColor;
            if (lightRenderer != null)
                lightRenderer.color = _hiddenColor;
            if (glowRenderer != null)
                glowRenderer.color = _hiddenColor;
            if (circleGlowRenderer != null)
                circleGlowRenderer.color = _hiddenColor;
        }
    }

    /// <summary>
    /// Puts every renderer back on the board sorting layer with no sprite mask. The body uses order
    /// 2 and the glow layers order 1, so the glows draw behind the chip.
    /// </summary>
    public virtual void ResetSpriteLayers()
    {
        _renderer.sortingLayerID = -1898979859;
        _renderer.sortingOrder = 2;
        _renderer.maskInteraction = SpriteMaskInteraction.None;
        if (lightRenderer != null)
        {
            lightRenderer.sortingLayerID = -1898979859;
            lightRenderer.sortingOrder = 1;
            lightRenderer.maskInteraction = SpriteMaskInteraction.None;
        }

        if (glowRenderer != null)
        {
            glowRenderer.sortingLayerID = -1898979859;
            glowRenderer.sortingOrder = 1;
            glowRenderer.maskInteraction = SpriteMaskInteraction.None;
        }

        if (circleGlowRenderer != null)
        {
            circleGlowRenderer.sortingLayerID = -1898979859;
            circleGlowRenderer.sortingOrder = 1;
            circleGlowRenderer.maskInteraction = SpriteMaskInteraction.None;
        }
    }
    #endregion

    #region drop

    /// <summary>
    /// True while falling and either blocked behind another chip or still on the first two path
    /// entries (curIndex 0 or 1).
    /// </summary>
    public bool IsWaitToDrop()
    {
        return IsDropping && (isWaitToDrop || curIndex <= 1);
    }

    /// <summary>
    /// Set by CheckOnWaiting on the first frame the chip actually moves; FindNextDropSlot clears it
    /// whenever a new wait may begin.
    /// </summary>
    public bool IsAlreadlyDrop { get; private set; }

    /// <summary>
    /// Slots to pass through, in order; the last entry is where the fall ends. Capacity 20 is
    /// preallocated to avoid growth during play.
    /// </summary>
    public List<BaseSlot> DropPath { get; set; } = new List<BaseSlot>(20);
    private Vector3 destination = Vector3.zero, start = Vector3.zero;

    public void WaitToSwap()
    {
    }

    /// <summary>
    /// Links both ways: the new slot gets this chip as InnerChip and the old slot, if any, releases
    /// it.
    /// </summary>
    public void AttachToNewSlot(Slot newSlot)
    {
        newSlot.InnerChip = this;

        if (Slot != null)
        {
            Slot.InnerChip = null;
        }

        Slot = newSlot;
    }

    /// <summary>
    /// Orthogonal adjacency only, since &amp;&amp; binds tighter than ||. Slot (2,3) against (2,4)
    /// or (3,3) is true; against (3,4) or (2,5) it is false.
    /// </summary>
    public bool IsNeighborhood(Item other)
    {
        return other.Slot.Row == Slot.Row && (System.Math.Abs(other.Slot.Col - Slot.Col) == 1) ||
            other.Slot.Col == Slot.Col && (System.Math.Abs(other.Slot.Row - Slot.Row) == 1);
    }

    public virtual CalreVex.ChipCategory GetChipCategory()
    {
        return ChipCategory.SimpleChip;
    }

    public CalreVex.ChipType GetChipType()
    {
        // The type comes from the PaletteItem data, while the colour below comes from Info, so the
        // two are read from different sources.
        return (CalreVex.ChipType)paletteItem.itemInfo.itemType;
    }

    public CalreVex.ChipColor GetChipColor()
    {
        return (CalreVex.ChipColor)Info.color;
    }

    public virtual void Highlight(bool isHighlight)
    {
    }

    public virtual IEnumerator ExecuteSpecialAbility(bool isActiveByPlayer = false, ChipType otherChipType = ChipType.None)
    {
        yield return 0;
    }

    public virtual SwipeDirection GetRandomDirection() => SwipeDirection.None;

    public virtual void PreviewClearPath(SwipeDirection direction, bool isActiveByPlayer = false) => Highlight(true);

    /// <summary>
    /// A chip with no block can always move; with a block, the block decides through CanChipDrop.
    /// </summary>
    public virtual bool IsMovable()
    {
        if (Block != null && !Block.CanChipDrop())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Enemies and any chip carrying a block, whatever the block type, cannot be selected.
    /// </summary>
    public virtual bool IsSelectable()
    {
        if (GetChipCategory() == ChipCategory.Enemy)
        {
            return false;
        }

        if (Block != null)
        {
            return false;
        }

        return true;
    }

    public virtual bool IsSwapable()
    {
        if (Block != null && !Block.CanChipSwap())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks this chip's own slot first, so a null other is still rejected without error. Only the
    /// two Slot references are exchanged; the tween and board checks happen elsewhere.
    /// </summary>
    public virtual bool Swap(Chip other)
    {
        if (!Slot.IsContainSwapableChip())
        {
            return false;
        }

        if (other == null)
        {
            return false;
        }

        var tempSlot = Slot;
        Slot = other.Slot;
        other.Slot = tempSlot;
        return true;
    }

    /// <summary>
    /// Only SimpleChip category chips can match, and a block on them can still veto it.
    /// </summary>
    public virtual bool IsMatchable()
    {
        if (GetChipCategory() != ChipCategory.SimpleChip)
        {
            return false;
        }

        if (Block != null && !Block.IsChipMatchable())
        {
            return false;
        }

        return true;
    }

    public bool CanSwapWithRainbow()
    {
        if (GetChipCategory() == ChipCategory.SimpleChip ||
            GetChipCategory() == ChipCategory.SpeicialChip)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only acts when the chip still has a slot. If NextItemType is set, a replacement chip is
    /// generated in the same slot, at the chip's current position or at the slot centre, and
    /// returned through nextItem. Otherwise the slot is emptied, any drop claim is released, and
    /// nextItem keeps its value.
    /// </summary>
    public void SetNextItem(ref Chip nextItem, bool inheritedDropPath = false, bool canAddScore = true, bool inheritedPosition = false, bool isShown = true, bool isCreateByRainbow = false)
    {
        // create a new item
        if (Slot == null)
        {
            return;
        }

        if (NextItemType != (int)CalreVex.ItemType.None)
        {
            Chip tmp;
            if (inheritedPosition)
            {
                tmp = Singleton<GameController>.Instance.GenerateSpecificChip(NextItemType, Slot, transform.position, NextItemColor);
            }
            else
            {
                tmp = Singleton<GameController>.Instance.GenerateSpecificChip(NextItemType, Slot, Slot.transform.position, NextItemColor);
            }

            tmp.CanAddScore = canAddScore;

            // Hands over the whole fall state so the replacement goes on falling from where this
            // chip was. The slot claim moves to the replacement, so the old chip no longer holds
            // it.
            if (inheritedDropPath)
            {
                tmp.IsDropping = IsDropping;
                tmp.DropPath.Clear();
                tmp.DropPath.AddRangeNoDuplicate(DropPath);
                tmp.IsShownOnMoving = IsShownOnMoving;
                tmp.ShownPos = ShownPos;
                tmp.curDropSlot = curDropSlot;
                tmp.isWaitToDrop = isWaitToDrop;
                tmp.IsAlreadlyDrop = IsAlreadlyDrop;
                tmp.waitToDropChip = waitToDropChip;
                tmp.dropWaitingTime = dropWaitingTime;
                if (curDropSlot != null)
                {
                    curDropSlot.curDropChip = tmp;
                    curDropSlot = null;
                }
            }

            // Cleared after spawning so a later Destroy on this pooled chip cannot make the same
            // item twice.
            NextItemType = (int)CalreVex.ItemType.None;
            NextItemColor = (int)CalreVex.ChipColor.None;

            if (!isShown)
            {
                tmp.Show(false);
            }

            if (tmp.GetChipCategory() == CalreVex.ChipCategory.SpeicialChip)
            {
                Singleton<GameController>.Instance.CongratController.AddSpecialChipMade(transform.position, 1);
                Singleton<SoundController>.Instance.PlayOneShot(SoundType.Combo, 2f);

                // Only these five special types run a creation animation; the rainbow variant uses
                // its own trigger.
                if (tmp.Info.itemType == (int)CalreVex.ItemType.ColumnSweep ||
                    tmp.Info.itemType == (int)CalreVex.ItemType.RainbowChip ||
                    tmp.Info.itemType == (int)CalreVex.ItemType.RowSweep ||
                    tmp.Info.itemType == (int)CalreVex.ItemType.BoomChip ||
                    tmp.Info.itemType == (int)CalreVex.ItemType.RedAlertChip)
                {
                    if (isCreateByRainbow)
                    {
                        tmp.animator.SetTrigger(AnimatorParameters.CreateByRainbow);
                    }
                    else
                    {
                        tmp.animator.SetTrigger(AnimatorParameters.Create);
                    }
                }
            }

            nextItem = tmp;
        }
        else
        {
            // With no replacement, the slot is left empty. The drop claim is only cleared when
            // this chip still owns it, so another chip's claim is not touched.
            Slot.InnerChip = null;

            if (curDropSlot != null && curDropSlot.curDropChip == this)
            {
                curDropSlot.curDropChip = null;
            }

            curDropSlot = null;
        }
    }

    /// <summary>
    /// Starts a fall along DropPath and returns the number of path entries; an empty path returns 0
    /// and changes nothing. Every fall counter is reset, then the first entry becomes the first
    /// destination.
    /// </summary>
    public int Drop(bool fromGenPoint = false)
    {
        if (DropPath.Count == 0)
        {
            return 0;
        }

        var count = DropPath.Count;

        IsDropping = true;
        timer = 0;
        curIndex = 0;
        speed = 0;
        start = transform.position;
        isWaitToDrop = false;
        waitToDropChip = null;
        IsAlreadlyDrop = false;

        // Outside a generation point the first entry must be a Slot and is claimed before
        // FindNextDropSlot runs. That scan skips a claim held by this chip, so the chip does not
        // wait on itself.
        if (!fromGenPoint)
        {
            ((Slot)DropPath[curIndex]).curDropChip = this;
            destination = DropPath[curIndex].transform.position;
        }
        else
        {
            destination = DropPath[curIndex].transform.position;
        }

        FindNextDropSlot(true);

        // From a generation point the first slot is only claimed when no wait was found; the scan
        // can still set a wait during Drop.
        if (fromGenPoint)
        {
            if (!isWaitToDrop && DropPath[curIndex].SlotType == CalreVex.SlotType.Normal)
            {
                curDropSlot = (Slot)DropPath[curIndex];
                curDropSlot.curDropChip = this;
            }
        }
        else
        {
            if (DropPath[curIndex].SlotType == CalreVex.SlotType.Normal)
            {
                curDropSlot = (Slot)DropPath[curIndex];
                curDropSlot.curDropChip = this;
            }
        }

        distCovered = 0;
        fracJourney = 0;
        // Length of the first segment; CheckDropPerUpdate divides the distance covered so far by
        // it to get fracJourney.
        totalDistance = Vector3Utils.FastDistance(ref start, ref destination);

        if (animator != null && animator.enabled && !isWaitToDrop)
        {
            animator.SetBool(AnimatorParameters.Fall, true);
        }

        return count;
    }

    private int tileCount;
    private float totalDistance;
    private float speed;
    private float distCovered;
    private float fracJourney;
    private int curIndex;

    /// <summary>
    /// Advances the fall by one frame and is meant to be called every frame while IsDropping. Speed
    /// grows by Gravity × deltaTime and distance by speed × deltaTime. With Gravity 50 and
    /// deltaTime 0.02, speed goes 1 then 2, distance goes 0.02 then 0.06, and a 1.28 segment is
    /// about 4.7% done after two frames.
    /// </summary>
    public void CheckDropPerUpdate()
    {
        if (CheckOnWaiting())
        {
            return;
        }

        timer += Time.deltaTime;
        speed += Singleton<GameController>.Instance.Match3Config.Gravity * Time.deltaTime;
        distCovered += Time.deltaTime * speed;
        fracJourney = distCovered / totalDistance;

        // Clamps to the destination once the fraction reaches 1, so a large frame step cannot
        // overshoot the slot.
        if (fracJourney < 1f)
        {
            Vector3Utils.FastLerp(ref start, ref destination, fracJourney, ref tempPos);
            transform.position = tempPos;
        }
        else
        {
            transform.position = destination;
        }

        // A chip hidden for an entry from above the board appears the first frame it drops below
        // ShownPos.y, then stops checking.
        if (IsShownOnMoving)
        {
            if (transform.position.y - ShownPos.y < 0)
            {
                Show(true);
                ResetShownPos();
            }
        }

        // The half check runs first, so a teleport segment switches to its exit geometry before
        // the full check can finish the segment.
        CheckOnHalfJourney();
        CheckOnFullJourney();
    }

    /// <summary>
    /// Returns true while the chip must stay still this frame. A blocked chip waits until the
    /// blocking chip stops falling or begins moving itself. dropWaitingTime then counts down; when
    /// it runs out, the claim moves to the slot at curIndex. The first frame the chip may move sets
    /// IsAlreadlyDrop.
    /// </summary>
    private bool CheckOnWaiting()
    {
        if (isWaitToDrop)
        {
            if (waitToDropChip != null)
            {
                if (!waitToDropChip.IsDropping || waitToDropChip.IsAlreadlyDrop)
                {
                    isWaitToDrop = false;
                }
            }

            // Still true on the frame the block clears, so dropWaitingTime starts counting down
            // only on the next frame.
            return true;
        }

        if (dropWaitingTime > 0)
        {
            dropWaitingTime -= Time.deltaTime;

            if (dropWaitingTime <= 0)
            {
                // The pause ends: timer restarts, the Fall pose comes back if the animator shows
                // no fall, and the claim moves to the current path slot.
                timer = 0;

                if (animator != null && animator.enabled && !animator.GetBool(AnimatorParameters.Fall))
                {
                    animator.SetBool(AnimatorParameters.Fall, true);
                }

                if (curDropSlot != null)
                {
                    curDropSlot.curDropChip = null;
                    curDropSlot = null;
                }

                if (DropPath[curIndex].SlotType == CalreVex.SlotType.Normal)
                {
                    curDropSlot = (Slot)DropPath[curIndex];
                    curDropSlot.curDropChip = this;
                }
            }

            return true;
        }

        if (!IsAlreadlyDrop)
        {
            IsAlreadlyDrop = true;
        }

        return false;
    }

    /// <summary>
    /// On a TeleportOut slot reached straight after a TeleportIn, passing halfway moves the segment
    /// to start one cell above the exit slot. The same fraction then carries on, so at 0.5 the chip
    /// shows 0.64 above the exit and slides into it.
    /// </summary>
    private void CheckOnHalfJourney()
    {
        if (fracJourney >= 0.5f && DropPath[curIndex].GetTeleportType() == CalreVex.TeleportType.TeleportOut && curIndex > 0 && DropPath[curIndex - 1].GetTeleportType() == CalreVex.TeleportType.TeleportIn)
        {
            start = DropPath[curIndex].transform.position + teleportChipOffset;
            destination = DropPath[curIndex].transform.position;
        }
    }

    /// <summary>
    /// Ends a segment once fracJourney reaches 1. On the last entry it releases its claim, clears
    /// all fall state and plays the landing sound. Otherwise it sets up the next segment, rescans
    /// for blocking chips and, when not blocked, moves its claim forward.
    /// </summary>
    private void CheckOnFullJourney()
    {
        if (fracJourney >= 1f)
        {
            // Snaps to the exit slot, since the half-journey switch moved destination to the exit
            // slot itself.
            if (curIndex > 0 && DropPath[curIndex].GetTeleportType() == CalreVex.TeleportType.TeleportOut &&
                DropPath[curIndex - 1].GetTeleportType() == CalreVex.TeleportType.TeleportIn)
            {
                transform.position = destination;
            }

            if (curIndex == (DropPath.Count - 1))
            {
                if (curDropSlot != null)
                {
                    curDropSlot.curDropChip = null;
                    curDropSlot = null;
                }

                IsDropping = false;
                isWaitToDrop = false;
                IsAlreadlyDrop = false;
                waitToDropChip = null;
                DropPath.Clear();
                Singleton<SoundController>.Instance.PlayOneShot(SoundType.ChipFall, 0.3f);

                if (animator != null && animator.enabled && animator.GetBool(AnimatorParameters.Fall))
                {
                    animator.SetBool(AnimatorParameters.Fall, false);
                }
            }
            else
            {
                // Each segment starts from where the last one ended, not from the slot's position,
                // so there is no visible jump.
                curIndex++;
                timer = 0;
                start = destination;

                // Entering a teleport pair, the first half aims one cell below the teleport-in
                // slot, so the chip seems to sink into it before CheckOnHalfJourney moves it to
                // the exit.
                if (DropPath[curIndex].GetTeleportType() == CalreVex.TeleportType.TeleportOut && curIndex > 0 &&
                    DropPath[curIndex - 1].GetTeleportType() == CalreVex.TeleportType.TeleportIn)
                {
                    destination = start - teleportChipOffset;
                }
                else
                {
                    destination = DropPath[curIndex].transform.position;
                }

                distCovered = 0;
                fracJourney = 0;
                totalDistance = Vector3Utils.FastDistance(ref start, ref destination);

                FindNextDropSlot();

                // When blocked, the chip keeps its old claim until CheckOnWaiting ends the pause
                // and moves it.
                if (!isWaitToDrop)
                {
                    if (curDropSlot != null)
                    {
                        curDropSlot.curDropChip = null;
                        curDropSlot = null;
                    }

                    if (DropPath[curIndex].SlotType == CalreVex.SlotType.Normal)
                    {
                        curDropSlot = (Slot)DropPath[curIndex];
                        curDropSlot.curDropChip = this;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scans forward from curIndex for the first Normal slot. A free slot, or one held by a chip
    /// that is not falling, ends the scan with no wait. A slot held by this chip is skipped. A slot
    /// held by another falling chip makes this one wait for DropTime on the first call, or 1.5 ×
    /// DropTime later. Its speed and timer are set to 0 and its Fall pose is turned off.
    /// </summary>
    private void FindNextDropSlot(bool isFirstTime = false)
    {
        var tempIndex = curIndex;
        Slot nextNormalSlot = null;
        dropWaitingTime = 0;
        waitToDropChip = null;
        IsAlreadlyDrop = false;
        isWaitToDrop = false;

        for (; tempIndex < DropPath.Count; tempIndex++)
        {
            if (DropPath[tempIndex].SlotType == CalreVex.SlotType.Normal)
            {
                nextNormalSlot = (Slot)DropPath[tempIndex];

                if (nextNormalSlot.curDropChip == null)
                {
                    break;
                }

                if (nextNormalSlot.curDropChip != null && nextNormalSlot.curDropChip != this)
                {
                    if (!nextNormalSlot.curDropChip.IsDropping)
                    {
                        break;
                    }

                    waitToDropChip = nextNormalSlot.curDropChip;
                    isWaitToDrop = true;

                    if (isFirstTime)
                    {
                        dropWaitingTime = Singleton<GameController>.Instance.Match3Config.DropTime;
                    }
                    else
                    {
                        dropWaitingTime = Singleton<GameController>.Instance.Match3Config.DropTime * 1.5f;
                    }

                    IsAlreadlyDrop = false;
                    Singleton<SoundController>.Instance.PlayOneShot(SoundType.ChipFall, 0.3f);

                    if (animator != null && animator.enabled && animator.GetBool(AnimatorParameters.Fall))
                    {
                        animator.SetBool(AnimatorParameters.Fall, false);
                    }

                    speed = 0;
                    timer = 0;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Walks forward from curIndex while each next entry is adjacent to the one before or is its
    /// teleport exit. It returns the first index that breaks the chain, or the last index. Example:
    /// if entries 0, 1 and 2 are contiguous but 3 is not next to 2, the result is 3.
    /// </summary>
    private int GetNextLandingIndex()
    {
        var result = curIndex;

        if (result >= DropPath.Count - 1)
        {
            return result;
        }

        BaseSlot currentSlot, slotToCheck;

        do
        {
            if (result >= DropPath.Count - 1)
            {
                break;
            }

            currentSlot = DropPath[result];
            result++;
            slotToCheck = DropPath[result];
        }
        while ((slotToCheck.IsNeighborhood(currentSlot) || slotToCheck.IsOutTeleportOf(currentSlot)));

        return result;
    }

    #endregion

    #region drop wait
    /// <summary>
    /// Set by FindNextDropSlot and read by CheckOnWaiting: whether another falling chip blocks this
    /// one, and how long the pause lasts after the block clears.
    /// </summary>
    private bool isWaitToDrop;
    private float dropWaitingTime;
    #endregion

    public virtual void AddScore()
    {
    }

    /// <summary>
    /// Scores first unless a level bonus is running, then updates the counters, destroys any block
    /// and spawns any pending replacement. After that the slot and path are cleared and the
    /// category counters update. Last, one exit animation is chosen: fly to the target panel, fly
    /// to a matching lawn mower, slide into the new special chip's position, or the Die trigger.
    /// </summary>
    public override void Destroy(bool isCountOnTarget = true, bool destroyByRainbow = false,
        bool canNextItemAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos = new Vector3())
    {
        if (CanAddScore)
        {
            if (!Singleton<GameController>.Instance.LevelBonus.IsInBonus)
            {
                AddScore();
            }
        }

        // Chips of a type with 0% generation chance are tracked in NonRegenerateChip, so they are
        // removed from that list here.
        if (Singleton<GameController>.Instance.AllChipGenPercentDict[Info.itemType] == 0)
        {
            Singleton<GameController>.Instance.NonRegenerateChip.Remove(this);
        }

        if (Block != null)
        {
            Block.Destroy();
            Block = null;
        }

        Chip temp = null;
        // The replacement spawned here is not returned to the caller; Destroy only needs it to
        // exist on the board.
        SetNextItem(ref temp, false, canNextItemAddScore);
        Slot = null;
        DropPath.Clear();

        NextItemType = (int)CalreVex.ItemType.None;
        NextItemColor = (int)CalreVex.ChipColor.None;

        if (GetChipCategory() == CalreVex.ChipCategory.SimpleChip)
        {
            if (GetChipType() == CalreVex.ChipType.Pink)
            {
                SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.AddNumberLoveParadise(1);
            }

            Singleton<GameController>.Instance.CountDownSimpleChip(this);
            Singleton<GameController>.Instance.CongratController.AddSimpleChipBreak(transform.position, 1);
        }
        else if (GetChipCategory() == CalreVex.ChipCategory.SpeicialChip)
        {
            Singleton<GameController>.Instance.RemaingSpecialChip.Remove(this);
            Singleton<GameController>.Instance.CongratController.AddSpeicalChipBreak(transform.position, 1);
        }
        else if (GetChipCategory() == CalreVex.ChipCategory.Topping)
        {
            Singleton<GameController>.Instance.ToppingChip[Info.itemType]--;

            if (isCountOnTarget)
            {
                Singleton<GameController>.Instance.CongratController.AddToppingCollected(transform.position, 1);
            }
        }

        if (CheckShouldMoveToTarget(isCountOnTarget))
        {
            DoMoveToTargetAnimation();
            return;
        }

        // The lawn mower lookup uses the chip colour cast to a byte; with no mower for that
        // colour, the normal merge or die exit runs.
        if (isCountOnTarget && Singleton<GameController>.Instance.LawnMoverController != null)
        {
            var lawnMoverTarget = Singleton<GameController>.Instance.LawnMoverController.GetLawnMoverTarget((byte)Info.color);

            if (lawnMoverTarget != null)
            {
                DoMoveToLawnMover(lawnMoverTarget);
            }
            else
            {
                if (isCreateSpecialChip)
                {
                    // The chip slides to the new special chip's position over 2 × DropTime with a
                    // cubic ease-out, and is returned to the pool on arrival.
                    animator.SetBool(AnimatorParameters.MatchSpecialChip, true);
                    transform
                        .DOMove(specialChipPos, Singleton<GameController>.Instance.Match3Config.DropTime * 2f)
                        .SetEase(Ease.OutCubic)
                        .OnComplete(() =>
                    {
                        animator.SetBool(AnimatorParameters.MatchSpecialChip, false);
                        FinishDestroyAnimation();
                    });
                }
                else
                {
                    animator.SetTrigger(AnimatorParameters.Die);

                    // Special chips skip the generic break sound here.
                    if (GetChipCategory() != ChipCategory.SpeicialChip)
                    {
                        PlayBreakSound();
                    }
                }
            }
        }
        else
        {
            if (isCreateSpecialChip)
            {
                animator.SetBool(AnimatorParameters.MatchSpecialChip, true);
                transform
                .DOMove(specialChipPos, Singleton<GameController>.Instance.Match3Config.DropTime * 2f)
                .SetEase(Ease.OutCubic)
                .OnComplete(() =>
                {
                    animator.SetBool(AnimatorParameters.MatchSpecialChip, false);
                    FinishDestroyAnimation();
                });
            }
            else
            {
                animator.SetTrigger(AnimatorParameters.Die);

                if (GetChipCategory() != ChipCategory.SpeicialChip)
                {
                    PlayBreakSound();
                }
            }
        }
    }

    /// <summary>
    /// Flies the chip into a lawn mower after a random 0–0.25 s delay. A trail effect follows the
    /// same 0.5 s cubic ease-in path. The sprite swells to bigSize over 0.2 s, shrinks back over
    /// 0.3 s, and fades to 0.2 alpha from delay + 0.1 s. On arrival the chip goes back to the pool,
    /// a receive effect spawns and the mower finishes receiving.
    /// </summary>
    private void DoMoveToLawnMover(LawnMover lawnMoverTarget)
    {
        if (lightRenderer != null)
        {
            lightRenderer.enabled = false;
        }

        if (glowRenderer != null)
        {
            glowRenderer.enabled = false;
        }

        if (circleGlowRenderer != null)
        {
            circleGlowRenderer.enabled = false;
        }

        // Called before the flight so the mower knows a chip is on its way; FinishReceiveChip
        // pairs with it on arrival.
        lawnMoverTarget.ReceiveChip();
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ResourceReceive, 0.4f);
        var defaultTargetPos = lawnMoverTarget.transform.position;
        var chipCurrentPos = transform.position;

        // Z is zeroed on both ends so the tween moves only in the board plane.
        defaultTargetPos.z = 0;
        chipCurrentPos.z = 0;

        transform.position = chipCurrentPos;
        SetLayerForMovingEffect();

        var delay = UnityEngine.Random.Range(0, 0.25f);
        var centerPos = chipCurrentPos;
        centerPos.y += UnityEngine.Random.Range(-0.5f, 0.5f);

        Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.ChipTrail, chipCurrentPos).transform
            .DOMove(defaultTargetPos, 0.5f)
            .SetDelay(delay)
            .SetEase(Ease.InCubic);

        transform.DOMove(defaultTargetPos, 0.5f)
            .SetDelay(delay)
            .SetEase(Ease.InCubic)
                 .OnComplete(() =>
                 {
                     FinishDestroyAnimation();
                     Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.TargetBarReceive, defaultTargetPos);

                     if (lightRenderer != null)
                     {
                         lightRenderer.enabled = true;
                     }

                     if (glowRenderer != null)
                     {
                         glowRenderer.enabled = false;
                     }

                     if (circleGlowRenderer != null)
                     {
                         circleGlowRenderer.enabled = false;
                     }

                     lawnMoverTarget.FinishReceiveChip();
                 });

        DOTween.To(() => Renderer.size, x => Renderer.size = x, bigSize, 0.2f)
            .SetDelay(delay)
            .OnComplete(() =>
            {
                DOTween.To(() => Renderer.size, x => Renderer.size = x, normalSize, 0.3f);
            });

        _renderer.DOFade(0.2f, 0.2f).SetDelay(delay + 0.1f);
    }

    /// <summary>
    /// All three must hold: this destroy counts toward targets, the chip type is a level target,
    /// and no level bonus is running.
    /// </summary>
    public virtual bool CheckShouldMoveToTarget(bool isCountOnTarget)
    {
        return isCountOnTarget && Singleton<GameController>.Instance.TargetController.IsItemInTarget(GetChipType()) &&
            !Singleton<GameController>.Instance.LevelBonus.IsInBonus;
    }

    public override void InstantiateChipBreakEffect()
    {
        Singleton<GameController>.Instance.Pooler.InstantiateChipBreakEffect(GetChipType(), transform.position, null, null);
    }

    /// <summary>
    /// Removes the chip at once with no exit animation and spawns its replacement at the chip's
    /// current position. The replacement can inherit the fall state and be hidden when
    /// isNextItemShow is false. The chip then goes straight back to the pool.
    /// </summary>
    public virtual void DestroyWithoutAnimation(ref Chip nextItem, bool inheritedDropPath = false,
        bool canNextItemAddScore = true, bool isNextItemShow = true, bool isDestroyFromRainbow = false)
    {
        Singleton<GameController>.Instance.CountDownSimpleChip(this);

        if (GetChipType() == CalreVex.ChipType.Pink)
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.AddNumberLoveParadise(1);
        }

        if (Block != null)
        {
            Block.Destroy();
            Block = null;
        }

        SetNextItem(ref nextItem, inheritedDropPath, canNextItemAddScore, true, isNextItemShow, isDestroyFromRainbow);

        if (Singleton<GameController>.Instance.AllChipGenPercentDict[Info.itemType] == 0)
        {
            Singleton<GameController>.Instance.NonRegenerateChip.Remove(this);
        }

        Slot = null;
        DropPath.Clear();

        NextItemType = (int)CalreVex.ItemType.None;
        NextItemColor = (int)CalreVex.ChipColor.None;

        if (GetChipCategory() == CalreVex.ChipCategory.SimpleChip)
        {
            Singleton<GameController>.Instance.CountDownSimpleChip(this);
        }
        else if (GetChipCategory() == CalreVex.ChipCategory.SpeicialChip)
        {
            Singleton<GameController>.Instance.RemaingSpecialChip.Remove(this);
        }

        FinishDestroyAnimation();
    }

    /// <summary>
    /// Returns the chip to the pool; every exit path ends here, some directly and some in tween
    /// callbacks.
    /// </summary>
    public virtual void FinishDestroyAnimation()
    {
        Singleton<GameController>.Instance.Pooler.DestroyItem(this);
    }

    /// <summary>
    /// Restores full opacity and normalSize on all renderers. OnEnable and the hide branch of Show
    /// both call it.
    /// </summary>
    public override void ResetAnimation()
    {
        _renderer.color = _shownColor;
        _renderer.size = normalSize;

        if (lightRenderer != null)
        {
            lightRenderer.color = _shownColor;
            lightRenderer.size = normalSize;
        }

        if (glowRenderer != null)
        {
            glowRenderer.color = _shownColor;
            glowRenderer.size = normalSize;
        }

        if (circleGlowRenderer != null)
        {
            circleGlowRenderer.color = _shownColor;
            circleGlowRenderer.size = normalSize;
        }
    }

    /// <summary>
    /// Lifts every renderer to the moving-effect sorting layer with no sprite mask. The body uses
    /// order 98 above its glows at 97, so a flying chip draws over the board.
    /// </summary>
    public virtual void SetLayerForMovingEffect()
    {
        if (lightRenderer != null)
        {
            lightRenderer.sortingLayerID = 1217509345;
            lightRenderer.sortingOrder = 97;
            lightRenderer.maskInteraction = SpriteMaskInteraction.None;
        }

        if (glowRenderer != null)
        {
            glowRenderer.sortingLayerID = 1217509345;
            glowRenderer.sortingOrder = 97;
            glowRenderer.maskInteraction = SpriteMaskInteraction.None;
        }

        if (circleGlowRenderer != null)
        {
            circleGlowRenderer.sortingLayerID = 1217509345;
            circleGlowRenderer.sortingOrder = 97;
            circleGlowRenderer.maskInteraction = SpriteMaskInteraction.None;
        }

        _renderer.sortingLayerID = 1217509345;
        _renderer.sortingOrder = 98;
        _renderer.maskInteraction = SpriteMaskInteraction.None;
    }

    private Vector3[] moveToTargetPath = new Vector3[3];

    /// <summary>
    /// Flies the chip to its target icon in the level panel after a random 0–0.4 s delay. The
    /// flight takes 1 s with a cubic ease-in and a matching trail effect. The sprite swells to
    /// bigSize and back over 0.5 s each and fades to 0.2 alpha from delay + 0.4 s. UpdateTarget
    /// counts the item at once, and UpdateTargetText only changes the shown text on arrival.
    /// </summary>
    public override void DoMoveToTargetAnimation(Action finishedAction = null)
    {
        UpdateTarget();

        if (lightRenderer != null)
        {
            lightRenderer.enabled = false;
        }

        if (glowRenderer != null)
        {
            glowRenderer.enabled = false;
        }

        if (circleGlowRenderer != null)
        {
            circleGlowRenderer.enabled = false;
        }

        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ResourceReceive, 0.4f);

        var defaultPos = Singleton<BattleUIController>.Instance.LevelInfoIUPanel.GetTargetPosition(GetChipType());
        var chipCurrentPos = transform.position;

        defaultPos.z = 0;
        chipCurrentPos.z = 0;

        transform.position = chipCurrentPos;
        SetLayerForMovingEffect();
        var delay = UnityEngine.Random.Range(0, 0.4f);
        var centerPos = chipCurrentPos;
        centerPos.y += UnityEngine.Random.Range(-0.5f, 0.5f);

        Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.ChipTrail, chipCurrentPos).transform
            .DOMove(defaultPos, 1).SetDelay(delay).SetEase(Ease.InCubic);
        transform.DOMove(defaultPos, 1).SetDelay(delay).SetEase(Ease.InCubic)
                 .OnComplete(() =>
                 {
                     // On arrival the text updates and the chip goes back to the pool, and only
                     // then does the optional finishedAction run, followed by the arrival sound
                     // and receive effect.
                     UpdateTargetText();
                     FinishDestroyAnimation();

                     if (finishedAction != null)
                     {
                         finishedAction.Invoke();
                     }

                     Singleton<SoundController>.Instance.PlayOneShot(SoundType.ResourceFly, 0.4f);
                     Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.TargetBarReceive, defaultPos);

                     if (lightRenderer != null)
                     {
                         lightRenderer.enabled = true;
                     }

                     if (glowRenderer != null)
                     {
                         glowRenderer.enabled = false;
                     }

                     if (circleGlowRenderer != null)
                     {
                         circleGlowRenderer.enabled = false;
                     }
                 });

        DOTween.To(() => Renderer.size, x => Renderer.size = x, bigSize, 0.5f)
            .SetDelay(delay)
            .OnComplete(() =>
            {
                DOTween.To(() => Renderer.size, x => Renderer.size = x, normalSize, 0.5f);
            });
        _renderer.DOFade(0.2f, 0.5f).SetDelay(delay + 0.4f);
    }

    public virtual void UpdateTargetText()
    {
        Singleton<BattleUIController>.Instance.LevelInfoIUPanel.UpdateTargetText(1, (byte)GetChipType(), 1);
    }

    public virtual void UpdateTarget()
    {
        Singleton<BattleUIController>.Instance.LevelInfoIUPanel.UpdateTarget(1, (byte)GetChipType(), 1);
    }

    public override void PlayBreakSound()
    {
        Singleton<SoundController>.Instance.PlayOneShot(breakSound);
    }

    /// <summary>
    /// On top of the base disappear, the animator stops and the three glow renderers fade to 0 over
    /// a fixed 0.3 s. Any block disappears with the same time as the chip.
    /// </summary>
    public override void Disappear(float disappearTime)
    {
        base.Disappear(disappearTime);
        animator.enabled = false;

        if (lightRenderer != null)
        {
            lightRenderer.DOFade(0f, 0.3f);
        }

        if (glowRenderer != null)
        {
            glowRenderer.DOFade(0f, 0.3f);
        }

        if (circleGlowRenderer != null)
        {
            circleGlowRenderer.DOFade(0f, 0.3f);
        }

        if (Block != null)
        {
            Block.Disappear(disappearTime);
        }
    }

    /// <summary>
    /// The block layers move together with the chip so a tutorial highlight shows both.
    /// </summary>
    public override void SetToTutorialLayer()
    {
        base.SetToTutorialLayer();

        if (Block != null)
        {
            Block.SetToTutorialLayer();
        }
    }

    public override void ResetToNormalLayer()
    {
        base.ResetToNormalLayer();

        if (Block != null)
        {
            Block.ResetToNormalLayer();
        }
    }

    #region member

    [SerializeField]
    protected Animator animator;

    [SerializeField]
    protected PaletteItem paletteItem;

    [SerializeField]
    protected SpriteRenderer lightRenderer;

    [SerializeField]
    protected SpriteRenderer glowRenderer;

    [SerializeField]
    protected SpriteRenderer circleGlowRenderer;

    [SerializeField]
    protected AudioClip breakSound;

    #endregion

    /// <summary>
    /// Plain colour equality; subclasses can override it to widen matching.
    /// </summary>
    public virtual bool CanMatchWith(int otherColor)
    {
        return Info.color == otherColor;
    }

    private StringBuilder stringBuilder = new StringBuilder();
    private bool IsShownOnMoving;

    float timer = 0;

    private Vector3 tempPos = Vector3.zero;

    private Chip waitToDropChip;

    private Slot curDropSlot;

    private Tweener hintLt;

    private int nextLandingIndex;

    public override void PlayHintAnim()
    {
        animator.SetTrigger(AnimatorParameters.Hint);
    }

    private GameObject rainbowLightReceive;

    /// <summary>
    /// The spawned effect is kept so HideRainbowLightReceiveEffect can return it to the pool.
    /// </summary>
    public void ShowRainbowLightReceiveEffect()
    {
        rainbowLightReceive = Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.RainbowLightReceive, transform.position);
    }

    public void HideRainbowLightReceiveEffect()
    {
        if (rainbowLightReceive != null)
        {
            Singleton<GameController>.Instance.Pooler.DestroyEffect(CalreVex.EffectType.RainbowLightReceive, rainbowLightReceive);
        }
    }

    /// <summary>
    /// Stops the hint tween if one exists and restores the default scale it may have changed.
    /// </summary>
    public override void CancelHint()
    {
        if (hintLt != null)
        {
            hintLt.Kill();
            transform.localScale = Vector3Utils.One;
        }
    }
}
