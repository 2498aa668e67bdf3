/*
 * Walnut block that breaks from any neighbouring break once one hit remains.
 */
using CalreVex;
using UnityEngine;

public class Walnut : Block
{
    public override bool IsBrokenByNeighbor()
    {
        if (curBreakTime <= 1)
        {
            return true;
        }
        return base.IsBrokenByNeighbor();
    }
}
