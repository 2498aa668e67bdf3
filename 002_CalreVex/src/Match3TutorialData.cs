/*
 * Keeps each level's tutorial steps in a dictionary keyed by level index, serialized through
 * Odin's SerializedMonoBehaviour. FindUIElement rebinds one step's highlight list to a single
 * Canvas found by scene path, logging an error when the object or its Canvas is not found.
 */
using System.Collections.Generic;
using CalreVex;
using Sirenix.OdinInspector;
using UnityEngine;

public class Match3TutorialData : SerializedMonoBehaviour
{
    [SerializeField] Dictionary<int, List<Match3TutorialStepData>> tutorialDataDict;

    public Dictionary<int, List<Match3TutorialStepData>> TutorialDataDict
    {
        get
        {
            return tutorialDataDict;
        }
    }

    public void FindUIElement(int levelIndex, int stepIndex, string path)
    {
        // The list is cleared before the lookup, so a failed lookup leaves the step with an empty
        // list. An unknown level key or step index throws from the indexers.
        if (tutorialDataDict[levelIndex][stepIndex].HightlightUIElements != null)
            tutorialDataDict[levelIndex][stepIndex].HightlightUIElements.Clear();

        var element = GameObject.Find(path);
        if (element != null)
        {
            Canvas uiCanvas = element.GetComponent<Canvas>();
            if (uiCanvas != null)
            {
                if (tutorialDataDict[levelIndex][stepIndex].HightlightUIElements == null)
                    tutorialDataDict[levelIndex][stepIndex].HightlightUIElements = new List<Canvas>();
                tutorialDataDict[levelIndex][stepIndex].HightlightUIElements.Add(uiCanvas);
            }
            else
            {
                Debug.LogError("cannot find uielement " + path);
            }
        }
        else
        {
            Debug.LogError("cannot find object " + path);
        }
    }
}
