/*
 * Player payment groups; StartUser is 0 and thus the default.
 */
namespace CalreVex
{
    public enum UserPayGroup
    {
        StartUser=0,
        PaidUser,
        VideoUser,
        FreeUser
    }
}
