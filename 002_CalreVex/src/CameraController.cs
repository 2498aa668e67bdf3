/*
 * Pans over the decorated rooms by moving the fingerPoint transform, and sizes the Cinemachine
 * lens from a bounds collider. FocusOn and FocusRoom do every placement: they clamp the target to
 * fingerClampMin/fingerClampMax, store it in pointPos and reset zoomValue to zoomMin. Start
 * subscribes to FinishQuestInRoomEvent. For a ChangeRoom quest, the handler runs a sequence that
 * blocks input, plays the finished room's effect and tweens to the new room. It ends in
 * ChangeRoomComplete, which lifts the block. The finger handlers keep isMoving true from a non-GUI
 * press until release.
 */
using Lean.Touch;
using UnityEngine;
using DG.Tweening;
using CalreVex;
using System.Collections;

public class CameraController : MonoBehaviour
{
    [SerializeField]
    private Cinemachine.CinemachineVirtualCamera virtualCamera;

    [SerializeField]
    private Collider2D rendererBounds;

    [SerializeField]
    private Transform fingerPoint;

    [SerializeField, Range(-1f, 1f)]
    private float wheelSensitivity;

    [SerializeField, Range(1f, 10f)]
    private float zoomSpeed;

    [SerializeField]
    private float zoomMin;

    [SerializeField]
    private float zoomMax;

    [SerializeField]
    private Vector2 fingerClampMin;

    [SerializeField]
    private Vector2 fingerClampMax;

    private float zoomValue;

    private bool isMoving;

    private Vector3 pointPos;

    private FinishQuestInRoomEvent eventData;

    /// <summary>
    /// Orthographic size is half the view height, so half the bounds width times height over width
    /// makes the view exactly as wide as the bounds. For example, extents.x 5 on a 1080x1920 screen
    /// gives 5 * 1920 / 1080 ≈ 8.89. Setting zoomMin and zoomMax to the same value fixes the zoom
    /// that SetZoom works toward.
    /// </summary>
    public void InitCamera()
    {
        fingerPoint.position = virtualCamera.transform.position;
        pointPos = fingerPoint.position;

        zoomValue = virtualCamera.m_Lens.OrthographicSize;

        var zoomScale = rendererBounds.bounds.extents.x * Screen.height / Screen.width;

        zoomMax = zoomScale;
        zoomMin = zoomScale;

        virtualCamera.m_Lens.OrthographicSize = zoomScale;
    }

    private void Start()
    {
        EventManager.Instance.AddListener<FinishQuestInRoomEvent>(FinishQuestInRoomEventCallback);
        // Focuses instantly on the room of the profile's current quest; the id is cast because
        // RoomDict is indexed by int.
        var position = DecorationController.Instance.RoomDict[(int)GameManager.Instance.PlayerProfile.DecorationProfile.CurQuestRoomId].transform.position;
        FocusOn(position);
    }

    void OnDestroy()
    {
        EventManager.Instance.RemoveListener<FinishQuestInRoomEvent>(FinishQuestInRoomEventCallback);
    }

    private void FinishQuestInRoomEventCallback(FinishQuestInRoomEvent eventData)
    {
        // Stored so the public StartChangeRoomEffect can replay the sequence; it must be set
        // before that method runs.
        this.eventData = eventData;
        if (DecorationController.Instance.CurrentQuest != null
            && DecorationController.Instance.CurrentQuest.Type == QuestType.ChangeRoom)
        {
            StartChangeRoomEffect();
            // Clearing the quest keeps a later event from starting the sequence again for the same
            // quest.
            DecorationController.Instance.CurrentQuest = null;
        }
    }

    public void StartChangeRoomEffect()
    {
        StartCoroutine(ChangeRoomEffect(eventData));
    }

    IEnumerator ChangeRoomEffect(FinishQuestInRoomEvent eventData)
    {
        // The input blocker stays up until the tween from FocusOn(position, duration) completes
        // and ChangeRoomComplete hides it.
        MainMenuUIController.Instance.DontClickPanel.Show();
        FocusOn(eventData.PreviousRoomPositon);
      
        yield return StartCoroutine(DecorationController.Instance.RoomDict[eventData.PreviousRoom].ShowCompleteRoomEffect());
   
        SoundController.Instance.PlayOneShot(SoundType.Unlock);
        FocusOn(eventData.Position, 1);
        // The smoke is spawned at the new room position, offset by the previous room's
        // DeltaPosition.
        var delta = eventData.Position - DecorationController.Instance.RoomDict[eventData.PreviousRoom].DeltaPosition;
        GameManager.Instance.Pooler.InstantiateEffectGo(EffectType.ChangeRoomSmoke, delta);
        StartCoroutine(CoSwipeRoomTutorial(eventData));
    }

