/*
 * Editor tool that collects the decor items with eventId 1 into a dictionary keyed by slot type
 * and into a list, skipping the item with Id 190.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "Classified Halloween Decor Item", menuName = "CalreVex/Decoration/Classified Decor Halloween Item Collection", order = 6)]
public class ClassifiedDecorHalloweenInfoData : SerializedScriptableObject
{
    [SerializeField]
    private DecorItemInfoData rawDecorItemData;
    [SerializeField]
    private DecorSlotInfoData rawSlotInfoData;

    [SerializeField]
    private Dictionary<int, DecorItemInfo> decorItemDict;
    public Dictionary<int, DecorItemInfo> DecorItemDict { get { return decorItemDict; } }

    [SerializeField]
    private List<DecorItemInfo> decorItemList;
    public List<DecorItemInfo> DecorItemList { get { return decorItemList; } }

    [ContextMenu("Classify Decor Items")]
    public void ClassifyHalloweenDecorItem()
    {
        // The dictionary is recreated, but the serialized list is only cleared, so decorItemList
        // must already be non-null when the command runs.
        decorItemDict = new Dictionary<int, DecorItemInfo>(rawSlotInfoData.decorSlotInfos.Count);
        decorItemList.Clear();
        foreach (var decorItem in rawDecorItemData.decorItemInfos)
        {
            // An item is kept only if its Id is not 190 and its eventId is exactly 1.
            if (decorItem.Id == 190 || decorItem.eventId != 1)
                continue;
            // Dictionary.Add throws on a repeated key, so at most one qualifying item may use each
            // DecorSlotType; a second one stops the run midway.
            decorItemDict.Add(decorItem.DecorSlotType, decorItem);
            decorItemList.Add(decorItem);
        }
    }
}
