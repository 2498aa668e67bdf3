// Scene 3 (MainMenu), the events' part: the left-side event buttons (LeftMainUICanvas: win series, Halloween; the
// weekly league's OnlineEventUICanvas) with the panels they instantiate from prefabs, the league's end popup, and
// NotificationLocal (cancels the pending local notifications on start).
using System;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;
using S = UnityConstants.Scenes;

public static partial class Scenes
{
    static partial void EventPanels(int scene)
    {
        if (scene != S.MainMenu) return;
        var ui = UnityEngine.Object.FindObjectOfType<MainMenuUIController>();
        // Beside the left panel rather than in it: the stand-in's hidden UIElement deactivates its children, and these
        // objects' OnEnable would hide the event buttons again on each show.
        var parent = ui.transform;

        var left = UnityEngine.Object.FindObjectOfType<LeftMainUICanvas>() ?? Inactive<LeftMainUICanvas>("LeftMainUICanvas", parent);
        var series = Panel<WinSeriesEventUI>("WinSeriesEventUI", p => { Many(p, "winSeriesItemList", 6); Click(p, "btnPlay", p.GotoGamePlay); });
        left.Set("winSeriesEventUI", series).Set("rewardWinSeriesEventUI", Panel<RewardWinSeriesUI>("RewardWinSeriesUI", p =>
        {
            Many(p, "rewardItemUIList", 3);
            p.Set("listItemTrans", new System.Collections.Generic.List<GameObject> { new GameObject("item0"), new GameObject("item1"), new GameObject("item2") })
                .Set("congratulationsSprite", new[] { Art<Sprite>("congratulation_1") });
            foreach (var g in Get<System.Collections.Generic.List<GameObject>>(p, "listItemTrans")) g.transform.SetParent(p.transform, false);
            Get<Button>(p, "btnTapContinue").onClick.AddListener(p.GoToHome);
        }));
        left.Set("halloweenDecorUI", Panel<HalloweenDecorUI>("HalloweenDecorUI", p =>
        {
            Many(p, "itemUIList", 1);
            EngineHost.FillBlanks(p.gameObject);
            // the item row's toggle (selectToggle) picks the item and shows the buy panel (hidden until then), whose
            // button (useButton, named btnBuyDecor) buys it
            var row = Get<System.Collections.Generic.List<DecorItemUI>>(p, "itemUIList")[0];
            row.SelectToggle.onValueChanged.AddListener(row.OnSelectItem);
            var chose = Get<GameObject>(p, "chosePanel");
            chose.SetActive(false);
            var buy = Get<DoozyUI.UIButton>(p, "useButton");
            buy.name = "btnBuyDecor";
            buy.transform.SetParent(chose.transform, false);
            buy.OnClick.AddListener(p.OnBuyDecorItem);
            var gift = (GiftRewardUI)Own(p, "giftRewardUI");
            Many(gift, "giftsAnim", 3);
            Many(gift, "btnTapGift", 3);
            for (int i = 0; i < 3; i++) { int k = i; Get<Button[]>(gift, "btnTapGift")[i].onClick.AddListener(() => gift.TapGift(k)); }
            p.UiElement.OnInAnimationsStart.AddListener(gift.OnChangeProgress); // the bar moves (and pays) as the panel shows
            var reward = (RewardUI)Own(p, "rewardUI");
            Many(reward, "giftsOpenAnim", 3);
            Many(reward, "Items", 3);
            EngineHost.FillBlanks(reward.gameObject);
            Get<GameObject>(reward, "btnContinue").AddComponent<Button>().onClick.AddListener(reward.TapBackground);
        }));
        EngineHost.FillBlanks(left.gameObject);
        Get<GameObject>(left, "winSeriesEventObject").AddComponent<Button>().onClick.AddListener(left.ShowWinSeriesEventPanel);
        Get<GameObject>(left, "btnHalloweenEvent").AddComponent<Button>().onClick.AddListener(() => ui.HalloweenDecorUI.UiElement.Show(false));
        left.gameObject.SetActive(true);

        var online = Inactive<OnlineEventUICanvas>("OnlineEventUICanvas", parent);
        online.Set("onlineEventElectric", Panel<OnlineEventElectricUI>("OnlineEventElectricUI", p =>
        {
            var row = new GameObject("ItemBot");
            row.AddComponent<LoopListViewItem2>();
            row.AddComponent<BotItemUI>().Set("iconStars", Sprites("star", 3)).Set("imgGiftBoxs", Sprites("giftbox", 4))
                .Set("imgUpDown", Sprites("updown", 2)).Set("imgShield", Sprites("shield", 4));
            EngineHost.FillBlanks(row);
            EngineHost.FillBlanks(p.gameObject);
            Get<LoopListView2>(p, "mLoopListView").ItemPrefabDataList.Add(new ItemPrefabConfData { mItemPrefab = row });
        })).Set("onlineEventPanel", Panel<OnlineEventPanel>("OnlineEventPanel", p => Click(p, "btnRanking", p.ShowOnlineEventElectricPanel)).UiElement);
        EngineHost.FillBlanks(online.gameObject);
        Get<Button>(online, "btnOnlineEvent").onClick.AddListener(online.BtnOnlineEventClick);
        online.gameObject.SetActive(true);

        // The league's end popup (a room object): its content sits in its UIElement, hidden until shown, so that the
        // popup's own Start still runs.
        var done = ui.PopupOnlineEventCompletePanel;
        var view = done.UiElement ?? Add<DoozyUI.UIElement>("uIElement", done.transform);
        view.elementName = "PopupOnlineEventComplete";
        view.elementCategory = "Popup";
        view.OnInAnimationsStart.AddListener(done.OnInAnimationStart);
        view.OnOutAnimationsStart.AddListener(done.OnOutAnimationStart);
        done.Set("uIElement", view);
        var items = new System.Collections.Generic.List<ItemRewardOnlineEvent>();
        for (int i = 0; i < 4; i++) items.Add(Add<ItemRewardOnlineEvent>("Items" + i, view.transform));
        done.Set("Items", items);
        foreach (var c in items) EngineHost.FillBlanks(c.gameObject);
        EngineHost.FillBlanks(done.gameObject);
        Click(view, "btnClaim", done.ClaimClick);
        view.gameObject.SetActive(false);

        Add<NotificationLocal>("NotificationLocal");

        // A scene object built inactive (no OnEnable before its fields are set); SetActive(true) when done.
        static T Inactive<T>(string name, Transform parent) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        // A popup prefab (see Prefab) whose own lists and buttons `fill` sets, in asset mode.
        static T Panel<T>(string name, Action<T> fill) where T : Component
        {
            var p = (T)Prefab(typeof(T), name);
            return EngineHost.MakeAsset(() => { fill(p); EngineHost.FillBlanks(p.gameObject); return p; });
        }

        // A button child wired in the scene to the component's method.
        static void Click(Component owner, string name, UnityEngine.Events.UnityAction action) =>
            Add<Button>(name, owner.transform).onClick.AddListener(action);

        static Sprite[] Sprites(string name, int n) => Array.ConvertAll(new int[n], i => Art<Sprite>(name));
    }
}
