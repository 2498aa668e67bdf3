/*
 * Daily mission that counts decor purchases made within the day. It follows the achievement
 * pattern: GetTotalInDay reads the count from DailyMissionProfile, and the listener copies each
 * TotalBuyDecorItemInDayEvent total into CurrentValueInDay and then runs the stored callback.
 */
using System;
using UnityEngine;

public class BuyDecorInDayDailyMission : DailyMissionBase
{
    public BuyDecorInDayDailyMission(DailyMissionInfo _baseInfo) : base(_baseInfo)
    {
    }

    public override void AddUpdateDailyMissionListener(Action _updateCallback)
    {
        updateCallback = _updateCallback;
        EventManager.Instance.AddListener<TotalBuyDecorItemInDayEvent>(UpdateDailyMission);
    }

    public override void RemoveAddUpdateDailyMissionListener()
    {
        EventManager.Instance.RemoveListener<TotalBuyDecorItemInDayEvent>(UpdateDailyMission);
    }

    public override void UpdateDailyMission(GameEvent _eventData)
    {
        // The cast relies on this handler being subscribed only to TotalBuyDecorItemInDayEvent.
        var cast = (TotalBuyDecorItemInDayEvent)_eventData;
        CurrentValueInDay = cast.buyDecorItemInDay;
        updateCallback.Invoke();
    }

    public override void GetTotalInDay()
    {
        CurrentValueInDay = (int)SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.BuyDecorInDayCount;
    }
}
