/*
 * Drives a menu panel with two tabs, the to-do quest sub-panel and the daily-mission sub-panel. It
 * also shows the star count and the current quest room, and runs a row of daily-mission milestone
 * gift boxes. SetDailyMissionInfo turns the profile's reward statuses into button handlers and
 * Spine animations. Clicking a milestone either previews its rewards or claims them through
 * OnGiftReceived, then WaitAndShoot and OnHideReward. The fields isSpamClick, index,
 * PairIntLongReward and vector3Localscale carry state between the click handlers, coroutines and
 * event callbacks. The preview-close listener is registered only between OnInAnimationStart and
 * OnOutAnimationStart.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DoozyUI;
using ValtaRa.Utils;
using CalreVex;
using Polyglot;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TaskPanelUI : BaseUI
{
    [SerializeField] private TextMeshProUGUI starCountTxt;
    [SerializeField] private LocalizedTextMeshProUGUI txtRoom;
    [SerializeField] private Image roomImg;
    [SerializeField] private Transform starIcon;

    //dailymission
    [SerializeField] private Button[] milestone;
    [SerializeField] private Image rewardBox;
    [SerializeField] private Slider slider;
    [SerializeField] private TextMeshProUGUI dailyMissionTextCount;
    [SerializeField] private GameObject bubbleDailyMission;
    [SerializeField] private TextMeshProUGUI dailyToDoQuestTextCount;
    [SerializeField] private GameObject bubbledailyToDoQuest;

    //TodoQuestSub
    [SerializeField] private UIElement todoQuest;
    [SerializeField] private UIElement dailyMission;

    [SerializeField] private Canvas todoQuestCanvas;
    [SerializeField] private Canvas dailyMissionCanvas;
    [SerializeField] private TextMeshProUGUI todoQuestText;
    [SerializeField] private TextMeshProUGUI dailyMissionText;

    [SerializeField] private Image todoQuestImage;
    [SerializeField] private RectTransform todoQuestLeft;
    [SerializeField] private Image dailyMissionImage;
    [SerializeField] private RectTransform dailyMissionLeft;
    [SerializeField] private GameObject backgroundDark;
    [SerializeField] private ParticleSystem particle;
    /// <summary>
    /// Both arrays are indexed by milestone position. The open animations show each box's state in
    /// the row, and the popup animations show the box being claimed.
    /// </summary>
    [SerializeField] private SkeletonGraphic[] giftsOpenAnim;
    [SerializeField] private SkeletonGraphic[] giftsPopupAnim;

    [SerializeField] private TextMeshProUGUI rewardText;
    [SerializeField] private Image rewardIcon;

    /// <summary>
    /// Spine animation names passed to SetAnimation. Idle, break and opened show locked, claimable
    /// and claimed boxes, while export and close open and dismiss the claim popup.
    /// </summary>
    private string idleAnim = "idle";
    private string exportAnim = "export";
    private string breakAnim = "break";
    private string opened = "opened";
    private string close = "close";
    private WaitForEndOfFrame waitEndOfFrame;

    /// <summary>
    /// The focused tab uses the first pair of colours and the other tab the second.
    /// ShowDailyMission applies the same values crosswise, so the focus colours follow whichever
    /// tab was clicked.
    /// </summary>
    private Color32 todoQuestImageColor = new Color32(249, 136, 53, 255);
    private Color32 dailyMissionImageColor = new Color32(249, 178, 53, 255);
    private Color32 todoQuestTextColor = new Color32(147, 30, 40, 255);
    private Color32 dailyMissionTextColor = new Color32(177, 118, 24, 255);

    /// <summary>
    /// The focused tab button is tweened to 365x88 and the other to 320x80 over 0.2 s.
    /// </summary>
    private Vector2 buttonFocusSize = new Vector2(365, 88);
    private Vector2 buttonUnfocusSize = new Vector2(320, 80);

    /// <summary>
    /// Milestone whose gift is being previewed. OnClosePreviewReward reads it to restore that
    /// milestone's canvas.
    /// </summary>
    private int index = 0;
    /// <summary>
    /// Set while a preview or a claim is in progress, and OnPreviewGift returns early while it is
    /// set. It is cleared when the preview closes or at the end of WaitAndShoot.
    /// </summary>
    private bool isSpamClick;

    public void ShowToDoSub()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);

        ShowToDoSubStart();
    }

    private void ShowToDoSubStart()
    {
        // The coroutine hides the daily-mission panel at once and shows the to-do panel only after
        // the wait, so the two never appear together.
        StartCoroutine(waitAndShowPanel(true));
        DOTweenModuleUI.DOSizeDelta(todoQuestLeft, buttonFocusSize, 0.2f);
        DOTweenModuleUI.DOSizeDelta(dailyMissionLeft, buttonUnfocusSize, 0.2f);
        todoQuestImage.color = todoQuestImageColor;
        dailyMissionImage.color = dailyMissionImageColor;
        todoQuestText.color = todoQuestTextColor;
        dailyMissionText.color = dailyMissionTextColor;
    }

    /// <summary>
    /// Used on the panel's in-animation. It switches to the to-do tab with no wait. Rooms are
    /// looked up with a 1-based id, so CurQuestRoomId 1 reads roomInfos[0].
    /// </summary>
    public void ShowToDoAtStart()
    {
        UIManager.HideUiElement("DailyMissionPanel", "Match3");
        UIManager.ShowUiElement("ToDoSubPanel", "Match3");
        DOTweenModuleUI.DOSizeDelta(todoQuestLeft, buttonFocusSize, 0.2f);
        DOTweenModuleUI.DOSizeDelta(dailyMissionLeft, buttonUnfocusSize, 0.2f);
        todoQuestImage.color = todoQuestImageColor;
        dailyMissionImage.color = dailyMissionImageColor;
        todoQuestText.color = todoQuestTextColor;
        dailyMissionText.color = dailyMissionTextColor;
        backgroundDark.SetActive(false);
        txtRoom.Key = SerializedSingleton<GameManager>.Instance
            .RoomData.roomInfos[SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.CurQuestRoomId - 1].Name;
        if (backgroundDark.activeSelf)
        {
            backgroundDark.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the panel being left and waits on waitForShowPanel, the 0.32 s delay created in Start,
    /// before showing the requested panel.
    /// </summary>
    private IEnumerator waitAndShowPanel(bool isShowTask)
    {
        if (isShowTask)
        {
            UIManager.HideUiElement("DailyMissionPanel", "Match3");
        }
        else
        {
            UIManager.HideUiElement("ToDoSubPanel", "Match3");
        }

        yield return waitForShowPanel;
        if (isShowTask)
        {
            UIManager.ShowUiElement("ToDoSubPanel", "Match3");
        }
        else
        {
            UIManager.ShowUiElement("DailyMissionPanel", "Match3");
        }
    }

    public void ShowDailyMission()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);

        StartCoroutine(waitAndShowPanel(false));
        DOTweenModuleUI.DOSizeDelta(todoQuestLeft, buttonUnfocusSize, 0.2f);
        DOTweenModuleUI.DOSizeDelta(dailyMissionLeft, buttonFocusSize, 0.2f);
        dailyMissionImage.color = todoQuestImageColor;
        todoQuestImage.color = dailyMissionImageColor;
        todoQuestText.color = dailyMissionTextColor;
        dailyMissionText.color = todoQuestTextColor;
    }

    /// <summary>
    /// Builds the milestone row before anything is clicked. The room preview uses the same 1-based
    /// room id as ShowToDoAtStart, so room 2 takes sprite 1.
    /// </summary>
    private void Start()
    {
        waitForShowPanel = new WaitForSeconds(0.32f);
        SetDailyMissionInfo();
        starCountTxt.text = SerializedSingleton<GameManager>.Instance.PlayerProfile
            .StarCount.ToString();
        roomImg.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection
            .roomPreviewSprites[(int)SerializedSingleton<GameManager>.Instance
                .PlayerProfile.DecorationProfile.CurQuestRoomId - 1];

        backgroundDark.SetActive(false);
    }

    /// <summary>
    /// Each listener added here is removed in OnDisable, so a disabled panel stops updating on
    /// these events.
    /// </summary>
    private void OnEnable()
    {
        EventManager.Instance.AddListener<FinishQuestInRoomEvent>(FinishQuestInRoom);
        EventManager.Instance.AddListener<StarChangeEvent>(OnStarChanged);
        EventManager.Instance.AddListener<DailyMissionCompleteRewardInDayEvent>(OnDailyMissionConplete);
        EventManager.Instance.AddListener<DailyMissionEvent>(OnDailyMissionEvent);
        EventManager.Instance.AddListener<DailyToDoQuestvent>(OnDailyToDoQuestEvent);
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<FinishQuestInRoomEvent>(FinishQuestInRoom);
        EventManager.Instance.RemoveListener<StarChangeEvent>(OnStarChanged);
        EventManager.Instance.RemoveListener<DailyMissionCompleteRewardInDayEvent>(OnDailyMissionConplete);
        EventManager.Instance.RemoveListener<DailyMissionEvent>(OnDailyMissionEvent);
        EventManager.Instance.RemoveListener<DailyToDoQuestvent>(OnDailyToDoQuestEvent);
    }

    /// <summary>
    /// CurrentRoom is 1-based. Once it reaches the RoomDict count, for example room 8 of 8, the
    /// to-do badge is hidden.
    /// </summary>
    private void FinishQuestInRoom(FinishQuestInRoomEvent e)
    {
        txtRoom.Key = SerializedSingleton<GameManager>.Instance.RoomData.roomInfos[e.CurrentRoom - 1].Name;
        roomImg.sprite = SerializedSingleton<GameManager>
            .Instance.SpriteCollection.roomPreviewSprites[e.CurrentRoom - 1];
        if (e.CurrentRoom >= SerializedSingleton<DecorationController>.Instance.RoomDict.Count)
        {
            bubbledailyToDoQuest.SetActive(false);
        }
    }

    private void OnStarChanged(StarChangeEvent eventData)
    {
        starCountTxt.text = eventData.StarCount.ToString();
    }

    /// <summary>
    /// Only while the decoration tutorial is incomplete, the last navigation history item is
    /// dropped after the next fixed update.
    /// </summary>
    public void RemoveHistoryNagigarion()
    {
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete)
        {
            StartCoroutine(CoRemoveNavigationHistory());
        }
    }

    private IEnumerator CoRemoveNavigationHistory()
    {
        yield return new WaitForFixedUpdate();
        UINavigation.RemoveLastItemFromHistory();
    }

    private IEnumerator WaitAndReload(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
    }

    //Daily mission
    public void SetDailyMissionInfo()
    {
        // The slider only displays progress. Its value is the completed count divided by 5, so 3
        // completions give 0.6.
        slider.interactable = false;
        slider.value =
            SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.DailyMissionRewardCompleteCount *
            1.0f / 5.0f;
        // For each milestone, SetStatus may first raise its status from 0 to 1. The status is then
        // read back, so a milestone unlocked in this pass gets the claim handler at once.
        for (int i = 0;
            i < SerializedSingleton<GameManager>.Instance.DailyMissionRewardInfoData.dailyMissionRewardInfos.Count;
            i++)
        {
            var p = SerializedSingleton<GameManager>.Instance.DailyMissionRewardInfoData.dailyMissionRewardInfos[i];

            SetStatus(
                p.Id,
                SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile
                    .DailyMissionRewardCompleteCount,
                 p.Count
            );
            int rewardStatus =
                SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile
                    .DailyMissionsRewardStatus[p.Id];

            // A per-iteration copy of i. The lambdas would otherwise share the one for-loop
            // variable and all see its final value.
            var closureIndex = i;
            // Status 0 is locked and status 1 is claimable, so a click claims it. Status 2 is
            // already claimed, and locked and claimed boxes only preview. Removing the old
            // listeners first stops handlers from piling up when this method runs again on events.
            // Any other status leaves the button and animation unchanged.
            switch (rewardStatus)
            {
                case 0:
                    milestone[i].onClick.RemoveAllListeners();
                    milestone[i].onClick.AddListener(() => OnPreviewGift(p, closureIndex));
                    StartCoroutine(CrtOpenGift(i, idleAnim, false));
                    break;
                case 1:
                    milestone[i].onClick.RemoveAllListeners();
                    milestone[i].onClick.AddListener(() =>
                    {
                        // Set before claiming, so preview clicks stay blocked until WaitAndShoot
                        // ends.
                        isSpamClick = true;
                        OnGiftReceived(p, closureIndex);
                    } );
                    StartCoroutine(CrtOpenGift(i, breakAnim, true));
                    break;
                case 2:
                    milestone[i].onClick.RemoveAllListeners();
                    milestone[i].onClick.AddListener(() => OnPreviewGift(p, closureIndex));
                    StartCoroutine(CrtOpenGift(i, opened, false));
                    break;
            }
        }
    }

    /// <summary>
    /// Only raises a status from 0 to 1 and never lowers one. With totalValue 3 and a milestone
    /// count of 3, status 0 becomes 1, while a status of 2 stays 2.
    /// </summary>
    private void SetStatus(int id, int totalValue, long rewardValue)
    {
        int p = SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.DailyMissionsRewardStatus[id];
        if (totalValue >= (int)rewardValue && p == 0)
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile
                .SetDailyMissionsRewardStatus(id, 1);
        }
    }

    private void OnDailyMissionConplete(DailyMissionCompleteRewardInDayEvent dayEvent)
    {
        SetDailyMissionInfo();
    }

    /// <summary>
    /// Indexes with no popup animation are ignored. The milestone is tracked 1-based, so the first
    /// box reports 1.
    /// </summary>
    private void OnGiftReceived(DailyMissionRewardInfo data, int index)
    {
        if (index >= giftsPopupAnim.Length)
        {
            return;
        }
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);

        TrackingManager.TrackEvent(TrackingEvent.Daily_Mission_Progress_Reward,
            TrackingParameter.Milestone, index + 1);

        // When there are several rewards, the icon, text and PairIntLongReward all end up holding
        // the last entry. Earlier entries are granted here and the last one in OnHideReward.
        List<PairIntLong> rewards = data.Rewards;
        for (int i = 0; i < rewards.Count; i++)
        {
            if (i < rewards.Count - 1)
            {
                SerializedSingleton<GameManager>.Instance.PlayerProfile.AddReward(rewards[i].Key, 0, (int)rewards[i].Value);
            }
            PairIntLongReward = rewards[i];
            RewardItemType itemType = (RewardItemType)(byte)rewards[i].Key;

            long rewardValue = rewards[i].Value;
            rewardIcon.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection
                .GetRewardSprite(
                    (RewardItemType)(byte)rewards[i].Key,
                    BoosterGifType.None
                );
            rewardText.text = rewardValue.ToString();
        }

        // Marked claimed before the animation runs, so the SetDailyMissionInfo call inside
        // WaitAndShoot already shows this box as opened.
        SerializedSingleton<GameManager>.Instance.PlayerProfile.DailyMissionProfile.SetDailyMissionsRewardStatus(
            data.Id, 2);

        // Hides every popup animation so only the one started below is visible.
        for (int i = 0; i < giftsPopupAnim.Length; i++)
        {
            giftsPopupAnim[i].gameObject.SetActive(false);
        }

        particle.gameObject.SetActive(true);
        backgroundDark.gameObject.SetActive(true);
        StartCoroutine(CrtOpenGiftPopup(index, exportAnim, false));

        StartCoroutine(WaitAndShoot(index));
        // When the box-opening music ends, its callback switches the background back to the main
        // menu track.
        Singleton<SoundController>.Instance.PlayMusic(SoundType.OpenBoxMusic, () =>
        {
            Singleton<SoundController>.Instance.ChangeBackgroundMusic(SoundType.MainMenuMusic, true);
        });
    }

    /// <summary>
    /// Per-milestone anchors. The preview panel is placed at the chosen one's world position, moved
    /// 3 units left.
    /// </summary>
    [SerializeField] private RectTransform[] aninTransform = null;
    private void OnPreviewGift(DailyMissionRewardInfo data, int _index)
    {
        if (isSpamClick)
        {
            return;
        }
        if (index >= giftsPopupAnim.Length)
        {
            return;
        }
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);
        // Stored so that OnClosePreviewReward restores the same canvas later.
        index = _index;
        List<PairIntLong> rewards = data.Rewards;
        List<PreviewReward> listp = new List<PreviewReward>();
        for (int i = 0; i < rewards.Count; i++)
        {
            PreviewReward p = new PreviewReward();
            RewardItemType itemType = (RewardItemType)(byte)rewards[i].Key;
            p.sprite = SerializedSingleton<GameManager>.Instance.SpriteCollection
                .GetRewardSprite((RewardItemType)(byte)rewards[i].Key,
                    BoosterGifType.None);

            long rewardValue = rewards[i].Value;
            p.valueOrName = rewardValue.ToString();
            listp.Add(p);
        }
        Vector2 localPosition = aninTransform[index].position;
        localPosition.x -= 3;
        // The chosen milestone's canvas overrides sorting, UI layer order 10, so it draws above
        // the rest. Its scale is saved in vector3Localscale and then tweened to zero. Every other
        // canvas drops its sorting override.
        for (int i = 0; i < aninCanvas.Length; i++)
        {
            if (index == i)
            {
                aninCanvas[i].overrideSorting = true;
                aninCanvas[i].sortingLayerName = "UI";
                aninCanvas[i].sortingOrder = 10;
                var point = aninCanvas[i].transform.position;
                vector3Localscale = aninCanvas[i].transform.localScale;
                aninCanvas[index].transform.DOScale(Vector3Utils.ZeroP3, 0.3f).SetEase(Ease.OutBack);
            }
            else
            {
                aninCanvas[i].overrideSorting = false;
            }
        }
        // Blocks further previews until the preview-close event restores the canvas.
        isSpamClick = true;

        Singleton<MainMenuUIController>.Instance.PreviewRewardUI.SetPositionPanel(CalreVex.PreviewDirectionEnum.RightToLeft, localPosition);
        Singleton<MainMenuUIController>.Instance.PreviewRewardUI.ShowRewardPreview("T_PULU_D_2", listp);

    }

    /// <summary>
    /// Indexed in parallel with milestone and aninTransform.
    /// </summary>
    [SerializeField] private Canvas[] aninCanvas;
    /// <summary>
    /// Acts only when the event has isCallBack set. The sorting override and the click block are
    /// cleared in the tween's completion, so clicks during the 0.3 s scale-back are still ignored.
    /// </summary>
    private void OnClosePreviewReward(PreviewRewardEvent preview)
    {
        if (preview.isCallBack)
        {
            var point = aninCanvas[index].transform.position;
            aninCanvas[index].transform.DOScale(vector3Localscale, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
            {
                aninCanvas[index].overrideSorting = false;
                isSpamClick = false;
            });
        }
       
    }

    /// <summary>
    /// The last reward entry of the claimed milestone. WaitAndShoot reads its type for the fly
    /// effect and OnHideReward grants it.
    /// </summary>
    PairIntLong PairIntLongReward;
    /// <summary>
    /// Claim timeline: the box opens and the row refreshes. After 1.4 s the icon and value scale
    /// in, and 1.5 s later they fade and count down while the fly effect starts. After 1 s more the
    /// popup closes, and 0.6 s later the overlay goes and clicks are allowed again.
    /// </summary>
    private IEnumerator WaitAndShoot(int index)
    {
        rewardIcon.gameObject.SetActive(false);
        rewardText.gameObject.SetActive(false);
        giftsOpenAnim[index].gameObject.SetActive(true);
        SetDailyMissionInfo();
        // Fades back to full alpha, since the previous claim faded the icon and text out. The
        // objects stay inactive and at zero scale until the 1.4 s wait ends.
        rewardIcon.DOFade(1, 0.5f);
        rewardText.DOFade(1, 0.5f);
        rewardIcon.transform.localScale = Vector3Utils.Zero;
        rewardText.transform.localScale = Vector3Utils.Zero;
        yield return WaitUtils.Wait1p4Sec;
        rewardIcon.gameObject.SetActive(true);
        rewardText.gameObject.SetActive(true);
        rewardIcon.gameObject.transform.DOScale(Vector3Utils.One, 0.5f).SetEase(Ease.OutBack);
        rewardText.gameObject.transform.DOScale(Vector3Utils.One, 0.5f).SetEase(Ease.OutBack);
        yield return WaitUtils.Wait1p5Sec;
        rewardIcon.DOFade(0, 0.5f);
        // Counts the shown value down to 0 over 0.6 s.
        DOTween.To((float x) => SetValueText((int)x), System.Convert.ToInt64(rewardText.text), 0f, 0.6f).OnComplete(() => { rewardText.gameObject.SetActive(false); });

        // The effect starts at the icon's position and is given OnHideReward as its callback,
        // which grants the stored reward.
        Singleton<MainMenuUIController>.Instance.MoveRewardEffect.ShowEffectClaimReward(
                    rewardIcon.transform.position,
                    (RewardItemType)(byte)PairIntLongReward.Key,
                    BoosterGifType.None,
                    OnHideReward);
        yield return WaitUtils.Wait1Sec;
        StartCoroutine(CrtOpenGiftPopup(index, close, false));
        yield return WaitUtils.Wait0p6Sec;
        backgroundDark.gameObject.SetActive(false);
        particle.gameObject.SetActive(false);
        // Cleared only at the very end, so no milestone reacts to clicks while the popup is still
        // closing.
        isSpamClick = false;
    }

    /// <summary>
    /// Called by the countdown tween each update with the truncated current value.
    /// </summary>
    public void SetValueText(int value)
    {
        rewardText.text = value.ToString();
    }

    /// <summary>
    /// Grants the last reward entry, with its long value cast to int, then plays the received
    /// effect and sound.
    /// </summary>
    private void OnHideReward()
    {
        SerializedSingleton<GameManager>.Instance.PlayerProfile.AddReward(PairIntLongReward.Key, 0, (int)PairIntLongReward.Value);
        Singleton<MainMenuUIController>.Instance.MoveRewardEffect.OnReceivedRewardEffect((RewardItemType)(byte)PairIntLongReward.Key);
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.GoldReceive);
    }

    /// <summary>
    /// The badge shows only for a count above zero, so 0 hides it.
    /// </summary>
    private void OnDailyMissionEvent(DailyMissionEvent dailyMissionEvent)
    {
        int dailyMissionCount = dailyMissionEvent.dailyMissionCount;
        dailyMissionTextCount.text = dailyMissionCount.ToString();
        bubbleDailyMission.SetActive(dailyMissionCount > 0);
    }

    private void OnDailyToDoQuestEvent(DailyToDoQuestvent toDoQuestvent)
    {
        int dailyToDoQuestCount = toDoQuestvent.dailyToDoQuestCount;
        dailyToDoQuestTextCount.text = dailyToDoQuestCount.ToString();
        bubbledailyToDoQuest.SetActive(dailyToDoQuestCount > 0);
    }

    /// <summary>
    /// Waits on waitEndOfFrame before setting track 0. An index beyond the open animations is
    /// ignored. The bool goes to Spine's loop flag, so break loops while idle and opened play once.
    /// </summary>
    private IEnumerator CrtOpenGift(int index, string name, bool delay)
    {
        yield return waitEndOfFrame;
        if (index < giftsOpenAnim.Length)
        {
            giftsOpenAnim[index].AnimationState.SetAnimation(0, name, delay);
            giftsOpenAnim[index].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same as CrtOpenGift, but it waits a frame and drives the popup animation, with export and
    /// close played once.
    /// </summary>
    private IEnumerator CrtOpenGiftPopup(int index, string name, bool delay)
    {
        yield return WaitUtils.WaitForFrame;
        if (index < giftsOpenAnim.Length)
        {
            giftsPopupAnim[index].AnimationState.SetAnimation(0, name, delay);
            giftsPopupAnim[index].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// World position of the star icon.
    /// </summary>
    public Vector3 StarPosition()
    {
        return starIcon.position;
    }

    /// <summary>
    /// Created in Start and reused by every tab switch.
    /// </summary>
    private WaitForSeconds waitForShowPanel;
    /// <summary>
    /// Scale of the previewed canvas saved before it shrinks, restored when the preview closes.
    /// </summary>
    private Vector3 vector3Localscale;

    /// <summary>
    /// Each in-animation resets the panel to the to-do tab and starts listening for the preview
    /// close. The out-animation hides both sub-panels and stops listening.
    /// </summary>
    public override void OnInAnimationStart()
    {
        base.OnInAnimationStart();
        ShowToDoAtStart();
        EventManager.Instance.AddListener<PreviewRewardEvent>(OnClosePreviewReward);

    }

    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
        UIManager.HideUiElement("ToDoSubPanel", "Match3");
        UIManager.HideUiElement("DailyMissionPanel", "Match3");
        EventManager.Instance.RemoveListener<PreviewRewardEvent>(OnClosePreviewReward);
    }
}
