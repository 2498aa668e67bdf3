/*
 * Shows the player's achievements in a recycling scroll list and keeps a reward-count notification
 * up to date. Start builds the list once, with rows supplied by OnGetItemByIndex. It then counts
 * the achievements whose status array holds a claimable tier, and raises
 * AchievementNotificationEvent when there are any. Each row receives OnCallback, which recounts,
 * refreshes the visible rows and raises the event even when the count is zero. Opening the canvas
 * shows only the dollar and gold top bars, and closing it restores them all.
 */
using ValtaRa.Utils;
using CalreVex;
using SuperScrollView;
using System.Linq;
using UnityEngine;

public class AchievementCanvasUI : BaseUI
{
    [SerializeField] LoopListView2 mLoopListView;

    /// <summary>
    /// One event instance is reused for every Raise; only RewardCount changes between raises.
    /// </summary>
    AchievementNotificationEvent achievementNotificationEvent;
    
    /// <summary>
    /// Row count given to the list view. Zero means the list has not been initialized, so SetData
    /// builds it.
    /// </summary>
    int total;

    //---------------
    void Start()
    {
        achievementNotificationEvent = new AchievementNotificationEvent();
        SetData();
    }

    void CreateListAchievementItem()
    {
        total = GameManager.Instance.PlayerProfile.AchievementBaseInfoList.Length;

        // The list view calls OnGetItemByIndex for each row it needs to show.
        mLoopListView.InitListView(total, OnGetItemByIndex);

    }
    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        if (index < 0 || index >= GameManager.Instance.PlayerProfile.AchievementBaseInfoList.Length)
        {
            return null;
        }
        AchievementBaseInfo itemData = GetAchievementItemsUIByIndex(index);

        if (itemData == null)
        {
            return null;
        }

        // Rows come from the list view's item prefab named "CollectionIt". SetInfo rebinds each
        // one to this index's data.
        LoopListViewItem2 item = listView.NewListViewItem("CollectionIt");

        AchievementItemsUI itemScript = item.GetComponent<AchievementItemsUI>();

        itemScript.SetInfo(itemData, OnCallback);

        return item;
    }
    AchievementBaseInfo GetAchievementItemsUIByIndex(int index)
    {
        if (index < 0 || index >= GameManager.Instance.PlayerProfile.AchievementBaseInfoList.Length)
        {
            return null;
        }

        AchievementBaseInfo data = GameManager.Instance.PlayerProfile.AchievementBaseInfoList[index];

        return data;
    }

    public void SetData()
    {
        // This guard limits InitListView to the first call. With an empty achievement list, total
        // stays 0, so every later call initializes the list again.
        if (total == 0)
        {
            CreateListAchievementItem();
        }
        int countReward = 0;

        for (int i = 0; i < GameManager.Instance.PlayerProfile.AchievementBaseInfoList.Length; i++)
        {
            var item = GameManager.Instance.PlayerProfile.AchievementBaseInfoList[i];

            item.GetTotalByAchievementType();
            var status = GameManager.Instance.PlayerProfile.AchievementStatus[item.BaseInfo.Id];

            // An achievement adds 1 however many of its tiers are claimable; two claimable tiers
            // still count once.
            if (status.Contains((byte)ReceivedGiftStatus.IsCanReceivedGift))
            {
                countReward ++;
            }
        }

        // Nothing is raised when the count is zero. OnCallback is the path that raises a zero
        // count.
        if (countReward > 0)
        {
            achievementNotificationEvent.RewardCount = countReward;
            EventManager.Instance.Raise(achievementNotificationEvent);
        }
    }

    /// <summary>
    /// The argument is ignored. The count is rebuilt from the profile, so a row passing -1 after a
    /// claim still gets an exact total.
    /// </summary>
    private void OnCallback(int _count)
    {
        int countReward = 0;

        for (int i = 0; i < GameManager.Instance.PlayerProfile.AchievementBaseInfoList.Length; i++)
        {
            var item = GameManager.Instance.PlayerProfile.AchievementBaseInfoList[i];
            var status = GameManager.Instance.PlayerProfile.AchievementStatus[item.BaseInfo.Id];

            if (status.Contains((byte)ReceivedGiftStatus.IsCanReceivedGift))
            {
                countReward++;
            }
        }
        mLoopListView.RefreshAllShownItem();
        achievementNotificationEvent.RewardCount = countReward;
        EventManager.Instance.Raise(achievementNotificationEvent);
    }

    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();

        ExLoopListView2.OnBeginShowItem(mLoopListView);

        // While this canvas is open, only the dollar and gold bars of the top HUD are shown.
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideTopBarEnum(new TopPanelEnum[] { TopPanelEnum.DollarBar, TopPanelEnum.GoldBar });
    }

    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();

        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideAllTopBar(true);
    }
}
