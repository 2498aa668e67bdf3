/*
 * Byte-backed level hardness; Normal is 0 and thus the default.
 */
namespace CalreVex
{
    public enum LevelHardType : byte
    {
        Normal = 0,
        Hard,
        Insane
    }
}
