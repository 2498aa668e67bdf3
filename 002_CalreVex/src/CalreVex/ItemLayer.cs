/*
 * Layers a board cell's item can sit on, numbered 0 to 15 in declared order, so each value fits a
 * byte or could index a 16-entry array.
 */
namespace CalreVex
{
    public enum ItemLayer:byte
    {
        Obstacle=0,
        Chip,
        Block,
        ChipBlock,
        Teleport,
        Treasure,
        Wall,
        Environment,
        Ground,
        Block2,
        Block3,
        SpawnPoint,
        ExitPoint,
        ConveyorBelt,
        ButterflyPoint,
        IsPassable
    }
}
