/*
 * Builds and keeps the list of quest rows for the current decoration room. GetQuestList groups the
 * profile's room quests by QuestId. RefreshItemList and UpdateItemList then lay each group into
 * pooled QuestItemUI rows: a title plus one row per sub-step for groups of several sub-quests, or
 * a single row otherwise. The pool grows by cloning its first row and hides whatever is left over.
 * When a CompleteQuestEvent arrives, the panel waits briefly, drops finished groups and, once none
 * remain, moves to the next room and rebuilds.
 */
using System.Collections.Generic;
using CalreVex;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.Utilities;
using System.Collections;

public class QuestPanelUI : MonoBehaviour
{
    /// <summary>
    /// Row pool; entry 0 is the template for clones and the source of the base row size, so the
    /// list must never be empty.
    /// </summary>
    [SerializeField] private List<QuestItemUI> questItemUIList;
    /// <summary>
    /// Cap on the number of sub-quests shown, summed over groups.
    /// </summary>
    [SerializeField] private int questItemViewMax;
    [SerializeField] private ScrollRect scrollView;

    private int curQuestRoomId;
    /// <summary>
    /// Holds the same list objects as curRoomQuestDataList, keyed by QuestId.
    /// </summary>
    private Dictionary<int, List<PlayerSubQuestInfo>> curRoomQuestDataDict;
    private List<List<PlayerSubQuestInfo>> curRoomQuestDataList;
    private FinishQuestInRoomEvent finishQuestEvent;
    private Vector2 vtPostionQuestItem = new Vector2(-0f, 0);
    private bool isFinishRoomQuest = false;
    /// <summary>
    /// Vertical spacing between rows, also used to size the scroll content.
    /// </summary>
    private float yDelta = 98;
    private WaitForSeconds waitUpdateUI;

    /// <summary>
    /// Reused event that reports how many rows are shown.
    /// </summary>
    private DailyToDoQuestvent doQuestvent;
    public bool IsFinishRoomQuest { get => isFinishRoomQuest; set => isFinishRoomQuest = value; }

    /// <summary>
    /// The events are created before RefreshItemList because it raises doQuestvent. The content
    /// size is captured afterwards so SetSizeQuestItemBar can change only its height.
    /// </summary>
    private void Start()
    {
        waitUpdateUI = WaitUtils.Wait0p3Sec;
        finishQuestEvent = new FinishQuestInRoomEvent();
        doQuestvent = new DailyToDoQuestvent();
        curQuestRoomId = (int)SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.CurQuestRoomId;
        GetQuestList();
        RefreshItemList();
        SetPositionQuestItem();

        vtSizeContentScrollView = scrollView.content.sizeDelta;
    }

    /// <summary>
    /// Stacks rows downward from the top: y 0, -98, -196 with the default spacing.
    /// </summary>
    private void SetPositionQuestItem()
    {
        if (questItemUIList == null)
            return;

        int count = questItemUIList.Count;
        float startY = 0;

        for (int i = 0; i < count; i++)
        {
            vtPostionQuestItem = questItemUIList[i].getRectTransform.anchoredPosition;
            vtPostionQuestItem.y = startY;
            questItemUIList[i].getRectTransform.anchoredPosition = vtPostionQuestItem;
            startY -= yDelta;
        }
    }

    public void SetPositionInitScroll()
    {
        scrollView.content.anchoredPosition = Vector2.zero;
    }

    Vector2 vtSizeContentScrollView = Vector2Utils.Zero;

