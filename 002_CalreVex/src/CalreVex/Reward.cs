/*
 * Reward kinds start at 1, while RewardStatus starts at 0, so an unset status reads as Locked.
 */
namespace CalreVex
{
    public enum RewardType : byte
    {
        PowerUp=1,
        Gold,
        Dollar,
        Rainbow,
        TwoBomb,
        RainbowBomb,
        Hammer,
        Life,
    }
    public enum RewardStatus : byte
    {
        Locked = 0,
        Unlocked,
        Received,
    }
}
