/*
 * Purchase event panels; SpecialOffer is 0 and thus the default.
 */
namespace CalreVex
{
    public enum PurchaseEventPanelEnum : byte
    {
        SpecialOffer=0,
        FirstTimePurchase,
        PiggyBank,
    }
}
