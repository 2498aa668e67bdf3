/*
 * Byte enums for the gameplay UI: currency kinds, top-bar slots, the user-input state machine's
 * states and transitions, and swipe and search directions.
 */
namespace CalreVex
{
    public enum MoneyType : byte
    {
        None = 0,
        Gold,
        Dollar,
        Video,
        Owned,
        HalloweenSilver,
        /// <summary>
        /// Coin and Gem are aliases for Gold (1) and Dollar (2), not new currencies.
        /// </summary>
        Coin = Gold, Gem = Dollar,
    }

    public enum TopPanelEnum : byte
    {
        PlayerLevelBar = 0,
        LifeBar,
        StarBar,
        DollarBar,
        GoldBar,
        Re_Wind,
    }

    /// <summary>
    /// Transition names parallel UserInputState names but are numbered differently, e.g. ToSwipe is
    /// 1 while Swipe is 2, so casting one enum to the other does not map by name.
    /// </summary>
    public enum UserInputFSMTransition : byte
    {
        ToSwipe = 1,
        toHoldOn,
        ToNoInput,
        ToWaitForInput
    }

    public enum UserInputState : byte
    {
        WaitForInput = 1,
        Swipe,
        HoldOn,
        NoInput
    }

    public enum SwipeDirection : byte
    {
        None = 0,
        ToTop,
        ToBottom,
        ToLeft,
        ToRight,
        Vertical,
        Horizontal,
        /// <summary>
        /// Up, Down, Left and Right alias ToTop (1) to ToRight (4); Vertical (5) and Horizontal (6)
        /// are axis values with no alias.
        /// </summary>
        Up = ToTop, Down = ToBottom, Left = ToLeft, Right = ToRight,
    }

    public enum FindDirection : byte
    {
        Vertical = 1,
        Horizontal,
        Both
    }

    public enum PreviewDirectionEnum: byte
    {
        LeftToRight = 1,
        RightToLeft
    }
}
