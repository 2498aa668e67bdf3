/*
 * Carries out the booster the player has armed in CurrentBooster on a tapped slot, and places the
 * automatic, video, power-up and event boosters at level start by turning random simple chips into
 * special chips. ExecuteBooster is the single entry for armed boosters: it picks one placement
 * coroutine, waits for it on the GameController, then disarms the booster. Each placement path
 * reports its result through the one shared PlaceBoosterEvent instance. The Place*Booster and
 * PlacePowerUp methods read the GameManager singleton's lists or flags, and most of them clear
 * what they used so each grant is applied once.
 */
using System.Collections;
using DG.Tweening;
using CalreVex;
using UnityEngine;

public class BoosterController
{
    /// <summary>
    /// Shared event object that is reused for every raise. ExecuteBooster sets Type, and each
    /// placement path sets IsSuccess just before raising it.
    /// </summary>
    public PlaceBoosterEvent placeEventData;
    public BoosterType CurrentBooster { get; set; }
    private GameController levelController;
    /// <summary>
    /// 0.3 s pause after a chip is swapped for a special chip; it is also the delay before the
    /// cleaner effects start.
    /// </summary>
    private WaitForSeconds waitForPlacingItem = WaitUtils.Wait0p3Sec;
    /// <summary>
    /// 1.4 s hammer wait. It covers the Spine hammer animation, and the hammer sound starts 1 s
    /// into it.
    /// </summary>
    private WaitForSeconds waitForPlacingHammer = WaitUtils.Wait1p4Sec;

    public BoosterController(GameController _levelController)
    {
        // The controller comes from the GameController singleton. Every coroutine in this class is
        // started on it.
        levelController = Singleton<GameController>.Instance;
        CurrentBooster  = BoosterType.None;
        placeEventData  = new PlaceBoosterEvent();
    }

    /// <summary>
    /// The booster is copied at the start, so the switch, the event Type and the final reset all
    /// refer to the booster that was armed when the call began.
    /// </summary>
    public IEnumerator ExecuteBooster(Slot slot)
    {
        var boosterType = CurrentBooster;
        placeEventData.Type = boosterType;
        
        switch (boosterType)
        {
            case BoosterType.ClearOneBlock:
                yield return levelController.StartCoroutine(this.ClearOneSlot(slot));
                break;

            case BoosterType.OneMultilineBreakChip:
                yield return levelController.StartCoroutine(this.PlaceMultiLineBreaker(slot));
                break;

            case BoosterType.OneCrossBreakChip:
                yield return levelController.StartCoroutine(this.PlaceCrossBreaker(slot));
                break;

            case BoosterType.Bomb:
                yield return levelController.StartCoroutine(this.PlaceBomb(slot));
                break;

            case BoosterType.Dynamite:
                yield return levelController.StartCoroutine(this.PlaceSpecialItem(slot, ChipType.Dynamite));
                break;

            case BoosterType.TntBarrel:
                yield return levelController.StartCoroutine(this.PlaceSpecialItem(slot, ChipType.TntBarrel));
                break;

            case BoosterType.Fire:
                yield return levelController.StartCoroutine(this.PlaceFire(slot));
                break;

            case BoosterType.Rainbow:
                yield return levelController.StartCoroutine(this.PlaceRainbow(slot));
                break;

            // FreeSwitch needs no placement here. The swap itself runs through
            // WaitForUserAction.FinishSwap, which raises the success event through
            // RaiseSucessPlaceFreeSwapEvent.
            case BoosterType.FreeSwitch:
                break;

            // None and any unhandled type end up here and report failure, so listeners always
            // receive an event.
            default:
                placeEventData.IsSuccess = false;
                EventManager.Instance.Raise(this.placeEventData);
                break;
        }
        // The booster is disarmed only after the placement coroutine has finished, so
        // IsAllowUserAction keeps blocking input while it runs.
        CurrentBooster = BoosterType.None;
    }

