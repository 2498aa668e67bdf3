using System.Collections;
using System.Collections.Generic;
using CalreVex;
using Sirenix.Serialization;
using UnityEngine;

/// <summary>
/// Decoration of the room scene: the rooms and their slots, the slots selected for the item panel,
/// buying and placing items, and the room quests bought with stars. Slots show their saved state
/// from Start on; DecorChangeEvent is raised half a second after a decoration change, once the
/// quest panel has seen the quest complete, so its listeners can either hand back the menu or
/// start the move to the next room.
/// </summary>
public class DecorationController : SerializedSingleton<DecorationController>
{
    /// <summary>
    /// The quest being carried out; QuestInfo.Type read as a QuestType.
    /// </summary>
    public class ActiveQuest
    {
        public QuestInfo Info { get; }
        public QuestType Type => (QuestType)Info.Type;
        public ActiveQuest(QuestInfo info) { Info = info; }
    }

    [SerializeField] private ObjectPooler pooler;
    [SerializeField] private CameraController cameraController;
    [SerializeField] private PointerHandDecor pointerHandDecor;
    /// <summary>
    /// Room id to room, as laid out by DecorLayoutLoader; when empty the rooms in the scene are
    /// taken, keyed by DecorationRoom.id.
    /// </summary>
    [OdinSerialize] private Dictionary<int, DecorationRoom> roomDict;

    private readonly CompleteQuestEvent completeQuestEvent = new CompleteQuestEvent();
    private Coroutine decorChangeRoutine;

    public ObjectPooler Pooler => pooler != null ? pooler : GameManager.Instance.Pooler;
    public CameraController CameraController => cameraController;
    public PointerHandDecor PointerHandDecor => pointerHandDecor;
    public bool IsDecorMode { get; set; }
    public List<DecorationSlot> SelectedDecorSlots { get; } = new List<DecorationSlot>(4);
    public ActiveQuest CurrentQuest { get; set; }
    public DecorChangeEvent DecorChangeEvent { get; } = new DecorChangeEvent();

    private static PlayerProfile Player => GameManager.Instance.PlayerProfile;
    private static PlayerDecorationProfile Profile => Player.DecorationProfile;

    public Dictionary<int, DecorationRoom> RoomDict
    {
        get
        {
            if (roomDict == null || roomDict.Count == 0)
                roomDict = FindRooms();
            return roomDict;
        }
    }

    private static Dictionary<int, DecorationRoom> FindRooms()
    {
        var rooms = new Dictionary<int, DecorationRoom>();
        foreach (DecorationRoom room in FindObjectsOfType<DecorationRoom>())
        {
            rooms[room.id] = room;
            if (room.DecorSlotDict == null || room.DecorSlotDict.Count == 0)
            {
                room.DecorSlotDict = new Dictionary<int, DecorationSlot>();
                foreach (DecorationSlot slot in room.GetComponentsInChildren<DecorationSlot>(true))
                    room.DecorSlotDict[slot.RoomSlotInfo.Id] = slot;
            }
        }
        return rooms;
    }

    private void Start()
    {
        foreach (KeyValuePair<int, DecorationRoom> room in RoomDict)
        {
            if (!Profile.RoomDecorSlotDict.TryGetValue(room.Key, out Dictionary<int, PlayerDecorSlot> savedSlots))
                continue;
            foreach (KeyValuePair<int, DecorationSlot> slot in room.Value.DecorSlotDict)
            {
                if (savedSlots.TryGetValue(slot.Key, out PlayerDecorSlot saved))
                    slot.Value.Init(saved);
            }
        }
    }

    private void OnEnable()
    {
        EventManager.Instance.AddListener<PlayerLevelChangeEvent>(OnPlayerLevelChanged);
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<PlayerLevelChangeEvent>(OnPlayerLevelChanged);
    }

    public void PreviewSelectedSlot(int itemId)
    {
        foreach (DecorationSlot slot in SelectedDecorSlots)
            slot.PreviewItem(itemId);
    }

    public void CancelPreviewSelectedSlot()
    {
        foreach (DecorationSlot slot in SelectedDecorSlots)
            slot.CancelPreview();
    }

    /// <summary>
    /// Pays quantity copies in the item's currency and adds them to the player's items. Video items
    /// are not paid: enough watched videos unlock them. Without enough money the matching
    /// notification is shown and false returned.
    /// </summary>
    public bool BuyDecorItem(int itemId, int quantity)
    {
        if (!Profile.DecorItemDict.TryGetValue(itemId, out PlayerDecorItem item))
            return false;
        int price = item.GetPrice() * quantity;
        bool paid;
        switch (item.MoneyType)
        {
            case MoneyType.Gold:
                paid = Player.AddGold(-price);
                break;
            case MoneyType.Dollar:
                paid = Player.AddDollar(-price);
                break;
            case MoneyType.Video:
                paid = (int)Player.WatchedVideos >= price;
                break;
            case MoneyType.HalloweenSilver:
                paid = Player.DecorHalloweenEventProfile.HalloweenSilver >= price;
                if (paid)
                    Player.DecorHalloweenEventProfile.AddHalloweenSilver(-price);
                break;
            default:
                paid = true;
                break;
        }
        if (!paid)
        {
            ShowNotEnoughMoney(item.MoneyType);
            return false;
        }
        return Profile.AddDecorItem(itemId, quantity);
    }

