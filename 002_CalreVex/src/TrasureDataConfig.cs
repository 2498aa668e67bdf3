/*
 * Asset holding a size and a paged reorderable list of area entries, four per page.
 */
using System;
using UnityEngine;
using CalreVex;
using Malee;

public class TrasureDataConfig : ScriptableObject
{
    public Vector2Int size;
    [Reorderable(paginate = true, pageSize = 4)]
    [SerializeField]
    public Areas areas;
}

[Serializable]
public class Areas : ReorderableArray<AreaStruct>
{

}
