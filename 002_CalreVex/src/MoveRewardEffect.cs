/*
 * Plays fly-to-HUD animations for claimed rewards, daily gifts and shop purchases, and the arrival
 * pulse at their destination. Each public method maps an item enum to an EffectType and a target
 * position, then passes the start position, that target and the optional OnReceived callback to
 * the shared Macth3Effect.MoveEffect. Targets come from the main menu's PlayerHudPanel, except for
 * shop effects outside scene 3, which aim at BattleUIController positions. OnReceivedRewardEffect
 * and OnReceivedEffectShop pick targets for ShowTargetBarReceive so a caller can flash the HUD
 * spot an item flew to. The class keeps no state and reads the singletons afresh on every call.
 */
using System;
using UnityEngine;
using CalreVex;

/// <summary>
/// Plain class rather than a MonoBehaviour, so callers create it with new; it has no fields, so any
/// instance behaves the same.
/// </summary>
public class MoveRewardEffect
{
    /// <summary>
    /// Gold, dollars and lives fly to their own HUD counters, while tickets and any other unlisted
    /// type fly to LevelPosition. Only the Booster case reads the booster argument; every other
    /// case ignores it.
    /// </summary>
    public void ShowEffectClaimReward(Vector3 rewardPos, RewardItemType rewardItemType, BoosterGifType booster, Action OnReceived = null)
    {
        switch (rewardItemType)
        {
            case RewardItemType.Gold:
                // Every MoveEffect call in this class passes false as its fourth argument and
                // forwards OnReceived unchanged, which may be null.
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardGold, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetGoldPosition(), false, OnReceived);
                break;

            case RewardItemType.Dollar:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardDollar, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetDollarPosition(), false, OnReceived);
                break;

