/*
 * Enums for timed power-up events, online event kinds and power-up families.
 */
namespace CalreVex
{
    public enum PoweUpTypeEvent : byte
    {
        InfinityLifeI = 1,
        InfinityLifeII,
        InfinityLifeIII,
        InfinityBombI,
        InfinityBombII,
        InfinityBombIII,
        InfinityRocketI,
        InfinityRocketII,
        InfinityRocketIII,
        InfinityRainbowI,
        InfinityRainbowII,
        InfinityRainbowIII,
        /// <summary>
        /// These aliases reuse the life tier values 1 to 3, so Infinity_live_5m == InfinityLifeI
        /// and a switch cannot list both as separate cases.
        /// </summary>
        Infinity_live_5m = InfinityLifeI, Infinity_live_15m = InfinityLifeII, Infinity_live_30m = InfinityLifeIII,
    }
    public enum OnlineEventType
    {
        None= 0,
        FireworkShow,
        BombLap,
        ColorFestival,
        LoveParadise,
        Other
    }

    public enum PowerUpType : byte
    {
        InfinityLive = 1,
        InfinityBomb,
        InfinityRocket,
        InfinityRainbow,
        MainGame,
    }
}
