/*
 * Byte enums for shop items, purchasable packages and shop tabs; several item names are aliases of
 * earlier values rather than new items.
 */
namespace CalreVex
{

    public enum ShopItemType : byte
    {
        None = 0,
        Dollar,
        Hammer,
        Rainbow,
        TwoBomb,
        RainbowBomb,
        Life,
        FreeSwitch,
        Cleaner,
        Gold,
        Decor,
        PowerUp,
        /// <summary>
        /// RainBowBall is Rainbow (3), RainbowBallBomb is RainbowBomb (5), ClearOneChip is Hammer
        /// (2); PowerUpMusic and PowerUpStarDouble are new values 12 and 13.
        /// </summary>
        PowerUpMusic, PowerUpStarDouble, RainBowBall = Rainbow, RainbowBallBomb = RainbowBomb, ClearOneChip = Hammer,
        /// <summary>
        /// OneCrossBreak equals Cleaner, 8.
        /// </summary>
        OneCrossBreak = Cleaner,
    }

    public enum ShopPackageEnum:byte
    {
        BeginnerPack = 1,
        CommonPack,
        ExpertPack,
        ProfessionPack,
        BossPack,
        WorldclassPack,
        Dollar1,
        Dollar2,
        Dollar3,
        Dollar4,
        Dollar5,
        Dollar6,
        shop_nganh_vali,
    }

    public enum ShopType : byte
    {
        Combo = 1,
        Dollar
    }
}