    /// <summary>
    /// Completion events are only handled while the panel is enabled.
    /// </summary>
    private void OnEnable()
    {
        EventManager.Instance.AddListener<CompleteQuestEvent>(OnQuestCompleted);
    }
    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<CompleteQuestEvent>(OnQuestCompleted);
    }

    private void OnQuestCompleted(CompleteQuestEvent eventData)
    {
        StartCoroutine(IeUpdateUI());
    }

    /// <summary>
    /// Waits waitUpdateUI before rebuilding the rows.
    /// </summary>
    IEnumerator IeUpdateUI()
    {
        yield return waitUpdateUI;
        RemoveQuestItemAndUpdateUI();
    }

    /// <summary>
    /// Relies on entries of one quest being adjacent in CurRoomQuestList, because a group is closed
    /// whenever QuestId changes. For ids 1,1,2 the group [1,1] is added when the first 2 is met,
    /// unless all its sub-quests are done, and the last group is added after the loop.
    /// </summary>
    private void GetQuestList()
    {
        int curSubQuestId = 0;
        curRoomQuestDataDict = new Dictionary<int, List<PlayerSubQuestInfo>>(15);
        curRoomQuestDataList = new List<List<PlayerSubQuestInfo>>(15);
        List<PlayerSubQuestInfo> subQuestList = new List<PlayerSubQuestInfo>(3);

        foreach (var item in SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.CurRoomQuestList)
        {
            if (item.Value.Info.QuestId != curSubQuestId)
            {
                if (curSubQuestId > 0 && GetQuestProgress(subQuestList) < 1)
                {
                    curRoomQuestDataList.Add(subQuestList);
                    curRoomQuestDataDict.Add(curSubQuestId, subQuestList);
                }

                curSubQuestId = item.Value.Info.QuestId;
                subQuestList = new List<PlayerSubQuestInfo>(3);
            }

            subQuestList.Add(item.Value);
        }

        if (subQuestList.Count > 0)
        {
            subQuestList.Sort((a, b) => a.Info.SubQuestId.CompareTo(b.Info.SubQuestId));
            curRoomQuestDataList.Add(subQuestList);
            curRoomQuestDataDict.Add(curSubQuestId, subQuestList);
        }
    }

    /// <summary>
    /// Fraction of sub-quests done, e.g. 2 of 3 gives about 0.667. A null list counts as complete.
    /// </summary>
    private float GetQuestProgress(List<PlayerSubQuestInfo> subQuestList)
    {
        if (subQuestList == null)
            return 1;

        int countComplete = 0;
        for (int i = 0; i < subQuestList.Count; i++)
        {
            if (subQuestList[i].IsDone)
            {
                countComplete++;
            }
        }
        return countComplete / (float)subQuestList.Count;
    }

    /// <summary>
    /// Exact comparison with 1 holds because all-done gives countComplete equal to Count, which
    /// divides to exactly 1.0.
    /// </summary>
    public void RefreshItemList()
    {
        int uiListIndex = 0;
        int subTaskDisplay = 0;

        for (int i = 0; i < curRoomQuestDataList.Count; i++)
        {
            List<PlayerSubQuestInfo> subQuestList = curRoomQuestDataList[i];
            float progress = GetQuestProgress(subQuestList);

            if (progress == 1)
            {
                curRoomQuestDataList.Remove(subQuestList);
                continue;
            }

            // The cap counts sub-quests, not rows. With a cap of 6 and groups of 3, 2 and 3, the
            // first two groups are shown and the loop stops at 8. A group of 3 uses 4 rows,
            // counting its title.
            subTaskDisplay += subQuestList.Count;
            if (subTaskDisplay > questItemViewMax)
            {
                break;
            }

            SetQuestItemUI(subQuestList, progress, ref uiListIndex);
        }

        if (uiListIndex < questItemUIList.Count)
        {
            for (int i = uiListIndex; i < questItemUIList.Count; i++)
            {
                questItemUIList[i].gameObject.SetActive(false);
            }
        }

        // The reported count is the number of rows activated, title rows included.
        doQuestvent.dailyToDoQuestCount = uiListIndex;
        EventManager.Instance.Raise(doQuestvent);
    }

    /// <summary>
    /// Same layout pass as RefreshItemList, but without dropping finished groups, which
    /// RemoveQuestItemAndUpdateUI does first. It also resizes the scroll content.
    /// </summary>
    public void UpdateItemList()
    {
        int uiListIndex = 0;
        int subTaskDisplay = 0;

        for (int i = 0; i < curRoomQuestDataList.Count; i++)
        {
            List<PlayerSubQuestInfo> subQuestList = curRoomQuestDataList[i];
            float progress = GetQuestProgress(subQuestList);

            subTaskDisplay += subQuestList.Count;
            if (subTaskDisplay > questItemViewMax)
            {
                break;
            }
            SetQuestItemUI(subQuestList, progress, ref uiListIndex);
        }

        if (uiListIndex < questItemUIList.Count)
        {
            for (int i = uiListIndex; i < questItemUIList.Count; i++)
            {
                questItemUIList[i].gameObject.SetActive(false);
            }
        }

        SetSizeQuestItemBar();
        doQuestvent.dailyToDoQuestCount = uiListIndex;
        EventManager.Instance.Raise(doQuestvent);
    }


    /// <summary>
    /// Sets the content height to the active rows times yDelta, e.g. 5 rows give 490, keeping the
    /// width captured in Start. With no active row the size is left unchanged.
    /// </summary>
    private void SetSizeQuestItemBar()
    {
        int newCount = 0;
        int uiListCount = questItemUIList.Count;

        for (int i = 0; i < uiListCount; i++)
        {
            if (questItemUIList[i].gameObject.activeInHierarchy)
            {
                newCount++;
            }
        }

        if (newCount > 0)
        {
            vtSizeContentScrollView.y = newCount * yDelta;
            scrollView.content.sizeDelta = vtSizeContentScrollView;
        }
    }

    /// <summary>
    /// Drops groups whose sub-quests are all done. When the list becomes empty, CompleteQuestInRoom
    /// may load the next room's quests before UpdateItemList lays them out.
    /// </summary>
    private void RemoveQuestItemAndUpdateUI()
    {
        for (int i = 0; i < curRoomQuestDataList.Count; i++)
        {
            var subQuestList = curRoomQuestDataList[i];
            float progress = GetQuestProgress(subQuestList);
            if (progress == 1)
            {
                curRoomQuestDataList.Remove(subQuestList);
                if (curRoomQuestDataList.IsNullOrEmpty())
                {
                    CompleteQuestInRoom();
                }
            }
        }

        UpdateItemList();
    }



    /// <summary>
    /// Runs only when CheckRoomCount allows it. The previous room's id and position are read before
    /// RoomIncrease, since that changes CurQuestRoomId. The room data is then reloaded through
    /// GetRoomQuestDict, GetQuestList and RefreshItemList.
    /// </summary>
    public void CompleteQuestInRoom()
    {
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.CheckRoomCount())
        {
            isFinishRoomQuest = true;

            finishQuestEvent.PreviousRoom = (int)
                SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.CurQuestRoomId;
            finishQuestEvent.PreviousRoomPositon = SerializedSingleton<DecorationController>.Instance
                .RoomDict[finishQuestEvent.PreviousRoom].transform.position;

            SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.RoomIncrease(1);

            curQuestRoomId = (int)SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile
                .CurQuestRoomId;
            finishQuestEvent.CurrentRoom = curQuestRoomId;
            finishQuestEvent.Position = SerializedSingleton<DecorationController>.Instance
                .RoomDict[curQuestRoomId].transform.position;

            EventManager.Instance.Raise(finishQuestEvent);

            curRoomQuestDataList.Clear();
            curRoomQuestDataDict.Clear();
            SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.GetRoomQuestDict();
            GetQuestList();
            RefreshItemList();
        }
    }

    /// <summary>
    /// The first sub-step is always unlocked and each later one unlocks when the one before it is
    /// done. For a group [done, open, open], the first two rows are unlocked and the third is
    /// locked. Sub-step rows pass 0 as the total because only title rows display it.
    /// </summary>
    private void SetQuestItemUI(List<PlayerSubQuestInfo> subQuestList,float questProgress, ref int uiListIndex)
    {
        Vector2 baseSize = questItemUIList[0].GetSize();
        if (subQuestList.Count > 1)
        {
            GetQuestUIItem(ref uiListIndex).SetInfo(subQuestList[0], QuestUIType.QuestTitle, questProgress, baseSize, subQuestList.Count);

            for (int i = 0; i < subQuestList.Count; i++)
            {
                bool isDone = true;

                if (i > 0)
                {
                    isDone = subQuestList[i - 1].IsDone;
                }

                GetQuestUIItem(ref uiListIndex).SetInfo(subQuestList[i], QuestUIType.SubQuest, questProgress, baseSize, 0, isDone);
            }
        }
        else
        {
            GetQuestUIItem(ref uiListIndex).SetInfo(subQuestList[0], QuestUIType.Quest, questProgress, baseSize, 1);
        }
    }

    /// <summary>
    /// Returns the row at the index and advances it. Past the end of the pool, row 0 is cloned
    /// under the same parent, placed yDelta below the current last row and added to the pool. The
    /// row is activated in both cases.
    /// </summary>
    private QuestItemUI GetQuestUIItem(ref int uiListIndex)
    {
        QuestItemUI questUI;
        if (uiListIndex >= questItemUIList.Count)
        {
            questUI = Instantiate(questItemUIList[0], questItemUIList[0].GetComponent<RectTransform>().parent, true);

            vtPostionQuestItem = questItemUIList[questItemUIList.Count - 1].getRectTransform.anchoredPosition;
            vtPostionQuestItem.y -= yDelta;
            vtPostionQuestItem.x = questUI.getRectTransform.anchoredPosition.x;
            questUI.getRectTransform.anchoredPosition = vtPostionQuestItem;
            questItemUIList.Add(questUI);
        }
        else
        {
            questUI = questItemUIList[uiListIndex];
        }
        questUI.gameObject.SetActive(true);
        uiListIndex ++;


        return questUI;
    }

    /// <summary>
    /// Overload separate from the event handler above; it only writes a log line.
    /// </summary>
    public void OnQuestCompleted(QuestInfo questInfo)
    {
        Debug.Log ("complete");
    }

    /// <summary>
    /// Scroll inertia is off while rows animate and is restored by OnAnimationEnd.
    /// </summary>
    public void OnAnimationStart()
    {
        scrollView.inertia = false;

        AnimationQuestItem();
    }

    public void OnAnimationEnd()
    {
        scrollView.inertia = true;
    }

    /// <summary>
    /// Resets the scroll position, then pops rows in one after another, 0.1 seconds apart, so the
    /// fourth row starts after 0.3 seconds.
    /// </summary>
    public void AnimationQuestItem()
    {
        int countQuestItemUIList = questItemUIList.Count;

        scrollView.content.anchoredPosition = Vector2Utils.Zero;
        for (int i = 0; i < countQuestItemUIList; i++)
        {
            questItemUIList[i].SetAnimationInit();
            questItemUIList[i].DoAnimation((i % countQuestItemUIList) * 0.1f);
        }
    }
}
