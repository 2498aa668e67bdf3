/*
 * Serializable pair made of a generated butterfly color number and a plus flag, filled by its
 * two-argument constructor.
 */
using System;

[Serializable]
public class ButterflyBornData
{
    public int GenButterflyColor;
    public bool ButterflyPlus;

    public ButterflyBornData(int genButterflyColor, bool butterflyPlus)
    {
        GenButterflyColor = genButterflyColor;
        ButterflyPlus = butterflyPlus;
    }
}
