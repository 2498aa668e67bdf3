// Stand-in for SuperScrollView's LoopListView2 / LoopListViewItem2 (SuperScrollView): nothing is drawn, so every
// item of the list is "shown"; item objects come from the prefabs registered by name and are pooled per prefab.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SuperScrollView
{
    [Serializable]
    public class ItemPrefabConfData
    {
        public GameObject mItemPrefab;
    }

    public class LoopListView2 : MonoBehaviour
    {
        [SerializeField] private List<ItemPrefabConfData> mItemPrefabDataList = new List<ItemPrefabConfData>();
        [SerializeField] private RectTransform mContainerTrans;

        private Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex;
        private readonly List<LoopListViewItem2> shownItems = new List<LoopListViewItem2>();
        private readonly Dictionary<string, List<LoopListViewItem2>> pools = new Dictionary<string, List<LoopListViewItem2>>();
        private int asking = -1;

        /// <summary>The item prefabs, as the inspector sets them; NewListViewItem finds one by its prefab's name.</summary>
        public List<ItemPrefabConfData> ItemPrefabDataList => mItemPrefabDataList;

        public Transform ContainerTrans => mContainerTrans != null ? mContainerTrans : transform;

        public int ItemTotalCount { get; private set; }

        public int ShownItemCount => shownItems.Count;

        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex, object initParam = null)
        {
            this.onGetItemByIndex = onGetItemByIndex;
            SetListItemCount(itemTotalCount);
        }

        public void SetListItemCount(int itemCount, bool resetPos = true)
        {
            ItemTotalCount = Mathf.Max(0, itemCount);
            RefreshAllShownItem();
        }

        /// <summary>Recycles every shown item and asks the callback again for each index; an index gets back the row
        /// object it had, if that one is free.</summary>
        public void RefreshAllShownItem()
        {
            foreach (var item in shownItems) Recycle(item);
            shownItems.Clear();
            if (onGetItemByIndex == null) return;
            for (int i = 0; i < ItemTotalCount; i++)
            {
                asking = i;
                var item = onGetItemByIndex(this, i);
                if (item == null) continue;
                item.ItemIndex = i;
                shownItems.Add(item);
            }
        }

        public void RefreshAllShownItemWithFirstIndex(int firstItemIndex) => RefreshAllShownItem();

        /// <summary>Every item is shown already, so there is nothing to scroll to.</summary>
        public void MovePanelToItemIndex(int itemIndex, float offset) { }

        public LoopListViewItem2 GetShownItemByIndex(int index) => index >= 0 && index < shownItems.Count ? shownItems[index] : null;

        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            LoopListViewItem2 item = null;
            if (pools.TryGetValue(itemPrefabName, out var pool))
            {
                pool.RemoveAll(x => x == null);
                item = pool.Find(x => x.ItemIndex == asking) ?? (pool.Count > 0 ? pool[0] : null);
                pool.Remove(item);
            }
            if (item == null)
            {
                var conf = mItemPrefabDataList.Find(d => d.mItemPrefab != null && d.mItemPrefab.name == itemPrefabName);
                if (conf == null)
                {
                    Debug.LogError("LoopListView2: no item prefab named " + itemPrefabName);
                    return null;
                }
                var go = Instantiate(conf.mItemPrefab, ContainerTrans, false);
                go.name = itemPrefabName;
                item = go.GetComponent<LoopListViewItem2>() ?? go.AddComponent<LoopListViewItem2>();
                item.ItemPrefabName = itemPrefabName;
                item.ParentListView = this;
            }
            item.gameObject.SetActive(true);
            return item;
        }

        private void Recycle(LoopListViewItem2 item)
        {
            if (item == null) return;
            item.gameObject.SetActive(false);
            if (!pools.TryGetValue(item.ItemPrefabName, out var pool)) pools[item.ItemPrefabName] = pool = new List<LoopListViewItem2>();
            pool.Add(item);
        }
    }

    public class LoopListViewItem2 : MonoBehaviour
    {
        /// <summary>Cache slot the game's ExLoopListView2 keeps on each item.</summary>
        [NonSerialized] public CanvasGroup GetCanvasGroup;

        public int ItemIndex { get; set; } = -1;
        public string ItemPrefabName { get; set; }
        public LoopListView2 ParentListView { get; set; }
    }
}
