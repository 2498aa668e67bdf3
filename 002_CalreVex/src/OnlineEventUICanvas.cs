/*
 * Shows the online-event button, with an icon picked by the current event type, and its countdown.
 * Clicking the button opens the event's panels. Listeners are kept from Start to OnDestroy. The
 * electric UI and the event panel are created as a pair under MainMenuUIController and shared
 * through it. A PlayerPrefs key decides which one a click shows: the event panel on the first
 * click ever, and the electric UI on every later click.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using Sirenix.OdinInspector;
using UnityEngine.UI;
using DoozyUI;

public class OnlineEventUICanvas : SerializedMonoBehaviour
{
    [SerializeField] private Button btnOnlineEvent;
    [SerializeField] private TMP_Text txtTimeCountDown;
    [SerializeField] private OnlineEventElectricUI onlineEventElectric;
    [SerializeField] private UIElement onlineEventPanel;
    [SerializeField] private Image imgEventIcon;

    private void Start()
    {
        btnOnlineEvent.gameObject.SetActive(false);
        EventManager.Instance.AddListener<OnlineCountDownEvent>(OnlineEventState);
        EventManager.Instance.AddListener<OnlineEventStart>(OnlineEventStartCallback);
        EventManager.Instance.AddListener<OnlineEventFinish>(OnlineEventFinishCallback);
        // An event already running at startup shows the button without creating panels. A start
        // message creates them as well.
        if (GameManager.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventIsRunning)
        {
            SetActionOnlineEventObject();
        }
    }
    private void OnlineEventFinishCallback(OnlineEventFinish e)
    {
        btnOnlineEvent.gameObject.SetActive(false);
    }
    private void OnlineEventStartCallback(OnlineEventStart e)
    {
        SetActionOnlineEventObject();
        InstantiateOnlineEventPanel();
    }

    private void SetActionOnlineEventObject()
    {
        btnOnlineEvent.gameObject.SetActive(true);
        // The icon is looked up by the profile's current event type, so each start picks up the
        // new type.
        imgEventIcon.sprite = GameManager.Instance.onlineEventConfig.eventIconDict[GameManager.Instance.PlayerProfile.OnlineEventsProfile.OnlineEventType];
    }

    private void OnDestroy()
    {
        EventManager.Instance.RemoveListener<OnlineCountDownEvent>(OnlineEventState);
        EventManager.Instance.RemoveListener<OnlineEventStart>(OnlineEventStartCallback);
        EventManager.Instance.RemoveListener<OnlineEventFinish>(OnlineEventFinishCallback);
    }

    /// <summary>
    /// Like the win-series countdown, the text is updated only while the left main panel is
    /// visible.
    /// </summary>
    private void OnlineEventState(OnlineCountDownEvent onlineEvent)
    {
        if (MainMenuUIController.Instance.LeftMainPanel.isVisible)
        {
            txtTimeCountDown.text = TimeUtils.FormatTime(onlineEvent.CountDownCurrentEventTime);
        }
    }

    public void BtnOnlineEventClick()
    {
        InstantiateOnlineEventPanel();
        StartCoroutine(CoShowPanel());
    }
    private IEnumerator CoShowPanel()
    {
        // Waiting one frame lets panels instantiated by the same click initialise before Show is
        // called.
        yield return WaitUtils.WaitForFrame;
        if (PlayerPrefs.HasKey(PlayerPrefParams.ONLINE_EVENT_CLICK))
        {
            if (MainMenuUIController.Instance.OnlineEventElectricUI != null)
            {
                MainMenuUIController.Instance.OnlineEventElectricUI.UiElement.Show(false);
            }
        }
        else
        {
            PlayerPrefs.SetInt(PlayerPrefParams.ONLINE_EVENT_CLICK, 1);
            MainMenuUIController.Instance.OnlineEventPanel.Show(false);
        }
    }
    void InstantiateOnlineEventPanel()
    {
        // If either reference is missing, both are instantiated together, so the two always come
        // from the same call.
        if (MainMenuUIController.Instance.OnlineEventElectricUI == null || MainMenuUIController.Instance.OnlineEventPanel == null)
        {
            MainMenuUIController.Instance.OnlineEventElectricUI = Instantiate(onlineEventElectric, MainMenuUIController.Instance.transform);
            MainMenuUIController.Instance.OnlineEventPanel = Instantiate(onlineEventPanel, MainMenuUIController.Instance.transform);
        }
    }
}
