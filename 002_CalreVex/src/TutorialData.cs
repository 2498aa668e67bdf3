/*
 * Maps an int key to a list of tutorial step strings, set in the Inspector through Odin
 * serialization. The property returns the dictionary itself.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "Tutorial Data", menuName = "CalreVex/Tutorial Data", order = 10)]
public class TutorialData : SerializedScriptableObject
{
    [SerializeField]
    Dictionary<int, List<string>> tutorialStep;

    public Dictionary<int, List<string>> TutorialStep
    {
        get
        {
            return tutorialStep;
        }
    }
}
