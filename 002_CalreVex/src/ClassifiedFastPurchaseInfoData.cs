/*
 * Looks up fast purchase offers by shop item, with the money type either left open or also
 * matched.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using CalreVex;

[CreateAssetMenu(fileName = "Classified Fast Purchase Data", menuName = "CalreVex/Decoration/Classified Fast Purchase Data", order = 6)]
public class ClassifiedFastPurchaseInfoData : ScriptableObject
{
    [SerializeField]
    private FastPurchaseInfoData rawFastPurchaseData;

    public List<FastPurchaseInfo> FastPurchaseInfos { get { return rawFastPurchaseData.fastPurchaseInfos; } }

    public FastPurchaseInfo GetFastPurchaseInfo(ShopItemType purchaseType, MoneyType moneyType)
    {
        FastPurchaseInfo fastPurchaseInfo = null;
        // MoneyType.None matches on item id alone and returns the first such entry in list order,
        // whatever its money type.
        if(moneyType == MoneyType.None)
        {
            fastPurchaseInfo = rawFastPurchaseData.fastPurchaseInfos.Find(x => x.ItemId == (byte)purchaseType);
        }
        else
        {
            // Otherwise both fields must match, comparing the stored fields with the enums cast to
            // byte.
            fastPurchaseInfo = rawFastPurchaseData.fastPurchaseInfos.Find(x => x.MoneyType == (byte)moneyType && x.ItemId == (byte)purchaseType);    
        }
        // List.Find gives the type's default, null for a class, when nothing matches.
        return fastPurchaseInfo;
    }
}
