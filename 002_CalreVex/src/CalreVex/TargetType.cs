/*
 * Level goal kinds numbered 1 to 5; Chip, ObtainedChip and GetItemInGem all equal ItemCollection,
 * and Block, EnemyDie and Ground alias the next three.
 */
namespace CalreVex
{
    public enum TargetType : byte
    {
        ItemCollection = 1,
        BlockClearance,
        EnemyDestroy,
        GroundClearance,
        SourceDestroy, Chip = ItemCollection, ObtainedChip = ItemCollection, GetItemInGem = ItemCollection, Block =
        BlockClearance, EnemyDie = EnemyDestroy, Ground = GroundClearance,
    }
}