            case RewardItemType.Life:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardInfinity, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetInfinityPosPosition(), false, OnReceived);
                break;

            case RewardItemType.Ticket:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveCardTicket, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                break;

            case RewardItemType.Booster:
                {
                    // Booster rewards are routed by the gift booster kind rather than by
                    // rewardItemType, so the effect type comes from ClaimeBooster.
                    ClaimeBooster(booster, rewardPos, OnReceived);
                    break;
                }

            default:
                // Any reward type without its own case falls back to the star effect aimed at
                // LevelPosition, so it still animates.
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardStar, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                break;
        }
    }

    /// <summary>
    /// Only BoosterDefault reads boosterTypeDefault. Every other reward type, Gold or Dollar
    /// included, is routed to ClaimeBooster and animated according to the booster argument.
    /// </summary>
    public void ShowEffectDailyClaimReward(Vector3 rewardPos, RewardItemType rewardItemType, BoosterGifType booster
        , BoosterType boosterTypeDefault
        , Action OnReceived = null)
    {
        switch (rewardItemType)
        {
            case RewardItemType.BoosterDefault:
                ClaimeBoosterDefault(boosterTypeDefault, rewardPos, OnReceived);
                break;

            default:
                {
                    ClaimeBooster(booster, rewardPos, OnReceived);
                    break;
                }
        }
    }

    /// <summary>
    /// Target choice depends on the current scene: in scene 3 items fly to main menu HUD spots, in
    /// any other scene to battle UI spots. For example, a Hammer flies to
    /// PlayerHudPanel.LevelPosition in scene 3 but to the hammer button from GetHammerPosition
    /// elsewhere.
    /// </summary>
    public void ShowEffectShop(Vector3 rewardPos, ShopItemType shopItemType, Action OnReceived = null)
    {
        if (SerializedSingleton<GameManager>.Instance.currentScene == 3)
        {
            // In scene 3 only Dollar and Life have dedicated counters; every booster-like item,
            // Hammer and Cleaner included, lands on LevelPosition and differs only in its effect
            // type.
            switch (shopItemType)
            {
                case ShopItemType.Dollar:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardDollar, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetDollarPosition(), false, OnReceived);
                        break;
                    }

                case ShopItemType.TwoBomb:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardBoomingBomb, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                        break;
                    }

                case ShopItemType.Rainbow:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardRainbowBomb, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                        break;
                    }

                case ShopItemType.RainbowBomb:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardRBB, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                        break;
                    }

                case ShopItemType.Hammer:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardHammer, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                        break;
                    }

                case ShopItemType.Life:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardInfinity, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetInfinityPosPosition(), false, OnReceived);
                        break;
                    }

                case ShopItemType.Cleaner:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.ShopItemCleaner, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                        break;
                    }


                // Any other shop type in scene 3, FreeSwitch included, plays the star effect
                // toward LevelPosition.
                default:
                    SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardStar, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                    break;

            }
        }

        else
        {
            // This battle-scene switch has no default branch, so a shop type not listed here plays
            // no animation and OnReceived is not handed to MoveEffect.
            switch (shopItemType)
            {
                // Hammer, Cleaner and FreeSwitch fly to their own battle buttons, so the player
                // sees which booster count grew.
                case ShopItemType.Hammer:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardHammer, rewardPos, Singleton<BattleUIController>.Instance.GetHammerPosition(), false, OnReceived);
                        break;
                    }

                case ShopItemType.Cleaner:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.ShopItemCleaner, rewardPos, Singleton<BattleUIController>.Instance.GetCleanerPosition(), false, OnReceived);
                        break;
                    }

                case ShopItemType.FreeSwitch:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveChangeX2, rewardPos, Singleton<BattleUIController>.Instance.GetFreeSwitchPosition(), false, OnReceived);
                        break;
                    }

                // Dollar and Life aim at the counters on TopUIPanel, and the bomb items aim at
                // TopUIPanel.LevelPosition.
                case ShopItemType.Dollar:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardDollar, rewardPos, Singleton<BattleUIController>.Instance.TopUIPanel.GetDollarPosition(), false, OnReceived);
                        break;
                    }

                case ShopItemType.TwoBomb:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardBoomingBomb, rewardPos, Singleton<BattleUIController>.Instance.TopUIPanel.LevelPosition, false, OnReceived);
                        break;
                    }

                case ShopItemType.Rainbow:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardRainbowBomb, rewardPos, Singleton<BattleUIController>.Instance.TopUIPanel.LevelPosition, false, OnReceived);
                        break;
                    }

                case ShopItemType.RainbowBomb:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardRBB, rewardPos, Singleton<BattleUIController>.Instance.TopUIPanel.LevelPosition, false, OnReceived);
                        break;
                    }

                case ShopItemType.Life:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardInfinity, rewardPos, Singleton<BattleUIController>.Instance.TopUIPanel.GetInfinityPosPosition(), false, OnReceived);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Picks the spot where ShowTargetBarReceive plays the arrival pulse for a shop item, using the
    /// same scene-3 test as ShowEffectShop. In scene 3 the targets match ShowEffectShop's: Dollar
    /// and Life have their own counters and all other types use LevelPosition.
    /// </summary>
    public void OnReceivedEffectShop(ShopItemType shopItemType)
    {
        if (SerializedSingleton<GameManager>.Instance.currentScene == 3)
        {
            switch (shopItemType)
            {
                case ShopItemType.Dollar:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetDollarPosition());
                        break;
                    }

                case ShopItemType.Life:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetInfinityPosPosition());
                        break;
                    }

                default:
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition);
                    break;

            }
        }

        else
        {
            // In battle, Dollar, Hammer, Cleaner and FreeSwitch pulse their own spots; every other
            // type, Life included, pulses TopUIPanel.LevelPosition.
            switch (shopItemType)
            {
                case ShopItemType.Dollar:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<BattleUIController>.Instance.TopUIPanel.GetDollarPosition());
                        break;
                    }

                case ShopItemType.Hammer:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<BattleUIController>.Instance.GetHammerPosition());
                        break;
                    }

                case ShopItemType.Cleaner:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<BattleUIController>.Instance.GetCleanerPosition());
                        break;
                    }

                case ShopItemType.FreeSwitch:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<BattleUIController>.Instance.GetFreeSwitchPosition());
                        break;
                    }

                default:
                    {
                        SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<BattleUIController>.Instance.TopUIPanel.LevelPosition);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Animates a daily default booster by BoosterType; only the effect type differs between cases,
    /// because every target is PlayerHudPanel.LevelPosition, whatever the scene.
    /// </summary>
    void ClaimeBoosterDefault(BoosterType booster, Vector3 rewardPos, Action OnReceived = null)
    {
        switch (booster)
        {
            case BoosterType.ClearOneBlock:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardHammer, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                break;

            case BoosterType.OneCrossBreakChip:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.ShopItemCleaner, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                break;

            case BoosterType.FreeSwitch:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveChangeX2, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                break;

            // Booster types without a case here, including ones that have a dedicated battle
            // button elsewhere, fall back to the star effect.
            default:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardStar, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                break;
        }
    }

    /// <summary>
    /// Animates a gift booster by BoosterGifType, always toward PlayerHudPanel.LevelPosition.
    /// RainbowBall uses the MoveRewardRBB effect and RainbowBallBomb uses
    /// MoveRewardRainbowBallBomb; any other kind falls back to the star effect.
    /// </summary>
    void ClaimeBooster(BoosterGifType booster, Vector3 rewardPos, Action OnReceived = null)
    {
        switch (booster)
        {
            case BoosterGifType.TwoBomb:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardBoomingBomb, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                break;

            case BoosterGifType.RainbowBall:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardRBB, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                break;

            case BoosterGifType.RainbowBallBomb:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardRainbowBallBomb, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                break;

            default:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.MoveEffect(EffectType.MoveRewardStar, rewardPos, Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition, false, OnReceived);
                break;
        }
    }

    /// <summary>
    /// Pulse counterpart of ShowEffectClaimReward that always uses the main menu HUD: Gold, Dollar
    /// and Life pulse their own counters. Tickets, boosters and every other type pulse
    /// LevelPosition, which is where ShowEffectClaimReward sends them.
    /// </summary>
    public void OnReceivedRewardEffect(RewardItemType rewardItemType)
    {
        switch (rewardItemType)
        {
            case RewardItemType.Gold:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetGoldPosition());
                break;

            case RewardItemType.Dollar:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetDollarPosition());
                break;

            case RewardItemType.Life:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<MainMenuUIController>.Instance.PlayerHudPanel.GetInfinityPosPosition());
                break;

            default:
                SerializedSingleton<GameManager>.Instance.Macth3Effect.ShowTargetBarReceive(Singleton<MainMenuUIController>.Instance.PlayerHudPanel.LevelPosition);
                break;
        }
    }
}
