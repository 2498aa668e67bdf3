/*
 * Editor tool that indexes the raw decor items three ways: by item id, in per-slot lists, and as
 * the first free item per slot. The slot asset supplies the keys for the per-slot lists, and the
 * item asset fills all three maps in its own order.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "Classified Decor Item Colectiion", menuName = "CalreVex/Decoration/Classified Decor Item Colectiion", order = 5)]
public class ClassifiedDecorItemInfoData : SerializedScriptableObject
{
    [SerializeField]
    private DecorItemInfoData rawDecorItemData;
    [SerializeField]
    private DecorSlotInfoData rawSlotInfoData;

    [SerializeField]
    private Dictionary<int, List<DecorItemInfo>> classifiedDecorItemDict;

    [SerializeField]
    private Dictionary<int, DecorItemInfo> decorItemDict;
    public Dictionary<int, DecorItemInfo> DecorItemDict { get { return decorItemDict; } }

    public Dictionary<int, List<DecorItemInfo>> ClassifiedDecorItemDict { get { return classifiedDecorItemDict; } }

    [SerializeField]
    private Dictionary<int, DecorItemInfo> freeDecorItemDict;
    public Dictionary<int, DecorItemInfo> FreeDecorItemDict { get { return freeDecorItemDict; } }

    [ContextMenu("Classify Decor Items")]
    public void ClassifyItem()
    {
        classifiedDecorItemDict = new Dictionary<int, List<DecorItemInfo>>(30);
        decorItemDict = new Dictionary<int, DecorItemInfo>(rawSlotInfoData.decorSlotInfos.Count);

        freeDecorItemDict = new Dictionary<int, DecorItemInfo>(rawSlotInfoData.decorSlotInfos.Count);

        foreach (var decorSlotInfo in rawSlotInfoData.decorSlotInfos)
        {
            // Every slot id gets an empty list first, so slots without items still have an entry.
            // A repeated slot id makes Add throw.
            classifiedDecorItemDict.Add(decorSlotInfo.Id, new List<DecorItemInfo>(20));
        }


        foreach (var decorItem in rawDecorItemData.decorItemInfos)
        {
            // Item ids must be unique; a duplicate makes Add throw and halts classification.
            decorItemDict.Add(decorItem.Id, decorItem);
            // An item whose DecorSlotType is not among the slot ids throws KeyNotFoundException
            // here.
            classifiedDecorItemDict[decorItem.DecorSlotType].Add(decorItem);

            // Only the first item per slot with zero dollar, gold and video price is kept. For
            // example, slot 4 holding A (gold 100), B (all zero) and C (all zero) lists A, B and C
            // in order, and marks only B as free.
            if (decorItem.dollarPrice == 0 && decorItem.GoldPrice == 0 && decorItem.VideoPrice == 0 && !freeDecorItemDict.ContainsKey(decorItem.DecorSlotType))
            {
                freeDecorItemDict.Add(decorItem.DecorSlotType, decorItem);
            }
        }
    }
}
