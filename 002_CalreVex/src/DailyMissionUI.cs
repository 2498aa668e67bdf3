/*
 * Fills a recycled scrolling list with one DailyMissionItemUI per mission in the player profile
 * and publishes the number of claimable missions through a DailyMissionEvent. Start creates the
 * event and calls SetData, which builds the list once, refreshes the visible rows and raises the
 * event. Rows later report new counts through OnCallback, which raises the same event object.
 */
using DoozyUI;
using Sirenix.OdinInspector;
using SuperScrollView;
using UnityEngine;

public class DailyMissionUI : MonoBehaviour
{
    private DailyMissionEvent missionEvent;
    private UIElement background;
    [SerializeField] private LoopListView2 mLoopListView;
    /// <summary>
    /// Mission count cached when the list is built; zero means the list is not built yet, and the
    /// value bounds index lookups.
    /// </summary>
    private int total = 0;
    private void Start()
    {
        missionEvent = new DailyMissionEvent();

        SetData();
    }

    private void CreateListDailyRewardItem()
    {
        total = GameManager.Instance.PlayerProfile.DailyMissionProfile.DailyMissionBaseList.Length;
        mLoopListView.InitListView(total, OnGetItemByIndex);
    }

    /// <summary>
    /// Row provider for the list view: an out-of-range index gets null, and any other index gets a
    /// "DailyItem" row filled with its mission and OnCallback.
    /// </summary>
    private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        if (index < 0 || index >= total)
        {
            return null;
        }

        DailyMissionBase itemData = GetDailyRewardItemDataByIndex(index);
        if (itemData == null)
        {
            return null;
        }

        LoopListViewItem2 item = listView.NewListViewItem("DailyItem");
        item.GetComponent<DailyMissionItemUI>().SetInfo(itemData, OnCallback);

        return item;
    }

    private DailyMissionBase GetDailyRewardItemDataByIndex(int index)
    {
        if (index < 0 || index >= total)
        {
            return null;
        }
        return GameManager.Instance.PlayerProfile.DailyMissionProfile.DailyMissionBaseList[index];
    }

    private void SetData()
    {
        // Guarded by the cached count so the list is initialized only once; later calls only
        // refresh the shown rows.
        if (total <= 0)
        {
            CreateListDailyRewardItem();
        }

        mLoopListView.RefreshAllShownItem();

        int unLockCount = 0;
        for (int i = 0; i < GameManager.Instance.PlayerProfile.DailyMissionProfile.DailyMissionBaseList.Length; i++)
        {
            DailyMissionBase dailyReward = GameManager.Instance.PlayerProfile.DailyMissionProfile.DailyMissionBaseList[i];
            // Called on each mission before its status is counted.
            dailyReward.GetTotalInDay();

            if (GameManager.Instance.PlayerProfile.DailyMissionProfile.DailyMissionsStatus[dailyReward.BaseInfo.Id] == (int)DailyMissionStatus.UnLock)
            {
                unLockCount++;
            }
        }

        missionEvent.dailyMissionCount = unLockCount;
        EventManager.Instance.Raise(missionEvent);
    }

    private void OnCallback(int _count)
    {
        missionEvent.dailyMissionCount = _count;
        EventManager.Instance.Raise(missionEvent);
    }

    public void OnAnimationStart()
    {
        mLoopListView.OnBeginShowItem(false);
    }
}
