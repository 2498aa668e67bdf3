// Scene 3 (MainMenu), the room and decor hub: the menu panels, the camera and the room's up/down swipes, the rooms
// with their decor slots laid out from the room and slot data, the item selection and quest rows, the guests' paths
// and prefabs, the guest collection's rows, the level-up popup's places, the video decor popup's buttons, the guest
// info panel's close; and the effects GameManager's pooler holds from scene 1 on.
using System;
using System.Collections.Generic;
using System.Linq;
using CalreVex;
using DoozyUI;
using Lean.Touch;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static void RoomHub()
    {
        MainCamera();
        var ui = Add<MainMenuUIController>("MainMenuUIController")
            .Set("decorRenderTexture", new RenderTexture(Screen.width, Screen.height, 24));
        foreach (var f in typeof(MainMenuUIController).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
            if (f.Name.StartsWith("Pref_"))
            {
                f.SetValue(ui, Prefab(f.FieldType, f.Name.Substring(5)));
                if (f.GetValue(ui) is BaseUI popup && popup.UiElement != null) popup.UiElement.startHidden = true;
            }
        LevelUpSlots(Get<PopupPlayerLevelInfo>(ui, "Pref_popupPlayerLevelInfo"));
        TalkPanel(Get<TalkQuestPanel>(ui, "Pref_talkQuestUIPanel"));
        var guestShow = Get<GuestBeginShow>(ui, "Pref_guestBeginShow"); // its intro is localized into the typed text
        Get<Polyglot.LocalizedTextMeshProUGUI>(guestShow, "textLocal").Set("text", Get<TMPro.TextMeshProUGUI>(guestShow, "textInfo"));
        GuestpediaRows(Get<GuestpediaUICanvas>(ui, "Pref_guestpediaUICanvas"));
        var video = Get<DecorPopupUI>(ui, "Pref_decorPopupUI"); // the video decor's offer: its buttons
        EngineHost.MakeAsset(() =>
        {
            TapTarget(video, "btnYes", video.ClickBtnYes, "btnYes");
            TapTarget(video, "btnWatchVideo", video.ClickBtnWathVideo, "btnWatchVideo");
            TapTarget(video, "close", video.ClickBtnClose, "decorPopupClose");
            var guestInfo = Get<GuestpediaInfoUICanvas>(ui, "Pref_guestpediaInfoUICanvas"); // a guest's info panel: its close
            TapTarget(guestInfo, "close", BackAction(guestInfo), "guestInfoClose");
            return 0;
        });
        foreach (var f in new[] { "decorItemSelectionUI", "rightMainUI", "bottomMainUI", "progressHoldDecorUI", "questPanelUI", "taskPanelUI",
                     "playerHudPanel", "popupOnlineEventCompletePanel", "popupNotificationUI", "backToHomeDecorUI" })
            Own(ui, f);
        Own(ui.RightMainUI, "slideMenuRightPanel");
        foreach (var f in new[] { "milestone", "giftsOpenAnim", "giftsPopupAnim", "aninTransform", "aninCanvas" })
            Many(ui.TaskPanelUI, f, 3);
        Many(ui.PlayerHudPanel, "hidePos", 5);
        Many(ui.PlayerHudPanel, "showPos", 5);
        ItemSelection(ui.DecorItemSelectionPanel);
        QuestRows(ui.QuestPanelUI);
        NotificationPopup(ui.PopupNotificationUI);
        EngineHost.FillBlanks(ui.gameObject);
        InsidePanel(ui.DecorItemSelectionPanel);
        // the panels and popups of the scene that start hidden
        foreach (var (owner, f) in new (Component, string)[] { (ui, "dontClickPanel"), (ui, "questPanel"), (ui, "notificationStar"),
                     (ui.DecorItemSelectionPanel, "uiPanel"), (ui.PopupOnlineEventCompletePanel, "uIElement"),
                     (ui.ProgressHoldDecorUI, "uIElement"), (ui.BackToHomeModeUI, "uIElement") })
            Get<UIElement>(owner, f).startHidden = true;
        var preBattle = Get<UIElement>(ui, "preStartPanel");
        preBattle.elementName = "PreBattlePanel";
        preBattle.elementCategory = "Match3";
        preBattle.gameObject.SetActive(false);
        var task = Get<Transform>(ui.BottomMainUI, "btnTask").gameObject.AddComponent<Button>().onClick;
        task.AddListener(ui.BottomMainUI.BtnTaskClick);
        task.AddListener(ui.TaskPanelUI.ShowToDoSub);

        // The camera's follow point (the virtual camera follows it), kept within the rooms' positions.
        var cam = Add<CameraController>("CameraController");
        var point = Add<Transform>("fingerPoint", cam.transform);
        var vcam = Add<Cinemachine.CinemachineVirtualCamera>("virtualCamera", cam.transform);
        vcam.Follow = point;
        var infos = GameManager.Instance.RoomData.roomInfos;
        cam.Set("virtualCamera", vcam).Set("fingerPoint", point)
            .Set("fingerClampMin", new Vector2(infos.Min(r => r.PosX), infos.Min(r => r.PosY)))
            .Set("fingerClampMax", new Vector2(infos.Max(r => r.PosX), infos.Max(r => r.PosY)));
        EngineHost.FillBlanks(cam.gameObject);
        var decor = Add<DecorationController>("DecorationController").Set("cameraController", cam);
        Own(decor, "pointerHandDecor");
        EngineHost.FillBlanks(decor.gameObject);
        var input = Add<DecorInputController>("DecorInputController").Set("cameraController", cam);
        input.DecorCamera = input.UiCamera = Camera.main;
        input.MinimumAge = 1f;
        input.MaximumMovement = 20f;
        EngineHost.FillBlanks(input.gameObject);
        // The room's up and down swipes, wired in the scene to the input's handlers (private, as the scene allows).
        foreach (var (angle, handler) in new[] { (0f, "FocusRoomUp"), (180f, "FocusRoomDown") })
        {
            var swipe = input.gameObject.AddComponent<LeanFingerSwipe>();
            swipe.CheckAngle = true;
            swipe.Angle = angle;
            swipe.OnSwipe.AddListener((UnityAction<LeanFinger>)Delegate.CreateDelegate(typeof(UnityAction<LeanFinger>), input, handler));
        }

        var gm = GameManager.Instance;
        var rooms = new List<RoomGuestController>();
        foreach (var info in gm.RoomData.roomInfos)
        {
            var room = Add<DecorationRoom>("Room_" + info.Id).Set("roomIndex", info.Id);
            room.id = info.Id;
            room.transform.position = new Vector3(info.PosX, info.PosY, 0);
            foreach (var s in gm.roomDecorSlotData.roomDecorSlotInfos)
                if (s.RoomId == info.Id) Slot(room, s, gm.DecorSlotData.decorSlotInfos[s.DecorSlotType - 1]);
            rooms.Add(GuestPaths(room));
            EngineHost.FillBlanks(room.gameObject);
        }
        Add<GuestManager>("GuestManager").Set("roomControllerDict", rooms);
        GuestPrefabs(gm.GuestPooler);
        GuestRewards();
    }

    /// <summary>The side panel of VIP guests' rewards: three rows, each its own UIElement (a taken reward's hide hides
    /// the row), each guest picture a button (guestReward0 ...) that takes the reward; a row's hide end records it (not
    /// the pooled rows' first hide). The rows come first, so that their Start runs before the panel's hides them.</summary>
    static void GuestRewards()
    {
        var go = new GameObject("GuestEffectUIPanel");
        var rows = new List<GuestEffectRewardItemUI>();
        for (int i = 0; i < 3; i++)
        {
            var row = Add<GuestEffectRewardItemUI>("effectRewardItemList" + i, go.transform);
            row.gameObject.AddComponent<RectTransform>();
            var e = row.gameObject.AddComponent<UIElement>();
            row.Set("uiElement", e);
            EngineHost.FillBlanks(row.gameObject);
            var pic = Get<Image>(row, "guestImg");
            pic.name = "guestReward" + i;
            pic.gameObject.AddComponent<Button>().onClick.AddListener(row.ReceiveReward);
            e.OnOutAnimationsFinish.AddListener(() => { if (row.GuestInfo != null) row.OnFinishHiding(); });
            rows.Add(row);
        }
        go.AddComponent<GuestEffectUIPanel>().Set("displayedItemMax", 3).Set("effectRewardItemList", rows).Set("itemUIPrefab", rows[0]);
        EngineHost.FillBlanks(go);
    }

    /// <summary>The not-enough-resources popup (room and match-3 alike): its text keys by kind, its blanks, its content
    /// inside its UIElement, hidden until shown.</summary>
    internal static PopupNotificationUI NotificationPopup(PopupNotificationUI note)
    {
        foreach (var f in new[] { "titlePopup", "contentPopup", "buttonTextDict" })
        {
            var d = new Dictionary<NotificationPopup, string>();
            foreach (NotificationPopup k in Enum.GetValues(typeof(NotificationPopup))) d[k] = $"T_NOTI_{f}_{k}";
            note.Set(f, d);
        }
        EngineHost.FillBlanks(note.gameObject);
        InsidePanel(note);
        Get<UIElement>(note, "uiPanel").startHidden = true;
        return note;
    }

    /// <summary>A panel's content sits inside its UIElement: hidden, its rows and buttons are neither seen nor tapped.</summary>
    static void InsidePanel(Component owner)
    {
        var panel = Get<UIElement>(owner, "uiPanel").transform;
        foreach (Transform c in owner.transform) if (c != panel) c.SetParent(panel, false);
    }

    /// <summary>A room's guest walks: an entrance on the left, an exit on the right, and a 3 by 2 grid of path nodes.</summary>
    static RoomGuestController GuestPaths(DecorationRoom room)
    {
        var guests = Add<RoomGuestController>("RoomGuestController", room.transform);
        Many(guests, "entrances", 1);
        Many(guests, "exits", 1);
        guests.Entrances[0].localPosition = new Vector3(-8, -4);
        guests.Exits[0].localPosition = new Vector3(8, -4);
        var graph = guests.gameObject.AddComponent<com.my.AStarPathfinding.Graph>();
        for (int y = 0; y < 2; y++)
            for (int x = 0; x < 3; x++)
            {
                graph.AddNewNode(room.transform.position + new Vector3(-6 + 6 * x, -4 + 2 * y));
                int i = graph.nodeList.Count - 1;
                if (x > 0) graph.CreateEdge(graph.nodeList[i - 1], graph.nodeList[i]);
                if (y > 0) graph.CreateEdge(graph.nodeList[i - 3], graph.nodeList[i]);
            }
        graph.AutoCalculateCost(true);
        guests.Set("pathGraph", graph);
        return guests;
    }

    /// <summary>One prefab per guest in the guest data, in the guest pooler (the asset has none).</summary>
    static void GuestPrefabs(GuestPooler pooler)
    {
        if (Get<GameObject[]>(pooler, "guestList").Length > 0) return;
        pooler.Set("guestList", GameManager.Instance.GuestData.guestInfos.ConvertAll(info => EngineHost.MakeAsset(() =>
        {
            var guest = new GameObject("Guest_" + info.Id).AddComponent<GuestAIController>();
            guest.guestInfo = info;
            var anim = Add<SkeletonAnimation>("skeletonAnimation", guest.transform);
            anim.skeletonDataAsset = Art<SkeletonDataAsset>("guest/Guest_SkeletonData");
            guest.Set("skeletonAnimation", anim);
            EngineHost.FillBlanks(guest.gameObject);
            return guest.gameObject;
        })).ToArray());
    }

    /// <summary>A decor slot as the room layout places it: on the Decor layer, tagged DecorItem, its box the slot size.</summary>
    static void Slot(DecorationRoom room, RoomDecorSlotInfo info, DecorSlotInfo type)
    {
        var slot = Add<DecorationSlot>("Slot_" + info.Id, room.transform)
            .Set("roomSlotInfo", info).Set("slotTypeInfo", type)
            .Set("defaultMaterial", Art<Material>("decor_default")).Set("diffuseFlashMaterial", Art<Material>("decor_flash"));
        slot.gameObject.layer = UnityConstants.Layers.Decor;
        slot.gameObject.tag = "DecorItem";
        slot.transform.localPosition = new Vector3(info.PosX, info.PosY, 0);
        slot.Collider = slot.gameObject.AddComponent<BoxCollider2D>();
        slot.Collider.size = new Vector2(type.Width, type.Height);
        EngineHost.FillBlanks(slot.gameObject);
        slot.SpriteRender.sprite = info.DefaultImage;
    }

    /// <summary>The level-up popup's two decor and two reward places (its prefab is made once, as an asset).</summary>
    static void LevelUpSlots(PopupPlayerLevelInfo popup)
    {
        if (Get<GameObject[]>(popup, "decorObj").Length > 0) return;
        EngineHost.MakeAsset(() =>
        {
            foreach (var f in new[] { "decorObj", "decorImage", "borderVip", "rewardObj", "rewardImage", "valueReward", "lock_rewardObj", "lock_rewardImage", "lock_valueReward" })
            {
                var t = Field(popup.GetType(), f).FieldType.GetElementType();
                var a = Array.CreateInstance(t, 2);
                for (int i = 0; i < 2; i++)
                {
                    var go = new GameObject(f + i);
                    go.transform.SetParent(popup.transform, false);
                    a.SetValue(t == typeof(GameObject) ? go : go.AddComponent(t), i);
                }
                popup.Set(f, a);
            }
            return popup;
        });
    }

    /// <summary>The talk quest panel's icon sprites and blur; its in animation places the characters, its end spawns them.</summary>
    static void TalkPanel(TalkQuestPanel panel)
    {
        if (Get<Sprite[]>(panel, "conversionSprites").Length > 0) return;
        panel.Set("conversionSprites", new[] { Art<Sprite>("talk_icon"), Art<Sprite>("talk_icon_user"), Art<Sprite>("talk_icon_other") })
            .Set("blurMaterial", Art<Material>("talk_blur"));
        panel.UiElement.OnInAnimationsStart.AddListener(panel.SetPositionLeftRightCharacterInit);
        panel.UiElement.OnInAnimationsFinish.AddListener(panel.SpawnCharacterInit);
    }

    /// <summary>The characters the talk quest data names ("story/Mia" ...): registered before the boot loads it.</summary>
    static void TalkCharacters()
    {
        foreach (var name in new[] { "Mia", "Leo" })
            EngineHost.RegisterAsset("story/" + name, () =>
            {
                var c = Add<CharacterMotion>(name);
                Add<SkeletonAnimation>("spine", c.transform).skeletonDataAsset = Art<SkeletonDataAsset>("story/" + name + "_SkeletonData");
                EngineHost.FillBlanks(c.gameObject);
                return c.gameObject;
            });
    }

    /// <summary>The guest collection's list row ("PrefabGuest"): a team card with three guest places (guest0 ...) that
    /// fill the guest's info panel and show it, not interactable until SetInfo fills them, and its claim button
    /// (btnClaim).</summary>
    static void GuestpediaRows(GuestpediaUICanvas pedia)
    {
        var list = Get<SuperScrollView.LoopListView2>(pedia, "mLoopListView");
        if (list.ItemPrefabDataList.Count > 0) return;
        list.ItemPrefabDataList.Add(new SuperScrollView.ItemPrefabConfData { mItemPrefab = EngineHost.MakeAsset(() =>
        {
            var card = Add<GuestpediaCollectionUI>("PrefabGuest");
            card.gameObject.AddComponent<SuperScrollView.LoopListViewItem2>();
            card.gameObject.AddComponent<CanvasGroup>();
            Many(card, "prefabsItems", 3);
            EngineHost.FillBlanks(card.gameObject);
            foreach (var item in Get<GuestpediaItemsUI[]>(card, "prefabsItems"))
            {
                EngineHost.FillBlanks(item.gameObject);
                var bg = Get<Button>(item, "bg");
                bg.name = "guest" + item.name.Substring("prefabsItems".Length);
                bg.interactable = false; // a place SetInfo never fills (the team has fewer guests) can't be tapped
                bg.onClick.AddListener(item.ShowItemInfo);
                bg.onClick.AddListener(() => MainMenuUIController.Instance.GuestpediaInfoUICanvas.UiElement.Show(false));
            }
            Get<Button>(card, "btnClaim").onClick.AddListener(card.Claim);
            return card.gameObject;
        }) });
    }

    /// <summary>Item rows of the selection panel: each row's toggle (named item0, item1 ...) previews its item; the use
    /// button confirms, as wired in the scene.</summary>
    static void ItemSelection(DecorItemSelectionUI sel)
    {
        Many(sel, "itemUIList", 3);
        EngineHost.FillBlanks(sel.gameObject);
        var group = Get<ExtensionsToggleGroup>(sel, "itemGroupToggle");
        var rows = Get<List<DecorItemUI>>(sel, "itemUIList");
        for (int i = 0; i < rows.Count; i++)
        {
            var row = rows[i];
            EngineHost.FillBlanks(row.gameObject);
            var toggle = row.SelectToggle;
            toggle.name = "item" + i;
            toggle.Group = group;
            toggle.onValueChanged.AddListener(row.OnSelect);
        }
        var chose = (ChosePanelDecor)Own(sel, "chosePanelDecor");
        chose.Set("spButtons", new[] { Art<Sprite>("btn_buy"), Art<Sprite>("btn_use") })
            .Set("spIconSrice", new[] { Art<Sprite>("icon_dollar"), Art<Sprite>("icon_gold"), Art<Sprite>("icon_video"), Art<Sprite>("icon_silver") });
        EngineHost.FillBlanks(chose.gameObject);
        Get<UIButton>(sel, "useButton").OnClick.AddListener(sel.OnItemSelected);
    }

    /// <summary>Quest rows; each row's "Do it" button (doQuest0, doQuest1 ...) carries out its quest.</summary>
    static void QuestRows(QuestPanelUI panel)
    {
        Many(panel, "questItemUIList", 4);
        panel.Set("questItemViewMax", 6);
        foreach (var row in Get<List<QuestItemUI>>(panel, "questItemUIList"))
        {
            row.Set("image_default", Art<Sprite>("quest_bg")).Set("image_lock", Art<Sprite>("quest_bg_lock"));
            EngineHost.FillBlanks(row.gameObject);
            var button = Get<Button>(row, "doItBut");
            button.name = "doQuest" + row.name.Substring("questItemUIList".Length);
            button.onClick.AddListener(row.DoQuest);
        }
    }

    /// <summary>The persistent GameManager's pooler (an asset the game fills in the editor), filled in scene 1 with what
    /// the scenes spawn from it: every effect (decor smoke, finish blink, firework, star and gold flights, the HUD
    /// bursts), the build timer and the worker.</summary>
    static void HubPooler(ObjectPooler pooler)
    {
        GameObject Make<T>(string name, Action<T> init = null) where T : Component => EngineHost.MakeAsset(() =>
        {
            var c = new GameObject(name).AddComponent<T>();
            init?.Invoke(c);
            EngineHost.FillBlanks(c.gameObject);
            return c.gameObject;
        });
        var effects = Get<GameObject[]>(pooler, "effectList") ?? new GameObject[0];
        var types = (EffectType[])Enum.GetValues(typeof(EffectType));
        Array.Resize(ref effects, Math.Max(effects.Length, (int)types[^1] + 1));
        foreach (var t in types)
            if (effects[(int)t] == null)
                effects[(int)t] = Make<SmokeEffect>(t.ToString(), e => e.Set("effectType", t)
                    .Set("lifeTime", t == EffectType.DecorFinishBlink || t == EffectType.PaperFirework ? 2f : 0f));
        pooler.Set("effectList", effects);
        if (Get<GameObject>(pooler, "RacedSliderTime") == null)
            pooler.Set("RacedSliderTime", Make<DecorationRaced>("RacedSliderTime"))
                .Set("WorkerEffectDecor", Make<WorkerDecorEffect>("WorkerDecor", w =>
                {
                    var anim = Add<SkeletonAnimation>("spineAnimation", w.transform);
                    anim.skeletonDataAsset = Art<SkeletonDataAsset>("roombg/Worker_SkeletonData");
                    w.Set("spineAnimation", anim);
                }));
    }
}
