/*
 * Byte enums for quest kinds, with None as 0, and quest UI row kinds from title to sub-quest.
 */
namespace CalreVex
{
    public enum QuestType : byte
    {
        None = 0,
        Clean,
        Decoration,
        Repair,
        Conversion,
        ChangeRoom,
    }
    public enum QuestUIType : byte
    {
        QuestTitle = 0,
        Quest,
        SubQuest
    }
}
