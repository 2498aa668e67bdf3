/*
 * Turns LeanTouch finger events into decoration interactions on colliders in layer mask 2048,
 * which is bit 11. A single tap on a DecorItem selects that slot in decor mode. Outside decor
 * mode, it only opens the build-time info of StateRaced slots. A press that starts on the layer
 * gets a Link. While the finger stays still, OnFingerSet fills a hold bar, and on the update its
 * age first reaches MinimumAge, CheckHoldDecorItem selects the slot and enters decor mode.
 * focusRoomCurrentIndex follows the reached quest room and drives FocusRoomUp/FocusRoomDown
 * through CameraController.FocusRoom.
 */
using Lean.Touch;
using CalreVex;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DecorInputController : Singleton<DecorInputController>
{
    [SerializeField] private CameraController cameraController;

    [Serializable]
    public class FingerEvent : UnityEvent<LeanFinger> { }

    [Serializable]
    public class Link
    {
        public LeanFinger Finger;
        public bool LastSet;
        public Vector2 TotalScaledDelta;
    }
    [Tooltip("The finger must be held for this many seconds")]
    public float MinimumAge;

    [Tooltip("The finger cannot move more than this many pixels relative to the reference DPI")]
    public float MaximumMovement;

    [SerializeField]
    private Camera uiCamera;

    /// <summary>
    /// The camera that the prefabs will spawn in front of (None = MainCamera)
    /// </summary>
    [Tooltip("The camera that the prefabs will spawn in front of (None = MainCamera)")]
    [SerializeField]
    private Camera decorCamera;
    public Camera DecorCamera { get => decorCamera; set => decorCamera = value; }
    public Camera UiCamera { get => uiCamera; set => uiCamera = value; }

    /// <summary>
    /// The conversion method used to find a world point from a screen point
    /// </summary>
    [Tooltip("The conversion method used to find a world point from a screen point")]
    public LeanScreenDepth ScreenDepth;
    /// <summary>
    /// Fraction of MinimumAge that must pass before the hold bar appears; the bar then fills over
    /// the remaining fraction.
    /// </summary>
    private float delta = 0.2f;

    /// <summary>
    /// Offset added to the touch point in UI camera space, placing the progress image 2.5 units
    /// higher on y.
    /// </summary>
    private Vector2 deltaPos = new Vector2(0f, 2.5f);

    /// <summary>
    /// Matched by finger reference; OnFingerDown resets an existing entry rather than adding a
    /// duplicate.
    /// </summary>
    private List<Link> links = new List<Link>();

    private int focusRoomCurrentIndex;
    /// <summary>
    /// Lower bound for room navigation. RoomDict.Count is the upper bound, so rooms are treated as
    /// keyed from minRoom up to the count.
    /// </summary>
    private int minRoom = 1;

    public override void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {
        LeanTouch.OnFingerTap += OnFingerTap;
        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerSet += OnFingerSet;
        LeanTouch.OnFingerUp += OnFingerUp;
    }

    void OnFingerDown(LeanFinger finger)
    {
        if (finger.IsOverGui)
        {
            return;
        }

        // A press that misses layer 11 neither creates nor resets a Link, so no fresh hold starts
        // for it.
        var slotCol = Physics2D.OverlapPoint(DecorCamera.ScreenToWorldPoint(finger.ScreenPosition), 2048);
        if (slotCol == null)
        {
            return;
        }
        Vector2 pos = UiCamera.ScreenToWorldPoint(finger.ScreenPosition);
        MainMenuUIController.Instance.ProgressHoldDecorUI.SetPositionProgressImage(pos + deltaPos);

        // Clears movement and the previous hold flag so each press is measured from zero.
        var link = FindLink(finger, true);
        link.LastSet = false;
        link.TotalScaledDelta = Vector2.zero;
    }

    void OnFingerUp(LeanFinger finger)
    {
        MainMenuUIController.Instance.ProgressHoldDecorUI.UiElement.Hide(true);
    }

    void OnFingerSet(LeanFinger finger)
    {
        if (finger.IsOverGui)
        {
            return;
        }

        var collider = Physics2D.OverlapPoint(DecorCamera.ScreenToWorldPoint(finger.ScreenPosition), 2048);
        if (collider == null)
        {
            return;
        }
        // The hold bar checks decor before reading it, so a layer 11 collider without
        // DecorationSlot shows no progress.
        var decor = collider.GetComponent<DecorationSlot>();
        var link = FindLink(finger, false);
        if (link != null)
        {
            // Becomes true once the finger is old enough and has not drifted past MaximumMovement.
            // It is compared with LastSet below, so CheckHoldDecorItem fires once per press, on
            // the rising edge.
            var newSet = finger.Age >= MinimumAge && link.TotalScaledDelta.magnitude < MaximumMovement;
            // With MinimumAge 1 and delta 0.2, the bar starts after 0.2 s. Age 0.6 gives (0.6 -
            // 0.2) / 0.8 = 0.5, and age 1.0 gives 1.0. Moving too far hides the bar instead.
            if (finger.Age / MinimumAge > delta && link.TotalScaledDelta.magnitude < MaximumMovement)
            {
                // No progress is shown in decor mode or for StateRaced slots, the same slots
                // CheckHoldDecorItem ignores.
                if (collider != null && decor != null && !DecorationController.Instance.IsDecorMode && decor.DecorSlotState != DecorSlotState.StateRaced)
                {
                    MainMenuUIController.Instance.ProgressHoldDecorUI.RunningProgress((finger.Age - delta * MinimumAge) / ((1 - delta) * MinimumAge));
                }
            }
            else
            {
                MainMenuUIController.Instance.ProgressHoldDecorUI.UiElement.Hide(true);
            }

            // Movement is added after the checks, so this update's delta only counts from the next
            // update.
            link.TotalScaledDelta += finger.ScaledDelta;
            if (newSet == true && link.LastSet == false)
            {
                CheckHoldDecorItem(finger);
            }
            link.LastSet = newSet;
        }
    }

    /// <summary>
    /// Linear search by finger reference. It returns null when nothing matches, unless createIfNull
    /// adds a new Link.
    /// </summary>
    private Link FindLink(LeanFinger finger, bool createIfNull)
    {
        for (int i = 0; i < links.Count; i++)
        {
            var link = links[i];

            if (link.Finger == finger)
            {
                return link;
            }
        }

        if (createIfNull == true)
        {
            var link = new Link();

            link.Finger = finger;

            links.Add(link);

            return link;
        }

        return null;
    }

    void OnDisable()
    {
        LeanTouch.OnFingerTap -= OnFingerTap;
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerSet -= OnFingerSet;
        LeanTouch.OnFingerUp -= OnFingerUp;
    }

    void OnFingerTap(LeanFinger fingerInfo)
    {
        if (fingerInfo.IsOverGui)
        {
            return;
        }

        if (fingerInfo.TapCount != 1)
        {
            return;
        }

        var point = DecorCamera.ScreenToWorldPoint(fingerInfo.ScreenPosition);

        // Decor mode routes taps to full slot selection; otherwise a tap only shows build-time
        // info for StateRaced slots.
        if (DecorationController.Instance.IsDecorMode)
        {
            CheckTapOnDecorItem(point);
        }
        else
        {
            CheckTapOnDecorItemOnBuilding(point);
        }
    }

    /// <summary>
    /// Check tap on decor item.
    /// </summary>
    /// <param name="point">Tap point on world space</param>
    void CheckTapOnDecorItem(Vector2 point)
    {
        var collider = Physics2D.OverlapPoint(point, 2048);
        if (collider == null || !collider.CompareTag("DecorItem"))
        {
            return;
        }

        var decor = collider.GetComponent<DecorationSlot>();
        if (decor == null)
        {
            Debug.LogError("decor slot does not contain DecorationItem component");
            return;
        }

        // A StateRaced slot opens its build-time info instead of the selection. It clears any
        // preview and selected slots and hides the selection and side panels.
        if (decor.DecorSlotState == DecorSlotState.StateRaced)
        {
            SoundController.Instance.PlayOneShot(SoundType.ButtonClick);
            MainMenuUIController.Instance.DecorTimeBuild.ShowInfo(decor);
            DecorationController.Instance.CancelPreviewSelectedSlot();
            DecorationController.Instance.SelectedDecorSlots.Clear();
            MainMenuUIController.Instance.HideDecorItemSelection();
            MainMenuUIController.Instance.HideLeftRightBottomPanel();
            return;
        }

        DecorationController.Instance.CancelPreviewSelectedSlot();
        DecorationController.Instance.SelectedDecorSlots.Clear();
        DecorationController.Instance.SelectedDecorSlots.Add(decor);
        MainMenuUIController.Instance.ShowDecorItemSelection(decor.SlotTypeInfo.Id, decor.CurrentItemInfo.Id);
        MainMenuUIController.Instance.HideLeftRightBottomPanel();
    }

    void CheckTapOnDecorItemOnBuilding(Vector2 point)
    {
        var collider = Physics2D.OverlapPoint(point, 2048);

        if (collider == null || !collider.CompareTag("DecorItem"))
        {
            return;
        }

        var decor = collider.GetComponent<DecorationSlot>();

        if (decor == null)
        {
            Debug.LogError("decor slot does not contain DecorationItem component");
            return;
        }

        if (decor.DecorSlotState == DecorSlotState.StateRaced)
        {
            SoundController.Instance.PlayOneShot(SoundType.ButtonClick);
            MainMenuUIController.Instance.DecorTimeBuild.ShowInfo(decor);
        }
    }

    public void CheckHoldDecorItem(LeanFinger finger)
    {
        if (finger.IsOverGui)
        {
            return;
        }
        if (finger != null)
        {
            // Converts through ScreenDepth rather than ScreenToWorldPoint, so the hit point
            // depends on the configured LeanScreenDepth.
            var point = ScreenDepth.Convert(finger.ScreenPosition, DecorCamera, this.gameObject);
            var collider = Physics2D.OverlapPoint(point, 2048);
            // A hold that reaches its threshold over no DecorItem collider cancels any preview and
            // closes the selection panel.
            if (collider == null || !collider.CompareTag("DecorItem"))
            {
                DecorationController.Instance.CancelPreviewSelectedSlot();
                MainMenuUIController.Instance.HideDecorItemSelection();
                return;
            }


            var decor = collider.GetComponent<DecorationSlot>();
            if (decor == null)
            {
                Debug.LogError("decor slot does not contain DecorationItem component");
                return;
            }

            if (decor.DecorSlotState == DecorSlotState.StateRaced)
            {
                return;
            }


            // Hides the HUD and side panels and makes the held slot the only selection. It then
            // sets IsDecorMode, so later taps take the selection path and OnFingerSet shows no
            // more progress.
            DecorationController.Instance.PointerHandDecor.Hide();



            MainMenuUIController.Instance.HideMenuSlideEvent();
            MainMenuUIController.Instance.HideLeftRightBottomPanel();
            MainMenuUIController.Instance.PlayerHudPanel.UiElement.Hide();
            MainMenuUIController.Instance.ProgressHoldDecorUI.UiElement.Hide();
            DecorationController.Instance.CancelPreviewSelectedSlot();
            DecorationController.Instance.SelectedDecorSlots.Clear();
            DecorationController.Instance.SelectedDecorSlots.Add(decor);
            MainMenuUIController.Instance.ShowDecorItemSelection(decor.SlotTypeInfo.Id, decor.CurrentItemInfo.Id, false, 1, decor);


            MainMenuUIController.Instance.BackToHomeModeUI.ShowUIElement();
            DecorationController.Instance.IsDecorMode = true;
        }
    }

    private void Start()
    {
        // Navigation starts from the profile's current quest room; FinishQuestInRoomEventCallback
        // then moves it to each newly reached room.
        focusRoomCurrentIndex = (int)GameManager.Instance.PlayerProfile.DecorationProfile.CurQuestRoomId;
        EventManager.Instance.AddListener<FinishQuestInRoomEvent>(FinishQuestInRoomEventCallback);
    }

    private void FinishQuestInRoomEventCallback(FinishQuestInRoomEvent room)
    {
        focusRoomCurrentIndex = room.CurrentRoom;
    }

    /// <summary>
    /// Acts only after the decor tutorial is complete. Past the end, the index is pulled back
    /// without moving the camera: with 4 rooms, index 4 becomes 5 and is reset to 4.
    /// </summary>
    private void FocusRoomUp(LeanFinger finger)
    {
        if (!GameManager.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete)
        {
            return;
        }

        focusRoomCurrentIndex++;
        if (focusRoomCurrentIndex <= DecorationController.Instance.RoomDict.Count)
        {
            var position = DecorationController.Instance.RoomDict[focusRoomCurrentIndex].transform.position;
            cameraController.FocusRoom(position, 0.3f);
            ShowTopBottomLeftRightPanel();
        }
        else
        {
            focusRoomCurrentIndex = DecorationController.Instance.RoomDict.Count;
        }
    }

    /// <summary>
    /// Mirrors FocusRoomUp: below minRoom the index is reset to minRoom and the camera stays put.
    /// </summary>
    private void FocusRoomDown(LeanFinger finger)
    {
        if (!GameManager.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete)
        {
            return;
        }
        focusRoomCurrentIndex--;
        if (focusRoomCurrentIndex >= minRoom)
        {
            var position = DecorationController.Instance.RoomDict[focusRoomCurrentIndex].transform.position;
            cameraController.FocusRoom(position, 0.3f);
            ShowTopBottomLeftRightPanel();
        }
        else
        {
            focusRoomCurrentIndex = minRoom;
        }
    }

    /// <summary>
    /// Outside decor mode, hides the item selection and any visible tutorial UI, and shows the HUD,
    /// left, right and bottom panels. Each one is toggled only when its visibility differs.
    /// </summary>
    void ShowTopBottomLeftRightPanel()
    {
        if (DecorationController.Instance.IsDecorMode)
        {
            return;
        }
        if (MainMenuUIController.Instance.DecorItemSelectionPanel.UIPanel.isVisible)
            MainMenuUIController.Instance.DecorItemSelectionPanel.UIPanel.Hide();
        if (!MainMenuUIController.Instance.PlayerHudPanel.UiElement.isVisible)
            MainMenuUIController.Instance.PlayerHudPanel.UiElement.Show();
        if (!MainMenuUIController.Instance.LeftMainPanel.isVisible)
            MainMenuUIController.Instance.LeftMainPanel.Show();
        if (!MainMenuUIController.Instance.RightMainPanel.isVisible)
            MainMenuUIController.Instance.RightMainPanel.Show();
        if (!MainMenuUIController.Instance.BottomPanel.isVisible)
            MainMenuUIController.Instance.BottomPanel.Show();
        if (MainMenuUIController.Instance.TutorialControllUI != null)
        {
            if (MainMenuUIController.Instance.TutorialControllUI.UiElement.isVisible)
            {
                MainMenuUIController.Instance.TutorialControllUI.OnHide();
            }
        }
    }
}
