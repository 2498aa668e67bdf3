/*
 * Shows the online-event leaderboard popup with event banners, league name and icon, and a
 * scrolling list of bots ranked by points. Start creates the working list, registers listeners,
 * fills the header, builds a points-sorted copy of the profile's bot list and hands the count to a
 * LoopListView2. Each visible row is then built on demand by OnGetItemByIndex from that sorted
 * copy through BotItemUI. Point and rocket-count events re-sort and redraw the shown rows;
 * countdown events reset the list's item count. Listeners are removed in OnDestroy.
 */
using System.Collections.Generic;
using SuperScrollView;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CalreVex;

public class OnlineEventElectricUI : BaseUI {
    [SerializeField] private LoopListView2 mLoopListView;
    [SerializeField] private Transform contenItem;
    [SerializeField] private LocalizedTextMeshProUGUI txtLeagueName;
    /// <summary>
    /// Sorted copy of the profile's bot list; index i holds the bot at place i + 1.
    /// </summary>
    private List<BotInfoOnlineEvent> itemDataListBotLogicProfile;
    [SerializeField] private Image iconLeague;
    [SerializeField] private Image bannerLeft;
    [SerializeField] private Image bannerRight;

    [SerializeField] private Sprite[] bannerSprites;

    private void Start() {
        Init();
        RegisterEventListener();
        SetImage();
        SetNameLeague();
        SortPointOfBot();
        CreateListItemBot();
    }

    private void OnDestroy() {
        RemoveEventListener();
    }

    private void RegisterEventListener() {
        EventManager.Instance.AddListener<BotChangePointEvent>(BotChangePointEventCallback);
        EventManager.Instance.AddListener<OnlineCountDownEvent>(OnlineEventCountDownCallback);
        EventManager.Instance.AddListener<NumberRocketChangeEvent>(NumberRocketChangeEventCallback);
    }

    private void RemoveEventListener() {
        EventManager.Instance.RemoveListener<BotChangePointEvent>(BotChangePointEventCallback);
        EventManager.Instance.RemoveListener<OnlineCountDownEvent>(OnlineEventCountDownCallback);
        EventManager.Instance.RemoveListener<NumberRocketChangeEvent>(NumberRocketChangeEventCallback);
    }

    private void SetImage() {
        bannerRight.sprite = bannerLeft.sprite = 
            SerializedSingleton<GameManager>.Instance.onlineEventConfig.bannerSpriteDict[SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventType];
    }

    /// <summary>
    /// The row count comes from the profile list, which the sorted copy mirrors in length.
    /// </summary>
    private void CreateListItemBot() {
        int itemCount = SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.BotLogicProfile
            .BotListLogicProfile.Count;
        mLoopListView.InitListView(itemCount, OnGetItemByIndex, null);
    }

    /// <summary>
    /// Index is the zero-based place; out-of-range indexes get no row. Both BotItemUI setters
    /// receive the same index.
    /// </summary>
    private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index) {
        int itemCountBotLogicProfile = itemDataListBotLogicProfile.Count;
        if (index < 0 || index >= itemCountBotLogicProfile) {
            return null;
        }

        BotInfoOnlineEvent itemData = GetItemDataByIndexOfBotLogicProfile(index);
        if (itemData == null) {
            return null;
        }

        // "ItemBot" is the prefab name the list view creates or reuses the row from.
        LoopListViewItem2 item = listView.NewListViewItem("ItemBot");
        BotItemUI variableStatus = item.GetComponent<BotItemUI>();

        variableStatus.SetItemData(itemData, index);
        variableStatus.SetPlace(index);

        return item;
    }

    private BotInfoOnlineEvent GetItemDataByIndexOfBotLogicProfile(int index) {
        if (index < 0 || index >= itemDataListBotLogicProfile.Count) {
            return null;
        }

        return itemDataListBotLogicProfile[index];
    }

    private void SetNameLeague()
    {
        // LeagueId is one-based and fireworkShowInfos is zero-based, hence the minus one.
        int indexLeagueId = SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.BotLogicProfile.LeagueId - 1;
        string valueName =  SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventDataScripable.fireworkShowInfos[indexLeagueId].Name;
        // The config name is assigned as a localization key, not as display text.
        txtLeagueName.Key = valueName;
    }

    private void BotChangePointEventCallback(BotChangePointEvent e) {
        SortPointOfBot();
    }

    private void Init() {
        itemDataListBotLogicProfile = new List<BotInfoOnlineEvent>();
    }

    private void NumberRocketChangeEventCallback(NumberRocketChangeEvent e) {
        SortPointOfBot();
    }

    /// <summary>
    /// Re-reads the profile bot count so the list follows any change in the number of bots.
    /// </summary>
    private void OnlineEventCountDownCallback(OnlineCountDownEvent e) {
        int itemCount = SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.BotLogicProfile
            .BotListLogicProfile.Count;
        mLoopListView.SetListItemCount(itemCount, true);
    }

    /// <summary>
    /// Rebuilds the copy from the profile without reordering the profile list itself. The nested
    /// loop swaps any later bot with more points into slot i, giving a descending order. For
    /// example, [5, 9, 7] becomes [9, 5, 7] and then [9, 7, 5]. Shown rows are redrawn afterwards.
    /// </summary>
    private void SortPointOfBot() {
        itemDataListBotLogicProfile.Clear();

        List<BotInfoOnlineEvent> botListLogicProfile = SerializedSingleton<GameManager>.Instance.PlayerProfile
            .OnlineEventsProfile.BotLogicProfile.BotListLogicProfile;
        int botCount = botListLogicProfile.Count;
        
        for (int i = 0; i < botCount; i++) {
            itemDataListBotLogicProfile.Add(botListLogicProfile[i]);
        }

        for (int i = 0; i < botCount - 1; i++) {
            for (int j = i + 1; j < botCount; j++) {
                if (itemDataListBotLogicProfile[i].CurrentPoint < itemDataListBotLogicProfile[j].CurrentPoint) {
                    BotInfoOnlineEvent temp = itemDataListBotLogicProfile[i];
                    itemDataListBotLogicProfile[i] = itemDataListBotLogicProfile[j];
                    itemDataListBotLogicProfile[j] = temp;
                }
            }
        }

        mLoopListView.RefreshAllShownItem();
    }
    
    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();

        SetLeagueIcon();
    }

    /// <summary>
    /// leagueIconList is indexed by the one-based leagueId directly, unlike the fireworkShowInfos
    /// lookups.
    /// </summary>
    private void SetLeagueIcon()
    {
        int leagueId = SerializedSingleton<GameManager>.Instance.PlayerProfile.OnlineEventsProfile.BotLogicProfile.LeagueId;
        iconLeague.sprite = SerializedSingleton<GameManager>.Instance.onlineEventConfig.leagueIconList[leagueId];
    }
}