    /// <summary>
    /// Acts only when the reached room is 2. After instantiating the panel it waits a short step
    /// before reading TutorialControllUI, and still null-checks it.
    /// </summary>
    IEnumerator CoSwipeRoomTutorial(FinishQuestInRoomEvent eventData)
    {
        if (eventData.CurrentRoom == 2)
        {
            yield return WaitUtils.Wait1Sec;
            MainMenuUIController.Instance.InstantiateTutorialUIPanel();
            yield return WaitUtils.Wait0p02Sec;
            if (MainMenuUIController.Instance.TutorialControllUI != null)
            {
                MainMenuUIController.Instance.TutorialControllUI.RoomUnlockTutorial();
            }

            if (MainMenuUIController.Instance.GuestBeginShow.UiElement.isVisible)
            {
                MainMenuUIController.Instance.GuestBeginShow.UiElement.Hide();
            }
        }
    }

    void OnFingerSet(LeanFinger fingerInfo)
    {
        if (!isMoving)
        {
            return;
        }

        if (fingerInfo.IsOverGui)
        {
            isMoving = false;
            return;
        }

        // Moves the focus point opposite to the finger's world delta at depth 0; FocusOn then
        // clamps the result.
        FocusOn(pointPos - fingerInfo.GetWorldDelta(0));
    }

    void OnFingerUp(LeanFinger fingerInfo)
    {
        isMoving = false;
    }

    void OnFingerDown(LeanFinger fingerInfo)
    {
        if (fingerInfo.IsOverGui)
        {
            return;
        }

        isMoving = true;
    }

    void OnFingerTap(Lean.Touch.LeanFinger fingerInfo)
    {
        var tapCount = fingerInfo.TapCount;
    }

    /// <summary>
    /// Steps the lens size toward zoomValue by zoomSpeed per second and clamps so it cannot
    /// overshoot. For example, size 8, target 9, zoomSpeed 5 and 0.02 s frames grow it by 0.1 per
    /// frame until it reaches 9.
    /// </summary>
    private void SetZoom()
    {
        if (virtualCamera.m_Lens.OrthographicSize < zoomValue)
        {
            virtualCamera.m_Lens.OrthographicSize += zoomSpeed * Time.deltaTime;
            virtualCamera.m_Lens.OrthographicSize = Mathf.Clamp(virtualCamera.m_Lens.OrthographicSize, zoomMin, zoomValue);
        }
        else
        {
            virtualCamera.m_Lens.OrthographicSize -= zoomSpeed * Time.deltaTime;
            virtualCamera.m_Lens.OrthographicSize = Mathf.Clamp(virtualCamera.m_Lens.OrthographicSize, zoomValue, zoomMax);
        }

        FocusOn(virtualCamera.transform.position);
    }

    public void FocusOn(Vector3 position)
    {
        pointPos = position;

        pointPos.x = Mathf.Clamp(pointPos.x, fingerClampMin.x, fingerClampMax.x);
        pointPos.y = Mathf.Clamp(pointPos.y, fingerClampMin.y, fingerClampMax.y);
        fingerPoint.position = pointPos;
        zoomValue = zoomMin;
    }

    public void FocusOn(Vector3 position, float duration)
    {
        pointPos = position;

        pointPos.x = Mathf.Clamp(pointPos.x, fingerClampMin.x, fingerClampMax.x);
        pointPos.y = Mathf.Clamp(pointPos.y, fingerClampMin.y, fingerClampMax.y);

        // Unlike FocusRoom, this tween ends in ChangeRoomComplete. Any caller of this overload
        // therefore also hides DontClickPanel and restores the side panels.
        fingerPoint.DOMove(pointPos, duration).OnComplete(ChangeRoomComplete);

        zoomValue = zoomMin;
    }

    public void FocusRoom(Vector3 position, float duration)
    {
        pointPos = position;

        pointPos.x = Mathf.Clamp(pointPos.x, fingerClampMin.x, fingerClampMax.x);
        pointPos.y = Mathf.Clamp(pointPos.y, fingerClampMin.y, fingerClampMax.y);

        // A linear tween with no completion callback, so room-to-room navigation leaves the UI
        // blockers alone.
        fingerPoint.DOMove(pointPos, duration).SetEase(Ease.Linear);
        zoomValue = zoomMin;
    }

    private void ChangeRoomComplete()
    {
        MainMenuUIController.Instance.DontClickPanel.Hide();
        MainMenuUIController.Instance.QuestPanelUI.IsFinishRoomQuest = false;
        MainMenuUIController.Instance.ShowLeftRightBottomPanel();

    }
}
