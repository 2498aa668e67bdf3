/*
 * Byte-backed enums for guests and rewards: when a guest effect applies, the guest tier, a guest's
 * unlock state, and the kind of item a reward grants.
 */
namespace CalreVex
{
    public enum GuestEffectTimeType : byte
    {
        Now,
        Everyday
    }

    public enum GuestType : byte
    {
        Normal,
        VIP
    }

    /// <summary>
    /// Values run Locked 0, Unlocked 1, Received 2, so an unset status reads as Locked.
    /// </summary>
    public enum GuestStatus : byte
    {
        Locked,
        Unlocked,
        Received
    }

    public enum RewardItemType : byte
    {
        None = 0,
        Guest,
        Gold,
        Dollar,
        Ticket,
        Life,
        Booster,
        BoosterDefault,
        PremiumBox,
    }
}
