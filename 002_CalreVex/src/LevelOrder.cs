/*
 * Serializable group of level targets whose list starts out empty rather than null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelOrder
{
    [SerializeField]
    public List<LevelTarget> targets;

    public LevelOrder()
    {
        targets = new List<LevelTarget>();
    }
}
