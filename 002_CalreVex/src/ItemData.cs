/*
 * Abstract serializable base whose two constructors, including the one taking an ItemData, set
 * nothing.
 */
using System;

[Serializable]
public abstract class ItemData
{
    public ItemData(ItemData itemData) { }
    public ItemData() { }
}
