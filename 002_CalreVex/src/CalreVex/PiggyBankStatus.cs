/*
 * Piggy bank timer states; None is 0 and thus the default.
 */
namespace CalreVex
{
    public enum PiggyBankStatus : byte
    {
        None= 0,
        CollectRunningTime,
        BuyRunningTime
    }
}
