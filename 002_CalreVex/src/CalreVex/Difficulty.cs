/*
 * Serializable byte enum from Easy 1 to Insane 4; 0 matches no member.
 */
using System;
namespace CalreVex
{
    [Serializable]
    public enum Difficulty : byte
    {
        Easy = 1,
        Medium = 2,
        Hard = 3,
        Insane = 4,
    }
}