    private static void ShowNotEnoughMoney(MoneyType moneyType)
    {
        MainMenuUIController menu = Singleton<MainMenuUIController>.Instance;
        switch (moneyType)
        {
            case MoneyType.Gold:
                menu.PopupNotificationUI.ShowPanel(NotificationPopup.Gold, menu.PlayerHudPanel.ShowShop, menu.ShowLeftRightBottomPanel);
                break;
            case MoneyType.Dollar:
                menu.PopupNotificationUI.ShowPanel(NotificationPopup.Dollar, menu.PlayerHudPanel.ShowShop, menu.ShowLeftRightBottomPanel);
                break;
            case MoneyType.Video:
                menu.PopupNotificationUI.ShowPanel(NotificationPopup.Video, null, menu.ShowLeftRightBottomPanel);
                break;
            case MoneyType.HalloweenSilver:
                menu.PopupNotificationUI.ShowPanel(NotificationPopup.Silver,
                    () => DoozyUI.UIManager.ShowUiElement("PreBattlePanel", "Match3"), menu.ShowLeftRightBottomPanel);
                break;
        }
    }

    /// <summary>
    /// Places one copy of the item in every selected slot. With isBuy the copy is built over the
    /// item's CompleteTime (Raced), otherwise it appears at once. When at least one slot took the
    /// item the result is Success or Raced, else the first slot's failure.
    /// </summary>
    public DecorateResult DecorateSlot(int itemId, bool isBuy)
    {
        DecorateResult failure = DecorateResult.FailNoSlot;
        bool placed = false, raced = false;
        foreach (DecorationSlot slot in SelectedDecorSlots)
        {
            RoomDecorSlotInfo info = slot.RoomSlotInfo;
            PlayerDecorSlot saved = Profile.RoomDecorSlotDict[info.RoomId][info.Id];
            DecorateResult result = Profile.DecorateSlot(info.RoomId, info.Id, saved.CurItemId, itemId, isBuy);
            if ((result == DecorateResult.Success || result == DecorateResult.Raced) && saved.CurItemId == itemId)
            {
                placed = true;
                raced |= result == DecorateResult.Raced;
                slot.ChangeDecorItem(itemId);
            }
            else if (failure == DecorateResult.FailNoSlot)
            {
                failure = result;
            }
        }
        if (!placed)
            return failure;
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.Decor1);
        return raced ? DecorateResult.Raced : DecorateResult.Success;
    }

    /// <summary>
    /// Called by a slot when its change starts and when its item is done; the calls within half a
    /// second make one DecorChangeEvent.
    /// </summary>
    public void ChangeDecorComplete(bool isChangeDecor)
    {
        DecorChangeEvent.IsChangeDecor = isChangeDecor;
        if (decorChangeRoutine == null)
            decorChangeRoutine = StartCoroutine(CoRaiseDecorChange());
    }

    private IEnumerator CoRaiseDecorChange()
    {
        yield return WaitUtils.Wait0p5Sec;
        decorChangeRoutine = null;
        EventManager.Instance.Raise(DecorChangeEvent);
    }

    /// <summary>
    /// A slot finished building its item: the item's guests arrive.
    /// </summary>
    public void AddDecorItemCompleted(int itemId, DecorationSlot slot)
    {
        Profile.AddGuestWithDecorBuildCompleted(itemId);
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.Decor2);
    }

    /// <summary>
    /// Spends the quest's stars, then: Clean cleans its slots, Decoration and Repair open the item
    /// panel on its slots, Conversion plays its talk, and any other quest (ChangeRoom) is done at
    /// once.
    /// </summary>
    public void DoQuest(QuestInfo questInfo)
    {
        MainMenuUIController menu = Singleton<MainMenuUIController>.Instance;
        if (!Player.AddStar(-questInfo.RequiredStar))
        {
            menu.DontClickPanel.Hide(false);
            menu.ShowLeftRightBottomPanel();
            return;
        }
        CurrentQuest = new ActiveQuest(questInfo);
        List<DecorationSlot> slots = GetQuestSlots(questInfo);
        if (RoomDict.TryGetValue(questInfo.RoomId, out DecorationRoom room))
            CameraController.FocusOn(room.transform.position);

        switch (CurrentQuest.Type)
        {
            case QuestType.Clean:
                slots.RemoveAll(s => s.DecorSlotState != DecorSlotState.Unlock);
                foreach (DecorationSlot slot in slots)
                    slot.Clean();
                StartCoroutine(CoFinishClean(slots));
                break;
            case QuestType.Decoration:
            case QuestType.Repair:
                if (slots.Count == 0)
                {
                    CheckFinishQuest();
                    break;
                }
                DecorationSlot first = slots[0];
                SelectedDecorSlots.Clear();
                SelectedDecorSlots.AddRange(slots);
                CameraController.FocusOn(first.transform.position + first.DeltaPosition);
                menu.DontClickPanel.Hide(false);
                menu.ShowDecorItemSelection(first.RoomSlotInfo.DecorSlotType,
                    Profile.RoomDecorSlotDict[questInfo.RoomId][first.RoomSlotInfo.Id].CurItemId, true, slots.Count, first);
                break;
            case QuestType.Conversion:
                menu.InstantiateTalkQuestPanel();
                menu.TalkQuestPanel.ShowTalkQuestPanel(questInfo.TalkQuestId);
                break;
            default:
                CheckFinishQuest();
                break;
        }
    }

    private List<DecorationSlot> GetQuestSlots(QuestInfo questInfo)
    {
        var slots = new List<DecorationSlot>();
        if (questInfo.RoomDecorSlots == null || !RoomDict.TryGetValue(questInfo.RoomId, out DecorationRoom room))
            return slots;
        foreach (int slotId in questInfo.RoomDecorSlots)
        {
            if (room.DecorSlotDict.TryGetValue(slotId, out DecorationSlot slot))
                slots.Add(slot);
        }
        return slots;
    }

    private IEnumerator CoFinishClean(List<DecorationSlot> slots)
    {
        yield return new WaitUntil(() => slots.TrueForAll(s => s.DecorSlotState != DecorSlotState.Unlock));
        CheckFinishQuest();
    }

    /// <summary>
    /// Completes the current quest once its work is done (slots cleaned, slots holding an item;
    /// other quests when called) and raises CompleteQuestEvent. A ChangeRoom quest that ends the
    /// room stays current until the camera has taken it on FinishQuestInRoomEvent.
    /// </summary>
    public void CheckFinishQuest()
    {
        if (CurrentQuest == null || !IsQuestWorkDone(CurrentQuest))
            return;
        QuestInfo info = CurrentQuest.Info;
        if (Profile.CurRoomQuestList.ContainsKey(info.Id))
            Profile.CompleteQuest(info.Id);
        completeQuestEvent.SubQuestId = info.Id;
        EventManager.Instance.Raise(completeQuestEvent);

        bool roomDone = true;
        foreach (PlayerSubQuestInfo quest in Profile.CurRoomQuestList.Values)
            roomDone &= quest.IsDone;
        if (CurrentQuest.Type == QuestType.ChangeRoom && roomDone && Profile.CheckRoomCount())
            return;
        CurrentQuest = null;
        ChangeDecorComplete(true);
    }

    private bool IsQuestWorkDone(ActiveQuest quest)
    {
        if (quest.Type != QuestType.Clean && quest.Type != QuestType.Decoration && quest.Type != QuestType.Repair)
            return true;
        if (quest.Info.RoomDecorSlots == null || !Profile.RoomDecorSlotDict.TryGetValue(quest.Info.RoomId, out Dictionary<int, PlayerDecorSlot> savedSlots))
            return true;
        foreach (int slotId in quest.Info.RoomDecorSlots)
        {
            if (!savedSlots.TryGetValue(slotId, out PlayerDecorSlot saved))
                continue;
            bool done = quest.Type == QuestType.Clean
                ? saved.State != DecorSlotState.Lock && saved.State != DecorSlotState.Unlock
                : saved.CurItemId > 0;
            if (!done)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Locked slots whose slot type the new level reaches are unlocked and shown.
    /// </summary>
    private void OnPlayerLevelChanged(PlayerLevelChangeEvent e)
    {
        List<DecorSlotInfo> slotTypes = GameManager.Instance.DecorSlotData.decorSlotInfos;
        foreach (DecorationRoom room in RoomDict.Values)
        {
            foreach (DecorationSlot slot in room.DecorSlotDict.Values)
            {
                RoomDecorSlotInfo info = slot.RoomSlotInfo;
                if (!Profile.RoomDecorSlotDict.TryGetValue(info.RoomId, out Dictionary<int, PlayerDecorSlot> savedSlots)
                    || !savedSlots.TryGetValue(info.Id, out PlayerDecorSlot saved)
                    || saved.State != DecorSlotState.Lock || slotTypes[info.DecorSlotType - 1].RequiredLevel > e.PlayerLevel)
                    continue;
                Profile.ChangeStateDecorSlot(info.RoomId, info.Id, DecorSlotState.Unlock);
                slot.SetSlotState(DecorSlotState.Unlock);
                slot.CancelPreview();
            }
        }
    }
}
