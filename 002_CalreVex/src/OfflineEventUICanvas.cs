/*
 * Shows the offline-event button and its countdown. Listeners are added in Start and removed in
 * OnDestroy, so they stay active while the object is disabled. The button starts hidden, and only
 * countdown messages can show it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class OfflineEventUICanvas : MonoBehaviour
{
    [SerializeField] private Button btnOfflineEvent;
    [SerializeField] private TMP_Text txtTimeCountDown;

    private void Start()
    {
        btnOfflineEvent.gameObject.SetActive(false);
        RegisterEvent();
    }

    private void OnDestroy()
    {
        RemoveRegisterEvent();
    }

    private void RegisterEvent()
    {
        EventManager.Instance.AddListener<OfflineCountDownEvent>(OfflineEventCountDownCallback);
        EventManager.Instance.AddListener<OfflineEventFinishEvent>(OfflineEventFinishCallback);
    }

    private void RemoveRegisterEvent()
    {
        EventManager.Instance.RemoveListener<OfflineCountDownEvent>(OfflineEventCountDownCallback);
        EventManager.Instance.RemoveListener<OfflineEventFinishEvent>(OfflineEventFinishCallback);
    }

    private void OfflineEventFinishCallback(OfflineEventFinishEvent e)
    {
        if (e.IsFinishEvent)
        {
            btnOfflineEvent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// On each tick the button follows the profile's running flag, a finished countdown hides it
    /// regardless, and the time text is updated in every case.
    /// </summary>
    private void OfflineEventCountDownCallback(OfflineCountDownEvent e)
    {
        if (GameManager.Instance.PlayerProfile.OfflineEventProfileFix.OfflineEventIsRunning)
        {
            btnOfflineEvent.gameObject.SetActive(true);
        }
        else
        {
            btnOfflineEvent.gameObject.SetActive(false);
        }

        if (e.FinishedCountDownTimeEvent)
        {
            btnOfflineEvent.gameObject.SetActive(false);
        }

        txtTimeCountDown.text = TimeUtils.FormatTime(e.CountDownCurrentEvent);
    }
}
