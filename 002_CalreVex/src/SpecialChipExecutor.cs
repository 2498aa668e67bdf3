/*
 * Runs the special-chip response to a player swap, as a coroutine driven by the level's
 * GameController. CheckExecuteSpecialChip reads the two swapped slots; one special chip fires its
 * own ability, and two special chips go to ExecuteComboSpecialChip. That method matches the pair
 * of chip types, in either order, to a combo. It plays sound and pooled effects, breaks both
 * swapped slots, waits on the cached delays, and then asks LineClearer to clear a pattern centred
 * on the second slot. The rainbow combos run extra coroutines first: Do2RainbowBallEffect animates
 * the two rainbow chips, and ChangeAllMostTypeChipToSpecialChip lights and converts the most
 * common simple chip colour.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.Utilities;
using UnityEngine;

public class SpecialChipExecutor
{
    /// <summary>
    /// Set to true as soon as the check starts. It goes back to false only when neither swapped
    /// chip is special, so callers can tell whether the swap was handled here. Nothing in this
    /// class resets it after a special run.
    /// </summary>
    public bool IsSpecialChipExecuted { get; private set; }
    private GameController levelController;

    /// <summary>
    /// Pooled pauses from WaitUtils used between combo steps. waitStarterEffect comes before the
    /// line-plus-bomb clears, waitStarterEffect2 before the big and huge explosion effects, and
    /// waitSpecialChip is the short gap used by most combos.
    /// </summary>
    private WaitForSeconds waitStarterEffect = WaitUtils.Wait1Sec;
    private WaitForSeconds waitStarterEffect2 = WaitUtils.Wait0p8Sec;
    private WaitForSeconds waitSpecialChip = WaitUtils.Wait0p2Sec;
    /// <summary>
    /// The two pauses of the double-rainbow animation: one before the crossing effect and one
    /// before the final explosion.
    /// </summary>
    private WaitForSeconds waitDoubleRainbowEffect = WaitUtils.Wait0p5Sec;
    private WaitForSeconds waitDoubleRainbowEffect2 = WaitUtils.Wait1p6Sec;

    public SpecialChipExecutor(GameController levelController)
    {
        this.levelController = GameController.Instance;
    }

    /// <summary>
    /// Decides how a finished swap is resolved. It gathers type, colour and special status for each
    /// swap slot that exists, then yields one of three special paths or a single null frame. Both
    /// chips' data is read before branching, so each path can use the partner chip's values.
    /// </summary>
    public IEnumerator CheckExecuteSpecialChip()
    {
        CalreVex.ChipType firstChipType = CalreVex.ChipType.None;
        CalreVex.ChipType secondChipType = CalreVex.ChipType.None;
        var firstChipColor = 0;
        var secondChipColor = 0;
        var hasSpecialChip = false;
        var hasSecondSpecialChip = false;

        IsSpecialChipExecuted = true;

        // A missing swap slot leaves its type at None, its colour at 0 and its special flag false,
        // so that side counts as an ordinary chip.
        if (levelController.FirstSwapItem != null)
        {
            firstChipType = (CalreVex.ChipType)levelController.FirstSwapItem.InnerChip.Info.itemType;
            firstChipColor = levelController.FirstSwapItem.InnerChip.Info.color;
            hasSpecialChip = (levelController.FirstSwapItem != null &&
                              levelController.FirstSwapItem.InnerChip.GetChipCategory() ==
                              CalreVex.ChipCategory.SpeicialChip);
        }

        if (levelController.SecondSwapItem != null)
        {
            secondChipType = (CalreVex.ChipType)levelController.SecondSwapItem.InnerChip.Info.itemType;
            secondChipColor = levelController.SecondSwapItem.InnerChip.Info.color;
            hasSecondSpecialChip = (levelController.SecondSwapItem != null &&
                                    levelController.SecondSwapItem.InnerChip.GetChipCategory() ==
                                    CalreVex.ChipCategory.SpeicialChip);
        }

        // Both special means a combo centred on the second slot. A lone special chip lets the
        // board's ordinary matches clear first and then fires its ability, with the other chip's
        // colour value passed in, cast to ChipType.
        if (hasSpecialChip && hasSecondSpecialChip)
        {
            yield return ExecuteComboSpecialChip(firstChipType, secondChipType, levelController.SecondSwapItem);
        }
        else if (!hasSpecialChip && hasSecondSpecialChip)
        {
            yield return levelController.ExecuteAction.FindAndClearMatchesItemOnce();
            yield return levelController.SecondSwapItem.InnerChip.ExecuteSpecialAbility(true, (CalreVex.ChipType)firstChipColor);
        }
        else if (hasSpecialChip && !hasSecondSpecialChip)
        {
            yield return levelController.ExecuteAction.FindAndClearMatchesItemOnce();
            yield return levelController.FirstSwapItem.InnerChip.ExecuteSpecialAbility(true, (CalreVex.ChipType)secondChipColor);
        }
        else
        {
            // Neither chip is special, so the flag is cleared and the caller goes back to normal
            // match handling.
            IsSpecialChipExecuted = false;
            yield return null;
        }
    }

    /// <summary>
    /// Each combo block below is a separate if, not an else-if. The type pairs they test do not
    /// overlap, so at most one block runs for a given pair, and swap order does not matter. A pair
    /// that matches no block only reaches the final pending-chip step. Every effect and clear is
    /// centred on secondChipSlot.
    /// </summary>
    private IEnumerator ExecuteComboSpecialChip(CalreVex.ChipType firstType, CalreVex.ChipType secondType,
        Slot secondChipSlot)
    {
        // Line breaker with line breaker, in any orientation: four turner effects fly up, down,
        // right and left from the second slot, and then a single-row, single-column cross is
        // cleared there.
        if ((firstType == CalreVex.ChipType.HorizontalLineBreaker &&
             secondType == CalreVex.ChipType.HorizontalLineBreaker) ||
            (firstType == CalreVex.ChipType.VerticalLineBreaker &&
             secondType == CalreVex.ChipType.VerticalLineBreaker) ||
            (firstType == CalreVex.ChipType.HorizontalLineBreaker &&
             secondType == CalreVex.ChipType.VerticalLineBreaker) ||
            (firstType == CalreVex.ChipType.VerticalLineBreaker &&
             secondType == CalreVex.ChipType.HorizontalLineBreaker))
        {
            GameController.Instance.Pooler
                .InstantiateEffect(CalreVex.EffectType.TurnerEffect, secondChipSlot.transform.position)
                .SetInfo(CalreVex.SwipeDirection.ToTop);
            GameController.Instance.Pooler
                .InstantiateEffect(CalreVex.EffectType.TurnerEffect, secondChipSlot.transform.position)
                .SetInfo(CalreVex.SwipeDirection.ToBottom);
            GameController.Instance.Pooler
                .InstantiateEffect(CalreVex.EffectType.TurnerEffect, secondChipSlot.transform.position)
                .SetInfo(CalreVex.SwipeDirection.ToRight);
            GameController.Instance.Pooler
                .InstantiateEffect(CalreVex.EffectType.TurnerEffect, secondChipSlot.transform.position)
                .SetInfo(CalreVex.SwipeDirection.ToLeft);

            // Both swapped slots are broken with the Line cause before the pause, so the cross
            // clear runs after the two source chips are gone.
            levelController.FirstSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
            levelController.SecondSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
            SoundController.Instance.PlayOneShot(SoundType.RocketFly, 3f);
            GameController.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.RocketDie,
                secondChipSlot.transform.position);

            yield return waitSpecialChip;
            levelController.LineClearer.ClearCross(secondChipSlot.Col, secondChipSlot.Row);
        }

        // A line breaker with a bomb or dynamite chip gives the small multi-cross. The band width
        // and height come from the small bomb-line values in Match3Config.
        if ((firstType == CalreVex.ChipType.HorizontalLineBreaker && secondType == CalreVex.ChipType.BombBreaker) ||
            (firstType == CalreVex.ChipType.BombBreaker && secondType == CalreVex.ChipType.HorizontalLineBreaker) ||
            (firstType == CalreVex.ChipType.VerticalLineBreaker && secondType == CalreVex.ChipType.BombBreaker) ||
            (firstType == CalreVex.ChipType.BombBreaker && secondType == CalreVex.ChipType.VerticalLineBreaker) ||
            (firstType == CalreVex.ChipType.HorizontalLineBreaker && secondType == CalreVex.ChipType.Dynamite) ||
            (firstType == CalreVex.ChipType.Dynamite && secondType == CalreVex.ChipType.HorizontalLineBreaker) ||
            (firstType == CalreVex.ChipType.VerticalLineBreaker && secondType == CalreVex.ChipType.Dynamite) ||
            (firstType == CalreVex.ChipType.Dynamite && secondType == CalreVex.ChipType.VerticalLineBreaker))
        {
            levelController.FirstSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
            levelController.SecondSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
            SoundController.Instance.PlayOneShot(SoundType.BombVsRocket, 3f);

            levelController.Pooler.InstantiateEffectGo(CalreVex.EffectType.ComboRocketSpeicalSmall,
                secondChipSlot.transform.position);

            yield return waitStarterEffect;
            levelController.LineClearer.ClearMultiCross(secondChipSlot.Col, secondChipSlot.Row,
                GameController.Instance.Match3Config.BombClearLineSmallColumn,
                GameController.Instance.Match3Config.BombClearLineSmallRow);
            yield return waitSpecialChip;
        }

        // A line breaker with a TNT barrel follows the same steps as the small case, but with the
        // big effect and the big bomb-line column and row counts.
        if ((firstType == CalreVex.ChipType.HorizontalLineBreaker &&
             secondType == CalreVex.ChipType.TntBarrel) ||
            (firstType == CalreVex.ChipType.TntBarrel && secondType == CalreVex.ChipType.HorizontalLineBreaker) ||
            (firstType == CalreVex.ChipType.VerticalLineBreaker && secondType == CalreVex.ChipType.TntBarrel) ||
            (firstType == CalreVex.ChipType.TntBarrel && secondType == CalreVex.ChipType.VerticalLineBreaker))
        {
            levelController.FirstSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
            levelController.SecondSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
            SoundController.Instance.PlayOneShot(SoundType.BombVsRocket, 3f);
            levelController.Pooler.InstantiateEffectGo(CalreVex.EffectType.ComboRocketSpeicalBig,
                secondChipSlot.transform.position);

            yield return waitStarterEffect;
            levelController.LineClearer.ClearMultiCross(secondChipSlot.Col, secondChipSlot.Row,
                GameController.Instance.Match3Config.BombClearLineBigColumn,
                GameController.Instance.Match3Config.BombClearLineBigRow);
            yield return waitSpecialChip;
        }

        // Any pairing of bomb and dynamite makes the big area blast. The ComboSpecialSpecial
        // effect plays, then after a pause the BigBombExplosion, then the rectangle sized by the
        // big-area config values is cleared.
        if ((firstType == CalreVex.ChipType.BombBreaker && secondType == CalreVex.ChipType.BombBreaker) ||
            (firstType == CalreVex.ChipType.BombBreaker && secondType == CalreVex.ChipType.Dynamite) ||
            (firstType == CalreVex.ChipType.Dynamite && secondType == CalreVex.ChipType.BombBreaker) ||
            (firstType == CalreVex.ChipType.Dynamite && secondType == CalreVex.ChipType.Dynamite))
        {
            levelController.FirstSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
            levelController.SecondSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
            SoundController.Instance.PlayOneShot(SoundType.BombVsBomb, 2f);

            levelController.Pooler.InstantiateEffectGo(CalreVex.EffectType.ComboSpecialSpecial,
                secondChipSlot.transform.position);

            yield return waitStarterEffect2;
            GameController.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.BigBombExplosion,
                secondChipSlot.transform.position);
            yield return waitSpecialChip;
            levelController.LineClearer.ClearBombArea(secondChipSlot.Col, secondChipSlot.Row, GameController.Instance
                .Match3Config.BombClearBigAreaColumn, GameController.Instance.Match3Config.BombClearBigAreaRow);
        }

        // Any pair that includes a TNT barrel together with a bomb, dynamite or another TNT barrel
        // uses the huge explosion and the huge-area dimensions instead of the big ones.
        if ((firstType == CalreVex.ChipType.BombBreaker && secondType == CalreVex.ChipType.TntBarrel) ||
            (firstType == CalreVex.ChipType.TntBarrel && secondType == CalreVex.ChipType.BombBreaker) ||
            (firstType == CalreVex.ChipType.Dynamite && secondType == CalreVex.ChipType.TntBarrel) ||
            (firstType == CalreVex.ChipType.TntBarrel && secondType == CalreVex.ChipType.Dynamite) ||
            (firstType == CalreVex.ChipType.TntBarrel && secondType == CalreVex.ChipType.TntBarrel))
        {
            levelController.FirstSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
            levelController.SecondSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
            SoundController.Instance.PlayOneShot(SoundType.BombVsBomb, 2f);
            levelController.Pooler.InstantiateEffectGo(CalreVex.EffectType.ComboSpecialSpecial,
                secondChipSlot.transform.position);

            yield return waitStarterEffect2;
            GameController.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.HugeBombExplosion,
                secondChipSlot.transform.position);
            yield return waitSpecialChip;
            levelController.LineClearer.ClearBombArea(secondChipSlot.Col, secondChipSlot.Row, GameController.Instance
                .Match3Config.BombClearHugeAreaColumn, GameController.Instance.Match3Config.BombClearHugeAreaRow);
        }


        // A rainbow with a bomb, dynamite or TNT barrel. The rainbow converts the most common
        // colour into chips of the partner's type, and only after that conversion finishes are
        // both swap slots broken.
        if ((firstType == CalreVex.ChipType.BombBreaker && secondType == CalreVex.ChipType.RainbowBreaker) ||
            (firstType == CalreVex.ChipType.RainbowBreaker && secondType == CalreVex.ChipType.BombBreaker) ||
            (firstType == CalreVex.ChipType.RainbowBreaker && secondType == CalreVex.ChipType.Dynamite) ||
            (firstType == CalreVex.ChipType.Dynamite && secondType == CalreVex.ChipType.RainbowBreaker) ||
            (firstType == CalreVex.ChipType.RainbowBreaker && secondType == CalreVex.ChipType.TntBarrel) ||
            (firstType == CalreVex.ChipType.TntBarrel && secondType == CalreVex.ChipType.RainbowBreaker))
        {
            // Exactly one of the two types is RainbowBreaker in this block, so one of the two ifs
            // below assigns rainbow1 and target_1.
            Chip rainbow1 = null;
            Chip target_1 = null;
            if (firstType == CalreVex.ChipType.RainbowBreaker)
            {
                rainbow1 = levelController.FirstSwapItem.InnerChip;
                target_1 = levelController.SecondSwapItem.InnerChip;
            }

            if (secondType == CalreVex.ChipType.RainbowBreaker)
            {
                rainbow1 = levelController.SecondSwapItem.InnerChip;
                target_1 = levelController.FirstSwapItem.InnerChip;
            }

            // StartCoroutine on the controller, then yielding the coroutine it returns, makes this
            // method wait until every chip has been lit and converted.
            yield return levelController.StartCoroutine(ChangeAllMostTypeChipToSpecialChip(rainbow1,
                target_1.GetChipType()));

            levelController.FirstSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
            levelController.SecondSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
        }

        // A rainbow with a horizontal or vertical line breaker. The conversion is always requested
        // as HorizontalLineBreaker, whatever the partner's orientation, and both slots break
        // afterwards.
        if ((firstType == CalreVex.ChipType.HorizontalLineBreaker &&
             secondType == CalreVex.ChipType.RainbowBreaker) ||
            (firstType == CalreVex.ChipType.RainbowBreaker &&
             secondType == CalreVex.ChipType.HorizontalLineBreaker) ||
            (firstType == CalreVex.ChipType.VerticalLineBreaker &&
             secondType == CalreVex.ChipType.RainbowBreaker) ||
            (firstType == CalreVex.ChipType.RainbowBreaker &&
             secondType == CalreVex.ChipType.VerticalLineBreaker))
        {
            Chip rainbow1 = null;
            if (firstType == CalreVex.ChipType.RainbowBreaker)
            {
                rainbow1 = levelController.FirstSwapItem.InnerChip;
            }

            if (secondType == CalreVex.ChipType.RainbowBreaker)
            {
                rainbow1 = levelController.SecondSwapItem.InnerChip;
            }

            yield return levelController.StartCoroutine(ChangeAllMostTypeChipToSpecialChip(rainbow1,
                CalreVex.ChipType.HorizontalLineBreaker));

            levelController.FirstSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
            levelController.SecondSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
        }

        // Two rainbows: the sound plays, the merge animation runs to its end, both slots break,
        // and after a short pause the whole map is cleared with the Bomb cause.
        if (firstType == CalreVex.ChipType.RainbowBreaker && secondType == CalreVex.ChipType.RainbowBreaker)
        {
            SoundController.Instance.PlayOneShot(SoundType.DoubleRainbow, 3f);
            yield return levelController.StartCoroutine(Do2RainbowBallEffect(
                levelController.FirstSwapItem.InnerChip,
                levelController.SecondSwapItem.InnerChip));

            levelController.FirstSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);
            levelController.SecondSwapItem.BreakLogic.Break(CalreVex.SlotBreakCause.Line);

            yield return waitSpecialChip;
            levelController.LineClearer.ClearAllMap(CalreVex.SlotBreakCause.Bomb);
        }

        // Runs on every path through this method, including a pair that matched no combo, so chips
        // queued during the clears above are set off before the coroutine ends.
        yield return levelController.LineClearer.ExecutePendingSpecialChips();
    }

    /// <summary>
    /// Expects both chips to be RainbowChip; the casts throw if they are not. The movement tweens
    /// run on their own while this coroutine waits on its two pauses and spawns the link, crossing
    /// and explosion effects at the midpoint.
    /// </summary>
    private IEnumerator Do2RainbowBallEffect(Chip rainbow1, Chip rainbow2)
    {
        var chip1 = (RainbowChip) rainbow1;
        var chip2 = (RainbowChip) rainbow2;

        // Each chip first backs away to 2 units from the midpoint along the line joining them,
        // then snaps in. For chips at (0,0) and (2,0) the midpoint is (1,0) and the direction is
        // (-1,0), so the chips go to (-1,0) and (3,0) before both return to (1,0). Chips at the
        // same position give a zero direction, and both stay at the midpoint.
        var middlePosition = (chip1.transform.position + chip2.transform.position) / 2;
        var directionNormalized = (chip1.transform.position - middlePosition).normalized;
        var prepareChip1Position = middlePosition + directionNormalized * 2f;
        var prepareChip2Position = middlePosition - directionNormalized * 2f;

        chip1.PlayUltimateAnimation();
        chip2.PlayUltimateAnimation();

        // The return tween is only created in OnComplete, so it starts after the outward move
        // ends. It uses OutQuint easing and is not awaited.
        chip1.transform
            .DOMove(prepareChip1Position, 0.5f)
            .OnComplete(() => { chip1.transform.DOMove(middlePosition, 0.4f).SetEase(Ease.OutQuint); });

        chip2.transform
            .DOMove(prepareChip2Position, 0.5f)
            .OnComplete(() => { chip2.transform.DOMove(middlePosition, 0.4f).SetEase(Ease.OutQuint); });

        var effectObject =
            levelController.Pooler.InstantiateEffectGo(CalreVex.EffectType.RainbowLink, middlePosition);
        // Any horizontal offset between the chips, even a diagonal one, rotates the link effect by
        // 90 degrees. Only chips that sit exactly one above the other keep the link at zero
        // rotation.
        if (Mathf.Abs(directionNormalized.x) > 0)
        {
            effectObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
        }
        else
        {
            effectObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        yield return waitDoubleRainbowEffect;
        levelController.Pooler.InstantiateEffectGo(CalreVex.EffectType.RainBowXRainBow, middlePosition);
        yield return waitDoubleRainbowEffect2;
        levelController.Pooler.InstantiateEffectGo(CalreVex.EffectType.DoubleRainbowExplosion, middlePosition);
    }


    /// <summary>
    /// Picks the colour that has the most simple chips left on the board and has the rainbow turn
    /// every chip of that colour into triggeredSpecialType. Nothing happens if no such colour is
    /// found or none of its chips remain.
    /// </summary>
    private IEnumerator ChangeAllMostTypeChipToSpecialChip(Chip rainbowChip,
        CalreVex.ChipType triggeredSpecialType)
    {
        var mostRemainingChipType = levelController.GetMostRemainingChipType();
        // A result of zero is treated as no colour to convert, and the method ends without
        // yielding.
        if (mostRemainingChipType != 0)
        {
            // The set is a new copy of the dictionary's collection, so changes to that collection
            // during conversion do not change which chips are lit.
            var remainingChips = new HashSet<Chip>(levelController.RemainingSimpleChipCountDict[
                mostRemainingChipType]);

            if (remainingChips.Count > 0)
            {
                // The festival counter gets the converted chip count plus one; for example, 7
                // chips of the chosen colour add 8.
                GameManager.Instance.PlayerProfile.OnlineEventsProfile.AddNumberColorFestivalBattles(
                    remainingChips.Count + 1);
                var rainbow = (RainbowChip) rainbowChip;
                // Lighting and converting the chips must finish before the lights are cancelled.
                // Both steps run on the controller and are awaited in that order.
                yield return levelController.StartCoroutine(
                    rainbow.SetLightToGenSpecialChips(remainingChips, triggeredSpecialType));

                yield return levelController.StartCoroutine(
                    rainbow.CancelLightToChip());
            }
        }
    }

    private byte GetRandomHorizontalOrVerticalBreaker()
    {
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            return (byte) CalreVex.ChipType.HorizontalLineBreaker;
        }

        return (byte) CalreVex.ChipType.VerticalLineBreaker;
    }
}
