/*
 * Runtime order holding one Target counter per target of a LevelOrder. IsOrderCompleted returns
 * true once every counter has reached zero or below, and sets IsCompleted at that moment.
 */
using System.Collections.Generic;
using UnityEngine;

public class Order
{
    public List<Target> TargetList { get; set; }
    public bool IsCompleted { get; set; }

    public Order()
    {
        TargetList = new List<Target>(3);
        IsCompleted = false;
    }

    public Order(LevelOrder orderInfo)
    {
        TargetList = new List<Target>(3);
        for (int i = 0; i < orderInfo.targets.Count; i++)
        {
            TargetList.Add(new Target(orderInfo.targets[i]));
        }
        IsCompleted = false;
    }

    /// <summary>
    /// Returns at the first target with a count above zero; an empty target list counts as
    /// completed.
    /// </summary>
    public bool IsOrderCompleted()
    {
        for (int i = 0; i < TargetList.Count; i++)
        {
            if (TargetList[i].remainingCount > 0)
            {
                return false;
            }
        }
        IsCompleted = true;
        return true;
    }
}
