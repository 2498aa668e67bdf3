/*
 * Holds a map from an int key to a list of stair sprites, filled in the Inspector through Odin
 * serialization. The property returns the dictionary itself, not a copy.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using DG.Tweening;

[CreateAssetMenu(fileName = "Stair Sprite Data", menuName = "CalreVex/Decoration/Stair Sprite Data", order = 6)]
public class StairSpriteData : SerializedScriptableObject
{
    [SerializeField]
    Dictionary<int, List<Sprite>> stairSpriteDict;

    public Dictionary<int, List<Sprite>> StairSpriteDict
    {
        get
        {
            return stairSpriteDict;
        }
    }
}
