/*
 * Shows a stack of guest-effect reward rows, one for each guest whose pending reward in the
 * DecorationProfile is above zero, up to displayedItemMax rows. Rows are pooled: Start moves the
 * serialized rows into a queue and hides them, GetQuestUIItem takes a row from that queue or makes
 * a new one, and OnRewardReceived returns a claimed row to the queue. effectRewardItemList holds
 * the shown rows in screen order, curDisplayedItemCount tracks how many there are, and each row is
 * tweened to a Y of its index times spaceY. A refill runs after a 0.55-second wait on Start, after
 * each claim, and when a Type 1 guest arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using CalreVex;
using Sirenix.OdinInspector;
using UnityEngine;

public class GuestEffectUIPanel : SerializedMonoBehaviour
{
    [SerializeField] private RectTransform rectTrans;
    [SerializeField] private GuestEffectRewardItemUI itemUIPrefab;
    [SerializeField] private List<GuestEffectRewardItemUI> effectRewardItemList;
    private Queue<GuestEffectRewardItemUI> effectRewardItemQueue;
    [SerializeField] private int displayedItemMax;
    private int curDisplayedItemCount;
    private Vector3 firstPos = Vector3.zero;
    private float spaceY = 80f;

    private void Start()
    {
        // The capacity is only an initial size, so rows made later by GetQuestUIItem still fit in
        // the queue.
        effectRewardItemQueue = new Queue<GuestEffectRewardItemUI>(displayedItemMax);
        for (int i = 0; i < effectRewardItemList.Count; i++)
        {
            effectRewardItemQueue.Enqueue(effectRewardItemList[i]);
            effectRewardItemList[i].Hide(true);
        }

        // After the rows move into the pool the list is emptied, so it holds only rows that
        // ShowGuestItemPos actually places.
        effectRewardItemList.Clear();
        curDisplayedItemCount = 0;
        FillUIList();
    }

    private void OnRewardReceived(GuestEffectRewardItemUI item)
    {
        // The claimed row leaves the list before SortListItem runs, so the rows below it close the
        // gap; for example, claiming the second of three rows moves the old third row from Y 160
        // to Y 80.
        curDisplayedItemCount--;
        effectRewardItemList.Remove(item);
        SortListItem();
        effectRewardItemQueue.Enqueue(item);
        FillUIList();
    }

    private void SortListItem()
    {
        if (effectRewardItemList.Count <= 0) return;
        for (int i = 0; i < effectRewardItemList.Count; i++)
        {
            effectRewardItemList[i].RectTrans.DOAnchorPosY(i * spaceY, 0.3f);
        }
    }

    private IEnumerator ShowGuestItemPos()
    {
        yield return WaitUtils.Wait0p55Sec;
        foreach (var guestEffectReward in SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile
            .GuestEffectRewardDict)
        {
            // Guests that already have a row are skipped, so repeated refills never duplicate a
            // row.
            if (effectRewardItemList.Find(x => x.GuestInfo.Id == guestEffectReward.Key) != null) continue;
            if (guestEffectReward.Value <= 0) continue;
            // Once the cap is reached, the remaining guests wait for the next refill, which
            // follows a claim.
            if (curDisplayedItemCount >= displayedItemMax) break;
            GuestEffectRewardItemUI item = GetQuestUIItem();
            // Guest ids are read as 1-based: key 3 reads guestInfos[2], and EffectId indexes
            // guestEffectInfos the same way.
            GuestInfo guestInfo =
                SerializedSingleton<GameManager>.Instance.GuestData.guestInfos[guestEffectReward.Key - 1];
            GuestEffectInfo guestEffectInfo = SerializedSingleton<GameManager>.Instance.GuestEffectData
                .guestEffectInfos[guestInfo.EffectId - 1];
            item.SetInfo(guestInfo, guestEffectInfo, guestEffectReward.Value, OnRewardReceived);
            effectRewardItemList.Add(item);
            // Right after Add, the counter still equals the new row's index, so the row goes to
            // counter × spaceY; for example, the third row lands at Y 160.
            effectRewardItemList[curDisplayedItemCount].RectTrans
                .DOAnchorPosY(curDisplayedItemCount * spaceY, 0.3f);
            curDisplayedItemCount++;
        }
    }

    private void FillUIList()
    {
        StartCoroutine(ShowGuestItemPos());
    }

    private GuestEffectRewardItemUI GetQuestUIItem()
    {
        GuestEffectRewardItemUI item;
        if (effectRewardItemQueue.Count <= 0)
        {
            // When the pool is empty, a clone is made under the prefab's parent and queued, so the
            // Dequeue below always finds a row.
            item = Instantiate(itemUIPrefab, itemUIPrefab.GetComponent<RectTransform>().parent, true);
            effectRewardItemQueue.Enqueue(item);
        }

        item = effectRewardItemQueue.Dequeue();
        if (!item.gameObject.activeInHierarchy)
        { item.gameObject.SetActive(true); }
        return item;
    }

    private void OnEnable()
    {
        EventManager.Instance.AddListener<NewGuestEvent>(new EventManager.EventDelegate<NewGuestEvent>(OnNewGuestAdded));
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<NewGuestEvent>(
            new EventManager.EventDelegate<NewGuestEvent>(OnNewGuestAdded));
    }

    private void OnNewGuestAdded(NewGuestEvent eventData)
    {
        // Only guests whose GuestInfo Type is 1 trigger a refill, and the id is read 1-based here
        // as well.
        if (SerializedSingleton<GameManager>.Instance.GuestData.guestInfos[eventData.GuestId - 1].Type != 1) return;
        FillUIList();
    }
}
