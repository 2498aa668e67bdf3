/*
 * Extension methods that play a staggered fade-and-scale entrance on a LoopListView2's shown
 * items, caching each item's CanvasGroup on the item itself.
 */
using DG.Tweening;
using SuperScrollView;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Purchasing.MiniJSON;
using UnityEngine.UI;

public static class ExLoopListView2
{
    public static void OnBeginShowItem(this LoopListView2 loopListView2, bool isDelay = false)
    {
        var count = loopListView2.ShownItemCount;

        if (count == 0)
        {
            return;
        }

        loopListView2.RefreshAllShownItem();

        for (int i = 0; i < count; i++)
        {
            var item = loopListView2.GetShownItemByIndex(i);
            // Zero-duration tweens snap each item to alpha 0 and scale 0.8; with isDelay true the
            // items are left that way here.
            GetCanvasGroup(item).DOFade(0, 0);
            item.transform.DOScale(0.8f,0);


            if (!isDelay)
            {
                // Since i is always below count, i % count equals i, so the item at index 2 starts
                // after 0.2 s.
                GetCanvasGroup(item).DOFade(1, 0.3f).SetDelay(i % count * 0.1f).SetEase(Ease.OutBack);
                item.transform.DOScale(1, 0.3f).SetDelay(i % count * 0.1f).SetEase(Ease.OutBack);
            }
            
            
        }
    }

    public static CanvasGroup GetCanvasGroup(this LoopListViewItem2 loopListViewItem2)
    {
        if (loopListViewItem2.GetCanvasGroup == null)
        {
            loopListViewItem2.GetCanvasGroup =  loopListViewItem2.GetComponent<CanvasGroup>();
        }

        return loopListViewItem2.GetCanvasGroup;
    }
}
