/*
 * Holds the inspector-edited tutorial step list, plus an editor button that fills scene references
 * into selected steps. GetReferences walks every step index and makes a fixed set of lookups for
 * each one. Each FindObjects or FindScrollView call acts only when the index equals its step
 * number, so step 2 gets the Stair's Sprite child, step 3 gets BtnTask, and so on. Objects are
 * found by name with GameObject.Find, which sees only active objects. A failed lookup leaves the
 * step's existing reference unchanged.
 */
using DoozyUI;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Per-step tutorial settings edited in the inspector. The code here writes only objectFocus,
/// scrollQuest and uiPanel, through TutorialDataController.GetReferences.
/// </summary>
[Serializable]
public class TutorialStepData
{
    public string nameStep;
    public float waitDoTutorial;

    public bool isShowTutorialPanel;
    public bool isBoardActive;
    public Vector2 boardPostion;
    public bool isPanelBgActive;
    public bool isTapDecor;
    public string strContent;
    public DoTextActionType doTextCompleteAction;

    public Transform objectFocus;

    public int animOrderIndex;
   
    public float waitEndTutorial;
    public bool isAutoDoTutorial;
    public float waitAutoDoTutorial;

    public UIElement uiPanel;
    public ScrollRect scrollQuest;


    public string animName;
    [Space(10)]
    public bool isBackupPrevious;
    public int stepBackup;
}

/// <summary>
/// Name and board position for one room tutorial step.
/// </summary>
[Serializable]
public class RoomTutorialStepData
{
    public string nameStep;

    public Vector2 boardPostion;
}
public class TutorialDataController : MonoBehaviour
{
    public List<RoomTutorialStepData> roomTutorialStepData;

    public List<string> contentList;
    public List<TutorialStepData> tutorialStepData;

    /// <summary>
    /// Odin draws this method as an inspector button. Steps at or beyond tutorialStepData.Count are
    /// never reached; a list of 30 steps gets no lookups for steps 30 to 36.
    /// </summary>
    [Button("Get references")]
    public void GetReferences()
    {
        for (int i = 0; i < tutorialStepData.Count; i++)
        {
            FindObjects(i, 2, "Stair", "Sprite", true);

            FindObjects(i, 3, "BtnTask");
            FindObjects(i, 4, "ContentQuest", "QuestItem", true);
            FindObjects(i, 8, "BtnTask");
            FindObjects(i, 9, "ContentQuest", "QuestItem (2)", true);
            FindObjects(i, 10, "BtnConfirm");
            FindObjects(i, 11, "Play Button");


            FindObjects(i, 13, "ContentQuest", "QuestItem (2)", true);
            FindObjects(i, 16, "BtnTask");
            FindObjects(i, 17, "ContentQuest", "QuestItem (3)", true);
            FindObjects(i, 18, "BtnConfirm");
            FindObjects(i, 19, "Play Button");


            FindObjects(i, 20, "BtnTask");
            FindObjects(i, 21, "ContentQuest", "QuestItem (3)", true);

            FindObjects(i, 23, "DecorContent", "Decor Item", true);
            FindObjects(i, 24, "DecorContent", "Decor Item (1)", true);
            FindObjects(i, 25, "DecorContent", "Decor Item", true);

            FindObjects(i, 26, "ChosePanel", "UIB - ChooseDecorItem", true);

            FindObjects(i, 29, "BtnTask");
            FindObjects(i, 30, "ContentQuest", "QuestItem", true);
            FindObjects(i, 31, "BtnConfirm");
            FindObjects(i, 32, "Play Button");
            FindObjects(i, 33, "reception desk", "Sprite", true);
            FindObjects(i, 35, "DecorContent", "Decor Item (1)", true);
            FindObjects(i, 36, "ChosePanel", "UIB - ChooseDecorItem", true);

            FindScrollView(i, 4, "UIE - ToDoSubPanel");
            FindScrollView(i, 9, "UIE - ToDoSubPanel");
            FindScrollView(i, 13, "UIE - ToDoSubPanel");
            FindScrollView(i, 17, "UIE - ToDoSubPanel");
            FindScrollView(i, 21, "UIE - ToDoSubPanel");
            FindScrollView(i, 30, "UIE - ToDoSubPanel");

        }
        Debug.Log("<color=gray>Step-->Get references success!</color>");
    }

    /// <summary>
    /// With isFindChid set, focus goes to the named child found by transform.Find, which also
    /// accepts a path and finds inactive children. Otherwise focus goes to the parent itself.
    /// Nothing changes if either name is not found.
    /// </summary>
    void FindObjects(int index, int compareIndex, string parentName, string childName = "", bool isFindChid = false)
    {
        if (index == compareIndex)
        {
            GameObject parentObj = GameObject.Find(parentName);
            if (parentObj != null)
            {
                if (isFindChid)
                {
                    var childTransform = parentObj.transform.Find(childName);
                    if (childTransform != null)
                    {
                        tutorialStepData[index].objectFocus = childTransform.gameObject.transform;
                    }
                }
                else
                {                    
                    tutorialStepData[index].objectFocus = parentObj.transform;
                }
            }
        }
    }

    /// <summary>
    /// Stores the first ScrollRect on the named object or its active children.
    /// </summary>
    void FindScrollView(int index, int compare, string objName)
    {
        if (index == compare)
        {
            GameObject parentPanel = GameObject.Find(objName);
            if (parentPanel != null)
            {
                var scroll = parentPanel.GetComponentInChildren<ScrollRect>();
                if (scroll != null)
                {
                    tutorialStepData[index].scrollQuest = scroll;
                }

            }
        }
        // This check ignores compare, so it runs on every call made while index is 13. Each such
        // call sets step 13's uiPanel from "UIE - TaskPanel", whichever step the call targets.
        if (index == 13)
        {
            GameObject taskPanel = GameObject.Find("UIE - TaskPanel");
            if (taskPanel != null)
            {
                tutorialStepData[index].uiPanel = taskPanel.GetComponent<UIElement>();
            }
        }
    }
}
