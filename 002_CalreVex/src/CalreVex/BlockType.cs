/*
 * Byte enum of board blocker kinds. Numbered names such as Brick, Brick2 and Brick3 are separate
 * members with their own values.
 */
namespace CalreVex
{
    ///<summary>
    ///Blocker typing enum
    ///</summary>
    ///<remarks>Enum to object, value = index, size = 3, padding = '0'</remarks>
    public enum BlockType : byte
    {
        /// <summary>
        /// No member is 0, so default(BlockType) matches no named blocker.
        /// </summary>
        Jelly = 1,
        Ice = 2,
        Cream = 3,
        Brick = 4,
        Biscuit = 5,
        Cream2 = 6,
        Brick2 = 7,
        ChipFountain = 8,
        ChainLock1 = 9,
        ChainLock2 = 10,
        Brick3 = 11,
        Biscuit2 = 12,
        Biscuit3 = 13,
        Ice2 = 14,
        Walnut = 15,
        CoconutTopping1 = 16,
        CoconutTopping2 = 17,
        Honey = 18,
        Ground = 19,
        GummyBallMachine = 20,
        LawnMover = 21,
        Biscuit4 = 22,
        ColorBox1 = 23,
        ColorBox2 = 24,
        ColorBox3 = 25,
        ColorBox4 = 26,
        Ufo = 27,
        IvyBranch = 28,
        Mushroom = 29,
        /// <summary>
        /// These members have no explicit value and count on from Mushroom = 29: BombCake is 30 and
        /// WoodBoxWithIce is 41.
        /// </summary>
        BombCake, BoxGummy, BoxJelly, BoxLicorice, IceBox, MetalBox, MetalBoxWithHoney, RatanBox, RatanBoxWithIce,
        /// <summary>
        /// Fountain, ExpandableBlock, GummyGenerator and UFO share another member's value. It is
        /// not defined which of the two names ToString returns.
        /// </summary>
        WoodBox, WoodBoxWithHoney, WoodBoxWithIce, Fountain = ChipFountain, ExpandableBlock = Honey, GummyGenerator =
        GummyBallMachine, UFO = Ufo,
    }
}
