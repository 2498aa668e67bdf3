/*
 * Runs the main menu bottom bar: it shows the player's Match3 level, a tower icon that follows
 * whether the offline event is running, and a task bubble. The bubble counts daily missions plus
 * to-do quests. Each count comes from its own event, and each handler adds its new value to the
 * other's last stored value, so the badge is right whatever order the events arrive in. The task
 * button refreshes the quest list. While the decor tutorial is unfinished and the bottom panel's
 * in-animation has ended, it also moves the tutorial forward.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CalreVex;
using DG.Tweening;

public class BottomMainUI : MonoBehaviour
{
    [SerializeField] private Transform btnPlay;
    [SerializeField] private GameObject iconTower;
    [SerializeField] private Transform btnTask;
    [SerializeField] private GameObject bubbleTask;
    [SerializeField] private TextMeshProUGUI textCount;
    [SerializeField] private TextMeshProUGUI levelTxt;
    /// <summary>
    /// Latest count from each event. Both start at 0, so the first event alone sets the badge.
    /// </summary>
    int totalTodoQuest = 0;
    int dailyMissonCount = 0;

    public Vector3 BtnPlayPosition { get { return btnPlay.position; } }
    /// <summary>
    /// Changed only while the decor tutorial is incomplete. BtnTaskClick checks it so that a tap
    /// during the bottom panel's in-animation does not step the tutorial.
    /// </summary>
    private bool isAnimationFinish = false;
    private void OnEnable()
    {
        EventManager.Instance.AddListener<DailyMissionEvent>(OnDailyMissionEvent);
        EventManager.Instance.AddListener<DailyToDoQuestvent>(OnDailyToDoQuestEvent);
        // The stored level is zero-based, so a stored 4 is shown as 5.
        levelTxt.text = ((int)SerializedSingleton<GameManager>.Instance.PlayerProfile.Match3Level + 1).ToString();
        EventManager.Instance.AddListener<OfflineEventFinishEvent>(OfflineEventFinishCallback);
        if (SerializedSingleton<GameManager>.Instance.PlayerProfile.OfflineEventProfileFix.OfflineEventIsRunning)
        {
            iconTower.SetActive(true);
        }
        else
        {
            iconTower.SetActive(false);
        }
    }

    private void OfflineEventFinishCallback(OfflineEventFinishEvent e)
    {
        if (e.IsFinishEvent)
        {
            iconTower.SetActive(false);
        }
    }

    private void Start()
    {
        // These animation hooks are added once in Start, not in OnEnable, so disabling the bar
        // does not remove them.
        Singleton<MainMenuUIController>.Instance.BottomPanel.OnInAnimationsStart.AddListener(OnInAnimationStart);
        Singleton<MainMenuUIController>.Instance.BottomPanel.OnInAnimationsFinish.AddListener(OnInAnimationFinish);
        EventManager.Instance.RemoveListener<OfflineEventFinishEvent>(OfflineEventFinishCallback);
    }

    public void OnInAnimationStart()
    {
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete) isAnimationFinish = false;
    }

    public void OnInAnimationFinish()
    {
        if (!SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete) isAnimationFinish = true;
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<DailyMissionEvent>(OnDailyMissionEvent);
        EventManager.Instance.RemoveListener<DailyToDoQuestvent>(OnDailyToDoQuestEvent);
        EventManager.Instance.RemoveListener<OfflineEventFinishEvent>(OfflineEventFinishCallback);
    }

    private void OnDailyMissionEvent(DailyMissionEvent dailyMissionEvent)
    {
        dailyMissonCount = dailyMissionEvent.dailyMissionCount;
        // Example: 2 missions plus 3 stored to-do quests show 5 with the bubble on; a total of 0
        // hides the bubble.
        int totalCount = dailyMissionEvent.dailyMissionCount + totalTodoQuest;
        textCount.text = totalCount.ToString();
        bubbleTask.SetActive(totalCount > 0);
    }

    private void OnDailyToDoQuestEvent(DailyToDoQuestvent dailyToDoQuestvent)
    {
        totalTodoQuest = dailyToDoQuestvent.dailyToDoQuestCount;
        int totalCount = dailyToDoQuestvent.dailyToDoQuestCount + dailyMissonCount;
        textCount.text = totalCount.ToString();
        bubbleTask.SetActive(totalCount > 0);
    }

    public void BtnTaskClick()
    {
        Singleton<MainMenuUIController>.Instance.QuestPanelUI.UpdateItemList();
        // Both checks are needed: the tutorial only advances after the panel has finished
        // animating in and while the decor tutorial is still open.
        if (isAnimationFinish && !SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.IsTutorialDecorComplete)
        {
            SerializedSingleton<GameManager>.Instance.PlayerProfile.TutorialProfile.DoTutorial();
            // When no tutorial UI exists, the tutorial still advances but the task button is not
            // passed on.
            if(Singleton<MainMenuUIController>.Instance.TutorialControllUI != null)
            Singleton<MainMenuUIController>.Instance.TutorialControllUI.DestroyComponentUI(btnTask.gameObject);
        }

    }
}
