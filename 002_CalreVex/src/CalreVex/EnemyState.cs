/*
 * Byte-backed enemy states; None is 0, so an unset field reads as None.
 */
namespace CalreVex
{
    public enum EnemyState : byte
    {
        None = 0,
        Normal,
        Stunned,
        Die,
        Attack
    }
}
