/*
 * Serializable lawn mower setup made of an activation charge and an orientation in degrees,
 * defaulting to 0 and 90. ItemInfo clones it through the copy constructor, which copies just those
 * two integers.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

[Serializable]
public class LawnMoverData
{
    public int ActivationCharge;
    public int OrientDegree;
    private LawnMoverData lawnMoverData;

    public LawnMoverData()
    {
        ActivationCharge = 0;
        OrientDegree = 90;
    }

    public LawnMoverData(LawnMoverData other)
    {
        this.ActivationCharge = other.ActivationCharge;
        this.OrientDegree = other.OrientDegree;
    }

    public LawnMoverData(int _activationCharge, int _orientDegree)
    {
        ActivationCharge = _activationCharge;
        OrientDegree = _orientDegree;
    }
}
