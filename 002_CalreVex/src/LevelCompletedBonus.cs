/*
 * Runs the end-of-level bonus as coroutines. Remaining moves or seconds are spent in turns: each
 * turn turns random plain chips into line or cross specials through a fly-in effect, then fires
 * queued special chips until none are left. With nothing left to spend, only the special chips
 * already on the board are fired. DisappearGrid clears the board in rings from a random centre,
 * and GenerateBonusRainbow turns one chip into a rainbow, first pausing for a tutorial step when
 * one is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CalreVex;

public class LevelCompletedBonus
{
    public bool IsInBonus { get; set; }

    Vector3 sourceBonusPosition;
    GameController levelController;
    int maxSpecialItemPerTurn;
    int perSpecialItemScore;
    int perBonusSpecialItemSeconds;
    int curTurnItem;
    WaitForSeconds waitToAddSpecialChip;
    WaitForSeconds waitToSpawnSpecialChip;
    WaitForSeconds waitSlotDisappear = WaitUtils.Wait0p3Sec;

    Match3TutEvent tutorialEvent = new Match3TutEvent();
    public LevelCompletedBonus(GameController _levelController, int _maxSpecialItemPerTurn, int _perSpecialItemScore, int _perBonusSpecialItemSeconds)
    {
        IsInBonus = false;

        levelController = GameController.Instance;
        maxSpecialItemPerTurn = _maxSpecialItemPerTurn;
        curTurnItem = 0;
        perSpecialItemScore = _perSpecialItemScore;
        perBonusSpecialItemSeconds = _perBonusSpecialItemSeconds;
        // The wait after a turn's items equals the configured move-effect time, so the last item's
        // fly effect has had that long to play before the queue is fired.
        waitToAddSpecialChip = new WaitForSeconds(SerializedSingleton<GameManager>.Instance.gameConfig.MoveEffectTime);
        waitToSpawnSpecialChip = WaitUtils.Wait0p25Secs;

        // The fly effects for bonus items start from the on-screen move counter.
        sourceBonusPosition = BattleUIController.Instance.GetMoveTextPosition();

    }

    public IEnumerator StartBonus()
    {
        IsInBonus = true;
        if (levelController.PlayMode == GameMode.Move)
        {
            if (levelController.Moves > 0)
            {
                GameController.Instance.MoveRemaining = levelController.Moves;
                while (levelController.Moves > 0)
                {
                    // At most maxSpecialItemPerTurn items are made per turn. With 7 moves left and
                    // a cap of 5, the first turn makes 5 and the next makes 2. The loop re-reads
                    // Moves after every turn.
                    curTurnItem = levelController.Moves > maxSpecialItemPerTurn ? maxSpecialItemPerTurn : (int)levelController.Moves;
                    yield return StartBonusTurn();
                }
            }
            else
            {
                GetRemainingSpecialItem();
                yield return ExecutePendingSpecialItem();
            }
        }
        else if (levelController.PlayMode == GameMode.Timeless)
        {
            if (levelController.LimitTimeInSecs > 0)
            {

                curTurnItem = 0;
                GameController.Instance.TimeRemainingInMode = levelController.LimitTimeInSecs;
                while (levelController.LimitTimeInSecs > 0)
                {
                    // Items for the remaining time are rounded up. With 25 seconds and 10 seconds
                    // per item, 25 % 10 = 5 adds 1 and 25 / 10 adds 2, giving 3, which is then
                    // capped at maxSpecialItemPerTurn.
                    int itemPerBonusTime = levelController.LimitTimeInSecs % GameController.Instance.Match3Config.PerSpecialItemBonusTimeInSecs > 0 ? 1 : 0;
                    itemPerBonusTime += levelController.LimitTimeInSecs / GameController.Instance.Match3Config.PerSpecialItemBonusTimeInSecs;
                    curTurnItem = itemPerBonusTime > maxSpecialItemPerTurn ? maxSpecialItemPerTurn : itemPerBonusTime;

                    yield return StartBonusTurn();
                }
            }
            else
            {
                GetRemainingSpecialItem();
                yield return ExecutePendingSpecialItem();
            }
        }
    }

    private void GetRemainingSpecialItem()
    {
        // Chips that no longer sit in a slot are dropped first, so only chips still on the board
        // are queued to LineClearer.
        levelController.RemaingSpecialChip.RemoveAll((chip) =>
        {
            return chip.Slot == null;
        });

        for (int i = 0; i < levelController.RemaingSpecialChip.Count; i++)
        {
            levelController.LineClearer.TryToAddSpecialChip(levelController.RemaingSpecialChip[i]);
        }
    }

    public IEnumerator DisappearGrid()
    {
        // The centre is drawn from the middle half of the board. With 8 columns, startCol falls in
        // 2 to 5, because the integer Range excludes 8*3/4 = 6.
        var startCol = Random.Range(GameController.Instance.Setting.totalColumns / 4, GameController.Instance.Setting.totalColumns * 3 / 4);
        var startRow = Random.Range(GameController.Instance.Setting.totalRows / 4, GameController.Instance.Setting.totalRows * 3 / 4);
        var rangeMax = Mathf.Max(GameController.Instance.Setting.totalColumns, GameController.Instance.Setting.totalRows);

        var range = 0;

        // Each pass handles one square ring at distance range around the centre, and range 0 is
        // the centre cell. Running up to the larger board side minus one reaches every edge from
        // any centre.
        while (range < rangeMax)
        {
            var count = 0;

            for (int row = startRow - range; row <= startRow + range; row++)
            {
                for (int col = startCol - range; col <= startCol + range; col++)
                {
                    // Only the border cells of the square are touched: the full top and bottom
                    // rows of the ring, and from the rows between them only the two end columns.
                    if (row == (startRow - range) || row == (startRow + range))
                    {
                        var slot = GameController.Instance.GetSlot(col, row);
                        if (slot != null)
                        {
                            ++count;
                            slot.Disappear();
                        }
                    }
                    else if (col == (startCol - range) || col == (startCol + range))
                    {
                        var slot = GameController.Instance.GetSlot(col, row);
                        if (slot != null)
                        {
                            ++count;
                            slot.Disappear();
                        }
                    }
                }
            }

            // A ring that yields no slot, such as one lying wholly outside the board, passes
            // without waiting.
            if (count > 0)
                yield return waitSlotDisappear;

            range++;
        }

        GameController.Instance.DestroyPoolSlowly();
    }

    /// <summary>
    /// For each item, spends one move or one chunk of time, then marks a random plain chip to
    /// become a Vertical, Horizontal or Cross special (one chance in three each) and flies an
    /// effect to it. The move or time is spent even when no chip is found.
    /// </summary>
    IEnumerator StartBonusTurn()
    {
        GetRemainingSpecialItem();
        for (int i = 0; i < curTurnItem; i++)
        {
            if (levelController.PlayMode == GameMode.Move)
                levelController.TargetController.DecreaseMove();
            else
            {
                // Time is taken remainder first, then in full chunks. With 25 seconds and 10 per
                // item, it goes 25 to 20, 20 to 10, then 10 to 0.
                var decreaseTime = levelController.LimitTimeInSecs % GameController.Instance.Match3Config.PerSpecialItemBonusTimeInSecs;
                if (decreaseTime == 0)
                    decreaseTime = GameController.Instance.Match3Config.PerSpecialItemBonusTimeInSecs;
                levelController.LimitTimeInSecs -= decreaseTime;
                BattleUIController.Instance.LevelInfoIUPanel.UpdateLimitTime((int)levelController.LimitTimeInSecs);
            }

            var chip = levelController.GetRandomChipOnField(ChipCategoryMask.SimpleChipMask);
            if (chip == null)
                continue;

            var rndType = Random.Range(0, 3);
            byte nextItemType;
            if (rndType == 0)
                nextItemType = (byte)SpecialType.Vertical;
            else if (rndType == 1)
                nextItemType = (byte)SpecialType.Horizontal;
            else
                nextItemType = (byte)SpecialType.Cross;

            chip.NextItemType = nextItemType;
            // The slot is captured now so the callback can read whatever chip the slot holds after
            // the marked chip is destroyed, and queue that chip.
            var slot = chip.Slot;


            levelController.EffectController.PlayMoveEffect(
                EffectType.MoveScorePointEffect,
                sourceBonusPosition,
                chip.transform.position,
                () =>
                {
                    chip.Destroy(false, false, true, false, default(Vector3));

                    levelController.LineClearer.TryToAddSpecialChip(slot.InnerChip);
                });

            yield return waitToSpawnSpecialChip;
        }

        yield return waitToAddSpecialChip;

        yield return ExecutePendingSpecialItem();
    }

    /// <summary>
    /// Same steps as the fly-effect callback in StartBonusTurn, plus returning effectGo to the
    /// pooler as a BonusEffect.
    /// </summary>
    private void DropSpecialItem(Chip chip, Slot slot, GameObject effectGo)
    {
        chip.Destroy(false, false, true, false, default(Vector3));

        levelController.LineClearer.TryToAddSpecialChip(slot.InnerChip);

        levelController.Pooler.DestroyEffect(EffectType.BonusEffect, effectGo);
    }

    private void DropBonusRainbow(Chip chip, Slot slot, GameObject effectGo)
    {
        chip.Destroy();

        levelController.Pooler.DestroyEffect(EffectType.BonusEffect, effectGo);
    }

    /// <summary>
    /// Repeats while LineClearer still has pending special chips, because firing, rockets and the
    /// following drop-and-refill can queue more. The static list of slots waiting for rockets is
    /// cleared before each round.
    /// </summary>
    IEnumerator ExecutePendingSpecialItem()
    {
        while (levelController.LineClearer.pendingSpecialChip.Count > 0)
        {
            if (levelController.ExecuteAction.RocketBoxController != null)
                RocketBoxController.WaitingToFireSlots.Clear();

            yield return levelController.LineClearer.ExecutePendingSpecialChips();

            if (levelController.ExecuteAction.RocketBoxController != null)
                yield return levelController.ExecuteAction.RocketBoxController.FireRockets();

            yield return levelController.StartCoroutine(levelController.ExecuteAction.CheckDropAndGenerate());
        }
    }

    /// <summary>
    /// In a tutorial, raises the BonusFull tutorial event and waits for the panel's step to finish,
    /// then prefers the chip at column 1, row 3. Otherwise a random plain chip is used, and nothing
    /// happens if none is found.
    /// </summary>
    public IEnumerator GenerateBonusRainbow()
    {
        Chip chip;
        if (BattleUIController.Instance.IsInTutorial)
        {
            tutorialEvent.trigger = Match3TutorialTrigger.BonusFull;
            EventManager.Instance.Raise(tutorialEvent);
            yield return new WaitUntil(() => BattleUIController.Instance.TutorialPanel.IsFinishStep);
            var targetSlot = levelController.GetNormalSlot(1, 3);
            if (targetSlot != null && targetSlot.InnerChip != null)
            {
                chip = targetSlot.InnerChip;
            }
            else
            {
                chip = levelController.GetRandomChipOnField(ChipCategoryMask.SimpleChipMask);
            }
        }
        else
        {
            chip = levelController.GetRandomChipOnField(ChipCategoryMask.SimpleChipMask);
        }

        if (chip == null)
            yield break;
        chip.NextItemType = (byte)SpecialType.Rainbow;
        var slot = chip.Slot;
        // This local hides the field of the same name, so the rainbow flies from the bonus panel,
        // not from the move counter.
        var sourceBonusPosition = BattleUIController.Instance.BonusPanel.GetWorldPosition();
        var flyRainbow = levelController.Pooler.InstantiateEffectGo(EffectType.FlyRainbowEffect, sourceBonusPosition);
        // When the one-second tween ends, the chip is destroyed with its NextItemType set to
        // Rainbow, one rainbow ball is credited to the decoration profile, and the effect object
        // goes back to the pooler. The coroutine itself waits only waitToAddSpecialChip, not for
        // the tween.
        flyRainbow.transform.DOMove(chip.transform.position, 1.0f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            chip.Destroy();
            SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.AddlMakeRainbowBall(1);
            GameController.Instance.Pooler.DestroyEffect(EffectType.FlyRainbowEffect, flyRainbow);
        });

        yield return waitToAddSpecialChip;
    }

}
