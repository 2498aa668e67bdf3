/*
 * Byte enums for mailbox item kinds, which side a talking character stands on, and talk quest
 * kinds, all starting at 1.
 */
namespace CalreVex
{
    public enum MailBoxType : byte
    {
        PowerUp=1,
        Life,
        Event,
        System
    }


    public enum TalkingCharacterType : byte
    {
        Left=1,
        Right,
        /// <summary>
        /// None is 3 here, not 0.
        /// </summary>
        None
    }

    public enum TalkQuestType : byte
    {
        Talk=1,
        Call,
        Time
    }
}
