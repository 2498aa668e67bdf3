/*
 * Odin component that pairs an ItemInfo with a name string, empty by default.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class PaletteItem : SerializedMonoBehaviour
{
    public ItemInfo itemInfo;
    public string itemName = string.Empty;
}