    /// <summary>
    /// Called from FinishSwap when a free swap is used. It sets Type itself because ExecuteBooster
    /// is not on that path.
    /// </summary>
    public void RaiseSucessPlaceFreeSwapEvent()
    {
        placeEventData.Type = BoosterType.FreeSwitch;
        placeEventData.IsSuccess = true;
        EventManager.Instance.Raise(this.placeEventData);
    }

    /// <summary>
    /// The tapped slot is ignored and the whole board is broken. Success is raised before breaking
    /// starts, and there is a 0.02 s pause per occupied slot, so a full 9x9 board takes about 81 ×
    /// 0.02 = 1.62 s.
    /// </summary>
    IEnumerator PlaceFire(Slot slot)
    {
        placeEventData.IsSuccess = true;
        EventManager.Instance.Raise(this.placeEventData);
        
        for (int col = 0; col < levelController.Setting.totalColumns; col++)
        {
            for (int row = 0; row < levelController.Setting.totalRows; row++)
            {
                Slot curSlot = levelController.GetNormalSlot(col, row);
                if (curSlot != null)
                {
                    curSlot.BreakLogic.BreakEverything();
                    yield return WaitUtils.Wait0p02Sec;
                }
            }
        }
    }

    /// <summary>
    /// Only a simple chip that has no Block on it can become a bomb. On rejection the coroutine
    /// raises failure and yields one frame.
    /// </summary>
    IEnumerator PlaceBomb(Slot slot)
    {
        if (slot == null || slot.InnerChip == null || slot.InnerChip.GetChipCategory() != ChipCategory.SimpleChip || slot.InnerChip.Block != null)
        {
            placeEventData.IsSuccess = false;
            EventManager.Instance.Raise(placeEventData);
            yield return null;
        }
        else
        {
            // The replacement type is assigned before Destroy is called. The same pattern and the
            // same three flags are used in the other chip-placing coroutines.
            slot.InnerChip.NextItemType = ((byte)ChipType.BombBreaker);
            slot.InnerChip.Destroy(false, false, true);
            placeEventData.IsSuccess = true;
            EventManager.Instance.Raise(placeEventData);
            yield return waitForPlacingItem;
        }
    }
    
    /// <summary>
    /// Shared path for Dynamite and TntBarrel. The chip type to create is passed in, and the guard
    /// is the same as in PlaceBomb.
    /// </summary>
    IEnumerator PlaceSpecialItem(Slot slot, ChipType specialType)
    {
        if (slot == null || slot.InnerChip == null || slot.InnerChip.GetChipCategory() != ChipCategory.SimpleChip || slot.InnerChip.Block != null)
        {
            placeEventData.IsSuccess = false;
            EventManager.Instance.Raise(this.placeEventData);
            yield return null;
        }
        else
        {
            slot.InnerChip.NextItemType = ((byte)specialType);
            slot.InnerChip.Destroy(false, false, true);
            placeEventData.IsSuccess = true;
            EventManager.Instance.Raise(this.placeEventData);
            yield return waitForPlacingItem;
        }
    }
    
    IEnumerator PlaceRainbow(Slot slot)
    {
        if (slot == null || slot.InnerChip == null || slot.InnerChip.GetChipCategory() != ChipCategory.SimpleChip || slot.InnerChip.Block != null)
        {
            placeEventData.IsSuccess = false;
            EventManager.Instance.Raise(placeEventData);
            yield return null;
        }
        else
        {
            slot.InnerChip.NextItemType = ((byte)ChipType.RainbowBreaker);
            slot.InnerChip.Destroy(false, false, true);
            placeEventData.IsSuccess = true;
            EventManager.Instance.Raise(placeEventData);
            yield return waitForPlacingItem;
        }
    }

    /// <summary>
    /// The OneMultilineBreakChip booster places a CrossBreaker chip through the same guard and
    /// replacement steps as PlaceBomb.
    /// </summary>
    IEnumerator PlaceMultiLineBreaker(Slot slot)
    {
        if (slot == null || slot.InnerChip == null || slot.InnerChip.GetChipCategory() != ChipCategory.SimpleChip || slot.InnerChip.Block != null)
        {
            placeEventData.IsSuccess = false;
            EventManager.Instance.Raise(placeEventData);
            yield return null;
        }
        else
        {
            slot.InnerChip.NextItemType = ((byte)ChipType.CrossBreaker);
            slot.InnerChip.Destroy(false, false, true);
            placeEventData.IsSuccess = true;
            EventManager.Instance.Raise(placeEventData);
            yield return waitForPlacingItem;
        }
    }

