/*
 * Byte enum of chip kinds: colors, breakers, toppings, enemies and other pieces, with unnamed gaps
 * in the numbering.
 */
namespace CalreVex
{
    ///<remarks>Enum to object, value = index, size = 3, padding = '0'</remarks>
    public enum ChipType : byte
    {
        None = 0,
        /// <summary>
        /// Values 1 to 6 equal ChipColor's Red to Blue, so a plain chip and its color share a
        /// number.
        /// </summary>
        Red = 1,
        Green = 2,
        Purple = 3,
        Yellow = 4,
        Pink = 5,
        Blue = 6,
        HorizontalLineBreaker = 7,
        MultiLineBreaker = 8,
        CrossBreaker = 9,
        Lemonade = 10,
        KiwiTopping = 11,
        AlmondTopping = 12,

        BlueCandleTopping = 13,
        RedCandleTopping = 14,
        GreenCandleTopping = 15,
        YellowCandleTopping = 16,
        PurpleCandleTopping = 17,

        /// <summary>
        /// Numbering jumps from 17 to 20, so 18 and 19 match no name, yet a cast to ChipType still
        /// accepts them.
        /// </summary>
        BombBreaker = 20,
        VerticalLineBreaker = 21,
        RainbowBreaker = 22,

        Acorn = 23,
        PlusMove = 24,
        DiamondOre = 25,

        GummyBall = 26,
        Dynamite = 27,
        TntBarrel = 28,
        HoneyJar = 29,
        Enemy1 = 30,
        Enemy2 = 31,
        Enemy3 = 32,
        Enemy4 = 33,

        /// <summary>
        /// Gnome, Butterfly and RocketBox sit at 40, 50 and 51, leaving the values between them
        /// unnamed.
        /// </summary>
        Gnome = 40,
        Butterfly = 50,
        RocketBox = 51,
        /// <summary>
        /// These aliases share other members' values, for example BombSmall equals BombBreaker at
        /// 20, so a switch cannot use both names as cases.
        /// </summary>
        HorizontalLineBreakChip = HorizontalLineBreaker, BombSmall = BombBreaker, DynamiteBox = Dynamite, TNTBox =
        TntBarrel, Diamond = DiamondOre, CarrotCookie = Lemonade, VanillaIcecream = PurpleCandleTopping,
    }
}
