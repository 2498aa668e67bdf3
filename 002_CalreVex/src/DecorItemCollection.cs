/*
 * Holds room background sprites set in the Inspector through a private field. The read-only
 * property returns the list itself, so callers can still change its contents.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;


[CreateAssetMenu(fileName = "Decor Item Colectiion", menuName = "CalreVex/Decoration/Decor Item Colectiion", order = 5)]
public class DecorItemCollection : ScriptableObject
{
    [SerializeField]
    private List<Sprite> roomBGSprites;
    public List<Sprite> RoomBGSprites { get { return this.roomBGSprites; } }

}
