/*
 * Obstacle kinds from 1; a zero value names none of them.
 */
namespace CalreVex
{
    public enum ObstacleType : byte
    {
        NoItem =1,
        Rock,
        Water
    }
}
