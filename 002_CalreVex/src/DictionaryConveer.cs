/*
 * Odin-serialized component holding a two-level conveyor map from an outer int key and an inner
 * int key to a grid point, with an inspector button that logs the contents.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using System.Linq;

public class DictionaryConveer : SerializedMonoBehaviour
{
    public Dictionary<int, Dictionary<int, Vector2Int>> conveerDict;

    [Button("Show")]
    void Show()
    {

        // The first pass logs each outer key's entries sorted by inner key.
        List<int> keyList = conveerDict.Keys.Cast<int>().ToList();
        for (int i = 0; i < keyList.Count; i++)
        {
            var se = conveerDict[keyList[i]].OrderBy(key => key.Key);
            foreach (var sa in se)
            {
                Debug.Log("<color=gray>->" + keyList[i] + ",->" + sa.Key + ",->" + sa.Value + "</color>");

            }
        }
        // After the divider, the second pass logs the same entries in the dictionary's own
        // enumeration order, so the two listings can be compared.
        Debug.Log("<color=gray>->-------</color>");
        foreach (var conveer in conveerDict)
        {
            foreach (var cell in conveer.Value)
            {
                Debug.Log("<color=gray>->" + conveer.Key + ",->" + cell.Key + ",->" + cell.Value + "</color>");
            }
        }
    }
}
