/*
 * Panel for a win-series event. While visible it shows the countdown from
 * DurationTimeEventMessage, and it marks milestone items from the profile's win count. Start runs
 * SetUnlockItem once, and SetCurrentMileStone updates the current milestone when called.
 */
using DoozyUI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class WinSeriesEventUI : BaseUI
{
    [SerializeField]
    private TextMeshProUGUI txtEventTime;

    [SerializeField]
    private Transform progressTrans;

    [SerializeField]
    private List<ItemWinSeries> winSeriesItemList;

    [SerializeField]
    private Sprite[] spriteItemList;

    private void OnEnable()
    {
        EventManager.Instance.AddListener<DurationTimeEventMessage>(EventTimeUpdate);
    }

    private void Start()
    {
        SetUnlockItem();
    }

    /// <summary>
    /// Updates while the panel is hidden are ignored; the listener exists only while this object is
    /// enabled.
    /// </summary>
    private void EventTimeUpdate(DurationTimeEventMessage e)
    {
        if (UiElement.isVisible)
        {
            txtEventTime.text = TimeUtils.FormatTime(e.CountDownCurrentEventTime);
        }
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<DurationTimeEventMessage>(EventTimeUpdate);
    }

    public void GotoGamePlay()
    {
        UIManager.ShowUiElement("PreBattlePanel", "Match3");
    }

    /// <summary>
    /// For a win count n from 1 to the number of event infos, item n gets box and halo and item n-1
    /// keeps only its box. For example, n = 3 lights item 3 and leaves item 2 box-only. A larger n
    /// marks the item at the info count. A count of zero resets every item from index 1, leaving
    /// item 0 as it is.
    /// </summary>
    public void SetCurrentMileStone()
    {
        int numberWinSeriesBattle = SerializedSingleton<GameManager>.Instance.PlayerProfile.WinSeriesEventProfile.NumberWinSeriesBattle;
        if (numberWinSeriesBattle > 0)
        {
            if (SerializedSingleton<GameManager>.Instance.PlayerProfile.WinSeriesEventProfile.NumberWinSeriesBattle <= SerializedSingleton<GameManager>.Instance.winSeriesEventInfoData.winSeriesEventInfos.Count)
            {
                winSeriesItemList[numberWinSeriesBattle].SetStateCurrentUnlock();
                if (winSeriesItemList[numberWinSeriesBattle - 1] != null)
                {
                    winSeriesItemList[numberWinSeriesBattle - 1].ResetStateDefault();
                    winSeriesItemList[numberWinSeriesBattle - 1].SetStateUnlock();
                }

                return;
            }

            winSeriesItemList[SerializedSingleton<GameManager>.Instance.winSeriesEventInfoData.winSeriesEventInfos.Count].SetStateCurrentUnlock();
        }
        else
        {
            for (int i = 1; i < winSeriesItemList.Count; i++)
            {
                winSeriesItemList[i].ResetStateDefault();
            }
        }
    }

    private void SetUnlockItem()
    {
        int num = SerializedSingleton<GameManager>.Instance.PlayerProfile.WinSeriesEventProfile.NumberWinSeriesBattle;
        // Once the win count reaches the finish milestone it is capped in the profile at that
        // milestone, so this also changes saved progress.
        if (num >= SerializedSingleton<GameManager>.Instance.gameConfig.finishMilestoneWinSeriesEvent)
        {
            num = (SerializedSingleton<GameManager>.Instance.PlayerProfile.WinSeriesEventProfile.NumberWinSeriesBattle = SerializedSingleton<GameManager>.Instance.gameConfig.finishMilestoneWinSeriesEvent);
        }

        // The first num items show their box, and the last one also gets the halo when num is
        // above 1. For example, num = 4 unlocks items 0 to 3 with a halo on item 3, while num = 1
        // shows only item 0's box.
        for (int i = 0; i < num; i++)
        {
            if (winSeriesItemList[i] != null)
            {
                winSeriesItemList[i].SetStateUnlock();
            }

            if (num > 1 && i == num - 1)
            {
                winSeriesItemList[i].SetStateCurrentUnlock();
            }
        }
    }
}
