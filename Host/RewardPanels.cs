// Scene 3 (MainMenu), the reward panels' part: the slide menu's entries, the daily gift, lucky wheel,
// online gift, achievement, mailbox, reward-video, level-up and reward preview prefabs' content, the daily missions tab
// of the task panel, and the star chest button.
using System;
using System.Collections.Generic;
using System.Linq;
using CalreVex;
using DoozyUI;
using I2.MiniGames;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using S = UnityConstants.Scenes;

public static partial class Scenes
{
    static partial void RewardPanels(int scene)
    {
        if (scene != S.MainMenu) return;
        var ui = UnityEngine.Object.FindObjectOfType<MainMenuUIController>();
        EngineHost.MakeAsset(() =>
        {
            RewardPopup(Get<RewardVideoPopup>(ui, "Pref_rewardVideoPopup"));
            // the level-up popup stays on when hidden too: each level-up starts its show on it
            Get<PopupPlayerLevelInfo>(ui, "Pref_popupPlayerLevelInfo").UiElement.disableWhenHidden = false;
            var preview = Get<PreviewRewardUI>(ui, "Pref_previewRewardUI"); // a gift box's rewards, a row each
            Many(preview, "previewItems", 3);
            EngineHost.FillBlanks(preview.gameObject);
            DailyGift(Get<DailyGiftUICanvas>(ui, "Pref_dailyGiftUICanvas"));
            LuckyWheel(Get<LuckyWheelUICanvas>(ui, "Pref_luckyWheelUI"));
            OnlineGift(Get<OnlineGiftUICanvas>(ui, "Pref_onlineGiftUI"));
            Achievements(Get<AchievementCanvasUI>(ui, "Pref_achievement"));
            MailBox(Get<MailBoxUI>(ui, "Pref_mailBoxUI"));
            return 0;
        });
        SlideMenu(Get<SlideMenuRightPanel>(ui.RightMainUI, "slideMenuRightPanel"));
        DailyMissions(ui.TaskPanelUI);
        // The star chest button of the left panel (LeftMainUICanvas, built by the events' part).
        Add<Button>("StarChest", ui.transform).onClick
            .AddListener(() => UnityEngine.Object.FindObjectOfType<LeftMainUICanvas>().OnClickStarChest());
    }

    /// <summary>The popup stays on when hidden: each claim restarts its coroutines on it.</summary>
    static void RewardPopup(RewardVideoPopup p)
    {
        p.UiElement.disableWhenHidden = false;
        TapTarget(p, "btnReward", p.OnTapReceived, "RewardCollect");
        TapTarget(p, "x2Reward", p.OnWatchVideoReward, "RewardX2");
    }

    static void DailyGift(DailyGiftUICanvas d)
    {
        NavName(d, "DailyPanel");
        TapTarget(d, "buttonCollect", d.GotoX2Reward, "DailyCollect");
        TapTarget(d, "btnClose", BackAction(d), "DailyClose");
        var days = Get<List<DailyGiftItemUI>>(d, "itemUIList");
        for (int i = 0; i < days.Count; i++) Get<Button>(days[i], "dailyItem").name = "day" + (i + 1);
    }

    static void LuckyWheel(LuckyWheelUICanvas w)
    {
        NavName(w, "LuckySpin", false);
        var wheel = Get<PrizeWheel>(w, "luckyWheel");
        wheel.OnFinishSpinning.AddListener(w.OnRewarded);
        var slots = new List<PrizeWheel_Reward>();
        for (int i = 0; i < GameManager.Instance.luckyWheelRewardList.luckyWheelRewardInfos.Count; i++)
            slots.Add(Add<PrizeWheel_Reward>("slot" + i, wheel.transform));
        Get<GameObject>(w, "spinText").AddComponent<RectTransform>();
        w.Set("rewardList", slots).Set("defaultImage", Art<Sprite>("wheel_spin")).Set("videoImage", Art<Sprite>("wheel_spin_video"));
        EngineHost.FillBlanks(w.gameObject);
        TapTarget(w, "spinButton", w.Spin, "WheelSpin");
        TapTarget(w, "btnTapReward", w.TabOnReceived, "WheelClaim");
        TapTarget(w, "closeButton", BackAction(w), "WheelClose");
    }

    static void OnlineGift(OnlineGiftUICanvas o)
    {
        NavName(o, "OnlineGift");
        Many(o, "itemsListUI", GameManager.Instance.OnlineGiftInfoData.onlineGiftInfos.Count);
        EngineHost.FillBlanks(o.gameObject);
        var rows = Get<OnlineGiftItemsUI[]>(o, "itemsListUI");
        for (int i = 0; i < rows.Length; i++) Get<Button>(rows[i], "claimButton").name = "onlineClaim" + i;
        TapTarget(o, "closeButton", BackAction(o), "OnlineClose");
    }

    static void Achievements(AchievementCanvasUI a)
    {
        var row = ListRow<AchievementItemsUI>("CollectionIt", r =>
        {
            r.Set("iconGift", ChildArray<Image>(r, "iconGift", 2)).Set("textGift", ChildArray<TextMeshProUGUI>(r, "textGift", 2))
                .Set("giftObj", Array.ConvertAll(ChildArray<Transform>(r, "giftObj", 2), t => t.gameObject))
                .Set("buttonCups", ChildArray<Image>(r, "cup", 3)).Set("imageCupsLocked", SpriteRow("cup_locked", 3))
                .Set("imageCups", SpriteRow("cup", 3)).Set("claimedSprite", SpriteRow("btn_claim", 2));
        });
        Get<Button>(row, "claimedButton").name = "achievementClaim";
        Get<LoopListView2>(a, "mLoopListView").ItemPrefabDataList.Add(new ItemPrefabConfData { mItemPrefab = row.gameObject });
        TapTarget(a, "closeButton", BackAction(a), "AchievementClose");
    }

