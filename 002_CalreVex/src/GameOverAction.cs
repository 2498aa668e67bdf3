/*
 * Ends a level. On entry it decides victory: all targets must be finished, and either the mode is
 * Move with moves not below zero, or the mode is Timeless; any other mode counts as a loss. A
 * coroutine then updates the player profile. A win sets the reward caches and progress counters,
 * adds a life, plays the level bonus, may show an ad, hides the grid and shows goal completion. A
 * loss may show an ad, records loss data and opens the game-over panel. Both outcomes finish with
 * shared profile updates.
 */
using System.Collections;
using System.Collections.Generic;
using ValtaRa.Extensions;
using ValtaRa.FSM;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class GameOverAction : FSMAction
{
    #region Attibute
    private bool isFinishAllTargets;
    private GameController levelController;
    private bool isVictory;

    #endregion

    public GameOverAction(FSMState owner) : base(owner) { }

    public void Init(GameController _controller)
    {
        // Must run before OnEnter, which reads levelController.
        levelController = Singleton<GameController>.Instance;
    }

    public override void OnEnter()
    {
        //Check if pass the level or not
        isVictory = false;
        if (levelController.IsFinishAllTargets)
        {
            if (levelController.PlayMode == CalreVex.GameMode.Move)
            {
                // Zero moves left still wins, e.g. when the last target is completed on the final
                // move.
                if (levelController.Moves >= 0)
                {
                    isVictory = true;
                }
            }
            else if (levelController.PlayMode == CalreVex.GameMode.Timeless)
            {
                isVictory = true;
            }
        }

        levelController.StartCoroutine(CheckBonus());
    }

    private IEnumerator CheckBonus()
    {
        // Counted for both outcomes, before the branch.
        SerializedSingleton<GameManager>.Instance.AddPlayMatch3LevelCount(1);
        if (isVictory)
        {
            #region Victory
            // The caches hold the totals after the reward; the gold one is set once the bonus has
            // added its gold, below.
            SerializedSingleton<GameManager>.Instance.PlayerProfile.DollarCache = (long)SerializedSingleton<GameManager>.Instance.PlayerProfile.DollarCount + Singleton<GameController>.Instance.LevelBalance.LevelRewardDollar;
            // Sends the current Match3Level plus one as text, e.g. 12 is sent as "13".
            TrackingManager.TrackUserProperty(TrackingUserProperty.User_Match3_Level, ((int)SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level + 1).ToString());
            
            SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.AddWinBattleInDayCount(1);
            SerializedSingleton<GameManager>.Instance.PlayerProfile.OfflineEventProfileFix.AddNumberWinCampain(1);
            SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.AddWinBattleEvent(1);
            SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorHalloweenEventProfile.AddHalloweenSilverProgress(1);
            SerializedSingleton<GameManager>.Instance.PlayerProfile.LiveProfile.AddLive(1);
            
            //Add bonus gold to temp amount
            levelController.InitBonusGold();
            Singleton<BattleUIController>.Instance.BoosterPanel.Hide();
            yield return levelController.LevelBonus.StartBonus();
            // The long casts keep the addition from overflowing int.
            SerializedSingleton<GameManager>.Instance.PlayerProfile.GoldCache =
                (long)SerializedSingleton<GameManager>.Instance.PlayerProfile.GoldCount + (long)Singleton<GameController>.Instance.BonusGold;
            // An ad is shown only when the profile's timer allows it and an interstitial is
            // loaded; the timer is reset only after an ad is actually shown.
            if (SerializedSingleton<GameManager>.Instance.PlayerProfile.AdsvertiseProfile
                .ShouldShowInterstitalAds() && EasyMobile.Advertising.IsInterstitialAdReady())
            {
                EasyMobile.Advertising.ShowInterstitialAd();
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AdsvertiseProfile.ResetInterstitalAdsTime();
            }

            // Not awaited, so the grid disappears while the completion panel is shown.
            levelController.StartCoroutine(levelController.LevelBonus.DisappearGrid());

            //show goal complete
            Singleton<BattleUIController>.Instance.TargetPanel.ShowCompleteAllGoal();
            SerializedSingleton<GameManager>.Instance.PlayerProfile.StarChestCount++;
            SerializedSingleton<GameManager>.Instance.PlayerProfile.CheckIsWinInGame = true;

            // wintList gets 1 here and -1 on a loss, with the same 5 and tutorial flag arguments.
            SerializedSingleton<GameManager>.Instance.PlayerProfile.wintList.AddValueToList(5, SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete, 1);
            #endregion
        }
        else
        {
            #region Fail

            if (SerializedSingleton<GameManager>.Instance.PlayerProfile.AdsvertiseProfile.ShouldShowInterstitalAds()
                && EasyMobile.Advertising.IsInterstitialAdReady())
            {
                EasyMobile.Advertising.ShowInterstitialAd();
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AdsvertiseProfile.ResetInterstitalAdsTime();
                // On a loss, a shown ad is followed by a one-second pause before the game-over
                // panel.
                yield return WaitUtils.Wait1Sec;
            }
            
            SerializedSingleton<GameManager>.Instance.PlayerProfile.wintList.AddValueToList(5, SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete, -1);
            // Records 1 if moves were bought during this level, otherwise 0.
            if (SerializedSingleton<GameManager>.Instance.PlayerProfile.IsBuyMove)
            {
                SerializedSingleton<GameManager>.Instance.PlayerProfile.buyMoreMoveList.AddValueToList(5, SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete, 1);
            }
            else
            {
                SerializedSingleton<GameManager>.Instance.PlayerProfile.buyMoreMoveList.AddValueToList(5, SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete, 0);
            }
            SerializedSingleton<GameManager>.Instance.PlayerProfile.CheckIsWinInGame = false;
            Singleton<BattleUIController>.Instance.ShowGameOverPanel(false);
            #endregion
        }

        // Cleared after the first finished game of the day, whatever the outcome.
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.IsFirstGameInDay)
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.IsFirstGameInDay = false;
        }
        // These run for both outcomes; after a win, only once the bonus has finished.
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddUsedBoosterList();
        SerializedSingleton<GameManager>.Instance.PlayerProfile.PowerUpProfile.AddUserEvaluatePowerupList();
        SerializedSingleton<GameManager>.Instance.PlayerProfile.ResetVideoCountIn5Match();
    }
}
