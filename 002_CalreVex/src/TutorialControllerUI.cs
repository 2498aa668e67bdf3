/*
 * Runs a step-based tutorial overlay. Each TutorialEvent resets the overlay and looks up a step in
 * tutorialData, optionally waiting first. It then places the board, types the localized text
 * character by character, and acts on the step's completion action: show OK, highlight the focused
 * object with the hand, or advance on a timer. Advancing is requested through the profile's
 * DoTutorial from the OK button, a held tap on a decor, or timers. focusTransform and
 * sortingOrderDecorCache are written when a step highlights an object and read back by the next
 * Reset. A separate room-unlock flow reuses the OK button with its own counter and ends by handing
 * over to the swipe-room tutorial.
 */
using DoozyUI;
using Polyglot;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialControllerUI : BaseUI
{
    [SerializeField]
    private SwipeRoomTutorialUI swipeRoomTutUI;

    [SerializeField]
    private TutorialDataController tutorialData;

    [SerializeField]
    private Animator tutAnimator;

    [SerializeField]
    private TextMeshProUGUI txtContentBoard;

    [SerializeField]
    private Button btnOk;

    [SerializeField]
    private GameObject boardTrans;

    [SerializeField]
    private Image imgPanel;

    [SerializeField]
    private GameObject imgHand;

    [SerializeField]
    private Button btnTapDecor;

    [SerializeField]
    private GraphicRaycaster graphicRaycast;

    [SerializeField]
    private GameObject imgHoldDecor;

    /// <summary>
    /// Animator parameter names: an integer selecting the pointer position per step, and a bool
    /// opening the pointer animation.
    /// </summary>
    private string orderAnimName = "Order";

    private string openAnimName = "isOpen";

    private Transform focusTransform;

    private TutorialStepData tutStepData;

    /// <summary>
    /// Sorting order given to the focused object while it is highlighted; the object's own order is
    /// saved in sortingOrderDecorCache so Reset can put it back.
    /// </summary>
    private int sortingOrderIndex = 100;

    private int sortingOrderDecorCache;

    private UIElement uiPanel;

    private ScrollRect scrollQuest;

    /// <summary>
    /// Seconds the pointer must stay down before Update treats the hold as a tap on the decor.
    /// </summary>
    private float timeHold = 0.4f;

    /// <summary>
    /// Offset added to the pointer's world position when placing the hold progress image.
    /// </summary>
    private Vector2 deltaPos = new Vector2(0f, 4f);

    private WaitForSeconds waitText;

    private bool isMouseDown;

    private float timeMouseDown;

    /// <summary>
    /// Kept so Reset can stop a pending auto-advance from the previous step and stop it from
    /// advancing a second time.
    /// </summary>
    private Coroutine autoDoTutorialRoutine;

    public SwipeRoomTutorialUI SwipeRoomTutorialUI => swipeRoomTutUI;

    public TutorialDataController TutorialData => tutorialData;

    public GameObject ImgHand => imgHand;

    /// <summary>
    /// Listeners live only while enabled, so tutorial events raised while this object is inactive
    /// are not handled.
    /// </summary>
    private void OnEnable()
    {
        EventManager.Instance.AddListener<TutorialEvent>(DoTutorialCallback);
        EventManager.Instance.AddListener<TutorialBtnClickEvent>(BtnClickEventCallback);
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<TutorialBtnClickEvent>(BtnClickEventCallback);
        EventManager.Instance.RemoveListener<TutorialEvent>(DoTutorialCallback);
    }

    /// <summary>
    /// When a tutorial button is clicked, the Canvas and GraphicRaycaster added to a UI focus
    /// target are stripped again.
    /// </summary>
    private void BtnClickEventCallback(TutorialBtnClickEvent e)
    {
        if (!(focusTransform == null))
        {
            DestroyComponentUI(focusTransform.gameObject);
        }
    }

    /// <summary>
    /// Init hides every part of the overlay first; AddButtonListener then wires OK to the regular
    /// step flow.
    /// </summary>
    private void Start()
    {
        Init();
        AddButtonListener();
    }

    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        CharacterAnim.SetActive(true);
    }

    public override void OnOutAnimationFinish()
    {
        base.OnOutAnimationFinish();
        CharacterAnim.SetActive(false);
    }

    private void Init()
    {
        waitText = WaitUtils.Wait0p015Sec;
        imgHand.SetActive(false);
        imgHoldDecor.SetActive(false);
        txtContentBoard.enabled = false;
        boardTrans.SetActive(false);
        swipeRoomTutUI.gameObject.SetActive(false);
        CharacterAnim.SetActive(false);
    }

    private void AddButtonListener()
    {
        btnOk.onClick.AddListener(BtnOkClick);
        btnOk.gameObject.SetActive(false);
        btnTapDecor.gameObject.SetActive(false);
    }

    private void BtnOkClick()
    {
        btnOk.gameObject.SetActive(false);
        SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.DoTutorial();
    }

    private int stepTutorialRoomUnlock = 0;

    /// <summary>
    /// With three room steps, clicks move the counter 0 to 1 to 2; a further click raises it to 3
    /// and then does nothing, since 3 is not below 3.
    /// </summary>
    private void BtnOkClickUnlockRoomTutorial()
    {
        stepTutorialRoomUnlock++;

        if (stepTutorialRoomUnlock < tutorialData.roomTutorialStepData.Count)
        {
            boardTrans.GetComponent<RectTransform>().anchoredPosition = tutorialData.roomTutorialStepData[stepTutorialRoomUnlock].boardPostion;
            txtContentBoard.text = Localization.Get(tutorialData.roomTutorialStepData[stepTutorialRoomUnlock].nameStep);
            // DoNothing is passed only to fill the parameter; ShowTextRoomTutorialComplete decides
            // by the counter, not by the action.
            StartCoroutine(ShowText(txtContentBoard, DoTextActionType.DoNothing, ShowTextRoomTutorialComplete));
            btnOk.gameObject.SetActive(false);
        }
    }

    private void ShowTextRoomTutorialComplete(DoTextActionType isAction)
    {
        // After the last room step's text has finished typing, it gives up input blocking and
        // hands over to the swipe-room tutorial; earlier steps get the OK button back.
        if (stepTutorialRoomUnlock >= tutorialData.roomTutorialStepData.Count - 1)
        {
            graphicRaycast.enabled = false;
            imgPanel.raycastTarget = false;

            btnOk.onClick.RemoveListener(RoomUnlockTutorial);
            Singleton<MainMenuUIController>.Instance.PlayerHudPanel.UiElement.Hide(false);
            Singleton<MainMenuUIController>.Instance.HideLeftRightBottomPanel();

            if (Singleton<MainMenuUIController>.Instance.TutorialControllUI != null)
            {
                Singleton<MainMenuUIController>.Instance.TutorialControllUI.SwipeRoomTutorialUI.Show();
            }
        }
        else
        {
            btnOk.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Opens decor selection for the DecorationSlot on the focused object's parent, making it the
    /// only selected slot, then advances the tutorial. A parent without a slot logs an error and
    /// returns without advancing. Without a focus the tutorial still advances.
    /// </summary>
    private void BtnTapDecor()
    {
        if ((bool)focusTransform)
        {
            DecorationSlot component = focusTransform.parent.GetComponent<DecorationSlot>();
            if (component == null)
            {
                Debug.LogError("decor slot does not contain DecorationItem component");
                return;
            }

            Singleton<MainMenuUIController>.Instance.HideLeftRightBottomPanel();
            SerializedSingleton<DecorationController>.Instance.CancelPreviewSelectedSlot();
            SerializedSingleton<DecorationController>.Instance.SelectedDecorSlots.Clear();
            SerializedSingleton<DecorationController>.Instance.SelectedDecorSlots.Add(component);
            Singleton<MainMenuUIController>.Instance.ShowDecorItemSelection(component.CurrentItemInfo.DecorSlotType, component.CurrentItemInfo.Id, false, 1, null);
        }

        SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.DoTutorial();
    }

    /// <summary>
    /// While held, the progress bar gets 0.6 plus the elapsed time, e.g. 0.8 after 0.2 seconds.
    /// Once the elapsed time passes timeHold, so the bar has reached about 1.0, the hold fires
    /// BtnTapDecor once and clears isMouseDown.
    /// </summary>
    private void Update()
    {
        if (isMouseDown)
        {
            Singleton<MainMenuUIController>.Instance.ProgressHoldDecorUI.RunningProgress(0.6f + timeMouseDown);
            timeMouseDown += Time.deltaTime;
        }

        if (timeMouseDown > timeHold && isMouseDown)
        {
            Singleton<MainMenuUIController>.Instance.ProgressHoldDecorUI.UiElement.Hide(instant: true);
            isMouseDown = false;
            BtnTapDecor();
        }
    }

    /// <summary>
    /// Starts timing a hold and places the progress image just above the pointer, converting the
    /// screen position through the UI camera.
    /// </summary>
    public void OnPointerDown()
    {
        isMouseDown = true;
        Vector2 vector = Singleton<DecorInputController>.Instance.UiCamera.ScreenToWorldPoint(Input.mousePosition);
        Singleton<MainMenuUIController>.Instance.ProgressHoldDecorUI.SetPositionProgressImage(vector + deltaPos);
    }

    /// <summary>
    /// Releasing before timeHold cancels the hold: the timer restarts from zero and the progress
    /// image is hidden.
    /// </summary>
    public void OnPoiterUp()
    {
        isMouseDown = false;
        timeMouseDown = 0f;
        Singleton<MainMenuUIController>.Instance.ProgressHoldDecorUI.UiElement.Hide(instant: true);
    }

    private void DoTutorialCallback(TutorialEvent eventData)
    {
        DoTutorial(eventData);
    }

    private void DoTutorial(TutorialEvent eventData)
    {
        // Reset must run before the new step so the previous highlight is undone while
        // focusTransform still points at the old object.
        Reset();
        StartCoroutine(CoDoTutorial(eventData));
    }

    /// <summary>
    /// Returns the overlay to its hidden state, stops a pending auto-advance and gives the quest
    /// list back its scrolling. It also undoes ShowFullTextCallback on the focused object. A sprite
    /// gets its saved sorting values back, and the method returns early. A UI object instead loses
    /// the components that were added to it.
    /// </summary>
    private void Reset()
    {
        tutAnimator.SetBool(openAnimName, value: false);
        imgHand.SetActive(false);
        imgHoldDecor.SetActive(false);
        CharacterAnim.SetActive(false);
        boardTrans.SetActive(false);
        btnOk.gameObject.SetActive(false);

        if (autoDoTutorialRoutine != null)
        {
            StopCoroutine(autoDoTutorialRoutine);
            autoDoTutorialRoutine = null;
        }

        if (scrollQuest != null)
        {
            scrollQuest.enabled = true;
        }

        if (focusTransform != null)
        {
            SpriteRenderer component = focusTransform.GetComponent<SpriteRenderer>();
            if (component != null)
            {
                component.sortingLayerID = 1895732807;
                component.sortingOrder = sortingOrderDecorCache;
                component.gameObject.layer = 11;
                // Going through the screen point keeps the sprite at the same on-screen spot when
                // it moves from the UI camera's space back to the decor camera's.
                Vector3 position = Singleton<DecorInputController>.Instance.UiCamera.WorldToScreenPoint(component.transform.position);
                component.transform.position = Singleton<DecorInputController>.Instance.DecorCamera.ScreenToWorldPoint(position);
                return;
            }

            DestroyComponentUI(focusTransform.gameObject);
        }
    }

    /// <summary>
    /// Removes the Canvas and GraphicRaycaster that ShowFullTextCallback adds to a UI focus target;
    /// either one may be absent.
    /// </summary>
    public void DestroyComponentUI(GameObject obj)
    {
        GraphicRaycaster component = obj.GetComponent<GraphicRaycaster>();
        if (component != null)
        {
            UnityEngine.Object.Destroy(component);
        }

        Canvas component2 = obj.GetComponent<Canvas>();
        if (component2 != null)
        {
            UnityEngine.Object.Destroy(component2);
        }
    }

    private IEnumerator CoDoTutorial(TutorialEvent eventData)
    {
        // A step index past the list ends the tutorial. On the first time it marks completion,
        // hides the don't-click panel if shown and shows the completion reward; otherwise nothing
        // happens.
        if (eventData.stepChild >= tutorialData.tutorialStepData.Count)
        {
            if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete)
            {
                SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.SetCompleteTutorial();
                if (Singleton<MainMenuUIController>.Instance.DontClickPanel.isVisible)
                {
                    Singleton<MainMenuUIController>.Instance.DontClickPanel.Hide(false);
                }

                Singleton<MainMenuUIController>.Instance.PopupOnlineEventCompletePanel.ShowRewardCompleteTut();
            }

            yield break;
        }

        tutStepData = tutorialData.tutorialStepData[eventData.stepChild];
        int index;
        // Resuming after the app was quit mid-tutorial and not paused, a step flagged
        // isBackupPrevious runs its stepBackup instead and saves it to the profile. For example,
        // step 5 with stepBackup 3 runs step 3 and tracks index 3.
        if (tutStepData.isBackupPrevious && SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsQuitApptutorial != 0 && !SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsPause)
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.TutorialStepChild = tutStepData.stepBackup;
            index = tutStepData.stepBackup;
            tutStepData = tutorialData.tutorialStepData[tutStepData.stepBackup];
        }
        else
        {
            index = eventData.stepChild;
        }

        // Clearing the quit flag makes the backup jump happen only on the first step after a
        // resume.
        SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.SetQuitAppVariable(0);
        UiElement.Show(false);
        // The step's quest list stops scrolling while the step is shown; Reset turns it back on.
        scrollQuest = tutStepData.scrollQuest;

        if (scrollQuest != null)
        {
            scrollQuest.enabled = false;
        }

        uiPanel = tutStepData.uiPanel;
        // The wait is read by index, which is the step actually shown after any backup jump.
        float time = tutorialData.tutorialStepData[index].waitDoTutorial;
        if (time != 0f)
        {
            yield return new WaitForSeconds(time);
        }

        boardTrans.GetComponent<RectTransform>().anchoredPosition = tutStepData.boardPostion;
        focusTransform = tutStepData.objectFocus;
        btnTapDecor.gameObject.SetActive(tutStepData.isTapDecor);
        DoTextActionType doTextCompleteAction = tutStepData.doTextCompleteAction;
        boardTrans.SetActive(tutStepData.isBoardActive);
        imgPanel.enabled = tutStepData.isPanelBgActive;
        // animName is compared with Equals, so every step needs a non-null animation name.
        if (!tutStepData.animName.Equals(string.Empty))
        {
            CharacterAnim.SetActive(true);
            AnimatorControll.SetTrigger(tutStepData.animName);
        }

        // With text, the completion action runs after typing finishes; with empty text it runs at
        // once.
        if (!string.IsNullOrEmpty(tutStepData.strContent))
        {
            txtContentBoard.enabled = true;
            txtContentBoard.text = Localization.Get(tutStepData.strContent);
            StartCoroutine(ShowText(txtContentBoard, doTextCompleteAction, ShowTextEventCallback));
        }
        else
        {
            ShowTextEventCallback(doTextCompleteAction);
        }

        if (uiPanel != null)
        {
            uiPanel.Show(false);
        }

        // Step 0 is also reported as the tutorial start; every step is reported by its index.
        if (index == 0)
        {
            TrackingManager.UnityTracking.TutorialStart(TrackingEvent.Tutorial_Decor);
        }

        TrackingManager.UnityTracking.TutorialStepTrackingEvent(index, TrackingEvent.Tutorial_Decor);
    }

    /// <summary>
    /// Reveals one more character per wait, running from 0 to Length inclusive, so the whole text
    /// is visible before the callback. For example, 20 characters take 21 waits.
    /// </summary>
    private IEnumerator ShowText(TextMeshProUGUI text, DoTextActionType isAction, System.Action<DoTextActionType> callback)
    {
        for (int i = 0; i <= text.text.Length; i++)
        {
            text.maxVisibleCharacters = i;
            yield return waitText;
        }

        callback?.Invoke(isAction);
    }

    /// <summary>
    /// BtnOkActive shows OK, the pointing actions highlight the focus target, and AutoDoTutorial
    /// advances after waitEndTutorial. Every other action waits for outside input.
    /// </summary>
    private void ShowTextEventCallback(DoTextActionType isAction)
    {
        switch (isAction)
        {
            case DoTextActionType.BtnOkActive:
                btnOk.gameObject.SetActive(true);
                return;

            case DoTextActionType.PointToStair:
            case DoTextActionType.PoinToBtnTask:
            case DoTextActionType.TapInstallStair:
            case DoTextActionType.PointToDoitBtn:
            case DoTextActionType.PointToPopupStar:
            case DoTextActionType.PointToPlayPreBattle:
                ShowFullTextCallback();
                return;

            case DoTextActionType.AutoDoTutorial:
                break;
            default:
                return;
        }

        StartCoroutine(AutoDoTutorialCallback());
    }

    private IEnumerator AutoDoTutorialCallback()
    {
        if (tutStepData.waitEndTutorial != 0f)
        {
            yield return new WaitForSeconds(tutStepData.waitEndTutorial);
        }

        SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.DoTutorial();
    }

    /// <summary>
    /// Advances only for steps with isAutoDoTutorial; its handle is kept so Reset can cancel it if
    /// the step ends earlier.
    /// </summary>
    private IEnumerator IsAutoDoTutorial()
    {
        if (tutStepData.isAutoDoTutorial)
        {
            yield return new WaitForSeconds(tutStepData.waitAutoDoTutorial);
            SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.DoTutorial();
        }
    }

    /// <summary>
    /// Swaps the pointing hand for the hold hint.
    /// </summary>
    public void DisiableImgHand()
    {
        imgHoldDecor.SetActive(true);
        imgHand.SetActive(false);
    }

    /// <summary>
    /// Opens the hand animation at the step's order index and lifts the focus target above the
    /// overlay. A sprite gets new sorting values and layer and is moved into UI camera space. A UI
    /// object gets its own override canvas.
    /// </summary>
    private void ShowFullTextCallback()
    {
        imgHand.SetActive(true);
        tutAnimator.SetBool(openAnimName, value: true);
        tutAnimator.SetInteger(orderAnimName, tutStepData.animOrderIndex);

        if (focusTransform != null)
        {
            SpriteRenderer component = focusTransform.GetComponent<SpriteRenderer>();
            if (component != null)
            {
                // The original order is cached for Reset to restore.
                sortingOrderDecorCache = component.sortingOrder;
                component.sortingLayerID = 1217509345;
                component.sortingOrder = sortingOrderIndex;
                component.gameObject.layer = 5;
                // Converting through the screen point keeps the sprite at the same on-screen spot
                // under the UI camera.
                Vector3 position = Singleton<DecorInputController>.Instance.DecorCamera.WorldToScreenPoint(component.transform.position);
                component.transform.position = Singleton<DecorInputController>.Instance.UiCamera.ScreenToWorldPoint(position);
            }
            else
            {
                // An override-sorting canvas draws the UI target at sortingOrderIndex, and the
                // added raycaster lets it keep receiving clicks; DestroyComponentUI removes both.
                Canvas canvas = focusTransform.gameObject.AddComponent<Canvas>();
                if (canvas != null)
                {
                    canvas.overrideSorting = true;
                    canvas.sortingLayerID = 1217509345;
                    canvas.sortingOrder = sortingOrderIndex;
                    focusTransform.gameObject.AddComponent<GraphicRaycaster>();
                }
            }
        }

        autoDoTutorialRoutine = StartCoroutine(IsAutoDoTutorial());
    }

    /// <summary>
    /// Rewires OK from the regular flow to the room-step handler, then queues the panel. The panel
    /// types the step at the current room counter with BtnOkActive, so OK appears once the text is
    /// fully shown.
    /// </summary>
    public void RoomUnlockTutorial()
    {
        btnOk.onClick.RemoveListener(BtnOkClick);
        btnOk.onClick.AddListener(BtnOkClickUnlockRoomTutorial);
        Singleton<MainMenuUIController>.Instance.CheckAndShowPopupFromQueue(delegate
        {
            UIManager.ShowUiElement("TutorialPanel", "Match3");
            swipeRoomTutUI.gameObject.SetActive(true);
            imgPanel.enabled = true;
            boardTrans.SetActive(true);
            CharacterAnim.SetActive(true);
            AnimatorControll.SetTrigger(AnimatorParameters.Normal);
            txtContentBoard.enabled = true;
            txtContentBoard.text = Localization.Get(tutorialData.roomTutorialStepData[stepTutorialRoomUnlock].nameStep);
            StartCoroutine(ShowText(txtContentBoard, DoTextActionType.BtnOkActive, ShowTextEventCallback));
        });
    }

    /// <summary>
    /// Deactivating the object also triggers OnDisable, which removes the event listeners. The
    /// popup queue then drops this entry and shows the next one.
    /// </summary>
    public void OnHide()
    {
        swipeRoomTutUI.Hide();
        gameObject.SetActive(false);
        Singleton<MainMenuUIController>.Instance.DeletePopupFromQueue();
        Singleton<MainMenuUIController>.Instance.CheckAndShowPopupFromQueue(null);
    }
}
