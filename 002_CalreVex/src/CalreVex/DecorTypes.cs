/*
 * Byte enums for decor animation kind, decor slot state and the outcome of a decorate attempt.
 */
namespace CalreVex
{
    public enum DecorAnimType : byte
    {
        None,            
        SpriteRender,
        Animation,       
    }

    public enum DecorSlotState : byte
    {
        Lock,
        Unlock,
        Cleaned,
        Decorated,
        StateRaced
    }

    /// <summary>
    /// The Fail members are 0 to 2, Success is 3 and Raced is 4.
    /// </summary>
    public enum DecorateResult : byte
    {
        FailNoSlot,
        FailSameItem,
        FailNotEnoughItem,
        Success,
        Raced
    }
}