    /// <summary>
    /// Cleaner booster. Unlike the chip placers, it only rejects a null slot and accepts any
    /// content. It records booster use, tracks it under the Cleaner shop type, and reports success
    /// before the effects play.
    /// </summary>
    IEnumerator PlaceCrossBreaker(Slot slot)
    {
        if (slot == null)
        {
            placeEventData.IsSuccess = false;
            EventManager.Instance.Raise(placeEventData);
            yield return null;
        }
        else
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.isUsedBooster = true;
            TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Event_Use_Default_Booster, TrackingParameter.Booster_Type, ShopItemType.Cleaner.ToString(), TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id);
            TrackingManager.TrackEvent(TrackingEvent.Event_Use_Default_Booster, TrackingParameter.Booster_Type, ShopItemType.Cleaner.ToString(), TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id);
            placeEventData.IsSuccess = true;
            EventManager.Instance.Raise(placeEventData);
            yield return waitForPlacingItem;
            
            // Clear the item by Cleaner
            Slot s = slot;

            Singleton<SoundController>.Instance.PlayOneShot(SoundType.CleanerRun, 2f);
            // Four pooled cleaner effects start from the slot centre, one in each direction, to
            // match the two line clears below.
            Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.CleanerEffect, s.transform.position).SetInfo(SwipeDirection.ToLeft);
            Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.CleanerEffect, s.transform.position).SetInfo(SwipeDirection.ToRight);
            Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.CleanerEffect, s.transform.position).SetInfo(SwipeDirection.ToTop);
            Singleton<GameController>.Instance.Pooler.InstantiateEffect(EffectType.CleanerEffect, s.transform.position).SetInfo(SwipeDirection.ToBottom);


            // The centre slot is broken first. The horizontal and vertical clears then run through
            // the same column and row taken from s.
            slot.BreakLogic.Break(SlotBreakCause.Normal, true);
            Singleton<GameController>.Instance.LineClearer.ClearLine(s.Col, s.Row, SwipeDirection.Horizontal, SlotBreakCause.Cleaner);
            Singleton<GameController>.Instance.LineClearer.ClearLine(s.Col, s.Row, SwipeDirection.Vertical, SlotBreakCause.Cleaner);

            yield return WaitUtils.Wait0p2Sec;

            // Waits until any special chips that the line clears queued have finished before
            // ExecuteBooster disarms the booster.
            yield return Singleton<GameController>.Instance.LineClearer.ExecutePendingSpecialChips();
        }
    }

    /// <summary>
    /// Hammer booster. The hammer sound runs as a separate coroutine so it can play 1 s into the
    /// 1.4 s wait. The slot is cleared after the wait, and success is raised after the clear.
    /// </summary>
    IEnumerator ClearOneSlot(Slot slot)
    {
        SerializedSingleton<GameManager>.Instance.PlayerProfile.isUsedBooster = true;
        TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Event_Use_Default_Booster, TrackingParameter.Booster_Type, ShopItemType.Hammer.ToString(), TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id);
        TrackingManager.TrackEvent(TrackingEvent.Event_Use_Default_Booster, TrackingParameter.Booster_Type, ShopItemType.Hammer.ToString(), TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id);

        levelController.StartCoroutine(WaitToPlayHammerSound());
        // The hammer effect is placed 0.4 units left of the slot centre, and its single
        // "animation" track plays once without looping.
        Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(EffectType.InGameHammer, slot.transform.position+new Vector3(-0.4f,0))
            .GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "animation", false);
        yield return waitForPlacingHammer;
        levelController.LineClearer.TryClearSlot(slot, SlotBreakCause.BoosterHammer);
        placeEventData.IsSuccess = true;
        EventManager.Instance.Raise(placeEventData);
        yield return levelController.LineClearer.ExecutePendingSpecialChips();
    }

    IEnumerator WaitToPlayHammerSound()
    {
        yield return WaitUtils.Wait1Sec;
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.Hammer);
    }

    /// <summary>
    /// Turns one random simple chip on the field into newChipType without animation. It returns
    /// false when the field has no simple chip, so callers can skip follow-up placements.
    /// </summary>
    private bool ReplaceRandomChip(ChipType newChipType)
    {
        Chip chip = levelController.GetRandomChipOnField(ChipCategoryMask.SimpleChipMask);
        if (chip == null)
            return false;
        
        Chip destroyedChip = null;
        chip.NextItemType  = (byte)newChipType;
        chip.DestroyWithoutAnimation(ref destroyedChip, false, true, true);
        return true;
    }

    /// <summary>
    /// Places the boosters queued in AutoBoosterUsedList. The total use count is added once for the
    /// whole list, and each entry is tracked separately.
    /// </summary>
    public void PlaceAutoBooster()
    {
        if (SerializedSingleton<GameManager>.Instance.AutoBoosterUsedList.Count <= 0)
            return;

        SerializedSingleton<GameManager>.Instance.PlayerProfile.isUsedBooster = true;
        SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.AddlTotalUseBooster(SerializedSingleton<GameManager>.Instance.AutoBoosterUsedList.Count);
        var message = string.Empty;
        for (int i = 0; i < SerializedSingleton<GameManager>.Instance.AutoBoosterUsedList.Count; i++)
        {
            BoosterGifType boosterId = SerializedSingleton<GameManager>.Instance.AutoBoosterUsedList[i];

            switch (boosterId)
            {
                case BoosterGifType.RainbowBall:
                    ReplaceRandomChip(ChipType.RainbowBreaker);
                    message = BoosterGifType.RainbowBall.ToString();
                    break;

                // The second bomb is tried only if the first one found a chip. If the field has no
                // simple chip left, a second search would fail too.
                case BoosterGifType.TwoBomb:
                    if (ReplaceRandomChip(ChipType.BombBreaker))
                    {
                        ReplaceRandomChip(ChipType.BombBreaker);
                    }
                    message = BoosterGifType.TwoBomb.ToString();
                        break;

                // Same pattern as above: the bomb is placed only if the rainbow placement
                // succeeded.
                case BoosterGifType.RainbowBallBomb:
                    if (ReplaceRandomChip(ChipType.RainbowBreaker))
                    {
                        ReplaceRandomChip(ChipType.BombBreaker);
                    }
                    message = BoosterGifType.RainbowBallBomb.ToString();
                        break;
            }
            TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Event_Use_Auto_Booster, TrackingParameter.Booster_Type, message, TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id);
            TrackingManager.TrackEvent(TrackingEvent.Event_Use_Auto_Booster, TrackingParameter.Booster_Type, message, TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id);
        }

        // The list is emptied so the same auto boosters are not placed again on a later call.
        SerializedSingleton<GameManager>.Instance.AutoBoosterUsedList.Clear();
    }

    /// <summary>
    /// Places the booster granted in VideoBooster. Bomb and RainbowBall map directly to a chip
    /// type, and any other non-None value becomes a line breaker chosen by a coin flip.
    /// </summary>
    public void PlaceRandomBooster()
    {
        if (SerializedSingleton<GameManager>.Instance.VideoBooster == EventBoosterType.None)
            return;

        // The integer Random.Range excludes its upper bound, so this yields only 0 or 1, and one
        // of the two line-breaker branches below always runs.
        int random = Random.Range(0, 2);
        var message = string.Empty;

        if (SerializedSingleton<GameManager>.Instance.VideoBooster == EventBoosterType.Bomb)
        {
            message = ChipType.BombBreaker.ToString();
            ReplaceRandomChip(ChipType.BombBreaker);
        }
        else if (SerializedSingleton<GameManager>.Instance.VideoBooster == EventBoosterType.RainbowBall)
        {
            message = ChipType.RainbowBreaker.ToString();
            ReplaceRandomChip(ChipType.RainbowBreaker);
        }
        else if (random == 0)
        {
            message = ChipType.HorizontalLineBreaker.ToString();
            ReplaceRandomChip(ChipType.HorizontalLineBreaker);
        }
        else if (random == 1)
        {
            message = ChipType.VerticalLineBreaker.ToString();
            ReplaceRandomChip(ChipType.VerticalLineBreaker);
        }
        TrackingManager.UnityTracking.TrackEvent(TrackingEvent.Event_Use_Random_Booster, TrackingParameter.Booster_Type, message, TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id);
        TrackingManager.TrackEvent(TrackingEvent.Event_Use_Random_Booster, TrackingParameter.Booster_Type, message, TrackingParameter.Match3_Level, Singleton<GameController>.Instance.Setting.id);
        // VideoBooster is reset so the grant is used only once.
        SerializedSingleton<GameManager>.Instance.VideoBooster = EventBoosterType.None;
    }

    /// <summary>
    /// Each array index i with a value above 0 counts as an active power-up. The array is read but
    /// not changed here.
    /// </summary>
    public void PlacePowerUp()
    {
        for (int i = 0; i < SerializedSingleton<GameManager>.Instance.PlayerProfile.PowerUpProfile.CurPowerUpIdArr.Length; i++)
        {
            if (SerializedSingleton<GameManager>.Instance.PlayerProfile.PowerUpProfile.CurPowerUpIdArr[i] > 0)
            {
                SerializedSingleton<GameManager>.Instance.PlayerProfile.isUsedPowerUp = true;
                // The cast applies before the addition, so index i selects enum value i + 1; for
                // example, index 0 selects value 1.
                switch ((PowerUpType)i + 1)
                {
                    case PowerUpType.InfinityBomb:
                        ReplaceRandomChip(ChipType.BombBreaker);
                        break;
                    case PowerUpType.InfinityRocket:
                        if (Random.Range(0, 2) == 0)
                        {
                            ReplaceRandomChip(ChipType.VerticalLineBreaker);
                        }
                        else
                        {
                            ReplaceRandomChip(ChipType.HorizontalLineBreaker);
                        }
                        break;
                    case PowerUpType.InfinityRainbow:
                        ReplaceRandomChip(ChipType.RainbowBreaker);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Places the boosters in AutoEventBoosterUsedList. A null or empty list returns before the
    /// used-booster flag is set.
    /// </summary>
    public void PlaceEventBooster()
    {
        if (SerializedSingleton<GameManager>.Instance.AutoEventBoosterUsedList == null || SerializedSingleton<GameManager>.Instance.AutoEventBoosterUsedList.Count <= 0)
            return;

        SerializedSingleton<GameManager>.Instance.PlayerProfile.isUsedBooster = true;

        for (int i = 0; i < SerializedSingleton<GameManager>.Instance.AutoEventBoosterUsedList.Count; i++)
        {
            switch (SerializedSingleton<GameManager>.Instance.AutoEventBoosterUsedList[i])
            {
                case EventBoosterType.Rocket:
                    // A Rocket becomes a horizontal or a vertical line breaker with equal chance.
                    if (Random.Range(0, 2) == 0)
                    {
                        ReplaceRandomChip(ChipType.HorizontalLineBreaker);
                    }
                    else
                    {
                        ReplaceRandomChip(ChipType.VerticalLineBreaker);
                    }
                    break;
                case EventBoosterType.Bomb:
                    ReplaceRandomChip(ChipType.BombBreaker);
                    break;
                case EventBoosterType.RainbowBall:
                    ReplaceRandomChip(ChipType.RainbowBreaker);
                    break;
            }
        }
        // The list is emptied so each event booster is placed once.
        SerializedSingleton<GameManager>.Instance.AutoEventBoosterUsedList.Clear();
    }

    //Check allow
    public bool IsAllowUserAction()
    {
        // Input is allowed when no booster is armed, or when the armed booster is FreeSwitch,
        // because a free switch is performed through an ordinary swap.
        return CurrentBooster == BoosterType.None || CurrentBooster == BoosterType.FreeSwitch;
    }
}