    static void MailBox(MailBoxUI m)
    {
        var row = ListRow<MailBoxItem>("mail", r => { });
        Get<Button>(row, "btnClaim").name = "mailClaim";
        Get<LoopListView2>(m, "mLoopListView").ItemPrefabDataList.Add(new ItemPrefabConfData { mItemPrefab = row.gameObject });
        TapTarget(m, "closeButton", BackAction(m), "MailClose");
    }

    /// <summary>The slide-out group: its toggle, and one button per panel it opens.</summary>
    static void SlideMenu(SlideMenuRightPanel menu)
    {
        var entries = new (string, UnityAction)[] { ("BtnDailyGift", menu.ShowDailyGif), ("BtnLuckySpin", menu.ShowLuckySpin),
            ("BtnOnlineGift", menu.ShowOnlineGif), ("BtnAchievement", menu.ShowAchievementUI), ("BtnMailbox", menu.ShowMailbox),
            ("BtnGuestpedia", menu.ShowGuestpedia), ("BtnSetting", menu.ShowSetting) };
        var groups = new CanvasGroup[entries.Length];
        for (int i = 0; i < entries.Length; i++)
        {
            var b = Add<RectTransform>(entries[i].Item1, menu.activeObject.transform);
            groups[i] = b.gameObject.AddComponent<CanvasGroup>();
            b.gameObject.AddComponent<Button>().onClick.AddListener(entries[i].Item2);
        }
        menu.listObjects = groups;
        menu.btnShowMore.AddComponent<Button>().onClick.AddListener(menu.StartMoving);
    }

    /// <summary>The task panel's daily-mission tab: its tab button and the mission list (DailyMissionUI), redrawn as it shows.</summary>
    static void DailyMissions(TaskPanelUI task)
    {
        Add<Button>("BtnDailyMission", task.transform).onClick.AddListener(task.ShowDailyMission);
        var go = new GameObject("DailyMissionPanel");
        go.SetActive(false);
        go.transform.SetParent(task.transform, false);
        var e = go.AddComponent<UIElement>();
        e.elementName = "DailyMissionPanel";
        e.elementCategory = "Match3";
        var list = go.AddComponent<DailyMissionUI>();
        e.OnInAnimationsStart.AddListener(list.OnAnimationStart); // each show redraws the rows (their counts and claim)
        EngineHost.FillBlanks(go);
        var row = EngineHost.MakeAsset(() => ListRow<DailyMissionItemUI>("DailyItem", r =>
            r.Set("image_default", Art<Sprite>("mission_bg")).Set("image_lock", Art<Sprite>("mission_bg_lock"))));
        Get<Button>(row, "claimedButton").name = "missionClaim";
        Get<LoopListView2>(list, "mLoopListView").ItemPrefabDataList.Add(new ItemPrefabConfData { mItemPrefab = row.gameObject });
        go.SetActive(true);
    }

    // ---- helpers ----

    /// <summary>A list row prefab: the row script, its LoopListViewItem2, and what `fill` sets before the blanks.</summary>
    static T ListRow<T>(string name, Action<T> fill) where T : Component
    {
        var r = new GameObject(name).AddComponent<T>();
        r.gameObject.AddComponent<LoopListViewItem2>();
        fill(r);
        EngineHost.FillBlanks(r.gameObject);
        return r;
    }

    static T[] ChildArray<T>(Component owner, string name, int n) where T : Component
    {
        var a = new T[n];
        for (int i = 0; i < n; i++) a[i] = Add<T>(name + i, owner.transform);
        return a;
    }

    static Sprite[] SpriteRow(string name, int n) => Enumerable.Range(0, n).Select(i => Art<Sprite>(name + "_" + i)).ToArray();

    /// <summary>The panel's DoozyUI element under the name and category the code's navigation uses. `stayOn`: the
    /// object stays on when hidden, as the claim it hands to the reward popup completes in its listener.</summary>
    static void NavName(BaseUI p, string name, bool stayOn = true)
    {
        p.UiElement.elementName = name;
        p.UiElement.elementCategory = "Match3";
        p.UiElement.disableWhenHidden = !stayOn;
    }

    /// <summary>A back button's action: hides the panel's own element.</summary>
    static UnityAction BackAction(BaseUI p) => (p.GetComponent<HideOnClick>() ?? p.gameObject.AddComponent<HideOnClick>()).Hide;

    /// <summary>The click of the object a field names (a Button, added if the field is a bare GameObject), renamed so
    /// `tap` finds it.</summary>
    static void TapTarget(Component owner, string field, UnityAction action, string name)
    {
        object v = null;
        try { v = Field(owner.GetType(), field).GetValue(owner); } catch (MissingFieldException) { }
        var go = v as GameObject ?? (v as Component)?.gameObject ?? Add<Transform>(field, owner.transform).gameObject;
        var b = go.GetComponent<Button>() ?? go.AddComponent<Button>();
        b.onClick.AddListener(action);
        go.name = name;
    }
}
