/*
 * Lists guest teams in a recycling scroll view with two tabs: normal (team Type 0) and VIP (Type
 * 1). LoadGuest filters GuestTeamData by type, reverses the order and hands the list to the
 * LoopListView2, which asks OnGetItemByIndex for rows; SetDataGuestByTeam fills each row and its
 * guest slots from the DecorationProfile and decides whether the team is locked. Tab presses
 * change the colors and bars at once and reload the list 0.1 seconds later. Start also counts the
 * guests still flagged new on each tab and raises a GuestpediaEvent with those counts, which
 * OnGuestpediaEvent turns into the tab bubbles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalreVex;
using Polyglot;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GuestpediaUICanvas : BaseUI
{
    [SerializeField] private GameObject bubbleVip; 
    [SerializeField] private TextMeshProUGUI countVipText;
    [SerializeField] private GameObject bubbleNormal;
    [SerializeField] private TextMeshProUGUI countNormalText;
    [SerializeField] private TextMeshProUGUI textVipColor;
    [SerializeField] private TextMeshProUGUI txtNormalColor;
    /// <summary>
    /// One event object is reused for each raise; Start creates it before OnLoadGuestNotification
    /// fills it.
    /// </summary>
    private GuestpediaEvent guestpediaEvent;
    [SerializeField] private GameObject vipGuestBar;
    [SerializeField] private GameObject guestBar;

    [SerializeField] private LoopListView2 mLoopListView;
    /// <summary>
    /// These flags record the open tab, so tapping the tab that is already open does nothing.
    /// </summary>
    private bool tabVip, tabNormal;

    private int total;
    private bool isVip;
    private List<GuestTeamInfo> guestTeam;

    private void Start()
    {
        guestpediaEvent = new GuestpediaEvent();
        int type = 0;
        LoadGuest(type, false);
        OnLoadGuestNotification();
        ChangeTextColor(false);
    }

    private void ChangeTextColor(bool isVip)
    {
        // The active tab's label gets the first color and the other label the second, and the bar
        // objects follow the same tab.
        if (isVip)
        {
            textVipColor.color = new Color32(255, 238, 86, 255);
            txtNormalColor.color = new Color32(197, 119, 13, 255);
            vipGuestBar.SetActive(true);
            guestBar.SetActive(false);
            tabVip = true;
            tabNormal = false;
        }
        else
        {
            textVipColor.color = new Color32(197, 119, 13, 255);
            txtNormalColor.color = new Color32(255, 238, 86, 255);
            vipGuestBar.SetActive(false);
            guestBar.SetActive(true);
            tabVip = false;
            tabNormal = true;
        }
    }

    public void VipGuestClick()
    {
        if (tabVip) return;
        ChangeTextColor(true);
        StartCoroutine(IeShowVipGuest());
    }

    private IEnumerator IeShowVipGuest()
    {
        // The list reload waits 0.1 s after the tab visuals change.
        yield return WaitUtils.Wait0p1Sec;
        int type = 1;
        LoadGuest(type, true);
    }

    public void NormalGuestClick()
    {
        if (tabNormal) return;
        ChangeTextColor(false);
        StartCoroutine(IeShowNormalGuest());
    }

    private IEnumerator IeShowNormalGuest()
    {
        yield return WaitUtils.Wait0p1Sec;
        int type = 0;
        LoadGuest(type, false);
    }

    private void CreateListGuestItem(bool isVip)
    {
        total = guestTeam.Count;
        // Once the view holds items, later loads only reset counts through Reload instead of
        // calling InitListView again.
        if (mLoopListView.ItemTotalCount > 0)
        {
            Reload();
            return;
        }

        mLoopListView.InitListView(total, OnGetItemByIndex);
        mLoopListView.MovePanelToItemIndex(total, 0);
    }

    private void Reload()
    {
        // Setting the count to zero before setting it to total makes the view request its rows
        // again through OnGetItemByIndex, so they show the newly loaded guestTeam.
        mLoopListView.SetListItemCount(0, false);
        mLoopListView.SetListItemCount(total, false);
        mLoopListView.MovePanelToItemIndex(total, 0);
        ExLoopListView2.OnBeginShowItem(mLoopListView, false);
    }

    private IEnumerator IeShowBegin()
    {
        yield return WaitUtils.WaitForFrame;
        ExLoopListView2.OnBeginShowItem(mLoopListView, false);
    }

    private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        // An index outside guestTeam returns null and creates no row.
        if (index < 0 || index >= guestTeam.Count)
        {
            return null;
        }

        GuestTeamInfo item = GetGuestItemsUIByIndex(index);
        if (item == null)
        {
            return null;
        }

        // Rows come from the view's pool for the prefab named PrefabGuest, and each one must carry
        // a GuestpediaCollectionUI.
        LoopListViewItem2 listItem = listView.NewListViewItem("PrefabGuest");
        GuestpediaCollectionUI itemUi = listItem.GetComponent<GuestpediaCollectionUI>();
        SetDataGuestByTeam(item, itemUi);
        return listItem;
    }

    private GuestTeamInfo GetGuestItemsUIByIndex(int index)
    {
        if (index < 0 || index >= guestTeam.Count)
        {
            return null;
        }

        return guestTeam[index];
    }

    private void LoadGuest(int type, bool _isVip)
    {
        isVip = _isVip;
        // Reverse flips the data order, so teams 1, 2, 3 of one type show as 3, 2, 1, with the
        // last match at index 0.
        guestTeam = SerializedSingleton<GameManager>.Instance.GuestTeamData.guestTeamInfos
            .Where(x => x.Type == type).Reverse().ToList();
        CreateListGuestItem(_isVip);
    }

    private void SetDataGuestByTeam(GuestTeamInfo teamInfo, GuestpediaCollectionUI group)
    {
        group.SetGuestTeam(teamInfo);
        int status = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.GuestTeamStatus
            [teamInfo.Id];
        // isLocked ends true when the team has no guests or when any guest count is below 1; an
        // empty team also forces status 0 and so shows the locked look.
        bool isLocked = false;
        List<GuestInfo> guestList = SerializedSingleton<GameManager>.Instance.ClassifiedGuestPediaInfoData.
            GuestInfoByTeam[teamInfo.Id];
        if (guestList.Count == 0)
        {
            isLocked = true;
            status = 0;
        }
        else
        {
            for (int i = 0; i < guestList.Count; i++)
            {
                GuestInfo guestInfo = guestList[i];
                if (guestInfo != null)
                {
                    int guestCount=SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.
                        GuestCount[guestInfo.Id];
                    GuestEffectInfo guestEffectInfo =
                        SerializedSingleton<GameManager>.Instance.ClassifiedGuestPediaInfoData.
                            GuestEffectByGuest[guestInfo.Id];
                    // The byte cast matches the key used by GuestpediaInfoUICanvas.Show when it
                    // clears this status.
                    byte statusItem = SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.
                        NewGuestpedia[(byte)guestInfo.Id];
                    // Slot i of the row shows guest i of the team, so a team may hold no more
                    // guests than PrefabsItems has slots.
                    group.PrefabsItems[i].SetInfo(guestInfo, guestEffectInfo, guestCount,statusItem,isVip);
                    group.PrefabsItems[i].SetRoot(this);
                    if (guestCount < 1)
                    {
                        isLocked = true;
                    }
                }
            }
        }
        group.SetGuestTeamStatus(status, isLocked);
    }

    private void OnEnable()
    {
        EventManager.Instance.AddListener<GuestpediaEvent>(OnGuestpediaEvent);
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<GuestpediaEvent>(OnGuestpediaEvent);
    }

    private void OnLoadGuestNotification()
    {
        int normalCount = 0;
        int vipCount = 0;
        int typeVip = 1;
        // These are the ids of Type 1 guests; any NewGuestpedia entry outside this set counts
        // toward the normal tab.
        IEnumerable<int> vipGuest = SerializedSingleton<GameManager>.Instance.GuestData.guestInfos.
           Where(x => x.Type == typeVip).Select(v => v.Id);

        foreach (var item in SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.NewGuestpedia)
        {
            if (vipGuest.Contains(item.Key))
            {
                // Only entries whose value is exactly 1 count as new; for example, VIP values 1,
                // 0, 1 give a VIP count of 2.
                vipCount = item.Value == 1 ? vipCount +1 : vipCount;
            }
            else
            {
                normalCount = item.Value == 1 ? normalCount + 1 : normalCount;
            }
        }

        countVipText.text = vipCount.ToString();
        countNormalText.text = normalCount.ToString();
        bubbleNormal.SetActive(normalCount>0);
        bubbleVip.SetActive(vipCount>0);
        guestpediaEvent.VipCount = vipCount;
        guestpediaEvent.NormalCount = normalCount;
        // Raising the event passes the same counts to every GuestpediaEvent listener.
        EventManager.Instance.Raise(guestpediaEvent);
    }

    private void OnGuestpediaEvent(GuestpediaEvent guestpediaEvent)
    {
        countVipText.text = guestpediaEvent.VipCount.ToString();
        countNormalText.text = guestpediaEvent.NormalCount.ToString();
        countVipText.text = guestpediaEvent.VipCount.ToString();
        countNormalText.text = guestpediaEvent.NormalCount.ToString();
        bubbleNormal.SetActive(guestpediaEvent.NormalCount > 0);
        bubbleVip.SetActive(guestpediaEvent.VipCount > 0);
    }

    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        ExLoopListView2.OnBeginShowItem(mLoopListView, false);
        // While the canvas is open, only the dollar bar shows in the top HUD; OnOutAnimationStart
        // shows all the bars again.
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideTopBarEnum(new TopPanelEnum[]
        { TopPanelEnum.DollarBar});
    }

    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideAllTopBar(true);
    }
}
