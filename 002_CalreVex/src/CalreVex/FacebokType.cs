/*
 * Byte-backed Facebook action kinds; None is 0 and thus the default.
 */
namespace CalreVex
{
    public enum FacebokType : byte
    {
        None = 0,
        Login,
        Like,
        Share
    }
}
