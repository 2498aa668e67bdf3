using System;
using CalreVex;
using UnityEngine;

/// <summary>
/// A decor item as the player holds it: the item data plus copies owned and copies placed. The
/// currency follows the item's prices (event silver, gold, dollar, video, else free).
/// </summary>
public class PlayerDecorItem : IComparable<PlayerDecorItem>
{
    public DecorItemInfo BaseInfo { get; }
    public int RemainingQuantity { get; set; }
    public int UsedQuantity { get; set; }

    public PlayerDecorItem(DecorItemInfo baseInfo, int remainingQuantity, int usedQuantity)
    {
        BaseInfo = baseInfo;
        RemainingQuantity = remainingQuantity;
        UsedQuantity = usedQuantity;
    }

    public MoneyType MoneyType
    {
        get
        {
            if (BaseInfo.eventId == 1 && BaseInfo.eventPrice > 0) return MoneyType.HalloweenSilver;
            if (BaseInfo.GoldPrice > 0) return MoneyType.Gold;
            if (BaseInfo.dollarPrice > 0) return MoneyType.Dollar;
            if (BaseInfo.VideoPrice > 0) return MoneyType.Video;
            return MoneyType.None;
        }
    }

    /// <summary>
    /// Price of one copy in MoneyType; for Video it is the number of videos watched that unlocks it.
    /// </summary>
    public int GetPrice()
    {
        switch (MoneyType)
        {
            case MoneyType.HalloweenSilver: return BaseInfo.eventPrice;
            case MoneyType.Gold: return BaseInfo.GoldPrice;
            case MoneyType.Dollar: return Mathf.CeilToInt(BaseInfo.dollarPrice);
            case MoneyType.Video: return BaseInfo.VideoPrice;
            default: return 0;
        }
    }

    /// <summary>
    /// Items with a prefab are spawned animations; the others are drawn with the slot's sprite.
    /// </summary>
    public DecorAnimType DecorAnimType => BaseInfo.Prefab != null ? DecorAnimType.Animation : DecorAnimType.SpriteRender;

    /// <summary>
    /// Cheapest video price first, then by id.
    /// </summary>
    public int CompareTo(PlayerDecorItem other)
    {
        int byPrice = BaseInfo.VideoPrice.CompareTo(other.BaseInfo.VideoPrice);
        return byPrice != 0 ? byPrice : BaseInfo.Id.CompareTo(other.BaseInfo.Id);
    }
}
