/*
 * Gathers game-wide tuning values into one ScriptableObject asset, grouped under inspector titles:
 * timing, lives, guests, events, prices, ads, level difficulty, mail and social settings. The
 * field initializers are only defaults for a newly created asset. Once the asset is saved, its
 * serialized values replace them. Two helpers derive values at runtime: a random guest idle time
 * within the configured range, and a play-on price that grows linearly.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "Game Configuration", menuName = "CalreVex/Game Configuration", order = 3)]
public class GameConfig : ScriptableObject
{
  [Title("Timming")]
  public float MoveEffectTime;

  // live
  [Title("live")]
  public int liveCountMax;
  public int liveCoolDownTimeInMins;
  /// <summary>
  /// Defaults such as this 500 only apply when the asset is created. Changing the number here does
  /// not update an asset that already exists.
  /// </summary>
  public int MaximunMatch3Level = 500;
  public uint infinityLiveDurationInMins;
  public int lastMatch3 = 10;

  // Guest
  [Title("Guest")]
  public int guestDisplayMax;
  public int commingGuestPerTurnMax;
  public int gustPerRoomMax;
  /// <summary>
  /// The slider limits editing in the inspector to values from 1 to 3. x holds the lower bound and
  /// y the upper bound.
  /// </summary>
  [MinMaxSlider(1, 3)]
  public Vector2 guestIdleTime;
  public float guestBusIntervalTime;

  [Title("Online event")]
  public int offlineEventTimeDuration;
  public int offlineEventLevelMaximum;
  public int onlinEventTimeDuration;
  public int onlineEventLevelMaximum;
  public DayOfWeek dayStartEvent;
  public string PlayerName = "Kate's Friend";
  public int playerInitPlaceOnlineEvent;
  public int numberBot1;
  public int bot2InitPlace;
  /// <summary>
  /// Unity does not serialize readonly fields, so these ranks stay at 1, 2 and 3 and cannot be
  /// changed from the inspector.
  /// </summary>
  public readonly int TOP1_ONLINE_EVENT = 1;
  public readonly int TOP2_ONLINE_EVENT = 2;
  public readonly int TOP3_ONLINE_EVENT = 3;
  public int[] top4OnlineEvent;
  public int allBotInLeague;

  [Title("Decor halloween event")]
  public int openEventMatch3Level;
  public float decorEventDurationTimeInDay;
  public int dayInYear;
  public int monthInYear;
  public int freeStartHalloweenSilver;

  [Title("Prices")]
  public int RandomBoosterPrice;

  [Title("Ads")]
  public int NoBoosterPlayTimeMax = 3;
  public int NoAdsMaxTimeInMins = 10;
  public int NoInterAdsMatch3LevelMin = 10;
  public int FinishTutorialMatch3Level = 5;

  [Title("Win Series Event")]
  public int finishMilestoneWinSeriesEvent;
  public int openWinSeriesEventMatch3Level;
  public float winSeriesEventTimeDurationInDay;
  public float comebackNextWinSeriesEventTimeDurationInDay;
  public int missingVideo;

  public int LoginFacebookDollar = 10;
  public int ShareLikeFacebookDollar = 5;
  public int StarChestMax = 5;

  [Title("Random Level Difficult")]
  public int veryHardLevelPoint;
  public int hardLevelPoint;
  public int normalLevelPoint;
  public int easyLevelPoint;
  public int veryEasyLevelPoint;

  [Title("Popup video")]
  public int levelMaximumPopupShow = 5;

  [Title("Mail Box")]
  public int TimeReadMail = 3;
  public int TimeStartMail = 7;
  public string MailDataProjectFilePath = "data.json";

  [Title("Share Like Facebook")]
  public string facebookId = "YOUR_FACEBOOK_PAGE_ID";
  public string facebookName = "obrirel";

  [Title("Reduce time watch video")]
  public int reduceTimeWatchVideo = 600;
  public int showButtonWatchVideoAffter = 180;

  [Title("Daily Login Max Day")]
  public int DailyLoginMaxDay = 5;

  /// <summary>
  /// UnityEngine.Random.Range with float arguments returns a value between x and y, both ends
  /// included. For example, (1.5, 2.5) can return 2.1.
  /// </summary>
  public float GetRandomGuestIdleTime() => UnityEngine.Random.Range(guestIdleTime.x, guestIdleTime.y);

  /// <summary>
  /// Each count adds 5 and no upper limit is applied. For example, count 3 gives 15, and count 0
  /// gives 0.
  /// </summary>
  public int GetPlayOnPrice(int count) => count * 5;

}
